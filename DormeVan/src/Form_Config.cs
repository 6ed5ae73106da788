/*
 * Shows one device's settings as editable rows in two DataGridViews, writes each edit into a
 * shared Device_Settings object, checks the result and sends it to the device. Form_Config_Shown
 * builds the rows through the add_*_row helpers and tags each row's first cell with a key that
 * get_rowidx, check_item and cmb_select_chg look up. Most combo edits go straight into
 * dev_settings through cmb_select_chg. Text cells and a few combos are only read back by
 * check_item when Save is pressed. The panels stay disabled until a worker thread, started at the
 * end of Form_Config_Shown, sends SYS_INIT to the UI thread through generic_update_UI. Save,
 * reboot, default, disconnect and command confirm all reuse one exec_config with a different
 * cmd_mode, run inside a modal Form_waitMsg.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using myLibrary.yFiles;
using myLibrary.yForms;
using myLibrary.galnoNo;
using myLibrary.yTool;

#endregion

namespace DormeVan
{
	/// <summary>
	/// Device configuration form.
	/// </summary>
	public class Form_Config : Form
	{
		/// <summary>
		/// Row kinds for add_text_row's text_type: TITAL is a green read-only section title,
		/// READ_ONLY a read-only value and READ_WRITE an editable value.
		/// </summary>
		enum ROW_TXT_TYPE
		{
			TITAL = 0,
			READ_ONLY,
			READ_WRITE,
		}
		
		
		/// <summary>
		/// Passed back with Form_Search.UI_TYPE.CLOSE_CFG when the form closes.
		/// </summary>
		private int	list_idx = -1; // list idx
		private string _error_msg = "";
		public string error_msg
		{
			get { return _error_msg; }
		}
		
		/// <summary>
		/// Codes that func_update_UI understands. Callers pass them as int through
		/// generic_update_UI.
		/// </summary>
		public enum UI_TYPE
		{
			CFG_DBG_WND = 0,
			SHOW_MSG_BOX,
			SYS_INIT,
			FORM_CLOSE,
		};
		
		/// <summary>
		/// Stores the callback and the settings and creates the exec_config that every device
		/// action reuses. It also prepares the file dialog and the delegate used to reach the UI
		/// thread. No grid rows exist until the form is shown.
		/// </summary>
		public Form_Config(show_dbg_msg showCallback, Device_Settings in_dev_settings, int idx )
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			show_dbg_msg_callback 	= showCallback;
			dev_settings = in_dev_settings;
			// dev_settings is passed by ref. This form's handlers edit the same object before any
			// action runs.
			exec_proc = new exec_config(ref dev_settings);
			
			this.Text = "Configure Device: " + dev_settings.MAC;
			
			list_idx = idx;
			// The file dialog reports to the same callback the form was given.
			select_file_dlg 	= new Dlg_select_file(new Dlg_select_file.change_main_ui(showCallback.Invoke));
			// Bound once here so that generic_update_UI can Invoke it from the worker thread.
			handle_update_ui = new callback_update_UI(func_update_UI);
		}
		
		/// <summary>
		/// Signature shared by func_update_UI and the Invoke call in generic_update_UI: type is a
		/// UI_TYPE value and argv is its payload.
		/// </summary>
		delegate void callback_update_UI(int type, object argv);
		
		/// <summary>
		/// Entry point for UI changes from any thread. Off the UI thread it blocks on Invoke until
		/// func_update_UI has run there; on the UI thread it calls func_update_UI directly.
		/// Exceptions from the marshalling are sent out as debug text and are not rethrown.
		/// </summary>
		void generic_update_UI(int type, object argv)
		{
			try
			{
				if(InvokeRequired)
					Invoke(handle_update_ui, new Object[]{type, argv});
				else
					func_update_UI(type, argv);
			}
			catch (Exception ex)
			{
				dbg_str = "Form_Config generic_update_UI Exception: " + ex.Message + "\r\n";
				show_dbg_msg_callback((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}
		
		/// <summary>
		/// Runs on the UI thread only. argv must be a string for CFG_DBG_WND and SHOW_MSG_BOX, and
		/// is ignored for SYS_INIT and FORM_CLOSE. Any other type does nothing.
		/// </summary>
		private void func_update_UI(int type, object argv)
		{
			try
			{
				if(type == (int)UI_TYPE.CFG_DBG_WND)
				{
					string s = (string)argv;
					show_dbg_msg_callback((int)Form_Search.UI_TYPE.SCH_DBG_WND, s);
				}
				else if(type == (int)UI_TYPE.SHOW_MSG_BOX)
				{
					string s = (string)argv;
					// show_msg sets the text, and ShowDialog blocks until the user dismisses the
					// box.
					myMsgBox.show_msg(s);
					myMsgBox.ShowDialog();
				}
				else if(type == (int)UI_TYPE.SYS_INIT)
				{
					// The slave-table dialog opened by dataGridView_dev_settings_CellClick. It
					// exists only from this point on.
					mb_tcpslave_tbl = new Form_MB_TSlvTbl();
					
					// InitializeComponent creates these panels and grids disabled. Enabling them
					// here means no button or cell edit can run before SYS_INIT has been handled.
					splitContainer_main.Panel1.Enabled = true;
					splitContainer_settings.Panel2.Enabled = true;
					
					dataGridView_dev_settings.Enabled = true;
					dataGridView_misc.Enabled = true;
				}
				else if(type == (int)UI_TYPE.FORM_CLOSE)
				{
					// Closing raises FormClosing, which reports CLOSE_CFG with list_idx.
					Close();
				}
			}
			catch (Exception ex)
			{
				dbg_str = "Form_Config func_update_UI type: " + type + ", Exception: " + ex.Message + "\r\n";
				show_dbg_msg_callback((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}

		/// <summary>
		/// Scratch text for exception reports. Several handlers share it and each use overwrites
		/// it.
		/// </summary>
		private string dbg_str;
		/// <summary>
		/// Takes Form_Search.UI_TYPE codes: SCH_DBG_WND for debug text, SHOW_MSG_BOX for operator
		/// messages and validation failures, and CLOSE_CFG with list_idx when the form closes.
		/// </summary>
		public delegate void show_dbg_msg(int type, object argv);
		/// <summary>
		/// Every message, validation failure and the close notice leave the form through this
		/// delegate.
		/// </summary>
		private show_dbg_msg show_dbg_msg_callback;
		
		private callback_update_UI handle_update_ui = null;
		/// <summary>
		/// Runs system_init once. Form_Config_Shown starts it as its last step.
		/// </summary>
		private System.Threading.Thread db_operate_thread;
		
		/// <summary>
		/// The index matches the device code: ip_cfg 0 is Static and 1 is DHCP. toggle_ip_cfg uses
		/// this to lock the address rows.
		/// </summary>
		static string[] ipcfg_set = {"Static", "DHCP"};
		/// <summary>
		/// Full interface list, used for UART1. Later ports get serial_interface_set1, which has no
		/// RS-422. The stored mode is the list index.
		/// </summary>
		static string[] serial_interface_set0 = {"RS-232", "RS-485", "RS-422"};
		static string[] serial_interface_set1 = {"RS-232", "RS-485"};
		
		/// <summary>
		/// Baud rates are matched by text through get_idx, not by index. A stored rate missing from
		/// this list shows as the first entry.
		/// </summary>
		static string[] serial_baud_set = {"460800", "230400", "115200", "57600", "38400", "19200", "9600", "7200", "4800", "2400", "1200"};
		/// <summary>
		/// Parity and flow-control codes are list indexes. Data bits are shown at index databits -
		/// 5 and stop bits at stopbits - 1, so databits 8 lands on index 3.
		/// </summary>
		static string[] serial_parity_set = {"NONE", "EVEN", "ODD", "SPACE", "MARK"};
		static string[] serial_databits_set = {"5", "6", "7", "8"};
		static string[] serial_stopbits_set = {"1", "2"};
		static string[] serial_flowctl_set = {"NONE", "RTS/CTS", "XON/XOFF"};
		/// <summary>
		/// Two-entry flow-control list, used only for the Modbus IO class.
		/// </summary>
		static string[] serial_flowctl_set_485 = {"NONE", "XON/XOFF"};
		/// <summary>
		/// The index equals the device opmode code (0 Slave RTU up to 9 Programmable).
		/// add_comboxgrp_row shows the entry at the stored code, and cmb_select_chg recovers the
		/// code by matching the chosen text against this array.
		/// </summary>
		static string[] opmode_value = {"Slave RTU Mode", "Slave ASCII Mode", "Master RTU Mode", "Master ASCII Mode", "TCP Server Mode", "TCP Client Mode", "Modbus TCP", "Modbus RTU", "Modbus ASCII", "Programmable Mode"};
		/// <summary>
		/// Values of client.connectWhen: 0 Startup, 1 Serial data in.
		/// </summary>
		static string[] tc_cw_set = {"Startup" , "Serial data in"};
		/// <summary>
		/// Shared Disable/Enable list. Its index is stored directly as the 0/1 enable flag, and
		/// get_cmb_enable_sidx reverses that mapping for the alarm grids.
		/// </summary>
		static string[] enable_set = {"Disable" , "Enable"};
		static string[] onoff_set = {"OFF" , "ON"};
		static string[] HighLow_set = {"Low" , "High"};
		/// <summary>
		/// TCP console choices, mapped onto ConsolePortEn bits in cmb_select_chg: index 1 sets bit
		/// 1, and index 2 sets bits 1 and 2.
		/// </summary>
		static string[] cns_enable_set = {"Disable" , "Enable", "Debug Message Enable"};
		static string[] dio_value_set = {"0" , "1"};
		/// <summary>
		/// Eleven ranges. Even indexes (the ± ranges) store polar 0, odd indexes store polar 1, and
		/// the last entry stands alone. The polar/range arithmetic is in Form_Config_Shown and
		/// cmb_select_chg.
		/// </summary>
		static string[] ai_range_value_set = {"-150mV~150mV" , "0~150mV", "-500mV~500mV" , "0~500mV", "-1V~1V" , "0~1V", "-5V~5V" , "0~5V", "-10V~10V" , "0~10V", "0~20mA"};
		/// <summary>
		/// sample_rate is stored one above the index, so 1 Hz is index 0.
		/// </summary>
		static string[] sample_rate_set = {"1 Hz" , "2 Hz", "3 Hz", "4 Hz", "5 Hz", "6 Hz", "7 Hz", "8 Hz", "9 Hz", "10 Hz" , "11 Hz", "12 Hz"};
		static string[] tc_degree_set = {"Celsius" , "Fahrenheit"};
		
		/// <summary>
		/// Static, so every open Form_Config shares one list. make_opmode_list clears it and
		/// rebuilds it from the current device before any row reads it.
		/// </summary>
		static ArrayList opmode_set_list = new ArrayList();
		
		/// <summary>
		/// The index equals the NTP sync hour.
		/// </summary>
		static string[] hour_set = {"00:00", "01:00", "02:00", "03:00", "04:00", "05:00", "06:00", "07:00", "08:00", "09:00", "10:00", "11:00", "12:00", "13:00", "14:00", "15:00", "16:00", "17:00", "18:00", "19:00", "20:00", "21:00", "22:00", "23:00"};
		/// <summary>
		/// ntp_app.timezone is the index into this list, not an offset. For example, index 15 is
		/// -11 Hour.
		/// </summary>
		static string[] timezone_set = {"GMT 0 Hour", "+1 Hour", "+2 Hour", "+3 Hour", "+4 Hour", "+5 Hour", "+5.5 Hour", "+6 Hour", "+7 Hour", "+7.5 Hour", "+8 Hour", "+9 Hour", "+9.5 Hour", "+10 Hour", "+12 Hour", "-11 Hour", "-10 Hour", "-9 Hour", "-8 Hour", "-7 Hour", "-6 Hour", "-5 Hour", "-4 Hour", "-3 Hour", "-2 Hour", "-1 Hour"};
		/// <summary>
		/// Alarm comparison codes: 0 is &lt;= and 1 is &gt;=.
		/// </summary>
		static string[] alarm_sen_type_set = { "<=", ">="};
		static string[] alarm_sen_unit_set = { "C", "F"};
		/// <summary>
		/// DI alarm trigger codes 0 to 2.
		/// </summary>
		static string[] alarm_di_type_set = { "LOW", "HIGH", "CHANGE"};
		/// <summary>
		/// DO actions for the Bluemix factory-reset row. The chosen index is stored in do_bm_value.
		/// </summary>
		static string[] DO_Action_set = {"NONE", "Low", "High"};
		
		private System.Threading.Thread 		exec_thread;
		private bool		_run_flag;
		private udp_tftp 	tftp_func;
		
		/// <summary>
		/// The single settings object shared with exec_config and the helper dialogs. Handlers
		/// write into it while the user edits, and check_settings completes it before a save.
		/// </summary>
		Device_Settings 	dev_settings;
		/// <summary>
		/// Confirmation and message dialog. system_init creates it on the worker thread, and every
		/// button handler reuses it.
		/// </summary>
		Form_myMsg			myMsgBox;
		
//standard
		Dlg_select_file		select_file_dlg;
		Dlg_log_file		save_log_dlg;
		/// <summary>
		/// Created on SYS_INIT and reused for both ports.
		/// </summary>
		Form_MB_TSlvTbl		mb_tcpslave_tbl;
		
		/// <summary>
		/// Runs device actions. Callers set cmd_mode before each Form_waitMsg run: 0 save, 1
		/// reboot, 2 default, 4 before the disconnect dialog, 3 disconnect, 5 confirm command.
		/// </summary>
		exec_config			exec_proc;
		private delegate int delegate_noarg_intret();
		private delegate_noarg_intret	dg_void_int;
		
		/// <summary>
		/// Body of the worker thread. It asks the UI thread to enable the panels, then creates
		/// myMsgBox. Any exception shows a MessageBox and closes the form.
		/// </summary>
		void system_init()
		{
			try
			{
				generic_update_UI((int)UI_TYPE.SYS_INIT, 0);
				myMsgBox = new Form_myMsg();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				Close();
			}
		}
		
		/// <summary>
		/// Appends a two-cell row: a read-only title in column 0 and the value in column 1. Column
		/// 0's Tag gets the key that get_rowidx, check_item and cmb_select_chg use. Column 1's Tag
		/// gets the help text that row_enter_proc shows. An empty tag marks a row that check_item
		/// ignores.
		/// </summary>
		void add_text_row(DataGridView dgv, string tital, string value, ROW_TXT_TYPE text_type, string tag, string detail_exp)
		{
			DataGridViewRow row = new DataGridViewRow();
			DataGridViewTextBoxCell title_cell = new DataGridViewTextBoxCell();
			DataGridViewTextBoxCell value_cell = new DataGridViewTextBoxCell();
			
			row.Height = 20;
			title_cell.Value = tital;
			row.Cells.Add(title_cell);
			title_cell.ReadOnly = true;
			value_cell.Value = value;
			row.Cells.Add(value_cell);
			
			// Title rows are green, fully read-only and a little shorter. READ_WRITE leaves the
			// value cell editable.
			if(text_type == ROW_TXT_TYPE.TITAL)
			{
				value_cell.ReadOnly = true;
				row.DefaultCellStyle.BackColor = Color.LightGreen;
				row.Height = 18;
			}
			else if(text_type == ROW_TXT_TYPE.READ_ONLY)
			{
				value_cell.ReadOnly = true;
			}
			
			row.Resizable = DataGridViewTriState.False;
			dgv.Rows.Add(row);
			
			// The row just added is always the last one, so Count - 1 addresses it.
			int row_idx = dgv.Rows.Count - 1;
			dgv.Rows[row_idx].Cells[0].Tag = tag;
			dgv.Rows[row_idx].Cells[1].Tag = detail_exp;
		}
		
		/// <summary>
		/// Appends a title row with a combo. The combo starts on value[0] and moves to
		/// value[select_value] only when the index is in range, so code 7 for a two-item list shows
		/// the first item. Most of these combos are later stored by index through cmb_select_chg.
		/// </summary>
		void add_combox_row(DataGridView dgv, string tital, string[] value, int select_value, string tag, string detail_exp)
		{
			DataGridViewRow row = new DataGridViewRow();
			DataGridViewTextBoxCell title_cell = new DataGridViewTextBoxCell();
			DataGridViewComboBoxCell combo_cell = new DataGridViewComboBoxCell();
			
			row.Height = 20;
			title_cell.Value = tital;
			combo_cell.Value = value[0];
			foreach(string item in value)
				combo_cell.Items.Add(item);
			if(select_value >= 0 && select_value < value.Length)
				combo_cell.Value = value[select_value];
			
			row.Cells.Add(title_cell);
			title_cell.ReadOnly = true;
			row.Cells.Add(combo_cell);
			row.Resizable = DataGridViewTriState.False;
			dgv.Rows.Add(row);
			
			int row_idx = dgv.Rows.Count - 1;
			dgv.Rows[row_idx].Cells[0].Tag = tag;
			dgv.Rows[row_idx].Cells[1].Tag = detail_exp;
		}
		
		/// <summary>
		/// Like add_combox_row, but the items come from a grouped list that contains header lines,
		/// while the selection is looked up by code in org_value. The selected text must therefore
		/// also appear in value. An empty list adds no row at all, so devices without op-mode
		/// support get no Operation row.
		/// </summary>
		void add_comboxgrp_row(DataGridView dgv, string tital, ArrayList value, string[] org_value, int select_value, string tag, string detail_exp)
		{
			if(value.Count == 0 || org_value.Length == 0)
				return;
			
			DataGridViewRow row = new DataGridViewRow();
			DataGridViewTextBoxCell title_cell = new DataGridViewTextBoxCell();
			DataGridViewComboBoxCell combo_cell = new DataGridViewComboBoxCell();
			
			row.Height = 20;
			title_cell.Value = tital;
			// Starts on the first list entry, which is a group header when the list has one.
			combo_cell.Value = value[0];
			for(int i = 0; i < value.Count; i++)
				combo_cell.Items.Add(value[i]);
			if(select_value >= 0 && select_value < org_value.Length)
				combo_cell.Value = org_value[select_value];
			
			row.Cells.Add(title_cell);
			title_cell.ReadOnly = true;
			row.Cells.Add(combo_cell);
			row.Resizable = DataGridViewTriState.False;
			dgv.Rows.Add(row);
			
			int row_idx = dgv.Rows.Count - 1;
			dgv.Rows[row_idx].Cells[0].Tag = tag;
			dgv.Rows[row_idx].Cells[1].Tag = detail_exp;
		}
		
		/// <summary>
		/// Adds a row with the cells reversed: the button sits in column 0 and carries the key tag,
		/// and the title text sits in column 1 and carries the help text.
		/// dataGridView_dev_settings_CellClick finds this row by its "MBM SlvTbl" tag and rewrites
		/// column 1 with the new slave count.
		/// </summary>
		void add_button_row(DataGridView dgv, string tital, string value, string tag, string detail_exp)
		{
			DataGridViewRow row = new DataGridViewRow();
			DataGridViewTextBoxCell title_cell = new DataGridViewTextBoxCell();
			DataGridViewButtonCell button_cell = new DataGridViewButtonCell();
			
			row.Height = 20;
			title_cell.Value = tital;
			button_cell.Value = value;
			row.Cells.Add(button_cell);
			row.Cells.Add(title_cell);
			title_cell.ReadOnly = true;
			dgv.Rows.Add(row);
			
			int row_idx = dgv.Rows.Count - 1;
			dgv.Rows[row_idx].Cells[0].Tag = tag;
			dgv.Rows[row_idx].Cells[1].Tag = detail_exp;
		}
		
		/// <summary>
		/// Adds two rows for one optional value. The first is a read-only caption row tagged tag +
		/// " title", so datapacking_panel can hide it together with its value row. The second has a
		/// checkbox in column 0 and the value in column 1. An unchecked box makes the value
		/// read-only, and check_item skips read-only values, so the matching dpcfg bit stays clear.
		/// </summary>
		void add_ckbox_row(DataGridView dgv, string tital, int ck_value, string in_value, string tag, string detail_exp)
		{
			DataGridViewRow title_row = new DataGridViewRow();
			DataGridViewRow value_row = new DataGridViewRow();
			DataGridViewCheckBoxCell check_cell = new DataGridViewCheckBoxCell();
			DataGridViewTextBoxCell enable_cell = new DataGridViewTextBoxCell();
			DataGridViewTextBoxCell title_cell = new DataGridViewTextBoxCell();
			DataGridViewTextBoxCell value_cell = new DataGridViewTextBoxCell();
			
			title_row.Height = 20;
			enable_cell.Value = "Enable";
			title_cell.Value = tital;
			title_row.Cells.Add(enable_cell);
			enable_cell.ReadOnly = true;
			title_row.Cells.Add(title_cell);
			title_cell.ReadOnly = true;
			dgv.Rows.Add(title_row);
			
			int row_idx = dgv.Rows.Count - 1;
			dgv.Rows[row_idx].Cells[0].Tag = tag + " title";
			dgv.Rows[row_idx].Cells[1].Tag = "";
			
			// ck_value is 0 or 1, taken from one dpcfg bit.
			check_cell.Value = ck_value;
			value_row.Cells.Add(check_cell);
			value_cell.Value = in_value;
			value_row.Cells.Add(value_cell);
			dgv.Rows.Add(value_row);
			
			row_idx = dgv.Rows.Count - 1;
			dgv.Rows[row_idx].Cells[0].Tag = tag;
			dgv.Rows[row_idx].Cells[1].Tag = detail_exp;
			if(ck_value == 0)
				dgv.Rows[row_idx].Cells[1].ReadOnly = true;
		}
		
		/// <summary>
		/// Linear search over the column 0 tags. It returns the first match, or -1 when no row has
		/// the tag. Rows with a null tag are skipped.
		/// </summary>
		int get_rowidx(DataGridView dgv, string tag_name)
		{
			try
			{
				for(int i = 0; i < dgv.RowCount; i++)
				{
					if(dgv.Rows[i].Cells[0].Tag != null)
					{
						string name = dgv.Rows[i].Cells[0].Tag.ToString();
						if(name.Equals(tag_name))
							return i;
					}
				}
				return -1;
			}
			catch (Exception ex)
			{
				throw new Exception("get_rowidx:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Copies one row's text into dev_settings through exec_proc.set_dev_settings, keyed by the
		/// row tag. It returns true without copying for null or empty tags, hidden rows, read-only
		/// values and combo rows already stored by cmb_select_chg. It returns false when
		/// set_dev_settings rejects the value, and check_settings then shows exec_proc.msg.
		/// </summary>
		bool check_item(DataGridView dgv, int row_idx)
		{
			try
			{
				if(dgv.Rows[row_idx].Cells[0].Tag == null)
					return true;
				// Hidden rows belong to modes that are not selected, so their values are neither
				// checked nor copied.
				if(!dgv.Rows[row_idx].Visible)
					return true;
				
				string name = dgv.Rows[row_idx].Cells[0].Tag.ToString();
				// Combos such as br_u1, db_u1 and sb_u1 do not carry these prefixes. Their display
				// text, such as "115200" or "8", goes through set_dev_settings like a typed value.
				if(name.Equals("") || name.IndexOf("cmb_") >= 0 || name.IndexOf("u8_pov_") >= 0 || name.IndexOf("ai_") >= 0 || name.IndexOf("tc_") >= 0)
					return true;
				if(dgv.Rows[row_idx].Cells[1].ReadOnly)
					return true;
				
				string value;
				if(dgv.Rows[row_idx].Cells[1].Value == null)
					value = "";
				else
					value = dgv.Rows[row_idx].Cells[1].Value.ToString();
				
				// Blank gateway, MQTT and filter addresses are sent as 0.0.0.0. check_settings
				// tests the MQTT address against that value.
				if(name.IndexOf("ip_ft_") >= 0 || name.IndexOf("ip_gw") >= 0 || name.IndexOf("ip_mqtt") >= 0)
				{
					if(value.Equals(""))
						value = "0.0.0.0";
				}
				
				if(exec_proc.set_dev_settings(name, value) != 0)
					return false;
				
				// Records which packing options are enabled: bit 1 interval, bit 2 force length,
				// bit 4 delimiter. A value row only gets this far when its checkbox made it
				// editable. With interval and delimiter ticked, dpcfg ends as 5.
				for(int i = 0; i < dev_settings.uart_cfg.Length; i++)
				{
					if(name.Equals("tm_u" + (i + 1) + "dpms"))
						dev_settings.uart_cfg[i].dpcfg |= 1;
					else if(name.Equals("fl_u" + (i + 1) + "dp"))
						dev_settings.uart_cfg[i].dpcfg |= 2;
					if(name.Equals("dc_u" + (i + 1) + "dp"))
						dev_settings.uart_cfg[i].dpcfg |= 4;
				}
				return true;
			}
			catch (Exception ex)
			{
				throw new Exception("check_item:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Maps enable-combo text back to its index. 255 means not found, including a null string
		/// caught below.
		/// </summary>
		int get_cmb_enable_sidx(string value_str)
		{
			try
			{
				for(int i = 0; i < enable_set.Length; i++)
				{
					if(value_str.Equals(enable_set[i]))
						return i;
				}
				return 255;
			}
			catch (Exception)
			{
				return 255;
			}
		}
		
		/// <summary>
		/// Maps comparison text to its code, or 255 when there is no match.
		/// </summary>
		int get_alarm_type_sidx(string value_str)
		{
			try
			{
				for(int i = 0; i < alarm_sen_type_set.Length; i++)
				{
					if(value_str.Equals(alarm_sen_type_set[i]))
						return i;
				}
				return 255;
			}
			catch (Exception)
			{
				return 255;
			}
		}
		
		/// <summary>
		/// Maps DI trigger text to its code, or 255 when there is no match.
		/// </summary>
		int get_alarm_di_type_sidx(string value_str)
		{
			try
			{
				for(int i = 0; i < alarm_di_type_set.Length; i++)
				{
					if(value_str.Equals(alarm_di_type_set[i]))
						return i;
				}
				return 255;
			}
			catch (Exception)
			{
				return 255;
			}
		}
		
		/// <summary>
		/// Maps unit text to its code, or 255 when there is no match.
		/// </summary>
		int get_alarm_unit_sidx(string value_str)
		{
			try
			{
				for(int i = 0; i < alarm_sen_unit_set.Length; i++)
				{
					if(value_str.Equals(alarm_sen_unit_set[i]))
						return i;
				}
				return 255;
			}
			catch (Exception)
			{
				return 255;
			}
		}
		
		/// <summary>
		/// Reads the rows of whichever alarm tab Form_Config_Shown inserted back into dev_settings,
		/// grid row i into list entry i. Columns are read by fixed position, in the cell order of
		/// the alarm_*_add_row helpers. It returns 1 at the first combo text not found in its set;
		/// earlier rows are already written by then. It returns 0 otherwise, including when no
		/// alarm tab is present.
		/// </summary>
		int check_alarm_settings()
		{
			try
			{
				int sidx;
				string no_str;
				
				if(tabCtl_cfg.Contains(tab_alarm_2010))
				{
					for(int i = 0; i < dev_settings.alarm_sensor_max; i++)
					{
						// Rows are indexed up to alarm_sensor_max, the same count
						// alarm_sensor_show added.
						DataGridViewRow row = dataGridView_sensor_alarm.Rows[i];
						
						sidx = get_cmb_enable_sidx(row.Cells[0].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_sensor_list[i].enable = sidx;
						dev_settings.alarm_sensor_list[i].sensor_id = row.Cells[1].Value.ToString();
						
						sidx = get_alarm_type_sidx(row.Cells[2].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_sensor_list[i].type = sidx;
						dev_settings.alarm_sensor_list[i].float_value = row.Cells[3].Value.ToString();
						
						sidx = get_alarm_unit_sidx(row.Cells[4].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_sensor_list[i].unit = sidx;
						dev_settings.alarm_sensor_list[i].do_act = row.Cells[5].Value.ToString();
					}
					
					for(int i = 0; i < dev_settings.alarm_di_max; i++)
					{
						DataGridViewRow row = dataGridView_di_alarm.Rows[i];
						
						sidx = get_cmb_enable_sidx(row.Cells[0].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_di_list[i].enable = sidx;
						
						no_str = row.Cells[1].Value.ToString();
						// The placeholder means no input is chosen and is stored as 0. Otherwise
						// the text loses its three-character prefix, so "DI#3" stores 3.
						if(no_str.Equals("--Select DI No.--"))
							dev_settings.alarm_di_list[i].di_no = 0;
						else
							dev_settings.alarm_di_list[i].di_no = Convert.ToInt16(no_str.Substring(3));
						
						sidx = get_alarm_di_type_sidx(row.Cells[2].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_di_list[i].type = sidx;
						dev_settings.alarm_di_list[i].do_act = row.Cells[3].Value.ToString();
					}
				}
				else if(tabCtl_cfg.Contains(tab_alarm_2017))
				{
					for(int i = 0; i < dev_settings.alarm_ai_max; i++)
					{
						DataGridViewRow row = dataGridView_ai_alarm.Rows[i];
						
						sidx = get_cmb_enable_sidx(row.Cells[0].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_ai_list[i].enable = sidx;
						Console.WriteLine("[" + i + "]:enable:" + dev_settings.alarm_ai_list[i].enable);
						
						no_str = row.Cells[1].Value.ToString();
						// Same placeholder and prefix handling as the DI rows, here for "AI#n".
						if(no_str.Equals("--Select AI No.--"))
							dev_settings.alarm_ai_list[i].ai_no = 0;
						else
							dev_settings.alarm_ai_list[i].ai_no = Convert.ToInt16(no_str.Substring(3));
						
						sidx = get_alarm_type_sidx(row.Cells[2].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_ai_list[i].type = sidx;
						dev_settings.alarm_ai_list[i].float_value = row.Cells[3].Value.ToString();
						dev_settings.alarm_ai_list[i].do_act = row.Cells[4].Value.ToString();
					}
				}
				else if(tabCtl_cfg.Contains(tab_alarm_2018))
				{
					// The TC-type tab holds TC rows and its own DI grid, and both are read here.
					for(int i = 0; i < dev_settings.alarm_tc_max; i++)
					{
						DataGridViewRow row = dataGridView_tc_alarm.Rows[i];
						
						sidx = get_cmb_enable_sidx(row.Cells[0].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_tc_list[i].enable = sidx;
						Console.WriteLine("[" + i + "]:enable:" + dev_settings.alarm_tc_list[i].enable);
						
						no_str = row.Cells[1].Value.ToString();
						if(no_str.Equals("--Select TC No.--"))
							dev_settings.alarm_tc_list[i].tc_no = 0;
						else
							dev_settings.alarm_tc_list[i].tc_no = Convert.ToInt16(no_str.Substring(3));
						
						sidx = get_alarm_type_sidx(row.Cells[2].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_tc_list[i].type = sidx;
						dev_settings.alarm_tc_list[i].float_value = row.Cells[3].Value.ToString();
						dev_settings.alarm_tc_list[i].do_act = row.Cells[4].Value.ToString();
					}
					
					for(int i = 0; i < dev_settings.alarm_di_max; i++)
					{
						// Reads the DI grid filled by alarm_di_show(8), not the one on the sensor
						// tab.
						DataGridViewRow row = dataGridView_di_alarm_2018.Rows[i];
						
						sidx = get_cmb_enable_sidx(row.Cells[0].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_di_list[i].enable = sidx;
						
						no_str = row.Cells[1].Value.ToString();
						if(no_str.Equals("--Select DI No.--"))
							dev_settings.alarm_di_list[i].di_no = 0;
						else
							dev_settings.alarm_di_list[i].di_no = Convert.ToInt16(no_str.Substring(3));
						
						sidx = get_alarm_di_type_sidx(row.Cells[2].Value.ToString());
						if(sidx == 255)
							return 1;
						dev_settings.alarm_di_list[i].type = sidx;
						dev_settings.alarm_di_list[i].do_act = row.Cells[3].Value.ToString();
					}
				}
				return 0;
			}
			catch (Exception ex)
			{
				throw new Exception("check_alarm_settings:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Maps DO action text to its index, or 255 when there is no match.
		/// </summary>
		int get_DO_Action_set_sidx(string value_str)
		{
			try
			{
				for(int i = 0; i < DO_Action_set.Length; i++)
				{
					if(value_str.Equals(DO_Action_set[i]))
						return i;
				}
				return 255;
			}
			catch (Exception)
			{
				return 255;
			}
		}
		
		/// <summary>
		/// Reads the single factory-reset row: cell i gives do_bm_value[i]. It reads as many cells
		/// as both do_bm_value and the device's digital outputs allow, the same bound
		/// bluemix_factory_reset_show used. It returns 1 on an unknown action text.
		/// </summary>
		int check_bluemix_cmd_settings()
		{
			try
			{
				for(int i = 0; i < dev_settings.do_bm_value.Length && i < dev_settings.spt_hw.digital_output; i++)
				{
					int sidx = get_DO_Action_set_sidx(dataGridView_dm_freset.Rows[0].Cells[i].Value.ToString());
					if(sidx == 255)
						return 1;
					dev_settings.do_bm_value[i] = sidx;
				}
				return 0;
			}
			catch (Exception ex)
			{
				throw new Exception("check_bluemix_cmd_settings:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Checks the settings and copies the final values before a save. It scans both grids
		/// through check_item, then applies cross-field rules that depend on the device class. The
		/// first failure shows a message through the callback and returns false. Exceptions are
		/// wrapped with this method's name.
		/// </summary>
		bool check_settings()
		{
			try
			{
				int value;
				
				// Clears dpcfg so that only options still ticked are set again by check_item.
				for(int i = 0; i < dev_settings.uart_cfg.Length; i++)
					dev_settings.uart_cfg[i].dpcfg = 0;
				
				for(int row = 0; row < dataGridView_dev_settings.RowCount; row++)
				{
					if(!check_item(dataGridView_dev_settings, row))
					{
						// The row number is reported 1-based, as the user counts rows.
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Basic Settings:\r\n" + dataGridView_dev_settings.Rows[row].Cells[0].Value.ToString() + ":\r\n" + exec_proc.msg + " [Row:" + (row + 1) + "]");
						return false;
					}
				}
				
				for(int row = 0; row < dataGridView_misc.RowCount; row++)
				{
					if(!check_item(dataGridView_misc, row))
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Advanced Options:\r\n" + dataGridView_misc.Rows[row].Cells[0].Value.ToString() + ":\r\n" + exec_proc.msg + " [Row:" + (row + 1) + "]");
						return false;
					}
				}
				
				// Modbus gateway ranges: interval timeout 1 to 65535 and force length 1 to 1024
				// when enabled. The upper bounds are tested even when an option is off.
				if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MB_GATEWAY)
				{
					for(int i = 0; i < dev_settings.uart_cfg.Length; i++)
					{
						value = Convert.ToInt32(dev_settings.uart_cfg[i].DP_Ms);
						if((dev_settings.uart_cfg[i].dpcfg & 1) != 0)
						{
							if(dev_settings.uart_cfg[i].DP_Ms.Equals(""))
							{
								show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Interval Timeout ms blank");
								return false;
							}
							if(value == 0)
							{
								show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Interval Timeout ms\r\nshould be (1~65535)");
								return false;
							}
						}
						if(value > 65535)
						{
							show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Interval Timeout ms\r\nshould be (1~65535)");
							return false;
						}
						
						value = Convert.ToInt32(dev_settings.uart_cfg[i].DP_Fl);
						if((dev_settings.uart_cfg[i].dpcfg & 2) != 0)
						{
							if(dev_settings.uart_cfg[i].DP_Fl.Equals(""))
							{
								show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Force Length blank");
								return false;
							}
							if(value == 0)
							{
								show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Force Length\r\nshould be (1~1024)");
								return false;
							}
						}
						if(value > 1024)
						{
							show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Force Length\r\nshould be (1~1024)");
							return false;
						}
						Console.WriteLine("DP_Fl:" + value);
					}
					
					// In the slave modes (opmode 0 and 1) the response timeout may not be shorter
					// than the interval timeout: 100 against 200 is rejected, and 200 against 200
					// passes.
					for(int i = 0; i < dev_settings.uart_cfg.Length; i++)
					{
						if(dev_settings.uart_cfg[i].opmode == 0 || dev_settings.uart_cfg[i].opmode == 1)
						{
							int resp_tm = Convert.ToInt32(dev_settings.uart_cfg[i].MBS_Resp_Tm);
							int interval_tm = Convert.ToInt32(dev_settings.uart_cfg[i].DP_Ms);
							if(resp_tm < interval_tm)
							{
								show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Response Timeout ms < Interval Timeout ms");
								return false;
							}
						}
					}
				}
				
				// MQTT client rules, applied only when the client is enabled: the remote IP is
				// set, ping is 1 to 240, alive is non-zero and not below ping, and report is 1 to
				// 65520. With ping 60 and alive 30, the save stops at the PingReq > Alive check.
				if(dev_settings.supportMQTT && dev_settings.mqtt_app.enable == 1)
				{
					if(dev_settings.mqtt_app.rip.Equals("0.0.0.0"))
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "MQTT Remote IP can't be blank");
						return false;
					}
					int ping_sec = Convert.ToInt32(dev_settings.mqtt_app.ping_timeout_sec);
					if(ping_sec == 0 || ping_sec > 240)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "MQTT PingReq should be 1~240");
						return false;
					}
					int alive_sec = Convert.ToInt32(dev_settings.mqtt_app.alive_timeout_sec);
					if(alive_sec == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "MQTT Alive should't be 0");
						return false;
					}
					// Ping and alive are compared as whole seconds after conversion. Equal values
					// pass.
					if(ping_sec > alive_sec)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "MQTT PingReq > Alive");
						return false;
					}
					value = Convert.ToInt32(dev_settings.mqtt_app.report_interval_sec);
					if(value == 0 || value > 65520)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "MQTT Report should be 1~65520");
						return false;
					}
				}
				
				// Bluemix requires org, device type and token, a non-zero alive time and a report
				// time of 1 to 65520. It then reads the alarm grids and the DO command row into
				// dev_settings.
				if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
				{
					if(dev_settings.blmix_app.org.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Bluemix org blank");
						return false;
					}
					if(dev_settings.blmix_app.type.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Bluemix device type blank");
						return false;
					}
					if(dev_settings.blmix_app.token.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Bluemix device token blank");
						return false;
					}
					value = Convert.ToInt32(dev_settings.blmix_app.alive_timeout_sec);
					if(value == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Bluemix Alive should't be 0");
						return false;
					}
					value = Convert.ToInt32(dev_settings.blmix_app.report_interval_sec);
					if(value == 0 || value > 65520)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Bluemix Report should be 1~65520");
						return false;
					}
					// A failure in either table ends the check here.
					if(check_alarm_settings() != 0)
						return false;
					if(check_bluemix_cmd_settings() != 0)
						return false;
				}
				
				// Remote-mode strings must be present and within length: keys, topics and Location
				// at most 32 characters, remote MAC at most 12.
				if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_RM)
				{
					if(dev_settings.mqtt_rm.local_key.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "local key can't be blank");
						return false;
					}
					if(dev_settings.mqtt_rm.local_topic.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "local topic can't be blank");
						return false;
					}
					if(dev_settings.mqtt_rm.remote_key.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "remote key can't be blank");
						return false;
					}
					if(dev_settings.mqtt_rm.remote_topic.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "remote topic can't be blank");
						return false;
					}
					if(dev_settings.mqtt_rm.remote_mac.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "remote mac can't be blank");
						return false;
					}
					if(dev_settings.Location.Length == 0)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Location can't be blank");
						return false;
					}
					if(dev_settings.mqtt_rm.local_key.Length > 32)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "32 bytes most in local key");
						return false;
					}
					if(dev_settings.mqtt_rm.local_topic.Length > 32)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "32 bytes most in local topic");
						return false;
					}
					if(dev_settings.mqtt_rm.remote_key.Length > 32)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "32 bytes most in remote key");
						return false;
					}
					if(dev_settings.mqtt_rm.remote_topic.Length > 32)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "32 bytes most in remote topic");
						return false;
					}
					if(dev_settings.mqtt_rm.remote_mac.Length > 12)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "12 bytes most in remote mac");
						return false;
					}
					if(dev_settings.Location.Length > 32)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "32 bytes most in Location");
						return false;
					}
				}
				
				// NTP needs a server name only when sync is enabled.
				if(dev_settings.supportNTP && dev_settings.ntp_app.enable == 1 && dev_settings.ntp_app.server.Equals(""))
				{
					show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "NTP Server can't be blank");
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				throw new Exception("check_settings:" + ex.Message);
			}
		}
		
		/// <summary>
		/// The save runs only after check_settings passes and the user confirms.
		/// </summary>
		void btn_save_Click(object sender, EventArgs e)
		{
			try
			{
				if(check_settings())
				{
					myMsgBox.show_msg("Save to device now?");
					if(myMsgBox.ShowDialog() == DialogResult.OK)
						save_to_device();
				}
			}
			catch (Exception ex)
			{
				throw new Exception("btn_save_Click:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Uses cmd_mode 0 on the shared exec_proc inside a modal wait dialog. If "Finished" is
		/// absent from the result text, or found only at index 0, the text is shown and the form
		/// stays open. Otherwise the form announces the reboot and closes.
		/// </summary>
		void save_to_device()
		{
			try
			{
				exec_proc.cmd_mode = 0;
				Form_waitMsg wait_dlg = new Form_waitMsg(exec_proc);
				wait_dlg.ShowDialog();
				if(wait_dlg.result_str.IndexOf("Finished") <= 0)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, wait_dlg.result_str);
					return;
				}
				generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Save to device finished.\r\nDevice rebooting now");
				generic_update_UI((int)UI_TYPE.FORM_CLOSE, 0);
			}
			catch (Exception ex)
			{
				throw new Exception("save_to_device" + ex.Message);
			}
		}
		
		/// <summary>
		/// Returns the index of value in value_set by exact text, or 0 when it is absent.
		/// </summary>
		int get_idx(string[] value_set, string value)
		{
			for(int i = 0; i < value_set.Length; i++)
			{
				if(value_set[i].Equals(value))
					return i;
			}
			return 0;
		}
		
		/// <summary>
		/// Locks the address rows whenever ip_cfg is not 0 (Static). DNS rows exist, and are
		/// locked, only when dns_support is set.
		/// </summary>
		void toggle_ip_cfg()
		{
			int ip_row = get_rowidx(dataGridView_dev_settings, "ip_ip");
			int nm_row = get_rowidx(dataGridView_dev_settings, "ip_nm");
			int gw_row = get_rowidx(dataGridView_dev_settings, "ip_gw");
			int dns_pri_row = 0;
			int dns_sec_row = 0;
			if(dev_settings.dns_support)
			{
				dns_pri_row = get_rowidx(dataGridView_dev_settings, "ip_dns_pri");
				dns_sec_row = get_rowidx(dataGridView_dev_settings, "ip_dns_sec");
			}
			
			bool read_only = (dev_settings.ip_cfg != 0);
			dataGridView_dev_settings.Rows[ip_row].Cells[1].ReadOnly = read_only;
			dataGridView_dev_settings.Rows[nm_row].Cells[1].ReadOnly = read_only;
			dataGridView_dev_settings.Rows[gw_row].Cells[1].ReadOnly = read_only;
			if(dev_settings.dns_support)
			{
				dataGridView_dev_settings.Rows[dns_pri_row].Cells[1].ReadOnly = read_only;
				dataGridView_dev_settings.Rows[dns_sec_row].Cells[1].ReadOnly = read_only;
			}
		}
		
		/// <summary>
		/// Shows or hides the row with the given tag. A missing tag is ignored, so panels may name
		/// rows that a device class never added.
		/// </summary>
		void grid_row_visible(DataGridView dgv, string tag_name, bool en)
		{
			try
			{
				int row_idx = get_rowidx(dgv, tag_name);
				if(row_idx >= 0)
					dgv.Rows[row_idx].Visible = en;
			}
			catch (Exception ex)
			{
				throw new Exception("grid_row_visible:" + ex.Message);
			}
		}
		
		void tcmd_panel(bool show_en)
		{
			try
			{
				grid_row_visible(dataGridView_misc, "pt_cmd", show_en);
				grid_row_visible(dataGridView_misc, "tm_tcmd_idle", show_en);
				grid_row_visible(dataGridView_misc, "tm_tcmd_alv", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("tcmd_panel:" + ex.Message);
			}
		}
		
		/// <summary>
		/// The command-port rows follow CommandPortEn: any non-zero value shows them.
		/// </summary>
		void toggle_cmd()
		{
			tcmd_panel(dev_settings.CommandPortEn != 0);
		}
		
		void web_panel(bool show_en)
		{
			try
			{
				grid_row_visible(dataGridView_misc, "pt_web", show_en);
				grid_row_visible(dataGridView_misc, "tm_web_idle", show_en);
				grid_row_visible(dataGridView_misc, "tm_web_alv", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("web_panel:" + ex.Message);
			}
		}
		
		/// <summary>
		/// The web rows follow WebPortEn in the same way.
		/// </summary>
		void toggle_web()
		{
			web_panel(dev_settings.WebPortEn != 0);
		}
		
		void tcns_panel(bool show_en)
		{
			try
			{
				grid_row_visible(dataGridView_misc, "pt_tcns", show_en);
				grid_row_visible(dataGridView_misc, "tm_tcns_idle", show_en);
				grid_row_visible(dataGridView_misc, "tm_tcns_alv", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("tcns_panel:" + ex.Message);
			}
		}
		
		void dbmsg_panel(bool show_en)
		{
			try
			{
				grid_row_visible(dataGridView_misc, "pt_db_msg", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("dbmsg_panel:" + ex.Message);
			}
		}
		
		/// <summary>
		/// ConsolePortEn is a bit set: bit 0 serial messages, bit 1 TCP console, bit 2 debug
		/// messages. The message-option row shows when bit 0 or bit 2 is set. The TCP console rows
		/// show for any value of 2 or more. A value of 5 shows both, and 1 shows only the message
		/// option.
		/// </summary>
		void toggle_cns()
		{
			if((dev_settings.ConsolePortEn & 1) == 1 || (dev_settings.ConsolePortEn & 4) == 4)
				dbmsg_panel(true);
			else
				dbmsg_panel(false);
			
			tcns_panel(dev_settings.ConsolePortEn >= 2);
		}
		
		/// <summary>
		/// Row keys follow the per-port pattern built in Form_Config_Shown; port_idx 0 gives u1.
		/// </summary>
		void modbus_slave_panel(bool show_en, int port_idx)
		{
			try
			{
				int port_no = port_idx + 1;
				grid_row_visible(dataGridView_dev_settings, "cmb_u" + port_no + "mep", show_en);
				grid_row_visible(dataGridView_dev_settings, "pt_u" + port_no + "mslp", show_en);
				grid_row_visible(dataGridView_dev_settings, "u8_u" + port_no + "msids", show_en);
				grid_row_visible(dataGridView_dev_settings, "u8_u" + port_no + "mside", show_en);
				grid_row_visible(dataGridView_dev_settings, "u8_u" + port_no + "msido", show_en);
				grid_row_visible(dataGridView_dev_settings, "br_u" + port_no + "m", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("modbus_slave_panel:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Master modes show the serial-exception combo and the slave-table button row, which is
		/// found by the button's tag.
		/// </summary>
		void modbus_master_panel(bool show_en, int port_idx)
		{
			try
			{
				int port_no = port_idx + 1;
				grid_row_visible(dataGridView_dev_settings, "cmb_u" + port_no + "msep", show_en);
				grid_row_visible(dataGridView_dev_settings, "u" + port_no + " MBM SlvTbl", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("modbus_master_panel:" + ex.Message);
			}
		}
		
		void s2e_tcpserver_panel(bool show_en, int port_idx)
		{
			try
			{
				grid_row_visible(dataGridView_dev_settings, "pt_u" + (port_idx + 1) + "lp", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("s2e_tcpserver_panel:" + ex.Message);
			}
		}
		
		void s2e_tcpclient_panel(bool show_en, int port_idx)
		{
			try
			{
				int port_no = port_idx + 1;
				grid_row_visible(dataGridView_dev_settings, "ip_u" + port_no + "rip", show_en);
				grid_row_visible(dataGridView_dev_settings, "pt_u" + port_no + "rp", show_en);
				grid_row_visible(dataGridView_dev_settings, "cmb_u" + port_no + "tccw", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("s2e_tcpclient_panel:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Always shows the port's packing title and interval rows. Type 1 inverts the flag for
		/// force length and delimiter, so a Modbus mode called with true hides them, while the S2E
		/// modes (type 0) show them.
		/// </summary>
		void datapacking_panel(bool show_en, int port_idx, int type)
		{
			try
			{
				int port_no = port_idx + 1;
				grid_row_visible(dataGridView_dev_settings, "u" + port_no + " title", show_en);
				grid_row_visible(dataGridView_dev_settings, "tm_u" + port_no + "dpms title", show_en);
				grid_row_visible(dataGridView_dev_settings, "tm_u" + port_no + "dpms", show_en);
				
				bool packing_en = show_en;
				if(type == 1)
					packing_en = !show_en;
				
				grid_row_visible(dataGridView_dev_settings, "fl_u" + port_no + "dp title", packing_en);
				grid_row_visible(dataGridView_dev_settings, "fl_u" + port_no + "dp", packing_en);
				grid_row_visible(dataGridView_dev_settings, "dc_u" + port_no + "dp title", packing_en);
				grid_row_visible(dataGridView_dev_settings, "dc_u" + port_no + "dp", packing_en);
			}
			catch (Exception ex)
			{
				throw new Exception("modbus_panel:" + ex.Message);
			}
		}
		
		/// <summary>
		/// The Modbus IO rows are built for port 1 only, so the keys here and in
		/// modbus_serial_panel are fixed.
		/// </summary>
		void modbus_tcp_panel(bool show_en)
		{
			try
			{
				grid_row_visible(dataGridView_dev_settings, "pt_u1mslp", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("modbus_serial_panel:" + ex.Message);
			}
		}
		
		void modbus_serial_panel(bool show_en)
		{
			try
			{
				grid_row_visible(dataGridView_dev_settings, "mb_io_485", show_en);
				grid_row_visible(dataGridView_dev_settings, "u8_mb_addr", show_en);
				grid_row_visible(dataGridView_dev_settings, "br_u1", show_en);
				grid_row_visible(dataGridView_dev_settings, "cmb_u1pt", show_en);
				grid_row_visible(dataGridView_dev_settings, "db_u1", show_en);
				grid_row_visible(dataGridView_dev_settings, "sb_u1", show_en);
				grid_row_visible(dataGridView_dev_settings, "cmb_u1fc", show_en);
			}
			catch (Exception ex)
			{
				throw new Exception("modbus_serial_panel:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Shows exactly one of the four mode panels for the port: 0/1 slave, 2/3 master, 4 TCP
		/// server, 5 TCP client. Any other code, such as 9, leaves visibility as it was.
		/// </summary>
		void toggle_opmode(int type, int port_idx)
		{
			try
			{
				switch(type)
				{
					case 0:
					case 1:
						modbus_slave_panel(true, port_idx);
						modbus_master_panel(false, port_idx);
						s2e_tcpserver_panel(false, port_idx);
						s2e_tcpclient_panel(false, port_idx);
						datapacking_panel(true, port_idx, 1);
						break;
					case 2:
					case 3:
						modbus_slave_panel(false, port_idx);
						modbus_master_panel(true, port_idx);
						s2e_tcpserver_panel(false, port_idx);
						s2e_tcpclient_panel(false, port_idx);
						datapacking_panel(true, port_idx, 1);
						break;
					case 4:
						modbus_slave_panel(false, port_idx);
						modbus_master_panel(false, port_idx);
						s2e_tcpserver_panel(true, port_idx);
						s2e_tcpclient_panel(false, port_idx);
						datapacking_panel(true, port_idx, 0);
						break;
					case 5:
						modbus_slave_panel(false, port_idx);
						modbus_master_panel(false, port_idx);
						s2e_tcpserver_panel(false, port_idx);
						s2e_tcpclient_panel(true, port_idx);
						datapacking_panel(true, port_idx, 0);
						break;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("toggle_opmode:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Modbus IO protocol switch: 6 shows the TCP listen port, and 7 or 8 show the serial rows.
		/// Other codes change nothing.
		/// </summary>
		void toggle_mb_io(int type)
		{
			try
			{
				switch(type)
				{
					case 6:
						modbus_tcp_panel(true);
						modbus_serial_panel(false);
						break;
					case 7:
					case 8:
						modbus_tcp_panel(false);
						modbus_serial_panel(true);
						break;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("toggle_mb_io:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Rebuilds the shared opmode_set_list from support_opmode, a '+'-separated list of codes.
		/// A header goes before the first code of each group, so "0+1+4" gives the Modbus header,
		/// Slave RTU, Slave ASCII, the S2E header and TCP Server. Codes 6 to 8 have no header, 9
		/// brings its own, and unknown codes are skipped.
		/// </summary>
		void make_opmode_list()
		{
			try
			{
				opmode_set_list.Clear();
				// Devices without include_opmode are left with an empty list.
				if(!dev_settings.include_opmode)
					return;
				
				string[] modes = dev_settings.support_opmode.Split(new char[]{'+'});
				if(modes.Length <= 0)
					return;
				
				bool modbus_header = false;
				bool s2e_header = false;
				foreach(string mode in modes)
				{
					if(mode.Equals("0") || mode.Equals("1") || mode.Equals("2") || mode.Equals("3"))
					{
						if(!modbus_header)
						{
							modbus_header = true;
							opmode_set_list.Add("---Modbus Gateway---");
						}
						if(mode.Equals("0"))
							opmode_set_list.Add("Slave RTU Mode");
						else if(mode.Equals("1"))
							opmode_set_list.Add("Slave ASCII Mode");
						else if(mode.Equals("2"))
							opmode_set_list.Add("Master RTU Mode");
						else
							opmode_set_list.Add("Master ASCII Mode");
					}
					else if(mode.Equals("4") || mode.Equals("5"))
					{
						if(!s2e_header)
						{
							s2e_header = true;
							opmode_set_list.Add("---S2E Gateway---");
						}
						if(mode.Equals("4"))
							opmode_set_list.Add("TCP Server Mode");
						else
							opmode_set_list.Add("TCP Client Mode");
					}
					else if(mode.Equals("6"))
					{
						opmode_set_list.Add("Modbus TCP");
					}
					else if(mode.Equals("7"))
					{
						opmode_set_list.Add("Modbus RTU");
					}
					else if(mode.Equals("8"))
					{
						opmode_set_list.Add("Modbus ASCII");
					}
					else if(mode.Equals("9"))
					{
						opmode_set_list.Add("---Programmable---");
						opmode_set_list.Add("Programmable Mode");
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("make_opmode_list:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Builds row idx of the sensor alarm grid in the column order check_alarm_settings reads:
		/// enable, sensor ID, comparison, threshold, unit, DO action. A stored code outside its
		/// list leaves that combo without a value.
		/// </summary>
		void alarm_sensor_add_row(int idx)
		{
			try
			{
				DataGridViewRow row = new DataGridViewRow();
				DataGridViewComboBoxCell enable_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell id_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell type_cell = new DataGridViewComboBoxCell();
				DataGridViewTextBoxCell value_cell = new DataGridViewTextBoxCell();
				DataGridViewComboBoxCell unit_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell action_cell = new DataGridViewComboBoxCell();
				
				foreach(string item in enable_set)
					enable_cell.Items.Add(item);
				if(dev_settings.alarm_sensor_list[idx].enable >= 0 && dev_settings.alarm_sensor_list[idx].enable < enable_set.Length)
					enable_cell.Value = enable_set[dev_settings.alarm_sensor_list[idx].enable];
				
				// Item 0 is the placeholder; sensor IDs are taken up to the first empty entry.
				id_cell.Items.Add("--Select ID--");
				for(int i = 0; i < dev_settings.SensorIDList.Length; i++)
				{
					if(dev_settings.SensorIDList[i].Length == 0)
						break;
					id_cell.Items.Add(dev_settings.SensorIDList[i]);
				}
				// A stored ID equal to this literal is shown as the placeholder.
				if(dev_settings.alarm_sensor_list[idx].sensor_id.Equals("0000000000000000"))
					id_cell.Value = "--Select ID--";
				else
					id_cell.Value = dev_settings.alarm_sensor_list[idx].sensor_id;
				
				foreach(string item in alarm_sen_type_set)
					type_cell.Items.Add(item);
				if(dev_settings.alarm_sensor_list[idx].type >= 0 && dev_settings.alarm_sensor_list[idx].type < alarm_sen_type_set.Length)
					type_cell.Value = alarm_sen_type_set[dev_settings.alarm_sensor_list[idx].type];
				
				value_cell.Value = dev_settings.alarm_sensor_list[idx].float_value;
				
				foreach(string item in alarm_sen_unit_set)
					unit_cell.Items.Add(item);
				if(dev_settings.alarm_sensor_list[idx].unit >= 0 && dev_settings.alarm_sensor_list[idx].unit < alarm_sen_unit_set.Length)
					unit_cell.Value = alarm_sen_unit_set[dev_settings.alarm_sensor_list[idx].unit];
				
				// DO action choices are "NONE" plus a LOW and a HIGH entry per output, so two
				// outputs give five items. The stored do_act text must match one of them.
				action_cell.Items.Add("NONE");
				for(int i = 0; i < dev_settings.spt_hw.digital_output; i++)
				{
					action_cell.Items.Add("DO#" + (i + 1) + " LOW");
					action_cell.Items.Add("DO#" + (i + 1) + " HIGH");
				}
				action_cell.Value = dev_settings.alarm_sensor_list[idx].do_act;
				
				row.Cells.Add(enable_cell);
				row.Cells.Add(id_cell);
				row.Cells.Add(type_cell);
				row.Cells.Add(value_cell);
				row.Cells.Add(unit_cell);
				row.Cells.Add(action_cell);
				row.Resizable = DataGridViewTriState.False;
				row.Height = 30;
				dataGridView_sensor_alarm.Rows.Add(row);
			}
			catch (Exception ex)
			{
				throw new Exception("alarm_sensor_add_row:" + ex.Message);
			}
		}
		
		void alarm_sensor_show()
		{
			try
			{
				for(int i = 0; i < dev_settings.alarm_sensor_max; i++)
					alarm_sensor_add_row(i);
			}
			catch (Exception ex)
			{
				throw new Exception("alarm_sensor_show:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Same layout as the sensor rows, without the ID, threshold and unit columns. A type of 8
		/// sends the row to the TC tab's DI grid; any other value sends it to the sensor tab's
		/// grid.
		/// </summary>
		void alarm_di_add_row(int idx, int type)
		{
			try
			{
				DataGridViewRow row = new DataGridViewRow();
				DataGridViewComboBoxCell enable_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell no_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell type_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell action_cell = new DataGridViewComboBoxCell();
				
				foreach(string item in enable_set)
					enable_cell.Items.Add(item);
				if(dev_settings.alarm_di_list[idx].enable >= 0 && dev_settings.alarm_di_list[idx].enable < enable_set.Length)
					enable_cell.Value = enable_set[dev_settings.alarm_di_list[idx].enable];
				
				no_cell.Items.Add("--Select DI No.--");
				for(int i = 0; i < dev_settings.spt_hw.digital_input; i++)
					no_cell.Items.Add("DI#" + (i + 1));
				// di_no 0 means none is chosen. A value n shows as "DI#n", which
				// check_alarm_settings parses back.
				if(dev_settings.alarm_di_list[idx].di_no == 0)
					no_cell.Value = "--Select DI No.--";
				else
					no_cell.Value = "DI#" + dev_settings.alarm_di_list[idx].di_no;
				
				foreach(string item in alarm_di_type_set)
					type_cell.Items.Add(item);
				if(dev_settings.alarm_di_list[idx].type >= 0 && dev_settings.alarm_di_list[idx].type < alarm_di_type_set.Length)
					type_cell.Value = alarm_di_type_set[dev_settings.alarm_di_list[idx].type];
				
				action_cell.Items.Add("NONE");
				for(int i = 0; i < dev_settings.spt_hw.digital_output; i++)
				{
					action_cell.Items.Add("DO#" + (i + 1) + " LOW");
					action_cell.Items.Add("DO#" + (i + 1) + " HIGH");
				}
				action_cell.Value = dev_settings.alarm_di_list[idx].do_act;
				
				row.Cells.Add(enable_cell);
				row.Cells.Add(no_cell);
				row.Cells.Add(type_cell);
				row.Cells.Add(action_cell);
				row.Resizable = DataGridViewTriState.False;
				row.Height = 30;
				if(type == 8)
					dataGridView_di_alarm_2018.Rows.Add(row);
				else
					dataGridView_di_alarm.Rows.Add(row);
			}
			catch (Exception ex)
			{
				throw new Exception("alarm_di_add_row:" + ex.Message);
			}
		}
		
		void alarm_di_show(int type)
		{
			try
			{
				for(int i = 0; i < dev_settings.alarm_di_max; i++)
					alarm_di_add_row(i, type);
			}
			catch (Exception ex)
			{
				throw new Exception("alarm_di_show:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Same layout as the sensor rows, without the unit column. The input number shows as
		/// "AI#n", or as the placeholder for 0.
		/// </summary>
		void alarm_ai_add_row(int idx)
		{
			try
			{
				DataGridViewRow row = new DataGridViewRow();
				DataGridViewComboBoxCell enable_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell no_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell type_cell = new DataGridViewComboBoxCell();
				DataGridViewTextBoxCell value_cell = new DataGridViewTextBoxCell();
				DataGridViewComboBoxCell action_cell = new DataGridViewComboBoxCell();
				
				foreach(string item in enable_set)
					enable_cell.Items.Add(item);
				if(dev_settings.alarm_ai_list[idx].enable >= 0 && dev_settings.alarm_ai_list[idx].enable < enable_set.Length)
					enable_cell.Value = enable_set[dev_settings.alarm_ai_list[idx].enable];
				
				no_cell.Items.Add("--Select AI No.--");
				for(int i = 0; i < dev_settings.spt_hw.analog_input; i++)
					no_cell.Items.Add("AI#" + (i + 1));
				if(dev_settings.alarm_ai_list[idx].ai_no == 0)
					no_cell.Value = "--Select AI No.--";
				else
					no_cell.Value = "AI#" + dev_settings.alarm_ai_list[idx].ai_no;
				
				foreach(string item in alarm_sen_type_set)
					type_cell.Items.Add(item);
				if(dev_settings.alarm_ai_list[idx].type >= 0 && dev_settings.alarm_ai_list[idx].type < alarm_sen_type_set.Length)
					type_cell.Value = alarm_sen_type_set[dev_settings.alarm_ai_list[idx].type];
				
				value_cell.Value = dev_settings.alarm_ai_list[idx].float_value;
				
				action_cell.Items.Add("NONE");
				for(int i = 0; i < dev_settings.spt_hw.digital_output; i++)
				{
					action_cell.Items.Add("DO#" + (i + 1) + " LOW");
					action_cell.Items.Add("DO#" + (i + 1) + " HIGH");
				}
				action_cell.Value = dev_settings.alarm_ai_list[idx].do_act;
				
				row.Cells.Add(enable_cell);
				row.Cells.Add(no_cell);
				row.Cells.Add(type_cell);
				row.Cells.Add(value_cell);
				row.Cells.Add(action_cell);
				row.Resizable = DataGridViewTriState.False;
				row.Height = 30;
				dataGridView_ai_alarm.Rows.Add(row);
			}
			catch (Exception ex)
			{
				throw new Exception("alarm_ai_add_row:" + ex.Message);
			}
		}
		
		void alarm_ai_show()
		{
			try
			{
				for(int i = 0; i < dev_settings.alarm_ai_max; i++)
					alarm_ai_add_row(i);
			}
			catch (Exception ex)
			{
				throw new Exception("alarm_ai_show:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Same layout as the AI rows, with the input number shown as "TC#n".
		/// </summary>
		void alarm_tc_add_row(int idx)
		{
			try
			{
				DataGridViewRow row = new DataGridViewRow();
				DataGridViewComboBoxCell enable_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell no_cell = new DataGridViewComboBoxCell();
				DataGridViewComboBoxCell type_cell = new DataGridViewComboBoxCell();
				DataGridViewTextBoxCell value_cell = new DataGridViewTextBoxCell();
				DataGridViewComboBoxCell action_cell = new DataGridViewComboBoxCell();
				
				foreach(string item in enable_set)
					enable_cell.Items.Add(item);
				if(dev_settings.alarm_tc_list[idx].enable >= 0 && dev_settings.alarm_tc_list[idx].enable < enable_set.Length)
					enable_cell.Value = enable_set[dev_settings.alarm_tc_list[idx].enable];
				
				no_cell.Items.Add("--Select TC No.--");
				for(int i = 0; i < dev_settings.spt_hw.tc_input; i++)
					no_cell.Items.Add("TC#" + (i + 1));
				if(dev_settings.alarm_tc_list[idx].tc_no == 0)
					no_cell.Value = "--Select TC No.--";
				else
					no_cell.Value = "TC#" + dev_settings.alarm_tc_list[idx].tc_no;
				
				foreach(string item in alarm_sen_type_set)
					type_cell.Items.Add(item);
				if(dev_settings.alarm_tc_list[idx].type >= 0 && dev_settings.alarm_tc_list[idx].type < alarm_sen_type_set.Length)
					type_cell.Value = alarm_sen_type_set[dev_settings.alarm_tc_list[idx].type];
				
				value_cell.Value = dev_settings.alarm_tc_list[idx].float_value;
				
				action_cell.Items.Add("NONE");
				for(int i = 0; i < dev_settings.spt_hw.digital_output; i++)
				{
					action_cell.Items.Add("DO#" + (i + 1) + " LOW");
					action_cell.Items.Add("DO#" + (i + 1) + " HIGH");
				}
				action_cell.Value = dev_settings.alarm_tc_list[idx].do_act;
				
				row.Cells.Add(enable_cell);
				row.Cells.Add(no_cell);
				row.Cells.Add(type_cell);
				row.Cells.Add(value_cell);
				row.Cells.Add(action_cell);
				row.Resizable = DataGridViewTriState.False;
				row.Height = 30;
				dataGridView_tc_alarm.Rows.Add(row);
			}
			catch (Exception ex)
			{
				throw new Exception("alarm_tc_add_row:" + ex.Message);
			}
		}
		
		void alarm_tc_show()
		{
			try
			{
				for(int i = 0; i < dev_settings.alarm_tc_max; i++)
					alarm_tc_add_row(i);
			}
			catch (Exception ex)
			{
				throw new Exception("alarm_tc_show:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Builds one row with a DO action combo per output, limited by both do_bm_value.Length and
		/// the digital output count. The designer grid has eight columns for them.
		/// </summary>
		void bluemix_factory_reset_show()
		{
			try
			{
				DataGridViewRow row = new DataGridViewRow();
				DataGridViewComboBoxCell[] do_cells = new DataGridViewComboBoxCell[dev_settings.do_bm_value.Length];
				
				for(int i = 0; i < dev_settings.do_bm_value.Length && i < dev_settings.spt_hw.digital_output; i++)
				{
					do_cells[i] = new DataGridViewComboBoxCell();
					foreach(string item in DO_Action_set)
						do_cells[i].Items.Add(item);
					if(dev_settings.do_bm_value[i] >= 0 && dev_settings.do_bm_value[i] < DO_Action_set.Length)
						do_cells[i].Value = DO_Action_set[dev_settings.do_bm_value[i]];
					do_cells[i].ReadOnly = false;
					row.Cells.Add(do_cells[i]);
				}
				row.Resizable = DataGridViewTriState.False;
				row.Height = 40;
				dataGridView_dm_freset.Rows.Add(row);
			}
			catch (Exception ex)
			{
				throw new Exception("bluemix_factory_reset:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Builds the whole UI for this device once the form is visible. The optional alarm and
		/// command tabs are removed first and reinserted by model. Rows are then added to both
		/// grids in display order, visibility and lock states are applied to match the loaded
		/// values, and the worker thread starts system_init to enable the panels.
		/// </summary>
		void Form_Config_Shown(object sender, EventArgs e)
		{
			try
			{
				int sel;
				
				// The designer adds every tab; only the ones a model needs come back below.
				tabCtl_cfg.TabPages.Remove(tab_alarm_2010);
				tabCtl_cfg.TabPages.Remove(tab_alarm_2017);
				tabCtl_cfg.TabPages.Remove(tab_alarm_2018);
				tabCtl_cfg.TabPages.Remove(tab_bmcmd);
				
				// Must run before any add_comboxgrp_row call, because those calls read the list.
				make_opmode_list();
				
				add_text_row(dataGridView_dev_settings, "Information", "", ROW_TXT_TYPE.TITAL, "", "");
				// Rows with an empty tag are never copied back by check_item.
				add_text_row(dataGridView_dev_settings, "Firmware Version", dev_settings.frm_version, ROW_TXT_TYPE.READ_ONLY, "", "Firmware Version: Read only");
				if(!dev_settings.ap_version.Equals(""))
					add_text_row(dataGridView_dev_settings, "AP Version", dev_settings.ap_version, ROW_TXT_TYPE.READ_ONLY, "", "AP Version: Read only");
				add_text_row(dataGridView_dev_settings, "Model Name", dev_settings.Model_Name, ROW_TXT_TYPE.READ_ONLY, "", "Device Model Name: Read only");
				add_text_row(dataGridView_dev_settings, "MAC", dev_settings.MAC, ROW_TXT_TYPE.READ_ONLY, "", "Device MAC Address: Read only");
				
				add_text_row(dataGridView_dev_settings, "Basic Settings", "", ROW_TXT_TYPE.TITAL, "", "");
				add_text_row(dataGridView_dev_settings, "Device Name", dev_settings.Device_Name, ROW_TXT_TYPE.READ_WRITE, "txt_dn", "Device name: 15 bytes most");
				if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_RM)
					add_text_row(dataGridView_dev_settings, "Location", dev_settings.Location, ROW_TXT_TYPE.READ_WRITE, "txt_location", "Location: 32 bytes most");
				
				add_text_row(dataGridView_dev_settings, "Lan Settings", "", ROW_TXT_TYPE.TITAL, "", "");
				// ip_cfg selects Static or DHCP. toggle_ip_cfg locks the rows below once all rows
				// exist.
				add_combox_row(dataGridView_dev_settings, "IP Configure", ipcfg_set, dev_settings.ip_cfg, "cmb_ipcfg", "IP Configure: Static IP or By DHCP");
				add_text_row(dataGridView_dev_settings, "IP Address", dev_settings.IP, ROW_TXT_TYPE.READ_WRITE, "ip_ip", "IP Address");
				add_text_row(dataGridView_dev_settings, "Netmask", dev_settings.Netmask, ROW_TXT_TYPE.READ_WRITE, "ip_nm", "Netmask");
				add_text_row(dataGridView_dev_settings, "Gateway", dev_settings.Gateway, ROW_TXT_TYPE.READ_WRITE, "ip_gw", "Gateway");
				if(dev_settings.dns_support)
				{
					add_text_row(dataGridView_dev_settings, "DNS Pri", dev_settings.DNS_Pri, ROW_TXT_TYPE.READ_WRITE, "ip_dns_pri", "Primary DNS");
					add_text_row(dataGridView_dev_settings, "DNS Sec", dev_settings.DNS_Sec, ROW_TXT_TYPE.READ_WRITE, "ip_dns_sec", "Secondary DNS");
				}
				
				if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
				{
					add_text_row(dataGridView_misc, "Bluemix Settings", "", ROW_TXT_TYPE.TITAL, "", "");
					add_text_row(dataGridView_misc, "Org", dev_settings.blmix_app.org, ROW_TXT_TYPE.READ_WRITE, "txt_bmorg", "iot organization name");
					add_text_row(dataGridView_misc, "Device Type", dev_settings.blmix_app.type, ROW_TXT_TYPE.READ_WRITE, "txt_bmtype", "iot device type");
					add_text_row(dataGridView_misc, "Token String", dev_settings.blmix_app.token, ROW_TXT_TYPE.READ_WRITE, "txt_bmtoken", "iot device token");
					add_text_row(dataGridView_misc, "Alive Timeout sec", dev_settings.blmix_app.alive_timeout_sec, ROW_TXT_TYPE.READ_WRITE, "tm_bm_alive", "when alive timeout, connection will be disconnected");
					add_text_row(dataGridView_misc, "Report Interval sec", dev_settings.blmix_app.report_interval_sec, ROW_TXT_TYPE.READ_WRITE, "tm_bm_rpt", "send monitor data periodically");
					
					// Model_Name substrings choose the alarm tab placed at index 1 and the command
					// tab at index 2. Each is filled right after insertion.
					if(dev_settings.Model_Name.IndexOf("RIO-2010") >= 0)
					{
						tabCtl_cfg.TabPages.Insert(1, tab_alarm_2010);
						alarm_sensor_show();
						// 0 and 8 only pick the target DI grid; see alarm_di_add_row.
						alarm_di_show(0);
						tabCtl_cfg.TabPages.Insert(2, tab_bmcmd);
						bluemix_factory_reset_show();
					}
					else if(dev_settings.Model_Name.IndexOf("RIO-2017") >= 0)
					{
						tabCtl_cfg.TabPages.Insert(1, tab_alarm_2017);
						alarm_ai_show();
						tabCtl_cfg.TabPages.Insert(2, tab_bmcmd);
						bluemix_factory_reset_show();
					}
					else if(dev_settings.Model_Name.IndexOf("RIO-2018") >= 0)
					{
						tabCtl_cfg.TabPages.Insert(1, tab_alarm_2018);
						alarm_tc_show();
						alarm_di_show(8);
						tabCtl_cfg.TabPages.Insert(2, tab_bmcmd);
						bluemix_factory_reset_show();
					}
				}
				
				if(dev_settings.supportMQTT)
				{
					add_text_row(dataGridView_misc, "MQTT Client Settings", "", ROW_TXT_TYPE.TITAL, "", "");
					add_combox_row(dataGridView_misc, "Enable", enable_set, dev_settings.mqtt_app.enable, "cmb_mqtt_en", "MQTT Client enable/disable");
					add_text_row(dataGridView_misc, "Remote IP", dev_settings.mqtt_app.rip, ROW_TXT_TYPE.READ_WRITE, "ip_mqtt", "MQTT Server IP address");
					add_text_row(dataGridView_misc, "Remote Port", dev_settings.mqtt_app.rport, ROW_TXT_TYPE.READ_WRITE, "pt_mqtt", "MQTT Server listen port");
					add_text_row(dataGridView_misc, "PingReq Interval sec", dev_settings.mqtt_app.ping_timeout_sec, ROW_TXT_TYPE.READ_WRITE, "u8_mqtt_ping", "when idle, send ping request to keep alive");
					add_text_row(dataGridView_misc, "Alive Timeout sec", dev_settings.mqtt_app.alive_timeout_sec, ROW_TXT_TYPE.READ_WRITE, "tm_mqtt_alive", "when alive timeout, connection will be disconnected");
					add_text_row(dataGridView_misc, "Report Interval sec", dev_settings.mqtt_app.report_interval_sec, ROW_TXT_TYPE.READ_WRITE, "tm_mqtt_rpt", "send monitor data periodically");
				}
				
				if(dev_settings.supportNTP)
				{
					add_text_row(dataGridView_misc, "NTP Settings", "", ROW_TXT_TYPE.TITAL, "", "");
					add_combox_row(dataGridView_misc, "Enable", enable_set, dev_settings.ntp_app.enable, "cmb_ntp_en", "NTP Sync time enable/disable");
					add_text_row(dataGridView_misc, "Server", dev_settings.ntp_app.server, ROW_TXT_TYPE.READ_WRITE, "txt_ntp_srv", "Server name");
					add_combox_row(dataGridView_misc, "Sync hour", hour_set, dev_settings.ntp_app.sync_time, "cmb_ntp_hh", "");
					add_combox_row(dataGridView_misc, "Time Zone", timezone_set, dev_settings.ntp_app.timezone, "cmb_timezone", "");
				}
				
				if(dev_settings.include_web)
				{
					add_text_row(dataGridView_misc, "Web Server Settings", "", ROW_TXT_TYPE.TITAL, "", "");
					add_combox_row(dataGridView_misc, "Enable", enable_set, dev_settings.WebPortEn, "cmb_web_en", "Web server enable/disable");
					add_text_row(dataGridView_misc, "Listen Port", dev_settings.WebPort, ROW_TXT_TYPE.READ_WRITE, "pt_web", "web server listen port");
					// Bluemix devices get no web idle-timeout row.
					if(dev_settings.type_class != (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
						add_text_row(dataGridView_misc, "Idle Timeout sec", dev_settings.WebPortIdleTmout, ROW_TXT_TYPE.READ_WRITE, "tm_web_idle", "when idle timeout, connection will be disconnected");
					add_text_row(dataGridView_misc, "Alive Timeout sec", dev_settings.WebPortAliveTmout, ROW_TXT_TYPE.READ_WRITE, "tm_web_alv", "when alive timeout, connection will be disconnected");
				}
				
				add_text_row(dataGridView_misc, "TCP Command", "", ROW_TXT_TYPE.TITAL, "", "");
				add_combox_row(dataGridView_misc, "Enable", enable_set, dev_settings.CommandPortEn, "cmb_tcmd_en", "tcp command enable/disable");
				add_text_row(dataGridView_misc, "Listen Port", dev_settings.CommandPort, ROW_TXT_TYPE.READ_WRITE, "pt_cmd", "tcp command listen port");
				add_text_row(dataGridView_misc, "Idle Timeout sec", dev_settings.CommandPortIdleTmout, ROW_TXT_TYPE.READ_WRITE, "tm_tcmd_idle", "when idle timeout, connection will be disconnected");
				add_text_row(dataGridView_misc, "Alive Timeout sec", dev_settings.CommandPortAliveTmout, ROW_TXT_TYPE.READ_WRITE, "tm_tcmd_alv", "when alive timeout, connection will be disconnected");
				
				if(dev_settings.type_class != (int)Device_Settings.CLASS_TYPE.USER_PRG)
				{
					if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
					{
						// Bluemix forces the serial-message bit on and shows only the
						// message-option row.
						dev_settings.ConsolePortEn = 1;
						add_text_row(dataGridView_misc, "Console Settings", "", ROW_TXT_TYPE.TITAL, "", "");
						add_text_row(dataGridView_misc, "Message Option", dev_settings.ConsoleMsgOpt, ROW_TXT_TYPE.READ_WRITE, "pt_db_msg", "tcp console show message type");
					}
					else
					{
						add_text_row(dataGridView_misc, "Console Settings", "", ROW_TXT_TYPE.TITAL, "", "");
						// Bit 0 is passed as the index, so 1 shows Enable.
						add_combox_row(dataGridView_misc, "Serial Message Enable", enable_set, dev_settings.ConsolePortEn & 1, "cmb_scns_en", "serial console message enable/disable");
						// The TCP choice comes from the higher bits, and bit 2 wins over bit 1.
						// ConsolePortEn 6 shows index 2, 3 shows index 1, and 1 shows index 0.
						if((dev_settings.ConsolePortEn & 4) == 4)
							sel = 2;
						else if((dev_settings.ConsolePortEn & 2) == 2)
							sel = 1;
						else
							sel = 0;
						add_combox_row(dataGridView_misc, "TCP Enable", cns_enable_set, sel, "cmb_tcns_en", "tcp console enable/disable");
						add_text_row(dataGridView_misc, "Listen Port", dev_settings.ConsolePort, ROW_TXT_TYPE.READ_WRITE, "pt_tcns", "tcp console listen port");
						add_text_row(dataGridView_misc, "Idle Timeout sec", dev_settings.ConsolePortIdleTmout, ROW_TXT_TYPE.READ_WRITE, "tm_tcns_idle", "when idle timeout, connection will be disconnected");
						add_text_row(dataGridView_misc, "Alive Timeout sec", dev_settings.ConsolePortAliveTmout, ROW_TXT_TYPE.READ_WRITE, "tm_tcns_alv", "when alive timeout, connection will be disconnected");
						add_text_row(dataGridView_misc, "Message Option", dev_settings.ConsoleMsgOpt, ROW_TXT_TYPE.READ_WRITE, "pt_db_msg", "tcp console show message type");
					}
				}
				else
				{
					add_text_row(dataGridView_misc, "Console Settings", "", ROW_TXT_TYPE.TITAL, "", "");
					add_text_row(dataGridView_misc, "Message Option", dev_settings.ConsoleMsgOpt, ROW_TXT_TYPE.READ_WRITE, "pt_db_msg", "tcp console show message type");
				}
				
				if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MB_IO)
				{
					// Modbus IO rows appear only when port 1 already runs one of the Modbus
					// protocols 6 to 8.
					if(dev_settings.uart_cfg[0].opmode >= 6 && dev_settings.uart_cfg[0].opmode <= 8)
					{
						add_text_row(dataGridView_dev_settings, "Modbus Settings", "", ROW_TXT_TYPE.TITAL, "", "");
						// The Protocol row exists only when the grouped list has entries.
						add_comboxgrp_row(dataGridView_dev_settings, "Protocol", opmode_set_list, opmode_value, dev_settings.uart_cfg[0].opmode, "cmb_u1op", "Modbus protocol");
						add_text_row(dataGridView_dev_settings, "Listen Port", dev_settings.uart_cfg[0].MBSPort, ROW_TXT_TYPE.READ_WRITE, "pt_u1mslp", "Modbus TCP listen port");
						add_text_row(dataGridView_dev_settings, "Address", dev_settings.uart_cfg[0].mb_address, ROW_TXT_TYPE.READ_WRITE, "u8_mb_addr", "Modbus Serial Address");
						add_text_row(dataGridView_dev_settings, "UART interface", "RS-485", ROW_TXT_TYPE.READ_ONLY, "mb_io_485", "UART interface");
						// A baud rate missing from serial_baud_set falls back to index 0, so it
						// shows 460800.
						sel = get_idx(serial_baud_set, dev_settings.uart_cfg[0].baudrate);
						add_combox_row(dataGridView_dev_settings, "Baud Rate", serial_baud_set, sel, "br_u1", "Baudrate");
						add_combox_row(dataGridView_dev_settings, "Parity", serial_parity_set, dev_settings.uart_cfg[0].parity, "cmb_u1pt", "Parity");
						add_combox_row(dataGridView_dev_settings, "Data Bits", serial_databits_set, dev_settings.uart_cfg[0].databits - 5, "db_u1", "Databits");
						add_combox_row(dataGridView_dev_settings, "Stop Bits", serial_stopbits_set, dev_settings.uart_cfg[0].stopbits - 1, "sb_u1", "Stopbits");
						// This class offers only NONE and XON/XOFF. The device code 2 (XON/XOFF in
						// the full list) is shown at index 1 here, and cmb_select_chg maps 1 back
						// to 2 on change; the stored code itself stays 2.
						sel = dev_settings.uart_cfg[0].flowctl;
						if(sel == 2)
							sel -= 1;
						add_combox_row(dataGridView_dev_settings, "Flow Control", serial_flowctl_set_485, sel, "cmb_u1fc", "Flow Control");
						toggle_mb_io(dev_settings.uart_cfg[0].opmode);
						
						add_text_row(dataGridView_dev_settings, "DO Power on Value", "", ROW_TXT_TYPE.TITAL, "", "");
						// Each power-on value is stored by cmb_select_chg through the index in its
						// u8_pov_ key.
						for(int i = 0; i < dev_settings.do_sum; i++)
							add_combox_row(dataGridView_dev_settings, "DO#" + i, HighLow_set, dev_settings.do_power_on_value[i], "u8_pov_" + i, "DO Power on Value");
					}
				}
				else if(dev_settings.include_opmode)
				{
					// One block per UART: serial line rows, operation mode and its mode-specific
					// rows, then data packing. toggle_opmode then hides the rows the current mode
					// does not use.
					for(int port = 0; port < dev_settings.uart_cfg.Length; port++)
					{
						int port_no = port + 1;
						
						add_text_row(dataGridView_dev_settings, "UART" + port_no + " Settings", "", ROW_TXT_TYPE.TITAL, "", "");
						if(port == 0)
							add_combox_row(dataGridView_dev_settings, "Interface", serial_interface_set0, dev_settings.uart_cfg[port].mode, "cmb_u" + port_no + "if", "Serial port interface");
						else
							add_combox_row(dataGridView_dev_settings, "Interface", serial_interface_set1, dev_settings.uart_cfg[port].mode, "cmb_u" + port_no + "if", "Serial port interface");
						sel = get_idx(serial_baud_set, dev_settings.uart_cfg[port].baudrate);
						add_combox_row(dataGridView_dev_settings, "Baud Rate", serial_baud_set, sel, "br_u" + port_no, "Baudrate");
						add_combox_row(dataGridView_dev_settings, "Parity", serial_parity_set, dev_settings.uart_cfg[port].parity, "cmb_u" + port_no + "pt", "Parity");
						add_combox_row(dataGridView_dev_settings, "Data Bits", serial_databits_set, dev_settings.uart_cfg[port].databits - 5, "db_u" + port_no, "Databits");
						add_combox_row(dataGridView_dev_settings, "Stop Bits", serial_stopbits_set, dev_settings.uart_cfg[port].stopbits - 1, "sb_u" + port_no, "Stopbits");
						add_combox_row(dataGridView_dev_settings, "Flow Control", serial_flowctl_set, dev_settings.uart_cfg[port].flowctl, "cmb_u" + port_no + "fc", "Flow Control");
						
						add_text_row(dataGridView_dev_settings, "UART" + port_no + " OP Mode", "", ROW_TXT_TYPE.TITAL, "", "");
						add_comboxgrp_row(dataGridView_dev_settings, "Operation", opmode_set_list, opmode_value, dev_settings.uart_cfg[port].opmode, "cmb_u" + port_no + "op", "Serial port Operation");
						add_text_row(dataGridView_dev_settings, "Listen Port", dev_settings.uart_cfg[port].MBSPort, ROW_TXT_TYPE.READ_WRITE, "pt_u" + port_no + "mslp", "Modbus gateway listen port");
						add_text_row(dataGridView_dev_settings, "UID Min", dev_settings.uart_cfg[port].MBS_Uid_Min, ROW_TXT_TYPE.READ_WRITE, "u8_u" + port_no + "msids", "Modbus TCP UID Range");
						add_text_row(dataGridView_dev_settings, "UID Max", dev_settings.uart_cfg[port].MBS_Uid_Max, ROW_TXT_TYPE.READ_WRITE, "u8_u" + port_no + "mside", "Modbus TCP UID Range");
						add_text_row(dataGridView_dev_settings, "Address Offset", dev_settings.uart_cfg[port].MBS_Uid_Ofs, ROW_TXT_TYPE.READ_WRITE, "u8_u" + port_no + "msido", "TCP UID + Offset = Modbus serial Address");
						add_text_row(dataGridView_dev_settings, "Response Timeout ms", dev_settings.uart_cfg[port].MBS_Resp_Tm, ROW_TXT_TYPE.READ_WRITE, "br_u" + port_no + "m", "Modbus serial response timeout");
						add_combox_row(dataGridView_dev_settings, "TCP Exception", enable_set, dev_settings.uart_cfg[port].MB_TCP_Excp, "cmb_u" + port_no + "mep", "Modbus tcp exception enable/disable");
						// The button's caption shows the slave count; clicking it opens the slave
						// table.
						add_button_row(dataGridView_dev_settings, dev_settings.uart_cfg[port].mbm_tslv_count + " Slaves", "Edit TCP Slave Table", "u" + port_no + " MBM SlvTbl", "Modbus TCP Slave Table");
						add_combox_row(dataGridView_dev_settings, "Serial Exception", enable_set, dev_settings.uart_cfg[port].MB_Serial_Excp, "cmb_u" + port_no + "msep", "Modbus serial exception enable/disable");
						add_text_row(dataGridView_dev_settings, "Listen Port", dev_settings.uart_cfg[port].ListenPort, ROW_TXT_TYPE.READ_WRITE, "pt_u" + port_no + "lp", "S2E Tcp server listen port");
						add_text_row(dataGridView_dev_settings, "Remote IP", dev_settings.uart_cfg[port].client.rip, ROW_TXT_TYPE.READ_WRITE, "ip_u" + port_no + "rip", "S2E Tcp client remote IP address");
						add_text_row(dataGridView_dev_settings, "Remote Port", dev_settings.uart_cfg[port].client.rport, ROW_TXT_TYPE.READ_WRITE, "pt_u" + port_no + "rp", "S2E Tcp client remote port");
						add_combox_row(dataGridView_dev_settings, "Connect When", tc_cw_set, dev_settings.uart_cfg[port].client.connectWhen, "cmb_u" + port_no + "tccw", "S2E Tcp client connect when");
						add_text_row(dataGridView_dev_settings, "Idle Timeout sec", dev_settings.uart_cfg[port].IdleTm, ROW_TXT_TYPE.READ_WRITE, "tm_u" + port_no + "idle", "when idle timeout, connection will be disconnected");
						
						add_text_row(dataGridView_dev_settings, "UART" + port_no + " Data Packing", "", ROW_TXT_TYPE.TITAL, "u" + port_no + " title", "");
						// dpcfg bits 0, 1 and 2 set the three checkboxes.
						add_ckbox_row(dataGridView_dev_settings, "Interval Timeout ms", dev_settings.uart_cfg[port].dpcfg & 1, dev_settings.uart_cfg[port].DP_Ms, "tm_u" + port_no + "dpms", "Serial char interval timeout");
						add_ckbox_row(dataGridView_dev_settings, "Force Length(1~1024)", (dev_settings.uart_cfg[port].dpcfg >> 1) & 1, dev_settings.uart_cfg[port].DP_Fl, "fl_u" + port_no + "dp", "length for when send data to ethernet");
						add_ckbox_row(dataGridView_dev_settings, "Delimiter char(e.g. 0d0a)", (dev_settings.uart_cfg[port].dpcfg >> 2) & 1, dev_settings.uart_cfg[port].DP_Dc, "dc_u" + port_no + "dp", "char for when send data to ethernet");
						
						// Must follow all row additions for the port, because it looks rows up by
						// tag.
						toggle_opmode(dev_settings.uart_cfg[port].opmode, port);
					}
				}
				else if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MB_TCP)
				{
					add_text_row(dataGridView_dev_settings, "Modbus Settings", "", ROW_TXT_TYPE.TITAL, "", "");
					add_text_row(dataGridView_dev_settings, "Listen Port", dev_settings.uart_cfg[0].MBSPort, ROW_TXT_TYPE.READ_WRITE, "pt_u1mslp", "Modbus TCP listen port");
				}
				else if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_RM)
				{
					add_text_row(dataGridView_dev_settings, "RM Settings", "", ROW_TXT_TYPE.TITAL, "", "");
					add_text_row(dataGridView_dev_settings, "Pair Status", dev_settings.mqtt_rm.pair_status, ROW_TXT_TYPE.READ_ONLY, "", "paire status");
					add_text_row(dataGridView_dev_settings, "Local Key", dev_settings.mqtt_rm.local_key, ROW_TXT_TYPE.READ_WRITE, "txt_mqtt_rm_local_key", "local key");
					add_text_row(dataGridView_dev_settings, "Local Topic", dev_settings.mqtt_rm.local_topic, ROW_TXT_TYPE.READ_WRITE, "txt_mqtt_rm_local_topic", "local topic");
					add_text_row(dataGridView_dev_settings, "Remote Key", dev_settings.mqtt_rm.remote_key, ROW_TXT_TYPE.READ_WRITE, "txt_mqtt_rm_remote_key", "remote key");
					add_text_row(dataGridView_dev_settings, "Remote Topic", dev_settings.mqtt_rm.remote_topic, ROW_TXT_TYPE.READ_WRITE, "txt_mqtt_rm_remote_topic", "remote topic");
					add_text_row(dataGridView_dev_settings, "Remote MAC", dev_settings.mqtt_rm.remote_mac, ROW_TXT_TYPE.READ_WRITE, "txt_mqtt_rm_mac", "remote mac");
					
					// Remote-mode devices get serial and packing rows without an operation mode.
					// No toggle runs, so all packing rows stay visible.
					for(int port = 0; port < dev_settings.uart_cfg.Length; port++)
					{
						int port_no = port + 1;
						
						add_text_row(dataGridView_dev_settings, "UART" + port_no + " Settings", "", ROW_TXT_TYPE.TITAL, "", "");
						if(port == 0)
							add_combox_row(dataGridView_dev_settings, "Interface", serial_interface_set0, dev_settings.uart_cfg[port].mode, "cmb_u" + port_no + "if", "Serial port interface");
						else
							add_combox_row(dataGridView_dev_settings, "Interface", serial_interface_set1, dev_settings.uart_cfg[port].mode, "cmb_u" + port_no + "if", "Serial port interface");
						sel = get_idx(serial_baud_set, dev_settings.uart_cfg[port].baudrate);
						add_combox_row(dataGridView_dev_settings, "Baud Rate", serial_baud_set, sel, "br_u" + port_no, "Baudrate");
						add_combox_row(dataGridView_dev_settings, "Parity", serial_parity_set, dev_settings.uart_cfg[port].parity, "cmb_u" + port_no + "pt", "Parity");
						add_combox_row(dataGridView_dev_settings, "Data Bits", serial_databits_set, dev_settings.uart_cfg[port].databits - 5, "db_u" + port_no, "Databits");
						add_combox_row(dataGridView_dev_settings, "Stop Bits", serial_stopbits_set, dev_settings.uart_cfg[port].stopbits - 1, "sb_u" + port_no, "Stopbits");
						add_combox_row(dataGridView_dev_settings, "Flow Control", serial_flowctl_set, dev_settings.uart_cfg[port].flowctl, "cmb_u" + port_no + "fc", "Flow Control");
						
						add_text_row(dataGridView_dev_settings, "UART" + port_no + " Data Packing", "", ROW_TXT_TYPE.TITAL, "u" + port_no + " title", "");
						add_ckbox_row(dataGridView_dev_settings, "Interval Timeout ms", dev_settings.uart_cfg[port].dpcfg & 1, dev_settings.uart_cfg[port].DP_Ms, "tm_u" + port_no + "dpms", "Serial char interval timeout");
						add_ckbox_row(dataGridView_dev_settings, "Force Length(1~1024)", (dev_settings.uart_cfg[port].dpcfg >> 1) & 1, dev_settings.uart_cfg[port].DP_Fl, "fl_u" + port_no + "dp", "length for when send data to ethernet");
						add_ckbox_row(dataGridView_dev_settings, "Delimiter char(e.g. 0d0a)", (dev_settings.uart_cfg[port].dpcfg >> 2) & 1, dev_settings.uart_cfg[port].DP_Dc, "dc_u" + port_no + "dp", "char for when send data to ethernet");
					}
				}
				
				if(dev_settings.spt_hw.analog_input > 0)
				{
					add_text_row(dataGridView_dev_settings, "Analog Input", "", ROW_TXT_TYPE.TITAL, "", "");
					for(int i = 0; i < dev_settings.spt_hw.analog_input; i++)
					{
						add_combox_row(dataGridView_dev_settings, "AI#" + (i + 1), enable_set, dev_settings.io_ai[i].enable, "ai_en_" + i, "AI enable/disable");
						// The combo index is rebuilt as polar + range. 0~150mV is stored as range
						// 0 and polar 1, giving 1. 0~20mA is range 10 and polar 1, giving 11,
						// which has no entry and is pulled back to 10.
						sel = dev_settings.io_ai[i].polar + dev_settings.io_ai[i].range;
						if(sel == 11)
							sel--;
						add_combox_row(dataGridView_dev_settings, "AI#" + (i + 1), ai_range_value_set, sel, "ai_prange_" + i, "AI range");
					}
				}
				
				if(dev_settings.spt_hw.tc_input > 0)
				{
					add_text_row(dataGridView_dev_settings, "TC Input", "", ROW_TXT_TYPE.TITAL, "", "");
					for(int i = 0; i < dev_settings.spt_hw.tc_input; i++)
					{
						add_combox_row(dataGridView_dev_settings, "TC#" + (i + 1), enable_set, dev_settings.io_tc[i].enable, "tc_en_" + i, "TC enable/disable");
						// sample_rate 1 to 12 maps to indexes 0 to 11.
						add_combox_row(dataGridView_dev_settings, "TC#" + (i + 1) + " sample rate", sample_rate_set, dev_settings.io_tc[i].sample_rate - 1, "tc_srate_" + i, "TC sample rate");
					}
					// io_tc_unit 0 is Celsius and 1 is Fahrenheit.
					add_combox_row(dataGridView_dev_settings, "degree", tc_degree_set, dev_settings.io_tc_unit, "tc_unit", "TC unit");
				}
				
				if(dev_settings.spt_hw.digital_output > 0)
				{
					add_text_row(dataGridView_dev_settings, "DO Power on Value", "", ROW_TXT_TYPE.TITAL, "", "");
					// Captions and keys both use the zero-based output index, so the first output
					// is DO#0 here.
					for(int i = 0; i < dev_settings.spt_hw.digital_output; i++)
						add_combox_row(dataGridView_dev_settings, "DO#" + i, HighLow_set, dev_settings.do_power_on_value[i], "u8_pov_" + i, "DO Power on Value");
				}
				
				if(dev_settings.include_filter_ip)
				{
					add_text_row(dataGridView_misc, "Accessible IP Settings", "", ROW_TXT_TYPE.TITAL, "", "");
					for(int i = 0; i < dev_settings.ft_ip.Length; i++)
					{
						// Filter entries are numbered from 0 in both the caption and the tag.
						add_text_row(dataGridView_misc, "[" + i + "]  IP Address", dev_settings.ft_ip[i].ip, ROW_TXT_TYPE.READ_WRITE, "ip_ft_ip" + i, "IP Range that can access the device");
						add_text_row(dataGridView_misc, "[" + i + "]  Netmask", dev_settings.ft_ip[i].netmask, ROW_TXT_TYPE.READ_WRITE, "ip_ft_nm" + i, "IP Range that can access the device");
					}
				}
				
				add_text_row(dataGridView_misc, "DHCP Options", "", ROW_TXT_TYPE.TITAL, "", "");
				add_text_row(dataGridView_misc, "LinkDown Renew sec", dev_settings.DhcpLdrnTmout, ROW_TXT_TYPE.READ_WRITE, "tm_dhcp_ldrn", "link down timeout and then renew");
				add_combox_row(dataGridView_misc, "Continue Discover", onoff_set, dev_settings.DhcpCtuDscEn, "cmb_dhcp_ctu_dsc_en", "After get IP failed, continue discover?");
				
				if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MB_GATEWAY && dev_settings.include_opmode)
				{
					for(int port = 0; port < dev_settings.uart_cfg.Length; port++)
					{
						add_text_row(dataGridView_misc, "UART" + (port + 1) + " Settings", "", ROW_TXT_TYPE.TITAL, "", "");
						// Alive timeouts for gateway ports sit in the right-hand grid, keyed
						// tm_uNalv.
						add_text_row(dataGridView_misc, "Alive Timeout sec", dev_settings.uart_cfg[port].AliveTm, ROW_TXT_TYPE.READ_WRITE, "tm_u" + (port + 1) + "alv", "when alive timeout, connection will be disconnected");
					}
				}
				
				// Lock and visibility states are applied only now, when every row they name
				// exists.
				toggle_ip_cfg();
				if(dev_settings.include_web)
					toggle_web();
				toggle_cmd();
				toggle_cns();
				
				// The log button appears only for one exact model name.
				if(dev_settings.Model_Name.Equals("RIO-2010-A"))
				{
					btn_log.Visible = true;
					btn_log.Enabled = true;
				}
				
				dataGridView_dev_settings.ClearSelection();
				dataGridView_misc.ClearSelection();
				
				// system_init runs off the UI thread and reaches the controls only through
				// generic_update_UI.
				db_operate_thread = new Thread(new ThreadStart(system_init));
				db_operate_thread.Start();
			}
			catch (Exception ex)
			{
				throw new Exception("Form_Config_Shown:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Reports the close with list_idx to the owner through the callback.
		/// </summary>
		void Form_Config_FormClosing(object sender, FormClosingEventArgs e)
		{
			show_dbg_msg_callback((int)Form_Search.UI_TYPE.CLOSE_CFG, list_idx);
		}
		
		/// <summary>
		/// Runs a firmware upgrade of file_name in a modal wait dialog. Success is judged by the
		/// "Finished" test used in save_to_device, and on success the form announces the reboot and
		/// closes. A null name does nothing.
		/// </summary>
		void upgrade_frm(string file_name)
		{
			try
			{
				if(file_name == null)
					return;
				
				upgrade_frm upgrade_proc = new upgrade_frm(ref dev_settings);
				upgrade_proc.upgrade_filename = file_name;
				Form_waitMsg wait_dlg = new Form_waitMsg(upgrade_proc);
				wait_dlg.ShowDialog();
				if(wait_dlg.result_str.IndexOf("Finished") <= 0)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, wait_dlg.result_str);
					return;
				}
				generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Device rebooting now");
				generic_update_UI((int)UI_TYPE.FORM_CLOSE, 0);
			}
			catch (Exception ex)
			{
				throw new Exception("upgrade_frm:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Accepts a file when either of myGeneral's checks recognises it. The first check also
		/// fills file_type, which names the file in the confirmation and blocks a user-web file on
		/// devices without supportUserWeb.
		/// </summary>
		void btn_upgrade_Click(object sender, EventArgs e)
		{
			try
			{
				select_file_dlg.set_title("Select Firmware file...");
				select_file_dlg.set_filter("Brivevia Firmware (*.aff)|*.aff|All files (*.*)|*.*");
				if(select_file_dlg.ShowDialog() == DialogResult.OK)
				{
					string file_name = select_file_dlg.get_select_file();
					string file_type = "";
					
					if(!myGeneral.check_brivevia_upg_file(file_name, ref file_type) && !myGeneral.check_brivevia_file_type(file_name, 2))
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "The file is unknown");
						return;
					}
					if(file_type.Equals("User Web file") && !dev_settings.supportUserWeb)
					{
						show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Device don't support user web.");
						return;
					}
					
					Form_myMsg confirm_dlg = new Form_myMsg();
					confirm_dlg.show_msg(file_type + "\r\nContinue to upgrade ?");
					if(confirm_dlg.ShowDialog() == DialogResult.OK)
						this.upgrade_frm(file_name);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("btn_upgrade:" + ex.Message);
			}
		}
		
		public void abort()
		{
		}
		
		/// <summary>
		/// The grid reuses its combo editing control, so each handler is removed before it is
		/// added, keeping exactly one subscription of each.
		/// </summary>
		void dataGridView_dev_settings_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			ComboBox combo = e.Control as ComboBox;
			if(combo != null)
			{
				combo.SelectedIndexChanged -= new EventHandler(ComboBoxCell_SelectedIndexChanged);
				combo.SelectedIndexChanged += new EventHandler(ComboBoxCell_SelectedIndexChanged);
				combo.SelectionChangeCommitted -= new EventHandler(ComboBoxCell_SelectionChangeCommitted);
				combo.SelectionChangeCommitted += new EventHandler(ComboBoxCell_SelectionChangeCommitted);
			}
		}
		
		/// <summary>
		/// Group header lines in the op-mode list start with "---".
		/// </summary>
		void ComboBoxCell_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ComboBox combo = (ComboBox)sender;
			string item = combo.SelectedItem.ToString();
			// group headers are not selectable, move to the first entry of the group
			if(item.IndexOf("---") >= 0)
				combo.SelectedIndex += 1;
		}
		
		/// <summary>
		/// Stores a combo choice in dev_settings at once, dispatching on the tag of the grid's
		/// selected row. Most keys store SelectedIndex directly. The console, AI range, TC rate,
		/// op-mode and flow-control keys translate it, and some keys also re-run a visibility or
		/// lock toggle. Keys not handled here, such as br_u1, are left for check_item.
		/// </summary>
		void cmb_select_chg(DataGridView dgv, object sender, EventArgs e)
		{
			try
			{
				ComboBox combo = (ComboBox)sender;
				// Full-row, single selection means the selected row is the one being edited.
				int row_idx = dgv.SelectedRows[0].Index;
				string name = dgv.Rows[row_idx].Cells[0].Tag.ToString();
				Console.WriteLine("name:" + name);
				
				if(name.Equals("cmb_ipcfg"))
				{
					// Storing ip_cfg and relocking happen together, so choosing DHCP locks the
					// address rows at once.
					dev_settings.ip_cfg = combo.SelectedIndex;
					toggle_ip_cfg();
					return;
				}
				if(name.Equals("cmb_web_en"))
				{
					dev_settings.WebPortEn = combo.SelectedIndex;
					toggle_web();
					return;
				}
				if(name.Equals("cmb_ntp_en"))
				{
					dev_settings.ntp_app.enable = combo.SelectedIndex;
					return;
				}
				if(name.Equals("cmb_ntp_hh"))
				{
					dev_settings.ntp_app.sync_time = combo.SelectedIndex;
					return;
				}
				if(name.Equals("cmb_timezone"))
				{
					dev_settings.ntp_app.timezone = combo.SelectedIndex;
					return;
				}
				if(name.Equals("cmb_tcmd_en"))
				{
					dev_settings.CommandPortEn = combo.SelectedIndex;
					toggle_cmd();
					return;
				}
				if(name.Equals("cmb_dhcp_ctu_dsc_en"))
				{
					dev_settings.DhcpCtuDscEn = combo.SelectedIndex;
					return;
				}
				if(name.Equals("cmb_scns_en"))
				{
					// Index 0 clears bit 0 and keeps bits 1 to 3; any other index sets bit 0.
					if(combo.SelectedIndex == 0)
						dev_settings.ConsolePortEn &= 14;
					else
						dev_settings.ConsolePortEn |= 1;
					toggle_cns();
					return;
				}
				if(name.Equals("cmb_tcns_en"))
				{
					// Index 0 keeps only bit 0. Index 1 clears bit 2 and sets bit 1. Index 2 sets
					// bits 1 and 2. Starting from 7, choosing index 1 gives 3.
					if(combo.SelectedIndex == 0)
					{
						dev_settings.ConsolePortEn &= 1;
					}
					else if(combo.SelectedIndex == 1)
					{
						dev_settings.ConsolePortEn &= 3;
						dev_settings.ConsolePortEn |= 2;
					}
					else
					{
						dev_settings.ConsolePortEn |= 6;
					}
					toggle_cns();
					return;
				}
				if(name.Equals("cmb_mqtt_en"))
				{
					dev_settings.mqtt_app.enable = combo.SelectedIndex;
					return;
				}
				if(name.Equals("cmb_bmtls_en"))
				{
					dev_settings.blmix_app.tls_enable = combo.SelectedIndex;
					return;
				}
				
				// The key's numeric suffix is the output index, checked up to do_sum.
				if(name.IndexOf("u8_pov_") >= 0)
				{
					for(int i = 0; i < dev_settings.do_sum; i++)
					{
						if(name.Equals("u8_pov_" + i))
						{
							dev_settings.do_power_on_value[i] = combo.SelectedIndex;
							return;
						}
					}
				}
				
				// Covers both the ai_en_ and ai_prange_ keys. The loop is bounded by both the
				// analog input count and io_ai.Length.
				if(name.IndexOf("ai_") >= 0)
				{
					for(int i = 0; i < dev_settings.spt_hw.analog_input && i < dev_settings.io_ai.Length; i++)
					{
						if(name.Equals("ai_en_" + i))
						{
							dev_settings.io_ai[i].enable = combo.SelectedIndex;
							return;
						}
						if(name.Equals("ai_prange_" + i))
						{
							// Reverses the polar + range sum used in Form_Config_Shown. An even
							// index stores range = index with polar 0. An odd index stores polar 1
							// and a range one lower. Index 10 stores range 10 with polar 1. Index
							// 5 (0~1V) gives range 4, polar 1.
							int sel = combo.SelectedIndex;
							if(sel >= 0 && sel < 10)
							{
								if(sel % 2 == 0)
								{
									dev_settings.io_ai[i].range = sel;
									dev_settings.io_ai[i].polar = 0;
								}
								else
								{
									dev_settings.io_ai[i].polar = 1;
									dev_settings.io_ai[i].range = sel - 1;
								}
							}
							else if(sel == 10)
							{
								dev_settings.io_ai[i].range = sel;
								dev_settings.io_ai[i].polar = 1;
							}
							return;
						}
					}
				}
				
				if(name.IndexOf("tc_") >= 0)
				{
					for(int i = 0; i < dev_settings.spt_hw.tc_input && i < dev_settings.io_tc.Length; i++)
					{
						if(name.Equals("tc_en_" + i))
						{
							dev_settings.io_tc[i].enable = combo.SelectedIndex;
							return;
						}
						if(name.Equals("tc_srate_" + i))
						{
							// Stored one above the index, as Form_Config_Shown reads it back.
							dev_settings.io_tc[i].sample_rate = combo.SelectedIndex + 1;
							return;
						}
					}
					// tc_unit has no index suffix, so it is matched after the per-input loop.
					if(name.Equals("tc_unit"))
					{
						dev_settings.io_tc_unit = combo.SelectedIndex;
						return;
					}
				}
				
				// Per-port keys carry the 1-based port number.
				for(int port = 0; port < dev_settings.uart_cfg.Length; port++)
				{
					int port_no = port + 1;
					
					if(name.Equals("cmb_u" + port_no + "op"))
					{
						// Matches the chosen text to its code. A header line matches nothing and
						// leaves opmode unchanged until SelectionChangeCommitted moves off it.
						string item = combo.SelectedItem.ToString();
						for(int i = 0; i < opmode_value.Length; i++)
						{
							if(item.Equals(opmode_value[i]))
								dev_settings.uart_cfg[port].opmode = i;
						}
						// Modbus IO has its own panels; other classes use the per-port toggle.
						if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MB_IO)
							toggle_mb_io(dev_settings.uart_cfg[port].opmode);
						else
							toggle_opmode(dev_settings.uart_cfg[port].opmode, port);
						return;
					}
					if(name.Equals("cmb_u" + port_no + "if"))
					{
						dev_settings.uart_cfg[port].mode = combo.SelectedIndex;
						return;
					}
					if(name.Equals("cmb_u" + port_no + "pt"))
					{
						dev_settings.uart_cfg[port].parity = combo.SelectedIndex;
						return;
					}
					if(name.Equals("cmb_u" + port_no + "fc"))
					{
						dev_settings.uart_cfg[port].flowctl = combo.SelectedIndex;
						// Only the Modbus IO list has two items; elsewhere the index equals the
						// device code.
						if(dev_settings.type_class == (int)Device_Settings.CLASS_TYPE.MB_IO && dev_settings.uart_cfg[port].flowctl == 1)
							dev_settings.uart_cfg[port].flowctl += 1;
						return;
					}
					if(name.Equals("cmb_u" + port_no + "mep"))
					{
						dev_settings.uart_cfg[port].MB_TCP_Excp = combo.SelectedIndex;
						return;
					}
					if(name.Equals("cmb_u" + port_no + "msep"))
					{
						dev_settings.uart_cfg[port].MB_Serial_Excp = combo.SelectedIndex;
						return;
					}
					if(name.Equals("cmb_u" + port_no + "tccw"))
					{
						dev_settings.uart_cfg[port].client.connectWhen = combo.SelectedIndex;
						return;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("cmb_select_chg:" + ex.Message);
			}
		}
		
		/// <summary>
		/// The new password is stored in dev_settings only; nothing is sent here.
		/// </summary>
		void btn_passwd_Click(object sender, EventArgs e)
		{
			Dlg_chg_passwd passwd_dlg = new Dlg_chg_passwd(new Dlg_chg_passwd.change_main_ui(show_dbg_msg_callback.Invoke));
			if(passwd_dlg.ShowDialog() == DialogResult.OK)
			{
				dev_settings.NewPassword = passwd_dlg.get_input();
				show_dbg_msg_callback((int)Form_Search.UI_TYPE.SHOW_MSG_BOX, "Please [Save to Device]\r\nto save your new password.");
			}
		}
		
		/// <summary>
		/// Shared runner for reboot (1) and reset to defaults (2). It uses the same wait dialog and
		/// "Finished" test as save_to_device and closes the form on success.
		/// </summary>
		void reboot_device(int cmd)
		{
			try
			{
				exec_proc.cmd_mode = cmd;
				Form_waitMsg wait_dlg = new Form_waitMsg(exec_proc);
				wait_dlg.ShowDialog();
				if(wait_dlg.result_str.IndexOf("Finished") <= 0)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, wait_dlg.result_str);
					return;
				}
				generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Device rebooting now");
				generic_update_UI((int)UI_TYPE.FORM_CLOSE, 0);
			}
			catch (Exception ex)
			{
				throw new Exception("reboot_device:" + ex.Message);
			}
		}
		
		void btn_reboot_Click(object sender, EventArgs e)
		{
			try
			{
				myMsgBox.show_msg("Reboot to device now?");
				if(myMsgBox.ShowDialog() == DialogResult.OK)
					reboot_device(1);
			}
			catch (Exception ex)
			{
				throw new Exception("btn_reboot_Click:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Slave-table button rows are recognised by tag: u1 means port 0, and any other
		/// slave-table tag means port 1. On OK the edited table is copied into dev_settings and the
		/// row's count text is refreshed. Errors are shown to the user, not rethrown.
		/// </summary>
		void dataGridView_dev_settings_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if(e.RowIndex < 0)
					return;
				
				string name = dataGridView_dev_settings.Rows[e.RowIndex].Cells[0].Tag.ToString();
				if(name.IndexOf("MBM SlvTbl") > 0)
				{
					int port_idx;
					if(name.Equals("u1 MBM SlvTbl"))
						port_idx = 0;
					else
						port_idx = 1;
					
					mb_tcpslave_tbl.set_info(dev_settings, port_idx);
					if(mb_tcpslave_tbl.ShowDialog() == DialogResult.OK)
					{
						dev_settings.copy_mbm_tslv_tbl(mb_tcpslave_tbl.dev_set, port_idx);
						dataGridView_dev_settings.Rows[e.RowIndex].Cells[1].Value = dev_settings.uart_cfg[port_idx].mbm_tslv_count + " Slaves";
					}
				}
			}
			catch (Exception ex)
			{
				dbg_str = "Form_Config CellClick " + ex.Message + "\r\n";
				generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, dbg_str);
			}
		}
		
		/// <summary>
		/// Column 1's Tag holds the help text set by the add_*_row helpers. Rows without one leave
		/// the tip box empty.
		/// </summary>
		void row_enter_proc(object sender, DataGridViewCellEventArgs e)
		{
			textBox_item_tip.Text = "";
			DataGridView dgv = (DataGridView)sender;
			if(dgv.Rows[e.RowIndex].Cells[1].Tag != null)
				textBox_item_tip.Text = dgv.Rows[e.RowIndex].Cells[1].Tag.ToString();
		}
		
		void dataGridView_dev_settings_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				row_enter_proc(sender, e);
			}
			catch (Exception ex)
			{
				throw new Exception("settings_RowEnter:" + ex.Message);
			}
		}
		
		void dataGridView_misc_RowEnter(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				row_enter_proc(sender, e);
			}
			catch (Exception ex)
			{
				throw new Exception("misc_RowEnter:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Keeps a packing value editable only while its checkbox is ticked. Row 0 and untagged
		/// rows are ignored. Only the three packing value rows, whose column 0 is a checkbox cell,
		/// are acted on.
		/// </summary>
		void dataGridView_dev_settings_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if(e.RowIndex <= 0)
					return;
				if(dataGridView_dev_settings.Rows[e.RowIndex].Cells[0] == null || dataGridView_dev_settings.Rows[e.RowIndex].Cells[0].Tag == null)
					return;
				if(dataGridView_dev_settings.Rows[e.RowIndex].Cells[1] == null)
					return;
				
				string name = dataGridView_dev_settings.Rows[e.RowIndex].Cells[0].Tag.ToString();
				for(int port = 0; port < dev_settings.uart_cfg.Length; port++)
				{
					if(name.Equals("tm_u" + (port + 1) + "dpms") || name.Equals("fl_u" + (port + 1) + "dp") || name.Equals("dc_u" + (port + 1) + "dp"))
					{
						DataGridViewCheckBoxCell check_cell = (DataGridViewCheckBoxCell)dataGridView_dev_settings.Rows[e.RowIndex].Cells[0];
						dataGridView_dev_settings.Rows[e.RowIndex].Cells[1].ReadOnly = !Convert.ToBoolean(check_cell.Value);
						return;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("settings_CellValueChanged:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Commits each edit at once, so a checkbox click raises CellValueChanged without leaving
		/// the cell.
		/// </summary>
		void dataGridView_dev_settings_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			try
			{
				if(dataGridView_dev_settings.IsCurrentCellDirty)
					dataGridView_dev_settings.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
			catch (Exception ex)
			{
				throw new Exception("settings_CellValueChanged:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Same single-subscription pattern as the settings grid. This grid has no grouped lists,
		/// so no SelectionChangeCommitted handler is attached.
		/// </summary>
		void dataGridView_misc_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			try
			{
				ComboBox combo = e.Control as ComboBox;
				if(combo != null)
				{
					combo.SelectedIndexChanged -= new EventHandler(misc_ComboBoxCell_SelectedIndexChanged);
					combo.SelectedIndexChanged += new EventHandler(misc_ComboBoxCell_SelectedIndexChanged);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("misc_EditingControlShowing:" + ex.Message);
			}
		}
		
		void ComboBoxCell_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				cmb_select_chg(dataGridView_dev_settings, sender, e);
			}
			catch (Exception ex)
			{
				throw new Exception("SelectedIndexChanged:" + ex.Message);
			}
		}
		
		void misc_ComboBoxCell_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				cmb_select_chg(dataGridView_misc, sender, e);
			}
			catch (Exception ex)
			{
				throw new Exception("SelectedIndexChanged:" + ex.Message);
			}
		}
		
		void btn_default_Click(object sender, EventArgs e)
		{
			try
			{
				myMsgBox.show_msg("Reset to default settings now?");
				// Reset to defaults uses reboot_device with cmd_mode 2 after confirmation.
				if(myMsgBox.ShowDialog() == DialogResult.OK)
					reboot_device(2);
			}
			catch (Exception ex)
			{
				throw new Exception("btn_default_Click:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Two steps on exec_proc. cmd_mode 4 runs first. If it finishes and leaves text in
		/// exec_proc.msg, Dlg_disconnect lists that text with the command port, and on OK cmd_mode
		/// 3 runs with the dialog's cmd_list. The second result is shown whatever it says.
		/// </summary>
		void show_tcp_disconnect()
		{
			try
			{
				exec_proc.cmd_mode = 4;
				Form_waitMsg wait_dlg = new Form_waitMsg(exec_proc);
				wait_dlg.ShowDialog();
				if(wait_dlg.result_str.IndexOf("Finished") <= 0)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, wait_dlg.result_str);
					return;
				}
				
				// Empty msg means there is nothing to list, so no dialog appears.
				if(!exec_proc.msg.Equals(""))
				{
					Dlg_disconnect disconnect_dlg = new Dlg_disconnect(exec_proc.msg, dev_settings.CommandPort);
					if(disconnect_dlg.ShowDialog() == DialogResult.OK)
					{
						exec_proc.cmd_mode = 3;
						exec_proc.arg_str_list = disconnect_dlg.cmd_list;
						wait_dlg = new Form_waitMsg(exec_proc);
						wait_dlg.ShowDialog();
						generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, wait_dlg.result_str);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("show_tcp_disconnect:" + ex.Message);
			}
		}
		
		void btn_discnn_Click(object sender, EventArgs e)
		{
			try
			{
				show_tcp_disconnect();
			}
			catch (Exception ex)
			{
				throw new Exception("btn_discnn:" + ex.Message);
			}
		}
		
		/// <summary>
		/// A new log dialog is created on each click, sharing dev_settings by ref.
		/// </summary>
		void btn_log_Click(object sender, EventArgs e)
		{
			try
			{
				save_log_dlg = new Dlg_log_file(ref dev_settings);
				save_log_dlg.ShowDialog();
			}
			catch (Exception ex)
			{
				throw new Exception("btn_log:" + ex.Message);
			}
		}
		
		/// <summary>
		/// cmd_mode 5 on the shared exec_proc. Unlike a save, success leaves the form open.
		/// </summary>
		void comfirm_command()
		{
			try
			{
				exec_proc.cmd_mode = 5;
				Form_waitMsg wait_dlg = new Form_waitMsg(exec_proc);
				wait_dlg.ShowDialog();
				if(wait_dlg.result_str.IndexOf("Finished") <= 0)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, wait_dlg.result_str);
					return;
				}
				generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "comfirm command finished.\r\n");
			}
			catch (Exception ex)
			{
				throw new Exception("save_to_device" + ex.Message);
			}
		}
		
		/// <summary>
		/// Reads the factory-reset row into do_bm_value first. An unknown action text stops without
		/// sending.
		/// </summary>
		void btn_cfm_Click(object sender, EventArgs e)
		{
			try
			{
				if(check_bluemix_cmd_settings() != 0)
					return;
				comfirm_command();
			}
			catch (Exception ex)
			{
				throw new Exception("btn_cfm:" + ex.Message);
			}
		}
		
		/// <summary>
		/// Designer container for components, released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer_main;
		private System.Windows.Forms.SplitContainer splitContainer_settings;
		private System.Windows.Forms.Button btn_reboot;
		private System.Windows.Forms.Button btn_upgrade;
		private System.Windows.Forms.Button btn_save;
		private System.Windows.Forms.SplitContainer splitContainer_table;
		/// <summary>
		/// Shows the help text of the row last entered in either settings grid.
		/// </summary>
		private System.Windows.Forms.TextBox textBox_item_tip;
		private System.Windows.Forms.Button btn_passwd;
		private System.Windows.Forms.Button btn_default;
		/// <summary>
		/// Holds the settings page plus the alarm and command pages that Form_Config_Shown removes
		/// and reinserts as needed.
		/// </summary>
		private System.Windows.Forms.TabControl tabCtl_cfg;
		private System.Windows.Forms.TabPage tabPage1;
		/// <summary>
		/// Left grid: identity, LAN, serial, operation-mode, I/O and remote-mode rows.
		/// </summary>
		private System.Windows.Forms.DataGridView dataGridView_dev_settings;
		private System.Windows.Forms.Button btn_discnn;
		/// <summary>
		/// Hidden and disabled in the designer; shown for one model only.
		/// </summary>
		private System.Windows.Forms.Button btn_log;
		private System.Windows.Forms.TabPage tab_alarm_2010;
		/// <summary>
		/// Sensor alarm grid; column order matches alarm_sensor_add_row and check_alarm_settings.
		/// </summary>
		private System.Windows.Forms.DataGridView dataGridView_sensor_alarm;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column3;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column4;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column5;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column7;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column8;
		/// <summary>
		/// Right grid: cloud, MQTT, NTP, web, command and console ports, IP filter and DHCP rows.
		/// </summary>
		private System.Windows.Forms.DataGridView dataGridView_misc;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
		private System.Windows.Forms.DataGridView dataGridView_di_alarm;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn3;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn5;
		private System.Windows.Forms.TabPage tab_bmcmd;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// One row of up to eight DO action combos, one designer column each.
		/// </summary>
		private System.Windows.Forms.DataGridView dataGridView_dm_freset;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn4;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn6;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn7;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn8;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn9;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column9;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column10;
		private System.Windows.Forms.DataGridViewComboBoxColumn Column11;
		private System.Windows.Forms.Button btn_cfm;
		private System.Windows.Forms.TabPage tab_alarm_2017;
		/// <summary>
		/// AI alarm grid; five columns, read by position.
		/// </summary>
		private System.Windows.Forms.DataGridView dataGridView_ai_alarm;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn10;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column12;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn12;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn14;
		private System.Windows.Forms.TabPage tab_alarm_2018;
		/// <summary>
		/// DI alarm grid on the TC-type tab, filled by alarm_di_show(8).
		/// </summary>
		private System.Windows.Forms.DataGridView dataGridView_di_alarm_2018;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn11;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn13;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn15;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn16;
		/// <summary>
		/// TC alarm grid; five columns, read by position.
		/// </summary>
		private System.Windows.Forms.DataGridView dataGridView_tc_alarm;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn17;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn18;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
		private System.Windows.Forms.DataGridViewComboBoxColumn dataGridViewComboBoxColumn19;
#region Windows Form Designer Operation

		/// <summary>
		/// Disposes resources used by this form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only when disposing is true; the base class then
			// disposes the form itself.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Config));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.splitContainer_main = new System.Windows.Forms.SplitContainer();
			this.btn_log = new System.Windows.Forms.Button();
			this.btn_discnn = new System.Windows.Forms.Button();
			this.btn_default = new System.Windows.Forms.Button();
			this.btn_reboot = new System.Windows.Forms.Button();
			this.btn_upgrade = new System.Windows.Forms.Button();
			this.splitContainer_settings = new System.Windows.Forms.SplitContainer();
			this.splitContainer_table = new System.Windows.Forms.SplitContainer();
			this.tabCtl_cfg = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.dataGridView_misc = new System.Windows.Forms.DataGridView();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridView_dev_settings = new System.Windows.Forms.DataGridView();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tab_alarm_2010 = new System.Windows.Forms.TabPage();
			this.dataGridView_di_alarm = new System.Windows.Forms.DataGridView();
			this.dataGridViewComboBoxColumn1 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn2 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn5 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridView_sensor_alarm = new System.Windows.Forms.DataGridView();
			this.Column3 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Column4 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Column5 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column7 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Column8 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.tab_alarm_2017 = new System.Windows.Forms.TabPage();
			this.dataGridView_ai_alarm = new System.Windows.Forms.DataGridView();
			this.dataGridViewComboBoxColumn10 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Column12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewComboBoxColumn12 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewComboBoxColumn14 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.tab_alarm_2018 = new System.Windows.Forms.TabPage();
			this.dataGridView_di_alarm_2018 = new System.Windows.Forms.DataGridView();
			this.dataGridViewComboBoxColumn11 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn13 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn15 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn16 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.tab_bmcmd = new System.Windows.Forms.TabPage();
			this.btn_cfm = new System.Windows.Forms.Button();
			this.dataGridView_dm_freset = new System.Windows.Forms.DataGridView();
			this.dataGridViewComboBoxColumn4 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn6 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn7 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn8 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewComboBoxColumn9 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Column9 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Column10 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.Column11 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox_item_tip = new System.Windows.Forms.TextBox();
			this.btn_passwd = new System.Windows.Forms.Button();
			this.btn_save = new System.Windows.Forms.Button();
			this.dataGridView_tc_alarm = new System.Windows.Forms.DataGridView();
			this.dataGridViewComboBoxColumn17 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewComboBoxColumn18 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewComboBoxColumn19 = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.splitContainer_main.Panel1.SuspendLayout();
			this.splitContainer_main.Panel2.SuspendLayout();
			this.splitContainer_main.SuspendLayout();
			this.splitContainer_settings.Panel1.SuspendLayout();
			this.splitContainer_settings.Panel2.SuspendLayout();
			this.splitContainer_settings.SuspendLayout();
			this.splitContainer_table.Panel1.SuspendLayout();
			this.splitContainer_table.Panel2.SuspendLayout();
			this.splitContainer_table.SuspendLayout();
			this.tabCtl_cfg.SuspendLayout();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_misc)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_dev_settings)).BeginInit();
			this.tab_alarm_2010.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_di_alarm)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_sensor_alarm)).BeginInit();
			this.tab_alarm_2017.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_ai_alarm)).BeginInit();
			this.tab_alarm_2018.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_di_alarm_2018)).BeginInit();
			this.tab_bmcmd.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_dm_freset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_tc_alarm)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainer_main
			// 
			this.splitContainer_main.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splitContainer_main.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer_main.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer_main.IsSplitterFixed = true;
			this.splitContainer_main.Location = new System.Drawing.Point(0, 0);
			this.splitContainer_main.Name = "splitContainer_main";
			// 
			// splitContainer_main.Panel1
			// 
			this.splitContainer_main.Panel1.Controls.Add(this.btn_log);
			this.splitContainer_main.Panel1.Controls.Add(this.btn_discnn);
			this.splitContainer_main.Panel1.Controls.Add(this.btn_default);
			this.splitContainer_main.Panel1.Controls.Add(this.btn_reboot);
			this.splitContainer_main.Panel1.Controls.Add(this.btn_upgrade);
			this.splitContainer_main.Panel1.Enabled = false;
			// 
			// splitContainer_main.Panel2
			// 
			this.splitContainer_main.Panel2.Controls.Add(this.splitContainer_settings);
			this.splitContainer_main.Size = new System.Drawing.Size(987, 647);
			this.splitContainer_main.SplitterDistance = 104;
			this.splitContainer_main.SplitterWidth = 1;
			this.splitContainer_main.TabIndex = 0;
			// 
			// btn_log
			// 
			this.btn_log.Enabled = false;
			this.btn_log.Font = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn_log.Image = ((System.Drawing.Image)(resources.GetObject("btn_log.Image")));
			this.btn_log.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btn_log.Location = new System.Drawing.Point(6, 371);
			this.btn_log.Name = "btn_log";
			this.btn_log.Size = new System.Drawing.Size(93, 80);
			this.btn_log.TabIndex = 4;
			this.btn_log.Text = "Log File";
			this.btn_log.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btn_log.UseVisualStyleBackColor = true;
			this.btn_log.Visible = false;
			this.btn_log.Click += new System.EventHandler(this.btn_log_Click);
			// 
			// btn_discnn
			// 
			this.btn_discnn.Font = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn_discnn.Image = ((System.Drawing.Image)(resources.GetObject("btn_discnn.Image")));
			this.btn_discnn.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btn_discnn.Location = new System.Drawing.Point(5, 280);
			this.btn_discnn.Name = "btn_discnn";
			this.btn_discnn.Size = new System.Drawing.Size(93, 80);
			this.btn_discnn.TabIndex = 3;
			this.btn_discnn.Text = "Disconnect";
			this.btn_discnn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btn_discnn.UseVisualStyleBackColor = true;
			this.btn_discnn.Click += new System.EventHandler(this.btn_discnn_Click);
			// 
			// btn_default
			// 
			this.btn_default.Image = ((System.Drawing.Image)(resources.GetObject("btn_default.Image")));
			this.btn_default.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btn_default.Location = new System.Drawing.Point(5, 190);
			this.btn_default.Name = "btn_default";
			this.btn_default.Size = new System.Drawing.Size(93, 80);
			this.btn_default.TabIndex = 2;
			this.btn_default.Text = "Default Settings";
			this.btn_default.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btn_default.UseVisualStyleBackColor = true;
			this.btn_default.Click += new System.EventHandler(this.btn_default_Click);
			// 
			// btn_reboot
			// 
			this.btn_reboot.Image = ((System.Drawing.Image)(resources.GetObject("btn_reboot.Image")));
			this.btn_reboot.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btn_reboot.Location = new System.Drawing.Point(5, 100);
			this.btn_reboot.Name = "btn_reboot";
			this.btn_reboot.Size = new System.Drawing.Size(93, 80);
			this.btn_reboot.TabIndex = 1;
			this.btn_reboot.Text = "Reboot";
			this.btn_reboot.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btn_reboot.UseVisualStyleBackColor = true;
			this.btn_reboot.Click += new System.EventHandler(this.btn_reboot_Click);
			// 
			// btn_upgrade
			// 
			this.btn_upgrade.Image = ((System.Drawing.Image)(resources.GetObject("btn_upgrade.Image")));
			this.btn_upgrade.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btn_upgrade.Location = new System.Drawing.Point(5, 10);
			this.btn_upgrade.Name = "btn_upgrade";
			this.btn_upgrade.Size = new System.Drawing.Size(93, 80);
			this.btn_upgrade.TabIndex = 0;
			this.btn_upgrade.Text = "Upgrade";
			this.btn_upgrade.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btn_upgrade.UseVisualStyleBackColor = true;
			this.btn_upgrade.Click += new System.EventHandler(this.btn_upgrade_Click);
			// 
			// splitContainer_settings
			// 
			this.splitContainer_settings.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer_settings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer_settings.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer_settings.IsSplitterFixed = true;
			this.splitContainer_settings.Location = new System.Drawing.Point(0, 0);
			this.splitContainer_settings.Name = "splitContainer_settings";
			this.splitContainer_settings.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer_settings.Panel1
			// 
			this.splitContainer_settings.Panel1.Controls.Add(this.splitContainer_table);
			// 
			// splitContainer_settings.Panel2
			// 
			this.splitContainer_settings.Panel2.Controls.Add(this.btn_passwd);
			this.splitContainer_settings.Panel2.Controls.Add(this.btn_save);
			this.splitContainer_settings.Panel2.Enabled = false;
			this.splitContainer_settings.Size = new System.Drawing.Size(878, 643);
			this.splitContainer_settings.SplitterDistance = 599;
			this.splitContainer_settings.SplitterWidth = 1;
			this.splitContainer_settings.TabIndex = 0;
			// 
			// splitContainer_table
			// 
			this.splitContainer_table.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer_table.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer_table.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer_table.Location = new System.Drawing.Point(0, 0);
			this.splitContainer_table.Name = "splitContainer_table";
			this.splitContainer_table.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer_table.Panel1
			// 
			this.splitContainer_table.Panel1.Controls.Add(this.tabCtl_cfg);
			// 
			// splitContainer_table.Panel2
			// 
			this.splitContainer_table.Panel2.Controls.Add(this.textBox_item_tip);
			this.splitContainer_table.Size = new System.Drawing.Size(878, 599);
			this.splitContainer_table.SplitterDistance = 573;
			this.splitContainer_table.SplitterWidth = 1;
			this.splitContainer_table.TabIndex = 0;
			// 
			// tabCtl_cfg
			// 
			this.tabCtl_cfg.Controls.Add(this.tabPage1);
			this.tabCtl_cfg.Controls.Add(this.tab_alarm_2010);
			this.tabCtl_cfg.Controls.Add(this.tab_alarm_2017);
			this.tabCtl_cfg.Controls.Add(this.tab_alarm_2018);
			this.tabCtl_cfg.Controls.Add(this.tab_bmcmd);
			this.tabCtl_cfg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabCtl_cfg.Location = new System.Drawing.Point(0, 0);
			this.tabCtl_cfg.Name = "tabCtl_cfg";
			this.tabCtl_cfg.SelectedIndex = 0;
			this.tabCtl_cfg.Size = new System.Drawing.Size(876, 571);
			this.tabCtl_cfg.TabIndex = 1;
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.Color.LightSteelBlue;
			this.tabPage1.Controls.Add(this.dataGridView_misc);
			this.tabPage1.Controls.Add(this.dataGridView_dev_settings);
			this.tabPage1.Location = new System.Drawing.Point(4, 34);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(868, 533);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Basic Settings & Advanced Options";
			// 
			// dataGridView_misc
			// 
			this.dataGridView_misc.AllowUserToAddRows = false;
			this.dataGridView_misc.AllowUserToDeleteRows = false;
			this.dataGridView_misc.AllowUserToResizeRows = false;
			this.dataGridView_misc.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridView_misc.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_misc.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_misc.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_misc.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
			this.dataGridView_misc.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView_misc.Enabled = false;
			this.dataGridView_misc.Location = new System.Drawing.Point(426, 0);
			this.dataGridView_misc.MultiSelect = false;
			this.dataGridView_misc.Name = "dataGridView_misc";
			this.dataGridView_misc.RowHeadersVisible = false;
			this.dataGridView_misc.RowTemplate.Height = 24;
			this.dataGridView_misc.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_misc.ShowCellToolTips = false;
			this.dataGridView_misc.Size = new System.Drawing.Size(441, 530);
			this.dataGridView_misc.TabIndex = 2;
			this.dataGridView_misc.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_misc_EditingControlShowing);
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.HeaderText = "Item";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.Width = 200;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.HeaderText = "Value";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.Width = 218;
			// 
			// dataGridView_dev_settings
			// 
			this.dataGridView_dev_settings.AllowUserToAddRows = false;
			this.dataGridView_dev_settings.AllowUserToDeleteRows = false;
			this.dataGridView_dev_settings.AllowUserToResizeRows = false;
			this.dataGridView_dev_settings.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridView_dev_settings.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_dev_settings.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_dev_settings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_dev_settings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
			this.dataGridView_dev_settings.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView_dev_settings.Enabled = false;
			this.dataGridView_dev_settings.Location = new System.Drawing.Point(1, 0);
			this.dataGridView_dev_settings.MultiSelect = false;
			this.dataGridView_dev_settings.Name = "dataGridView_dev_settings";
			this.dataGridView_dev_settings.RowHeadersVisible = false;
			this.dataGridView_dev_settings.RowTemplate.Height = 24;
			this.dataGridView_dev_settings.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_dev_settings.ShowCellToolTips = false;
			this.dataGridView_dev_settings.Size = new System.Drawing.Size(423, 530);
			this.dataGridView_dev_settings.TabIndex = 1;
			this.dataGridView_dev_settings.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_dev_settings_CellClick);
			this.dataGridView_dev_settings.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_dev_settings_CellValueChanged);
			this.dataGridView_dev_settings.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView_dev_settings_CurrentCellDirtyStateChanged);
			this.dataGridView_dev_settings.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_dev_settings_EditingControlShowing);
			this.dataGridView_dev_settings.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_dev_settings_RowEnter);
			// 
			// Column1
			// 
			this.Column1.HeaderText = "Item";
			this.Column1.Name = "Column1";
			this.Column1.Width = 200;
			// 
			// Column2
			// 
			this.Column2.HeaderText = "Value";
			this.Column2.Name = "Column2";
			this.Column2.Width = 200;
			// 
			// tab_alarm_2010
			// 
			this.tab_alarm_2010.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.tab_alarm_2010.Controls.Add(this.dataGridView_di_alarm);
			this.tab_alarm_2010.Controls.Add(this.dataGridView_sensor_alarm);
			this.tab_alarm_2010.Location = new System.Drawing.Point(4, 25);
			this.tab_alarm_2010.Name = "tab_alarm_2010";
			this.tab_alarm_2010.Padding = new System.Windows.Forms.Padding(3);
			this.tab_alarm_2010.Size = new System.Drawing.Size(868, 539);
			this.tab_alarm_2010.TabIndex = 2;
			this.tab_alarm_2010.Text = "Alarm Settings";
			// 
			// dataGridView_di_alarm
			// 
			this.dataGridView_di_alarm.AllowUserToAddRows = false;
			this.dataGridView_di_alarm.AllowUserToDeleteRows = false;
			this.dataGridView_di_alarm.AllowUserToResizeColumns = false;
			this.dataGridView_di_alarm.AllowUserToResizeRows = false;
			this.dataGridView_di_alarm.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_di_alarm.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_di_alarm.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_di_alarm.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_di_alarm.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewComboBoxColumn1,
            this.dataGridViewComboBoxColumn2,
            this.dataGridViewComboBoxColumn3,
            this.dataGridViewComboBoxColumn5});
			this.dataGridView_di_alarm.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView_di_alarm.Location = new System.Drawing.Point(1, 220);
			this.dataGridView_di_alarm.MultiSelect = false;
			this.dataGridView_di_alarm.Name = "dataGridView_di_alarm";
			this.dataGridView_di_alarm.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_di_alarm.RowHeadersVisible = false;
			this.dataGridView_di_alarm.RowTemplate.Height = 30;
			this.dataGridView_di_alarm.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_di_alarm.Size = new System.Drawing.Size(623, 304);
			this.dataGridView_di_alarm.TabIndex = 4;
			// 
			// dataGridViewComboBoxColumn1
			// 
			this.dataGridViewComboBoxColumn1.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.dataGridViewComboBoxColumn1.HeaderText = "Enable";
			this.dataGridViewComboBoxColumn1.Name = "dataGridViewComboBoxColumn1";
			this.dataGridViewComboBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewComboBoxColumn2
			// 
			this.dataGridViewComboBoxColumn2.HeaderText = "DI No.";
			this.dataGridViewComboBoxColumn2.Name = "dataGridViewComboBoxColumn2";
			this.dataGridViewComboBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewComboBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.dataGridViewComboBoxColumn2.Width = 210;
			// 
			// dataGridViewComboBoxColumn3
			// 
			this.dataGridViewComboBoxColumn3.HeaderText = "Alarm";
			this.dataGridViewComboBoxColumn3.Name = "dataGridViewComboBoxColumn3";
			this.dataGridViewComboBoxColumn3.Width = 150;
			// 
			// dataGridViewComboBoxColumn5
			// 
			this.dataGridViewComboBoxColumn5.HeaderText = "DO Action";
			this.dataGridViewComboBoxColumn5.Name = "dataGridViewComboBoxColumn5";
			this.dataGridViewComboBoxColumn5.Width = 140;
			// 
			// dataGridView_sensor_alarm
			// 
			this.dataGridView_sensor_alarm.AllowUserToAddRows = false;
			this.dataGridView_sensor_alarm.AllowUserToDeleteRows = false;
			this.dataGridView_sensor_alarm.AllowUserToResizeColumns = false;
			this.dataGridView_sensor_alarm.AllowUserToResizeRows = false;
			this.dataGridView_sensor_alarm.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_sensor_alarm.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_sensor_alarm.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_sensor_alarm.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_sensor_alarm.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column3,
            this.Column4,
            this.Column5,
            this.Column6,
            this.Column7,
            this.Column8});
			this.dataGridView_sensor_alarm.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView_sensor_alarm.Location = new System.Drawing.Point(1, 0);
			this.dataGridView_sensor_alarm.MultiSelect = false;
			this.dataGridView_sensor_alarm.Name = "dataGridView_sensor_alarm";
			this.dataGridView_sensor_alarm.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_sensor_alarm.RowHeadersVisible = false;
			this.dataGridView_sensor_alarm.RowTemplate.Height = 30;
			this.dataGridView_sensor_alarm.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_sensor_alarm.Size = new System.Drawing.Size(692, 212);
			this.dataGridView_sensor_alarm.TabIndex = 3;
			// 
			// Column3
			// 
			this.Column3.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.Column3.HeaderText = "Enable";
			this.Column3.Name = "Column3";
			this.Column3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// Column4
			// 
			this.Column4.HeaderText = "Sensor ID";
			this.Column4.Name = "Column4";
			this.Column4.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.Column4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.Column4.Width = 210;
			// 
			// Column5
			// 
			this.Column5.HeaderText = "Alarm";
			this.Column5.Name = "Column5";
			this.Column5.Width = 80;
			// 
			// Column6
			// 
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.Column6.DefaultCellStyle = dataGridViewCellStyle1;
			this.Column6.HeaderText = "Threshold";
			this.Column6.Name = "Column6";
			// 
			// Column7
			// 
			this.Column7.HeaderText = "Unit";
			this.Column7.Name = "Column7";
			this.Column7.Width = 60;
			// 
			// Column8
			// 
			this.Column8.HeaderText = "DO Action";
			this.Column8.Name = "Column8";
			this.Column8.Width = 140;
			// 
			// tab_alarm_2017
			// 
			this.tab_alarm_2017.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.tab_alarm_2017.Controls.Add(this.dataGridView_ai_alarm);
			this.tab_alarm_2017.Location = new System.Drawing.Point(4, 34);
			this.tab_alarm_2017.Name = "tab_alarm_2017";
			this.tab_alarm_2017.Padding = new System.Windows.Forms.Padding(3);
			this.tab_alarm_2017.Size = new System.Drawing.Size(868, 533);
			this.tab_alarm_2017.TabIndex = 4;
			this.tab_alarm_2017.Text = "Alarm Settings";
			// 
			// dataGridView_ai_alarm
			// 
			this.dataGridView_ai_alarm.AllowUserToAddRows = false;
			this.dataGridView_ai_alarm.AllowUserToDeleteRows = false;
			this.dataGridView_ai_alarm.AllowUserToResizeColumns = false;
			this.dataGridView_ai_alarm.AllowUserToResizeRows = false;
			this.dataGridView_ai_alarm.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_ai_alarm.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridView_ai_alarm.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_ai_alarm.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_ai_alarm.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_ai_alarm.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewComboBoxColumn10,
            this.Column12,
            this.dataGridViewComboBoxColumn12,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewComboBoxColumn14});
			this.dataGridView_ai_alarm.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView_ai_alarm.Location = new System.Drawing.Point(1, 0);
			this.dataGridView_ai_alarm.MultiSelect = false;
			this.dataGridView_ai_alarm.Name = "dataGridView_ai_alarm";
			this.dataGridView_ai_alarm.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_ai_alarm.RowHeadersVisible = false;
			this.dataGridView_ai_alarm.RowTemplate.Height = 30;
			this.dataGridView_ai_alarm.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_ai_alarm.Size = new System.Drawing.Size(615, 513);
			this.dataGridView_ai_alarm.TabIndex = 4;
			// 
			// dataGridViewComboBoxColumn10
			// 
			this.dataGridViewComboBoxColumn10.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.dataGridViewComboBoxColumn10.HeaderText = "Enable";
			this.dataGridViewComboBoxColumn10.Name = "dataGridViewComboBoxColumn10";
			this.dataGridViewComboBoxColumn10.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// Column12
			// 
			this.Column12.HeaderText = "AI No.";
			this.Column12.Name = "Column12";
			this.Column12.Width = 190;
			// 
			// dataGridViewComboBoxColumn12
			// 
			this.dataGridViewComboBoxColumn12.HeaderText = "Alarm";
			this.dataGridViewComboBoxColumn12.Name = "dataGridViewComboBoxColumn12";
			this.dataGridViewComboBoxColumn12.Width = 80;
			// 
			// dataGridViewTextBoxColumn3
			// 
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewTextBoxColumn3.HeaderText = "Threshold";
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			// 
			// dataGridViewComboBoxColumn14
			// 
			this.dataGridViewComboBoxColumn14.HeaderText = "DO Action";
			this.dataGridViewComboBoxColumn14.Name = "dataGridViewComboBoxColumn14";
			this.dataGridViewComboBoxColumn14.Width = 140;
			// 
			// tab_alarm_2018
			// 
			this.tab_alarm_2018.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.tab_alarm_2018.Controls.Add(this.dataGridView_tc_alarm);
			this.tab_alarm_2018.Controls.Add(this.dataGridView_di_alarm_2018);
			this.tab_alarm_2018.Location = new System.Drawing.Point(4, 34);
			this.tab_alarm_2018.Name = "tab_alarm_2018";
			this.tab_alarm_2018.Padding = new System.Windows.Forms.Padding(3);
			this.tab_alarm_2018.Size = new System.Drawing.Size(868, 533);
			this.tab_alarm_2018.TabIndex = 5;
			this.tab_alarm_2018.Text = "Alarm Settings";
			// 
			// dataGridView_di_alarm_2018
			// 
			this.dataGridView_di_alarm_2018.AllowUserToAddRows = false;
			this.dataGridView_di_alarm_2018.AllowUserToDeleteRows = false;
			this.dataGridView_di_alarm_2018.AllowUserToResizeColumns = false;
			this.dataGridView_di_alarm_2018.AllowUserToResizeRows = false;
			this.dataGridView_di_alarm_2018.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_di_alarm_2018.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_di_alarm_2018.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_di_alarm_2018.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_di_alarm_2018.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewComboBoxColumn11,
            this.dataGridViewComboBoxColumn13,
            this.dataGridViewComboBoxColumn15,
            this.dataGridViewComboBoxColumn16});
			this.dataGridView_di_alarm_2018.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView_di_alarm_2018.Location = new System.Drawing.Point(6, 245);
			this.dataGridView_di_alarm_2018.MultiSelect = false;
			this.dataGridView_di_alarm_2018.Name = "dataGridView_di_alarm_2018";
			this.dataGridView_di_alarm_2018.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_di_alarm_2018.RowHeadersVisible = false;
			this.dataGridView_di_alarm_2018.RowTemplate.Height = 30;
			this.dataGridView_di_alarm_2018.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_di_alarm_2018.Size = new System.Drawing.Size(604, 154);
			this.dataGridView_di_alarm_2018.TabIndex = 5;
			// 
			// dataGridViewComboBoxColumn11
			// 
			this.dataGridViewComboBoxColumn11.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.dataGridViewComboBoxColumn11.HeaderText = "Enable";
			this.dataGridViewComboBoxColumn11.Name = "dataGridViewComboBoxColumn11";
			this.dataGridViewComboBoxColumn11.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewComboBoxColumn13
			// 
			this.dataGridViewComboBoxColumn13.HeaderText = "DI No.";
			this.dataGridViewComboBoxColumn13.Name = "dataGridViewComboBoxColumn13";
			this.dataGridViewComboBoxColumn13.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewComboBoxColumn13.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.dataGridViewComboBoxColumn13.Width = 210;
			// 
			// dataGridViewComboBoxColumn15
			// 
			this.dataGridViewComboBoxColumn15.HeaderText = "Alarm";
			this.dataGridViewComboBoxColumn15.Name = "dataGridViewComboBoxColumn15";
			this.dataGridViewComboBoxColumn15.Width = 150;
			// 
			// dataGridViewComboBoxColumn16
			// 
			this.dataGridViewComboBoxColumn16.HeaderText = "DO Action";
			this.dataGridViewComboBoxColumn16.Name = "dataGridViewComboBoxColumn16";
			this.dataGridViewComboBoxColumn16.Width = 140;
			// 
			// tab_bmcmd
			// 
			this.tab_bmcmd.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.tab_bmcmd.Controls.Add(this.btn_cfm);
			this.tab_bmcmd.Controls.Add(this.dataGridView_dm_freset);
			this.tab_bmcmd.Controls.Add(this.label1);
			this.tab_bmcmd.Location = new System.Drawing.Point(4, 25);
			this.tab_bmcmd.Name = "tab_bmcmd";
			this.tab_bmcmd.Padding = new System.Windows.Forms.Padding(3);
			this.tab_bmcmd.Size = new System.Drawing.Size(868, 539);
			this.tab_bmcmd.TabIndex = 3;
			this.tab_bmcmd.Text = "Bluemix Command";
			// 
			// btn_cfm
			// 
			this.btn_cfm.Location = new System.Drawing.Point(300, 123);
			this.btn_cfm.Name = "btn_cfm";
			this.btn_cfm.Size = new System.Drawing.Size(114, 35);
			this.btn_cfm.TabIndex = 5;
			this.btn_cfm.Text = "Comfirm";
			this.btn_cfm.UseVisualStyleBackColor = true;
			this.btn_cfm.Click += new System.EventHandler(this.btn_cfm_Click);
			// 
			// dataGridView_dm_freset
			// 
			this.dataGridView_dm_freset.AllowUserToAddRows = false;
			this.dataGridView_dm_freset.AllowUserToDeleteRows = false;
			this.dataGridView_dm_freset.AllowUserToResizeColumns = false;
			this.dataGridView_dm_freset.AllowUserToResizeRows = false;
			this.dataGridView_dm_freset.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_dm_freset.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_dm_freset.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_dm_freset.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_dm_freset.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewComboBoxColumn4,
            this.dataGridViewComboBoxColumn6,
            this.dataGridViewComboBoxColumn7,
            this.dataGridViewComboBoxColumn8,
            this.dataGridViewComboBoxColumn9,
            this.Column9,
            this.Column10,
            this.Column11});
			this.dataGridView_dm_freset.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView_dm_freset.Location = new System.Drawing.Point(11, 35);
			this.dataGridView_dm_freset.MultiSelect = false;
			this.dataGridView_dm_freset.Name = "dataGridView_dm_freset";
			this.dataGridView_dm_freset.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_dm_freset.RowHeadersVisible = false;
			this.dataGridView_dm_freset.RowTemplate.Height = 30;
			this.dataGridView_dm_freset.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_dm_freset.Size = new System.Drawing.Size(805, 67);
			this.dataGridView_dm_freset.TabIndex = 4;
			// 
			// dataGridViewComboBoxColumn4
			// 
			this.dataGridViewComboBoxColumn4.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.dataGridViewComboBoxColumn4.HeaderText = "DO#1";
			this.dataGridViewComboBoxColumn4.Name = "dataGridViewComboBoxColumn4";
			this.dataGridViewComboBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewComboBoxColumn6
			// 
			this.dataGridViewComboBoxColumn6.HeaderText = "DO#2";
			this.dataGridViewComboBoxColumn6.Name = "dataGridViewComboBoxColumn6";
			this.dataGridViewComboBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewComboBoxColumn6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// dataGridViewComboBoxColumn7
			// 
			this.dataGridViewComboBoxColumn7.HeaderText = "DO#3";
			this.dataGridViewComboBoxColumn7.Name = "dataGridViewComboBoxColumn7";
			// 
			// dataGridViewComboBoxColumn8
			// 
			this.dataGridViewComboBoxColumn8.HeaderText = "DO#4";
			this.dataGridViewComboBoxColumn8.Name = "dataGridViewComboBoxColumn8";
			// 
			// dataGridViewComboBoxColumn9
			// 
			this.dataGridViewComboBoxColumn9.HeaderText = "DO#5";
			this.dataGridViewComboBoxColumn9.Name = "dataGridViewComboBoxColumn9";
			// 
			// Column9
			// 
			this.Column9.HeaderText = "DO#6";
			this.Column9.Name = "Column9";
			this.Column9.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.Column9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// Column10
			// 
			this.Column10.HeaderText = "DO#7";
			this.Column10.Name = "Column10";
			this.Column10.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.Column10.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// Column11
			// 
			this.Column11.HeaderText = "DO#8";
			this.Column11.Name = "Column11";
			this.Column11.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.Column11.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(123, 25);
			this.label1.TabIndex = 0;
			this.label1.Text = "Factory Reset";
			// 
			// textBox_item_tip
			// 
			this.textBox_item_tip.BackColor = System.Drawing.SystemColors.Control;
			this.textBox_item_tip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox_item_tip.Font = new System.Drawing.Font("Segoe UI Symbol", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBox_item_tip.Location = new System.Drawing.Point(0, 0);
			this.textBox_item_tip.Multiline = true;
			this.textBox_item_tip.Name = "textBox_item_tip";
			this.textBox_item_tip.ReadOnly = true;
			this.textBox_item_tip.Size = new System.Drawing.Size(876, 23);
			this.textBox_item_tip.TabIndex = 0;
			// 
			// btn_passwd
			// 
			this.btn_passwd.Image = ((System.Drawing.Image)(resources.GetObject("btn_passwd.Image")));
			this.btn_passwd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_passwd.Location = new System.Drawing.Point(219, 6);
			this.btn_passwd.Name = "btn_passwd";
			this.btn_passwd.Size = new System.Drawing.Size(199, 32);
			this.btn_passwd.TabIndex = 1;
			this.btn_passwd.Text = "Change Password";
			this.btn_passwd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn_passwd.UseVisualStyleBackColor = true;
			this.btn_passwd.Click += new System.EventHandler(this.btn_passwd_Click);
			// 
			// btn_save
			// 
			this.btn_save.Image = ((System.Drawing.Image)(resources.GetObject("btn_save.Image")));
			this.btn_save.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn_save.Location = new System.Drawing.Point(425, 6);
			this.btn_save.Name = "btn_save";
			this.btn_save.Size = new System.Drawing.Size(183, 32);
			this.btn_save.TabIndex = 0;
			this.btn_save.Text = "Save to Device";
			this.btn_save.UseVisualStyleBackColor = true;
			this.btn_save.Click += new System.EventHandler(this.btn_save_Click);
			// 
			// dataGridView_tc_alarm
			// 
			this.dataGridView_tc_alarm.AllowUserToAddRows = false;
			this.dataGridView_tc_alarm.AllowUserToDeleteRows = false;
			this.dataGridView_tc_alarm.AllowUserToResizeColumns = false;
			this.dataGridView_tc_alarm.AllowUserToResizeRows = false;
			this.dataGridView_tc_alarm.BackgroundColor = System.Drawing.SystemColors.Control;
			this.dataGridView_tc_alarm.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridView_tc_alarm.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
			this.dataGridView_tc_alarm.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_tc_alarm.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_tc_alarm.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewComboBoxColumn17,
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewComboBoxColumn18,
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewComboBoxColumn19});
			this.dataGridView_tc_alarm.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGridView_tc_alarm.Location = new System.Drawing.Point(6, 6);
			this.dataGridView_tc_alarm.MultiSelect = false;
			this.dataGridView_tc_alarm.Name = "dataGridView_tc_alarm";
			this.dataGridView_tc_alarm.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.dataGridView_tc_alarm.RowHeadersVisible = false;
			this.dataGridView_tc_alarm.RowTemplate.Height = 30;
			this.dataGridView_tc_alarm.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView_tc_alarm.Size = new System.Drawing.Size(615, 216);
			this.dataGridView_tc_alarm.TabIndex = 6;
			// 
			// dataGridViewComboBoxColumn17
			// 
			this.dataGridViewComboBoxColumn17.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
			this.dataGridViewComboBoxColumn17.HeaderText = "Enable";
			this.dataGridViewComboBoxColumn17.Name = "dataGridViewComboBoxColumn17";
			this.dataGridViewComboBoxColumn17.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			// 
			// dataGridViewTextBoxColumn4
			// 
			this.dataGridViewTextBoxColumn4.HeaderText = "TC No.";
			this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
			this.dataGridViewTextBoxColumn4.Width = 190;
			// 
			// dataGridViewComboBoxColumn18
			// 
			this.dataGridViewComboBoxColumn18.HeaderText = "Alarm";
			this.dataGridViewComboBoxColumn18.Name = "dataGridViewComboBoxColumn18";
			this.dataGridViewComboBoxColumn18.Width = 80;
			// 
			// dataGridViewTextBoxColumn5
			// 
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewTextBoxColumn5.HeaderText = "Threshold";
			this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
			// 
			// dataGridViewComboBoxColumn19
			// 
			this.dataGridViewComboBoxColumn19.HeaderText = "DO Action";
			this.dataGridViewComboBoxColumn19.Name = "dataGridViewComboBoxColumn19";
			this.dataGridViewComboBoxColumn19.Width = 140;
			// 
			// Form_Config
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(987, 647);
			this.Controls.Add(this.splitContainer_main);
			this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form_Config";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Form_Config";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Config_FormClosing);
			this.Shown += new System.EventHandler(this.Form_Config_Shown);
			this.splitContainer_main.Panel1.ResumeLayout(false);
			this.splitContainer_main.Panel2.ResumeLayout(false);
			this.splitContainer_main.ResumeLayout(false);
			this.splitContainer_settings.Panel1.ResumeLayout(false);
			this.splitContainer_settings.Panel2.ResumeLayout(false);
			this.splitContainer_settings.ResumeLayout(false);
			this.splitContainer_table.Panel1.ResumeLayout(false);
			this.splitContainer_table.Panel2.ResumeLayout(false);
			this.splitContainer_table.Panel2.PerformLayout();
			this.splitContainer_table.ResumeLayout(false);
			this.tabCtl_cfg.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_misc)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_dev_settings)).EndInit();
			this.tab_alarm_2010.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_di_alarm)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_sensor_alarm)).EndInit();
			this.tab_alarm_2017.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_ai_alarm)).EndInit();
			this.tab_alarm_2018.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_di_alarm_2018)).EndInit();
			this.tab_bmcmd.ResumeLayout(false);
			this.tab_bmcmd.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_dm_freset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_tc_alarm)).EndInit();
			this.ResumeLayout(false);

		}
#endregion
	}
}
