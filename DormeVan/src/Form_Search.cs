/*
 * Lists devices found by a UDP search and opens per-device configuration, web-data conversion and
 * factory-reset actions on the selected row. Worker threads never touch controls directly: they
 * pass a UI_TYPE code and an argument to generic_update_UI, which marshals onto the UI thread,
 * where func_update_UI applies the change. Showing the form starts system_init on a background
 * thread, which builds the device list and search object and arms a one-shot timer that runs the
 * first broadcast search. Each search runs on its own thread that polls an asynchronous search
 * call and steps the progress bar until it returns or is stopped.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using myLibrary.yForms;
using myLibrary.yTool;

namespace DormeVan
{
	public partial class Form_Search : Form
	{
		/// <summary>
		/// Command codes understood by func_update_UI; workers pass them as int together with an
		/// object argument whose type depends on the code.
		/// </summary>
		public enum UI_TYPE : int
		{
			SCH_DBG_WND = 0,
			SHOW_MSG_BOX = 1,
			SYS_INIT = 2,
			SEARCH_START = 3,
			SEARCH_STOP = 4,
			PRG_BAR = 5,
			ADD_LIST = 6,
			CLOSE_CFG = 7
		}
		/// <summary>
		/// Signature shared with the host callback, used here only to show message boxes (code
		/// SHOW_MSG_BOX).
		/// </summary>
		public delegate void show_dbg_msg(int type, object argv);
		private show_dbg_msg show_dbg_msg_callback;
		/// <summary>
		/// Scratch text for log lines, written from both the UI thread and worker threads.
		/// </summary>
		private string dbg_str;
		private delegate void callback_update_UI(int type, object argv);
		/// <summary>
		/// Delegate passed to Invoke so func_update_UI can run on the UI thread.
		/// </summary>
		private callback_update_UI handle_update_ui;

		private Thread search_thread;
		private delegate void delegate_noarg_noret();
		private delegate_noarg_noret dg_void_void;
		private Thread db_operate_thread;
		private delegate int delegate_noarg_intret();
		private delegate_noarg_intret dg_void_int;
		/// <summary>
		/// Stays null until system_init runs, so handlers that read it before then throw and land
		/// in their catch blocks.
		/// </summary>
		private DeviceList dev_list = null;
		private udp_search search_obj;
		private Form_Config config_form = null;
		private string search_ip;
		/// <summary>
		/// Keeps the progress-polling loop in search_device_proc running; stop_search clears it to
		/// end the loop early.
		/// </summary>
		private bool _run_flag;
		private string dev_password;
		private App_Settings app_cfg = new App_Settings();
		private System.Timers.Timer timer_start = null;
		private Form_cvt_web cvt_form = null;

		public Form_Search(show_dbg_msg showCallback)
		{
			InitializeComponent();
			// Stored so message-box requests from this form and from the password dialogs reach
			// the host.
			this.show_dbg_msg_callback = showCallback;

			this.handle_update_ui = new callback_update_UI(func_update_UI);
		}
		private void generic_update_UI(int type, object argv)
		{
			try
			{
				// Calls from worker or timer threads are marshalled with Invoke, which blocks the
				// caller until the UI thread has applied the update.
				if (this.InvokeRequired)
					this.Invoke(this.handle_update_ui, type, argv);
				else
					this.func_update_UI(type, argv);
			}
			catch (Exception ee)
			{
				// Invoke fails only once the window is gone, so the text goes to the console.
				dbg_str = "generic_update_UI Exception: " + ee.Message + "\r\n";
				Console.WriteLine(dbg_str);
			}
		}

		/// <summary>
		/// Runs on the UI thread only and dispatches on the UI_TYPE code; the cast of argv must
		/// match the code, e.g. string for SCH_DBG_WND, int for PRG_BAR and CLOSE_CFG, Device_Info
		/// for ADD_LIST.
		/// </summary>
		private void func_update_UI(int type, object argv)
		{
			try
			{
				if (type == (int)UI_TYPE.SCH_DBG_WND)
				{
					string msg = (string)argv;
					this.textBox_msg.AppendText(msg);
				}
				else if (type == (int)UI_TYPE.SHOW_MSG_BOX)
				{
					string msg = (string)argv;
					show_dbg_msg_callback((int)UI_TYPE.SHOW_MSG_BOX, msg);
				}
				else if (type == (int)UI_TYPE.SYS_INIT)
				{
					toolStrip_Main.Enabled = true;
					// Settings are loaded once init has finished; the same app_cfg object is later
					// handed to each web-conversion form.
					app_cfg.get_cfg();
				}
				else if (type == (int)UI_TYPE.SEARCH_START)
				{
					this.btn_search_by_ip.Enabled = false;
					this.Btn_broadcast.Enabled = false;
					this.btn_search_config.Enabled = false;
					this.ProgressBar_search.Value = 0;
					// Config forms still registered from the previous search are closed before the
					// list is emptied, so no open form keeps an index into the old list.
					if ((dev_list != null) && ( dev_list.dev_count > 0))
					{
						for (int ii = 0; ii < dev_list.dev_count; ii++)
						{
							Form_Config config = dev_list.get_regist_form(ii);
							if (config != null)
								config.Close();
						}
					}
					// Rows.Clear on the bound grid leaves the list behind; clearing the list clears
					// the grid with it.
					dev_list.clear();
				}
				else if (type == (int)UI_TYPE.SEARCH_STOP)
				{
					this.btn_search_by_ip.Enabled = true;
					this.Btn_broadcast.Enabled = true;
				}
				else if (type == (int)UI_TYPE.PRG_BAR)
				{
					// 0 advances the bar one step, 1 fills it, 2 empties it.
					int val = (int)argv;
					if (val == 0)
					{
						// Wraps the bar so it keeps moving during long searches: with the
						// designer's Step of 3, once Value has reached Maximum the next tick
						// resets it to 0 and steps it to 3.
						if (this.ProgressBar_search.Value >= this.ProgressBar_search.Maximum)
							this.ProgressBar_search.Value = 0;
						this.ProgressBar_search.PerformStep();
					}
					else if (val == 1)
					{
						this.ProgressBar_search.Value = this.ProgressBar_search.Maximum;
					}
					else if (val == 2)
					{
						this.ProgressBar_search.Value = 0;
					}
				}
				else if (type == (int)UI_TYPE.ADD_LIST)
				{
					Device_Info d_info = (Device_Info)argv;
					// The grid is rebound and resized only when add_device_info reports the device
					// as added; otherwise the row set is left untouched.
					if (dev_list.add_device_info(ref d_info))
					{
						dataGridView_devList.DataSource = dev_list.bindingSource_devList;
						this.table_show_colmn();

						dataGridView_devList.Refresh();
						// New rows drop the selection, so the config button is disabled until the
						// user clicks a row again; the web and reset buttons keep their state.
						dataGridView_devList.ClearSelection();
						dev_list.clear_select_idx();
						btn_search_config.Enabled = false;
					}
				}
				else if (type == (int)UI_TYPE.CLOSE_CFG)
				{
					int idx = (int)argv;
					// Sent by a config form as it closes, so a later double-click on that row
					// opens a new form instead of raising the old one.
					dev_list.unregist_form(idx);
				}
			}
			catch (Exception ee)
			{
				dbg_str = "Form_Search func_update_UI type: " + type + ", Exception: " + ee.Message + "\r\n";
				// Errors are logged through the same marshalling path, so they still reach the
				// message box.
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}

		/// <summary>
		/// Runs on db_operate_thread; both objects get generic_update_UI as their callback, so all
		/// their output reaches the UI through the dispatcher.
		/// </summary>
		private void system_init()
		{
			try
			{
				this.dev_list = new DeviceList(new DeviceList.show_dbg_msg(generic_update_UI));

				this.search_obj = new udp_search(new udp_search.show_dbg_msg(generic_update_UI));

				_run_flag = true;

				// One-shot 500 ms timer; its Elapsed handler runs on a thread-pool thread, not the
				// UI thread.
				timer_start = new System.Timers.Timer(500);
				timer_start.Elapsed += timer_start_timeout;
				timer_start.AutoReset = false;
				timer_start.Enabled = true;

				// Enabling the toolbar is the last step, so no button can be used before dev_list
				// and search_obj exist.
				generic_update_UI((int)UI_TYPE.SYS_INIT, 0);
			}
			catch (Exception ee)
			{
				MessageBox.Show(ee.Message);
				this.Close();
			}
		}
		/// <summary>
		/// Drops the timer after its single firing and starts a broadcast only if no search thread
		/// has ever been created, so a search the user started first is not restarted.
		/// </summary>
		public void timer_start_timeout(Object source, System.Timers.ElapsedEventArgs e)
		{
			timer_start.Enabled = false;
			timer_start = null;
			if ((this.textBox_msg.Visible == true) && (this.search_thread == null))
			{
				do_broadcast_search(null);
			}
		}
		/// <summary>
		/// Init runs off the UI thread so the form paints before the device list and socket are set
		/// up.
		/// </summary>
		private void Form_Search_Shown(object sender, EventArgs e)
		{
			this.db_operate_thread = new Thread(new ThreadStart(this.system_init));
			this.db_operate_thread.Start();
		}

		private void do_broadcast_search(string ip_addr)
		{
			// Only one search runs at a time; a second request while the thread is alive is logged
			// and ignored.
			if ((this.search_thread != null) && (this.search_thread.IsAlive == true))
			{
				generic_update_UI((int)UI_TYPE.SCH_DBG_WND, "search thread is alive\r\n");
				return;
			}
			// Clears the previous results on the UI thread before the new thread can add devices.
			generic_update_UI((int)UI_TYPE.SEARCH_START, 0);
			// Must be set before the thread starts, because search_and_display reads it; null
			// selects a broadcast.
			this.search_ip = ip_addr;
			this.search_thread = new Thread(new ThreadStart(this.search_device_proc));
			this.search_thread.Start();
		}
		private void Btn_broadcast_Click(object sender, EventArgs e)
		{
			try
			{
				do_broadcast_search(null);
			}
			catch (Exception ee)
			{
				dbg_str = "Btn_broadcast_Click: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}
		/// <summary>
		/// Body of the search thread: the search itself runs through delegate BeginInvoke on a pool
		/// thread while this thread drives the progress bar.
		/// </summary>
		private void search_device_proc()
		{
			IAsyncResult result = null;
			try
			{
				this._run_flag = true;
				this.dg_void_void = new delegate_noarg_noret(this.search_and_display);
				result = this.dg_void_void.BeginInvoke(null, null);
				// Polls every 500 ms, so the bar advances one step per half second until the
				// search returns or _run_flag is cleared.
				while ((!result.IsCompleted) && (this._run_flag == true))
				{
					generic_update_UI((int)UI_TYPE.PRG_BAR, 0);
					System.Threading.Thread.Sleep(500);
				}
				// Waits for the search call to return even when the loop ended because of a stop
				// request.
				this.dg_void_void.EndInvoke(result);

				dbg_str = "found device: " + dev_list.dev_count + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
				// Fills the bar to show completion, then re-enables the search buttons.
				generic_update_UI((int)UI_TYPE.PRG_BAR, 1);
				generic_update_UI((int)UI_TYPE.SEARCH_STOP, 0);
			}
			catch (Exception ee)
			{
				// On failure the socket work is ended and the bar emptied before the buttons are
				// re-enabled.
				this.search_obj.terminal();
				generic_update_UI((int)UI_TYPE.PRG_BAR, 2);
				generic_update_UI((int)UI_TYPE.SEARCH_STOP, 0);
				dbg_str = "search_device_proc Exception: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}
		/// <summary>
		/// Exceptions are caught and logged here, so EndInvoke in search_device_proc does not see
		/// them and the normal completion path runs.
		/// </summary>
		private void search_and_display()
		{
			try
			{
				if (this.search_ip == null)
				{
					// The limited broadcast address reaches every host on the local segment.
					this.search_obj.udp_search_by_ip("255.255.255.255");
				}
				else
				{
					this.search_obj.udp_search_by_ip(search_ip);
				}
			}
			catch (Exception ee)
			{
				dbg_str = "search_and_display exception " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}
		/// <summary>
		/// Also called when the form is closing; the null check covers a close before system_init
		/// has created search_obj.
		/// </summary>
		private void stop_search()
		{
			if (this.search_obj != null)
			{
				this.search_obj.terminal();
			}
			this._run_flag = false;
		}
		private void btn_search_stop_Click(object sender, EventArgs e)
		{
			stop_search();
		}


		private void btn_msg_clear_Click(object sender, EventArgs e)
		{
			this.textBox_msg.Clear();
		}
		/// <summary>
		/// Column positions are fixed indices into the bound device data, so the bound type must
		/// supply at least 16 columns; nothing is changed while the grid has no rows.
		/// </summary>
		private void table_show_colmn()
		{
			if (this.dataGridView_devList.Rows.Count > 0)
			{
				this.dataGridView_devList.Columns[0].Width = 40;
				this.dataGridView_devList.Columns[1].Width = 130;
				this.dataGridView_devList.Columns[2].Width = 130;
				this.dataGridView_devList.Columns[3].Width = 136;

				this.dataGridView_devList.Columns[6].Width = 170;
				this.dataGridView_devList.Columns[8].Width = 98;
				this.dataGridView_devList.Columns[9].Width = 140;

				this.dataGridView_devList.Columns[10].Width = 160;

				// Columns 4, 5, 7 and 11 through 15 stay bound but are hidden.
				this.dataGridView_devList.Columns[4].Visible = false;
				this.dataGridView_devList.Columns[5].Visible = false;
				this.dataGridView_devList.Columns[7].Visible = false;
				this.dataGridView_devList.Columns[11].Visible = false;
				this.dataGridView_devList.Columns[12].Visible = false;
				this.dataGridView_devList.Columns[13].Visible = false;
				this.dataGridView_devList.Columns[14].Visible = false;
				this.dataGridView_devList.Columns[15].Visible = false;
			}
		}

		private void Form_Search_FormClosing(object sender, FormClosingEventArgs e)
		{
			stop_search();
		}
		/// <summary>
		/// Checks the selected device, asks for a password when the device needs one, runs the
		/// entry handshake in a modal wait dialog, and on success opens a Form_Config registered
		/// under the row index.
		/// </summary>
		private void config_device()
		{
			try
			{
				if ((this.dev_list.select_idx == -1) || (this.dev_list.select_idx > dev_list.dev_count ))
				{
					dbg_str = "select_idx: " + this.dev_list.select_idx + "dev_count: " + this.dev_list.dev_count +  "\r\n";
					generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
					return;
				}

				Device_Info d_info = this.dev_list.get_dev_info(this.dev_list.select_idx);
				if (d_info == null)
				{
					generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, "d_info == null\r\n");
					return;
				}

				// The comparison is exact and case-sensitive; any other value blocks
				// configuration.
				if (d_info.CommandEnable.Equals("Enable") == false)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Command port is disabled\r\n");
					return;
				}

				// A form already open for this row is raised instead of opening a second one.
				Form_Config configForm = this.dev_list.get_regist_form(this.dev_list.select_idx);
				if (configForm != null)
				{
					// Toggling TopMost brings the window to the front without leaving it always on
					// top.
					configForm.TopMost = true;
					configForm.TopMost = false;
					return;
				}
				this.dev_password = null;
				if (d_info.PasswordFlag == true)
				{
					Dlg_passwd passwordInput = new Dlg_passwd(new Dlg_passwd.change_main_ui(show_dbg_msg_callback));
					if (passwordInput.ShowDialog() == DialogResult.OK)
					{
						this.dev_password = passwordInput.get_input();
					}
					else
						return;
				}
				enter_config cfg_obj = new enter_config();
				cfg_obj.rip = d_info.IP;
				cfg_obj.rport = d_info.CommandPort;
				cfg_obj.mac = d_info.MAC;
				cfg_obj.cmd_set = d_info.CommandSet;
				cfg_obj.org_passwd = this.dev_password;
				cfg_obj.idx = dev_list.select_idx;
				cfg_obj.model_name = d_info.Model_Name;

				Form_waitMsg waitDlg = new Form_waitMsg(cfg_obj);
				waitDlg.ShowDialog();

				// IndexOf gives -1 when "Finished" is absent and 0 when the text starts with it;
				// both cases show the result text and stop.
				if (waitDlg.result_str.IndexOf("Finished") <= 0)
				{
					show_dbg_msg_callback((int)UI_TYPE.SHOW_MSG_BOX, waitDlg.result_str);
					return;
				}

				// Settings are read from cfg_obj after the wait dialog has returned, and the row
				// index lets the form report CLOSE_CFG for itself.
				config_form = new Form_Config(new Form_Config.show_dbg_msg(generic_update_UI), cfg_obj.dev_settings,dev_list.select_idx);

                dev_list.regist_form(ref config_form, dev_list.select_idx);
				config_form.Show();
			}
			catch (Exception ee)
			{
				dbg_str = "config_device: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}
		private void dataGridView_devList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				// Header clicks give RowIndex -1 and are ignored.
				if ((e.RowIndex < 0) || (e.RowIndex > dev_list.dev_count))
					return;

				this.dev_list.select_idx = e.RowIndex;
				config_device();
			}
			catch (Exception ee)
			{
				dbg_str = "CellDoubleClick Exception: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}

		private void dataGridView_devList_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if ((e.RowIndex < 0) || (e.RowIndex > dev_list.dev_count))
					return;

				dev_list.select_idx = e.RowIndex;

				// The first row click enables all three row actions; they stay enabled until a
				// later ADD_LIST resets the config button.
				if (this.btn_search_config.Enabled == false)
				{
					this.btn_search_config.Enabled = true;
					dev_list.select_idx = e.RowIndex;
				}

				if (this.btn_web_cvt.Enabled == false)
				{
					this.btn_web_cvt.Enabled = true;
					dev_list.select_idx = e.RowIndex;
				}

				if (this.btn_reset_default.Enabled == false)
				{
					this.btn_reset_default.Enabled = true;
					dev_list.select_idx = e.RowIndex;
				}
			}
			catch (Exception ee)
			{
				dbg_str = "dataGridView_devList_CellClick Exception: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}

		private void btn_search_config_Click(object sender, EventArgs e)
		{
			try
			{
				// The same index check is repeated inside config_device, which logs the values it
				// rejects.
				if ((dev_list.select_idx < 0) || (dev_list.select_idx > dev_list.dev_count))
					return;

				config_device();
			}
			catch (Exception ee)
			{
				dbg_str = "btn_search_config_Click Exception: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}

		private void btn_search_by_ip_Click(object sender, EventArgs e)
		{
			try
			{
				Dlg_ip_input dlg_ip_input = new Dlg_ip_input();
				if (dlg_ip_input.ShowDialog() == DialogResult.OK)
				{
					// The address typed into the dialog replaces the broadcast address for this
					// one search.
					do_broadcast_search(dlg_ip_input.ip_add);
				}
			}
			catch (Exception ee)
			{
				dbg_str = "btn_search_by_ip_Click Exception: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}

		private void btn_web_cvt_Click(object sender, EventArgs e)
		{
			try
			{
				if ((dev_list.select_idx < 0) || (dev_list.select_idx > dev_list.dev_count))
					return;

				convert_web_data();
			}
			catch (Exception ee)
			{
				dbg_str = "btn_web_cvt_Click Exception: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}
		/// <summary>
		/// Follows the same checks as config_device, adds a check that the model supports user web
		/// data, and keeps a single conversion form for all rows.
		/// </summary>
		void convert_web_data()
		{
			try
			{
				if ((dev_list.select_idx == -1) || (dev_list.select_idx > dev_list.dev_count))
				{
					dbg_str = "select_idx: " + this.dev_list.select_idx + "dev_count: " + this.dev_list.dev_count + "\r\n";
					generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
					return;
				}

				Device_Info d_info = this.dev_list.get_dev_info(this.dev_list.select_idx);
				if (d_info == null)
				{
					generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, "d_info == null\r\n");
					return;
				}

				if (d_info.CommandEnable.Equals("Enable") == false)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Command port is disabled\r\n");
					return;
				}

				if (d_info.supportUserWeb == false)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, d_info.Model_Name + " don't support this function\r\n");
					return;
				}

				// Only a visible form is raised; a hidden or closed one is replaced by a new form
				// below.
				if ((cvt_form != null) && (cvt_form.Visible==true))
				{
					cvt_form.TopMost = true;
					cvt_form.TopMost = false;
					return;
				}
				this.dev_password = null;
				if (d_info.PasswordFlag == true)
				{
					Dlg_passwd passwordInput = new Dlg_passwd(new Dlg_passwd.change_main_ui(show_dbg_msg_callback));
					if (passwordInput.ShowDialog() == DialogResult.OK)
					{
						this.dev_password = passwordInput.get_input();
					}
					else
						return;
				}
				
				cvt_form = new Form_cvt_web(this.dev_password);
				// The settings object is shared, not copied, so changes made by the conversion
				// form are seen here.
				cvt_form.app_cfg = this.app_cfg;
				cvt_form.dev_info = d_info;

				cvt_form.Show();
			}
			catch (Exception ee)
			{
				dbg_str = "config_device: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}

		private void btn_reset_default_Click(object sender, EventArgs e)
		{
			try
			{
				if ((dev_list.select_idx < 0) || (dev_list.select_idx > dev_list.dev_count))
					return;
				reset_to_default();
			}
			catch (Exception ee)
			{
				dbg_str = "btn_reset_default_Click Exception: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}

		/// <summary>
		/// Asks for confirmation, then the password if needed, sends the reset command through the
		/// modal wait dialog, and on success searches again.
		/// </summary>
		void reset_to_default()
		{
			try
			{
				myLibrary.yForms.Form_myMsg msgForm = new myLibrary.yForms.Form_myMsg();

				if ((dev_list.select_idx == -1) || (dev_list.select_idx > dev_list.dev_count))
				{
					dbg_str = "select_idx: " + this.dev_list.select_idx + "dev_count: " + this.dev_list.dev_count + "\r\n";
					generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
					return;
				}

				Device_Info d_info = this.dev_list.get_dev_info(this.dev_list.select_idx);
				if (d_info == null)
				{
					generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, "d_info == null\r\n");
					return;
				}

				if (d_info.CommandEnable.Equals("Enable") == false)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Command port is disabled\r\n");
					return;
				}
				// Confirmation is asked before the password, so declining costs no password entry.
				msgForm.show_msg("Reset to default settings now?");
					if( msgForm.ShowDialog() != DialogResult.OK )
					{
						return;
					}
				this.dev_password = null;
				if (d_info.PasswordFlag == true)
				{
					Dlg_passwd passwordInput = new Dlg_passwd(new Dlg_passwd.change_main_ui(show_dbg_msg_callback));
					if (passwordInput.ShowDialog() == DialogResult.OK)
					{
						this.dev_password = passwordInput.get_input();
					}
					else
						return;
				}

				enter_command reset_obj = new enter_command();
				reset_obj.rip = d_info.IP;
				reset_obj.rport = d_info.CommandPort;
				reset_obj.mac = d_info.MAC;
				reset_obj.cmd_set = d_info.CommandSet;
				reset_obj.org_passwd = this.dev_password;
				reset_obj.idx = dev_list.select_idx;
				reset_obj.model_name = d_info.Model_Name;

				Form_waitMsg waitDlg = new Form_waitMsg(reset_obj);
				waitDlg.ShowDialog();

				if (waitDlg.result_str.IndexOf("Finished") <= 0)
				{
					generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, waitDlg.result_str);
					return;
				}

				generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "Device rebooting now");
				// A new broadcast clears the list and closes registered config forms, so rows for
				// the rebooting device are rebuilt from fresh replies.
				do_broadcast_search(null);
			}
			catch (Exception ee)
			{
				dbg_str = "config_device: " + ee.Message + "\r\n";
				generic_update_UI((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
			}
		}
	}
}
