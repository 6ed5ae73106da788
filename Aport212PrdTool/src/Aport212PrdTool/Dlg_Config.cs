/*
 * Modal settings dialog for the device loader mode. When shown, it fills its controls from the
 * shared App_Settings: the item check boxes, the MAC options, the file directory and the COM port
 * grid. On OK it validates the choices and writes them back. Validation runs in set_mode_class and
 * check_dir, which uses check_file to require the right image files in the chosen folder; each
 * failure shows a Form_myMsg message and leaves the dialog open. The COM grid is filled from the
 * saved host_COM_list or, through Search, from the ports the system reports. Settings are saved
 * once the field and COM checks pass, and in auto-increment MAC mode the stored MAC must also load
 * before the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using myLibrary.yForms;

namespace Aport212PrdTool
{
    /// <summary>
    /// The dialog closes with OK only when btn_ok_Click sets DialogResult after every check passes;
    /// the Cancel button closes it through its own DialogResult without touching the settings.
    /// </summary>
    public class Dlg_Config : Form
    {
        private IContainer components;
        private GroupBox groupBox2;
        private CheckBox chkBox_eeprom;
        private Button btn_ok;
        private Button btn_cancel;
        private GroupBox groupBox4;
        private Button btn_brws;
        private TextBox txtBox_dir;
        private FolderBrowserDialog folderBrwDlg_file;
        private GroupBox groupBox5;
        private GroupBox grpBox_sys;
        private GroupBox grpBox_com;
        private DataGridView dataGridView_comlist;
        private Button btn_search;
        private Button btn_del;
        /// <summary>
        /// Check box column; a ticked cell marks that row for removal by btn_del_Click, which reads
        /// it as cell index 0.
        /// </summary>
        private DataGridViewCheckBoxColumn Column1;
        /// <summary>
        /// Read-only port name column, read as cell index 1 when the COM list is rebuilt on OK.
        /// </summary>
        private DataGridViewTextBoxColumn Column2;
        private CheckBox chkBox_pMac;
        private GroupBox groupBox6;
        private RadioButton rBtn_auto;
        private RadioButton rBtn_barcode;
        private CheckBox chkBox_fw;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為 Windows Form 設計工具所需的方法 - 請勿使用程式碼編輯器進行修改
        /// </summary>
        private void InitializeComponent()
        {
            groupBox2 = new System.Windows.Forms.GroupBox();
            groupBox6 = new System.Windows.Forms.GroupBox();
            rBtn_auto = new System.Windows.Forms.RadioButton();
            rBtn_barcode = new System.Windows.Forms.RadioButton();
            chkBox_pMac = new System.Windows.Forms.CheckBox();
            chkBox_eeprom = new System.Windows.Forms.CheckBox();
            btn_ok = new System.Windows.Forms.Button();
            btn_cancel = new System.Windows.Forms.Button();
            groupBox4 = new System.Windows.Forms.GroupBox();
            btn_brws = new System.Windows.Forms.Button();
            txtBox_dir = new System.Windows.Forms.TextBox();
            folderBrwDlg_file = new System.Windows.Forms.FolderBrowserDialog();
            groupBox5 = new System.Windows.Forms.GroupBox();
            grpBox_sys = new System.Windows.Forms.GroupBox();
            grpBox_com = new System.Windows.Forms.GroupBox();
            btn_search = new System.Windows.Forms.Button();
            btn_del = new System.Windows.Forms.Button();
            dataGridView_comlist = new System.Windows.Forms.DataGridView();
            Column1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            chkBox_fw = new System.Windows.Forms.CheckBox();
            groupBox2.SuspendLayout();
            groupBox6.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox5.SuspendLayout();
            grpBox_sys.SuspendLayout();
            grpBox_com.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dataGridView_comlist)).BeginInit();
            this.SuspendLayout();
            //
            // groupBox2
            //
            groupBox2.Controls.Add(chkBox_fw);
            groupBox2.Controls.Add(groupBox6);
            groupBox2.Controls.Add(chkBox_eeprom);
            groupBox2.Location = new System.Drawing.Point(6, 27);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(304, 212);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "Items";
            //
            // groupBox6
            //
            groupBox6.Controls.Add(rBtn_auto);
            groupBox6.Controls.Add(rBtn_barcode);
            groupBox6.Controls.Add(chkBox_pMac);
            groupBox6.Location = new System.Drawing.Point(4, 97);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new System.Drawing.Size(283, 103);
            groupBox6.TabIndex = 7;
            groupBox6.TabStop = false;
            //
            // rBtn_auto
            //
            rBtn_auto.AutoSize = true;
            rBtn_auto.Enabled = false;
            rBtn_auto.Location = new System.Drawing.Point(27, 49);
            rBtn_auto.Name = "rBtn_auto";
            rBtn_auto.Size = new System.Drawing.Size(223, 29);
            rBtn_auto.TabIndex = 8;
            rBtn_auto.Text = "Automatically increase";
            rBtn_auto.UseVisualStyleBackColor = true;
            //
            // rBtn_barcode
            //
            rBtn_barcode.AutoSize = true;
            rBtn_barcode.Checked = true;
            rBtn_barcode.Enabled = false;
            rBtn_barcode.Location = new System.Drawing.Point(27, 26);
            rBtn_barcode.Name = "rBtn_barcode";
            rBtn_barcode.Size = new System.Drawing.Size(151, 29);
            rBtn_barcode.TabIndex = 7;
            rBtn_barcode.TabStop = true;
            rBtn_barcode.Text = "Barcode input";
            rBtn_barcode.UseVisualStyleBackColor = true;
            //
            // chkBox_pMac
            //
            chkBox_pMac.AutoSize = true;
            chkBox_pMac.Location = new System.Drawing.Point(9, 0);
            chkBox_pMac.Name = "chkBox_pMac";
            chkBox_pMac.Size = new System.Drawing.Size(153, 29);
            chkBox_pMac.TabIndex = 6;
            chkBox_pMac.Text = "Program MAC";
            chkBox_pMac.UseVisualStyleBackColor = true;
            chkBox_pMac.CheckedChanged += new System.EventHandler(chkBox_pMac_CheckedChanged);
            //
            // chkBox_eeprom
            //
            chkBox_eeprom.AutoSize = true;
            chkBox_eeprom.Location = new System.Drawing.Point(13, 62);
            chkBox_eeprom.Name = "chkBox_eeprom";
            chkBox_eeprom.Size = new System.Drawing.Size(107, 29);
            chkBox_eeprom.TabIndex = 0;
            chkBox_eeprom.Text = "EEPROM";
            chkBox_eeprom.UseVisualStyleBackColor = true;
            //
            // btn_ok
            //
            btn_ok.Location = new System.Drawing.Point(454, 376);
            btn_ok.Name = "btn_ok";
            btn_ok.Size = new System.Drawing.Size(87, 30);
            btn_ok.TabIndex = 2;
            btn_ok.Text = "OK";
            btn_ok.UseVisualStyleBackColor = true;
            btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            //
            // btn_cancel
            //
            btn_cancel.DialogResult = DialogResult.Cancel;
            btn_cancel.Location = new System.Drawing.Point(549, 376);
            btn_cancel.Name = "btn_cancel";
            btn_cancel.Size = new System.Drawing.Size(87, 30);
            btn_cancel.TabIndex = 3;
            btn_cancel.Text = "Cancel";
            btn_cancel.UseVisualStyleBackColor = true;
            //
            // groupBox4
            //
            groupBox4.Controls.Add(btn_brws);
            groupBox4.Controls.Add(txtBox_dir);
            groupBox4.Location = new System.Drawing.Point(6, 245);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(304, 97);
            groupBox4.TabIndex = 4;
            groupBox4.TabStop = false;
            groupBox4.Text = "File Directory";
            //
            // btn_brws
            //
            btn_brws.Location = new System.Drawing.Point(192, 61);
            btn_brws.Name = "btn_brws";
            btn_brws.Size = new System.Drawing.Size(95, 30);
            btn_brws.TabIndex = 1;
            btn_brws.Text = "Browse...";
            btn_brws.UseVisualStyleBackColor = true;
            btn_brws.Click += new System.EventHandler(btn_brws_Click);
            //
            // txtBox_dir
            //
            txtBox_dir.Location = new System.Drawing.Point(10, 25);
            txtBox_dir.Name = "txtBox_dir";
            txtBox_dir.Size = new System.Drawing.Size(277, 32);
            txtBox_dir.TabIndex = 0;
            //
            // groupBox5
            //
            groupBox5.Controls.Add(groupBox4);
            groupBox5.Controls.Add(groupBox2);
            groupBox5.Location = new System.Drawing.Point(8, 6);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(316, 364);
            groupBox5.TabIndex = 5;
            groupBox5.TabStop = false;
            groupBox5.Text = "Mission List";
            //
            // grpBox_sys
            //
            grpBox_sys.Controls.Add(grpBox_com);
            grpBox_sys.Location = new System.Drawing.Point(330, 6);
            grpBox_sys.Name = "grpBox_sys";
            grpBox_sys.Size = new System.Drawing.Size(306, 364);
            grpBox_sys.TabIndex = 6;
            grpBox_sys.TabStop = false;
            grpBox_sys.Text = "System";
            //
            // grpBox_com
            //
            grpBox_com.Controls.Add(btn_search);
            grpBox_com.Controls.Add(btn_del);
            grpBox_com.Controls.Add(dataGridView_comlist);
            grpBox_com.Location = new System.Drawing.Point(6, 27);
            grpBox_com.Name = "grpBox_com";
            grpBox_com.Size = new System.Drawing.Size(288, 304);
            grpBox_com.TabIndex = 1;
            grpBox_com.TabStop = false;
            grpBox_com.Text = "Host COM Port";
            //
            // btn_search
            //
            btn_search.Location = new System.Drawing.Point(192, 269);
            btn_search.Name = "btn_search";
            btn_search.Size = new System.Drawing.Size(87, 30);
            btn_search.TabIndex = 2;
            btn_search.Text = "Search";
            btn_search.UseVisualStyleBackColor = true;
            btn_search.Click += new System.EventHandler(btn_search_Click);
            //
            // btn_del
            //
            btn_del.Location = new System.Drawing.Point(99, 269);
            btn_del.Name = "btn_del";
            btn_del.Size = new System.Drawing.Size(87, 30);
            btn_del.TabIndex = 1;
            btn_del.Text = "Delete";
            btn_del.UseVisualStyleBackColor = true;
            btn_del.Click += new System.EventHandler(btn_del_Click);
            //
            // dataGridView_comlist
            //
            dataGridView_comlist.AllowUserToAddRows = false;
            dataGridView_comlist.AllowUserToDeleteRows = false;
            dataGridView_comlist.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
            dataGridView_comlist.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridView_comlist.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
            dataGridView_comlist.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView_comlist.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column1, Column2 });
            dataGridView_comlist.Dock = System.Windows.Forms.DockStyle.Top;
            dataGridView_comlist.Location = new System.Drawing.Point(3, 28);
            dataGridView_comlist.MultiSelect = false;
            dataGridView_comlist.Name = "dataGridView_comlist";
            dataGridView_comlist.RowHeadersVisible = false;
            dataGridView_comlist.RowTemplate.Height = 24;
            dataGridView_comlist.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView_comlist.Size = new System.Drawing.Size(282, 236);
            dataGridView_comlist.TabIndex = 0;
            //
            // Column1
            //
            Column1.HeaderText = "Delete";
            Column1.Name = "Column1";
            Column1.Width = 75;
            //
            // Column2
            //
            Column2.HeaderText = "COM Port";
            Column2.Name = "Column2";
            Column2.Width = 120;
            //
            // chkBox_fw
            //
            chkBox_fw.AutoSize = true;
            chkBox_fw.Location = new System.Drawing.Point(13, 28);
            chkBox_fw.Name = "chkBox_fw";
            chkBox_fw.Size = new System.Drawing.Size(112, 29);
            chkBox_fw.TabIndex = 8;
            chkBox_fw.Text = "Firmware";
            chkBox_fw.UseVisualStyleBackColor = true;
            //
            // Dlg_Config
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(643, 418);
            this.Controls.Add(grpBox_sys);
            this.Controls.Add(groupBox5);
            this.Controls.Add(btn_cancel);
            this.Controls.Add(btn_ok);
            this.Font = new System.Drawing.Font("Segoe UI Symbol", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dlg_Config";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Mission List";
            this.Shown += new System.EventHandler(this.Dlg_Config_Shown);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox5.ResumeLayout(false);
            grpBox_sys.ResumeLayout(false);
            grpBox_com.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dataGridView_comlist)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        /// <summary>
        /// Shared message box reused for every validation error; each use sets the text and then
        /// shows it modally.
        /// </summary>
        private Form_myMsg myMsgBox;
        /// <summary>
        /// Settings object edited in place: OK writes the loader mode, device_loader fields and
        /// host_COM_list into it and then calls save_cfg.
        /// </summary>
        private App_Settings app_set;

        /// <summary>
        /// InitializeComponent must run before anything touches the controls, and the settings are
        /// only read into the controls later, in the Shown handler.
        /// </summary>
        public Dlg_Config(ref App_Settings app_cfg)
        {
            app_set = app_cfg;
            InitializeComponent();
            myMsgBox = new Form_myMsg();
        }

        /// <summary>
        /// Builds one grid row by hand so the cell order matches Column1 and Column2, which the
        /// delete and OK handlers index as 0 and 1.
        /// </summary>
        private void add_row(String port_name)
        {
            try
            {
                DataGridViewRow row = new DataGridViewRow();

                DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();
                DataGridViewTextBoxCell textBoxCell = new DataGridViewTextBoxCell();
                // Starts unticked; Convert.ToBoolean(0) in btn_del_Click reads this as false.
                checkBoxCell.Value = 0;
                textBoxCell.Value = port_name;

                row.Cells.Add(checkBoxCell);
                row.Cells.Add(textBoxCell);
                textBoxCell.ReadOnly = true;
                dataGridView_comlist.Rows.Add(row);
            }
            catch (Exception ex)
            {
                throw new Exception("add_row:" + ex.Message);
            }
        }

        /// <summary>
        /// Replaces the whole grid with the ports the system reports now, dropping any list loaded
        /// from settings; if no ports exist the grid ends empty, and OK then reports a blank COM
        /// list.
        /// </summary>
        private void search_com()
        {
            try
            {
                if (dataGridView_comlist.RowCount > 0)
                {
                    dataGridView_comlist.Rows.Clear();
                }

                String[] port_name = SerialPort.GetPortNames();

                foreach (String pn in port_name)
                {
                    add_row(pn);
                }

                // Leaves no row highlighted after the refill.
                dataGridView_comlist.ClearSelection();
            }
            catch (Exception ex)
            {
                throw new Exception("search_com:" + ex.Message);
            }
        }
        /// <summary>
        /// Copies one saved mode into the controls; any exception is rethrown with this method's
        /// name prefixed, like the other handlers here.
        /// </summary>
        private void show_mode_class(App_Settings.mode_class mode)
        {
            try
            {
                // The grid is reloaded from host_COM_list only for the serial interface; for any
                // other interface it keeps its current rows.
                if (mode.itface == (int)App_Settings.LD_IF_TYPE.IF_SERIAL)
                {
                    if (dataGridView_comlist.RowCount > 0)
                    {
                        dataGridView_comlist.Rows.Clear();
                    }

                    for (int i = 0; i < app_set.host_COM_list.Count; i++)

                    {
                        add_row(app_set.host_COM_list[i].ToString());
                    }

                    dataGridView_comlist.ClearSelection();
                }

                // All three boxes are cleared first so only the items present in the saved list
                // end up ticked; strings other than "eeprom" and "firmware" are ignored.
                chkBox_eeprom.Checked = false;
                chkBox_fw.Checked = false;
                chkBox_pMac.Checked = false;

                for (int i = 0; i < mode.itemlist.Count; i++)
                {
                    if (mode.itemlist[i].Equals("eeprom"))
                    {
                        chkBox_eeprom.Checked = true;
                    }
                    else if (mode.itemlist[i].Equals("firmware"))
                    {
                        chkBox_fw.Checked = true;
                    }

                }

                // Only the two MAC programming modes tick the box and enable the radio buttons;
                // for any other prg_mac the radios keep their current state.
                if (mode.prg_mac == (int)App_Settings.PMAC_TYPE.BARCODE || mode.prg_mac == (int)App_Settings.PMAC_TYPE.AUTO_INC)
                {
                    chkBox_pMac.Checked = true;
                    rBtn_barcode.Enabled = true;
                    rBtn_auto.Enabled = true;

                    if (mode.prg_mac == (int)App_Settings.PMAC_TYPE.BARCODE)
                    {
                        rBtn_barcode.Checked = true;
                    }
                    else if (mode.prg_mac == (int)App_Settings.PMAC_TYPE.AUTO_INC)
                    {
                        rBtn_auto.Checked = true;
                    }
                }
                	// The saved directory is shown as stored, including the trailing backslash
                	// that set_mode_class appends.
                	txtBox_dir.Text = mode.file_dir;
            }
            catch (Exception ex)
            {
                throw new Exception("show_mode_class:" + ex.Message);
            }
        }

        /// <summary>
        /// Runs each time the dialog is shown, so reopening it discards unsaved edits and reloads
        /// device_loader.
        /// </summary>
        private void Dlg_Config_Shown(object sender, EventArgs e)
        {
            try
            {
                folderBrwDlg_file.ShowNewFolderButton = false;
                show_mode_class(app_set.device_loader);
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config_Shown:" + ex.Message);
            }
        }

        /// <summary>
        /// Finds the first file whose name contains id_str and judges only that file, returning
        /// false when no name matches.
        /// </summary>
        private bool check_file(System.IO.FileInfo[] fi, String id_str)
        {
            int ft_idx;

            try
            {
                foreach (System.IO.FileInfo f_tmp in fi)
                {
                    if (f_tmp.Name.IndexOf(id_str) >= 0)
                    {
                        ft_idx = 0;

                        // For "ldb" and "mgb" a matching name is enough; the other ids map to an
                        // index that check_brivevia_file_type checks against the file's content,
                        // e.g. "fwf" gives index 2. An id not in the list keeps index 0.
                        if (id_str.Equals("ldb") || id_str.Equals("mgb"))
                        {
                            return true;
                        }
                        else if (id_str.Equals("factory_eedata")) ft_idx = 0;
                        else if (id_str.Equals("user_eedata")) ft_idx = 1;
                        else if (id_str.Equals("fwf")) ft_idx = 2;
                        else if (id_str.Equals("ldf")) ft_idx = 3;
                        else if (id_str.Equals("mgf")) ft_idx = 4;

                        return myLibrary.yTool.myGeneral.check_brivevia_file_type(f_tmp.FullName, ft_idx);
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("check_file:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns false, after showing why, when the folder cannot be listed or lacks a file
        /// needed by the ticked items; when neither item is ticked any readable folder passes.
        /// </summary>
        private bool check_dir(String full_dir_name)
        {
            try
            {
                System.IO.DirectoryInfo dirInfo;
                System.IO.FileInfo[] fi;
                int item_cnt = 0;

                // Listing failures, such as a path that does not exist, are shown as a message
                // instead of being thrown to the caller.
                try
                {
                    dirInfo = new System.IO.DirectoryInfo(full_dir_name);
                    fi = dirInfo.GetFiles();
                }
                catch (Exception)
                {
                    myMsgBox.show_msg("Invalid File Directory");
                    myMsgBox.ShowDialog();
                    return false;
                }

                if (chkBox_eeprom.Checked)
                {
                    // The EEPROM file depends on MAC programming: with it a factory EEPROM file is
                    // required, without it a user EEPROM file.
                    if (chkBox_pMac.Checked)
                    {
                        if (check_file(fi, "factory_eedata") == false)
                        {
                            myMsgBox.show_msg("Need factory EEPROM File");
                            myMsgBox.ShowDialog();
                            return false;
                        }
                    }
                    else
                    {
                        if (check_file(fi, "user_eedata") == false)
                        {
                            myMsgBox.show_msg("Need user EEPROM File");
                            myMsgBox.ShowDialog();
                            return false;
                        }
                    }
                    item_cnt++;
                }
                
                    // Firmware needs a file whose name contains "fwf"; this check is independent
                    // of the EEPROM one, so both can be required.
                    if (chkBox_fw.Checked)
                    {
                        if (check_file(fi, "fwf") == false)
                        
                        {
                            myMsgBox.show_msg("Need user Firmware File");
                            myMsgBox.ShowDialog();
                            return false;
                        }
                    }				

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("check_dir:" + ex.Message);
            }
        }

        /// <summary>
        /// Sets the loader mode even if the browse is cancelled, and puts the chosen path into the
        /// text box only after check_dir accepts it.
        /// </summary>
        private void btn_brws_Click(object sender, EventArgs e)
        {
            try
            {
                app_set.loader_mode = (int)App_Settings.LD_MODE_TYPE.DEVICE_LD;

                if (folderBrwDlg_file.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                if (check_dir(folderBrwDlg_file.SelectedPath) == false)
                {
                    return;
                }

                txtBox_dir.Text = folderBrwDlg_file.SelectedPath;
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config:btn_brws_Click:" + ex.Message);
            }
        }

        /// <summary>
        /// Validates the controls while writing them into mode, so fields set before a failing
        /// check keep their new values; returns true only when every check passes.
        /// </summary>
        private bool set_mode_class(ref App_Settings.mode_class mode)
        {
            try
            {
                mode.itface = (int)App_Settings.LD_IF_TYPE.IF_SERIAL;

                // The item list is rebuilt from scratch, so items unticked in the dialog are
                // removed.
                mode.itemlist.Clear();

                if (chkBox_eeprom.Checked)
                {
                    mode.itemlist.Add("eeprom");
                }
                if (chkBox_fw.Checked)
                {
                    mode.itemlist.Add("firmware");
                }
                if (mode.itemlist.Count == 0)
                {
                    myMsgBox.show_msg("items should not be blank");
                    myMsgBox.ShowDialog();
                    return false;
                }

                // MAC programming needs the EEPROM item; with it ticked, the selected radio button
                // picks barcode or auto-increment, and if neither is checked prg_mac keeps its old
                // value.
                if (chkBox_pMac.Checked)
                {
                    if (!chkBox_eeprom.Checked)
                    {
                        myMsgBox.show_msg("program MAC need eeprom");
                        myMsgBox.ShowDialog();
                        return false;
                    }

                    if (rBtn_barcode.Checked)
                    {
                        mode.prg_mac = (int)App_Settings.PMAC_TYPE.BARCODE;
                    }
                    else if (rBtn_auto.Checked)
                    {
                        mode.prg_mac = (int)App_Settings.PMAC_TYPE.AUTO_INC;
                    }
                }
                else
                {
                    mode.prg_mac = (int)App_Settings.PMAC_TYPE.NONE;
                }

                if (txtBox_dir.Text.Equals(""))
                {
                    myMsgBox.show_msg("File directory should not be blank");
                    myMsgBox.ShowDialog();
                    return false;
                }
                else
                {
                    // The typed path is checked again here because it can be edited by hand after
                    // Browse.
                    if(check_dir(txtBox_dir.Text)==false)
                    {
                        return false;
                    }

                    mode.file_dir = txtBox_dir.Text;

                    // Ensures the stored directory ends in a backslash so file names can be
                    // appended directly, e.g. "C:\fw": last '\' at 2, length-1 is 4, so it becomes
                    // "C:\fw\"; "C:\fw\" is left unchanged.
                    if (mode.file_dir.LastIndexOf('\\') != (mode.file_dir.Length - 1))
                    {
                        mode.file_dir += @"\";
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("set_mode_class:" + ex.Message);
            }
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            try
            {
                // None keeps the modal dialog open on every early return below; only the final
                // assignment of OK closes it.
                DialogResult = DialogResult.None;
                App_Settings.mode_class curr_mode = null;

                app_set.loader_mode = (int)App_Settings.LD_MODE_TYPE.DEVICE_LD;

                if (set_mode_class(ref app_set.device_loader) == false)
                {
                    return;
                }

                curr_mode = app_set.device_loader;

                // The saved COM list is replaced by the grid rows in display order.
                app_set.host_COM_list.Clear();

                for (int i = 0; i < dataGridView_comlist.Rows.Count; i++)
                {
                    app_set.host_COM_list.Add(dataGridView_comlist.Rows[i].Cells[1].Value.ToString());
                }

                if (app_set.host_COM_list.Count == 0)
                {
                    myMsgBox.show_msg("COM should not be blank");
                    myMsgBox.ShowDialog();
                    return;
                }

                if (curr_mode == null)
                {
                    myMsgBox.show_msg("app_mode null");
                    myMsgBox.ShowDialog();
                    return;
                }

                // Saving happens before the MAC check, so a failure there leaves the new settings
                // saved while the dialog stays open.
                app_set.save_cfg();

                if (curr_mode.prg_mac == (int)App_Settings.PMAC_TYPE.AUTO_INC)
                {
                    // Auto-increment mode needs the stored MAC state: 0 is success, -2 and -3 have
                    // their own messages, and any other nonzero value gets a generic one.
                    int ret = Form_Main.mac_mgr.get_storeMAC();

                    if (ret != 0)
                    {
                        if (ret == -2)
                        {
                            myMsgBox.show_msg("MAC not match");
                        }
                        else if (ret == -3)
                        {
                            myMsgBox.show_msg("MAC address used up");
                        }
                        else
                        {
                            myMsgBox.show_msg("get stored MAC failed");
                        }

                        myMsgBox.ShowDialog();
                        return;
                    }
                }

                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config:btn_ok_Click:" + ex.Message);
            }
        }

        /// <summary>
        /// Removes every row whose Delete cell is ticked.
        /// </summary>
        private void btn_del_Click(object sender, EventArgs e)
        {
            try
            {
                DataGridViewCheckBoxCell chkbox_cell;

                for (int row = 0; row < dataGridView_comlist.Rows.Count; row++)
                {
                    chkbox_cell = (DataGridViewCheckBoxCell)dataGridView_comlist.Rows[row].Cells[0];

                    if (Convert.ToBoolean(chkbox_cell.Value))
                    {
                        dataGridView_comlist.Rows.RemoveAt(row);
                        // Removing a row shifts the later rows up, so the scan restarts: row++
                        // turns -1 into 0. With A and B both ticked, A is removed at 0, the scan
                        // restarts, and B, now at 0, is removed next.
                        row = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config:btn_del_Click:" + ex.Message);
            }
        }

        private void btn_search_Click(object sender, EventArgs e)
        {
            try
            {
                search_com();
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config:btn_search_Click:" + ex.Message);
            }
        }

        /// <summary>
        /// Reloads the controls from the saved device_loader settings, discarding edits as the
        /// Shown handler does.
        /// </summary>
        private void cmbBox_mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                show_mode_class(app_set.device_loader);
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config:cmbBox_mode_CheckedChanged:" + ex.Message);
            }
        }

        #region check input function

        /// <summary>
        /// Keypress filter that allows hex digits, backspace (char 8) and '.', and turns a-f into
        /// A-F by subtracting 0x20, e.g. 'a' 0x61 becomes 'A' 0x41. Any other key is blanked and
        /// marked handled so it never reaches the text.
        /// </summary>
        private void check_hex_input(object sender, KeyPressEventArgs e)
        {
            //check hex input

            if (((e.KeyChar >= '0') && (e.KeyChar <= '9')) || ((e.KeyChar >= 'a') && (e.KeyChar <= 'f')) ||
                ((e.KeyChar >= 'A') && (e.KeyChar <= 'F')) || (e.KeyChar == (char)8) || (e.KeyChar == '.'))
            {
                if ((e.KeyChar >= 'a') && (e.KeyChar <= 'f'))
                {
                    e.KeyChar = (char)(e.KeyChar - 0x20);
                }
                return;
            }
            else
            {
                e.KeyChar = (char)0x00;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keypress filter that allows digits, backspace and '.' (46) and suppresses every other
        /// key.
        /// </summary>
        private void check_int_input(object sender, KeyPressEventArgs e)
        {
            //check numeric input

            if ((e.KeyChar < '0') || (e.KeyChar > '9')) //stop the character
            {
                if (e.KeyChar != (char)8)
                {
                    if (e.KeyChar == 46)
                    {
                        return;
                    }

                    e.KeyChar = (char)0x00;
                    e.Handled = true;
                }
            }
        }

        private void msktxtBox_MAC_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                check_hex_input(sender, e);
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config:msktxtBox_MAC_KeyPress:" + ex.Message);
            }
        }

        private void txtBox_IP_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                check_int_input(sender, e);
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config:txtBox_IP_KeyPress:" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Keeps the two MAC mode radio buttons usable only while MAC programming is ticked.
        /// </summary>
        private void chkBox_pMac_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkBox_pMac.Checked)
                {
                    rBtn_barcode.Enabled = true;
                    rBtn_auto.Enabled = true;
                }
                else
                {
                    rBtn_barcode.Enabled = false;
                    rBtn_auto.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Dlg_Config:chkBox_pMac:" + ex.Message);
            }
        }

    }
}
