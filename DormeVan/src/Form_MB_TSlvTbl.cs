/*
 * Edits the Modbus TCP slave table of one UART in a Device_Settings object. set_info must be
 * called before the form is shown. It stores a new Device_Settings built from the caller's object,
 * plus the UART index. On Shown, the grid is rebuilt from that object, up to 12 rows. Add appends
 * a row from a dialog, Delete removes checked rows, and Submit validates every row into dev_set.
 * Submit sets DialogResult to OK only when all rows pass, so the caller should read dev_set after
 * an OK result. Messages go through generic_update_UI, which moves the call onto the UI thread.
 */
using System;
using System.Windows.Forms;

using myLibrary.yTool;
using myLibrary.yForms;


namespace DormeVan
{
    public partial class Form_MB_TSlvTbl : Form
    {
        // column index
        private enum CELL_IDX
        {
            /// <summary>
            /// These indexes must match the order in which add_row adds cells and the designer's
            /// column order: checkbox, UID min, UID max, IP, port.
            /// </summary>
            DEL    = 0,
            UID_MIN,
            UID_MAX,
            IP_ADDR,
            PORT
        }

        // type of UI update
        public enum UI_TYPE
        {
            SHOW_MSG_BOX = 0
        }

        // callback routine of "invoke"
        private delegate void callback_update_UI(int type, object argv);
        /// <summary>
        /// Created once in the constructor so that Invoke has a delegate that reaches
        /// func_update_UI from a non-UI thread.
        /// </summary>
        private callback_update_UI handle_update_ui;

        //
        // device setup
        public Device_Settings dev_set;
        // index of the UART being edited
        private int port_idx;

        // message box form
        private Form_myMsg myMsgBox;


        // form "Add TCP Slave"
        private Dlg_MBM_AddSlv addSlv_Dlg;


        //
        // constructor
        public Form_MB_TSlvTbl()
        {
            // The message box and the Add Slave dialog are created once here and reused on every
            // call, rather than built per click.
            InitializeComponent();

            // user defined event
            handle_update_ui = new callback_update_UI(func_update_UI);

            // create Msg_box form 
            myMsgBox = new Form_myMsg();

            // create Add_Slave form
            addSlv_Dlg = new Dlg_MBM_AddSlv();
        }



        //
        //----------------------------------------
        //
        // generic update UI
        private void generic_update_UI(int type, object argv)
        {
            try
            {
                // Invoke runs func_update_UI on the UI thread and waits for it to finish. Any
                // exception is rethrown as a plain Exception whose message carries this method's
                // name as a prefix.
                if (this.InvokeRequired)
                    Invoke(handle_update_ui, type, argv);
                else
                    func_update_UI(type, argv);
            }
            catch (Exception e)
            { throw new Exception("Form_MB_TSlvTbl:generic_update_UI:" + e.Message); }
        }


        //
        // update UI
        private void func_update_UI(int type, object argv)
        {
            try
            {
                switch (type)
                {
                    // For this type, argv must be a String, or the cast throws. ShowDialog blocks
                    // until the user closes the message box. Other type values do nothing.
                    case (int)UI_TYPE.SHOW_MSG_BOX:
                        String msg = (String)argv;
                        // create message box
                        myMsgBox.show_msg(msg);
                        // show message box
                        myMsgBox.ShowDialog();
                        break;
                    default:
                        break;
                }
            } // end of try
            catch (Exception e)
            { throw new Exception("func_update_UI:" + e.Message); }
        }


        //
        // set Device_Settings dev_set
        public void set_info(Device_Settings dev_set, int port_idx)
        {
            try
            {
                // Later edits and Submit write into this new object, not into the argument, so
                // results are read back from the public dev_set field.
                this.dev_set = new Device_Settings(dev_set);
                this.port_idx = port_idx;
            }
            catch (Exception e)
            { throw new Exception("Form_MB_TSlvTbl:set_info:" + e.Message); }
        }



        //
        private void dGridView_SlvTbl_CellClick(object sender, DataGridViewCellEventArgs e)
        {

        }


        //
        // add a row of TCP Slave table at a time 
        private Int32 add_row(Device_Settings.mb_tcp_slv_class ts)
        {
            try
            {
                // check if over 12 slaves
                if (dGridView_SlvTbl.Rows.Count >= 12)
                {
                    // The limit is also checked here because the Shown loop calls add_row
                    // directly. Returning -1 lets that loop stop, and 0 means a row was added.
                    generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "12 TCP Slaves for each UART most.");
                    return -1;
                }

                // add a row into dGrid_SlvTbl
                DataGridViewRow ro = new DataGridViewRow();
                // Cell values are copied from ts without checks. Range checking happens only in
                // ck_tbl when Submit is clicked.
                DataGridViewCheckBoxCell ckCell     = new DataGridViewCheckBoxCell();
                DataGridViewTextBoxCell ipCell      = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell portCell    = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell uid_minCell = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell uid_maxCell = new DataGridViewTextBoxCell();
                ro.Height = 30;
                ckCell.Value = false;
                ipCell.Value = ts.slv_ip;
                portCell.Value = ts.slv_rport;
                uid_minCell.Value = ts.slv_uid_min;
                uid_maxCell.Value = ts.slv_uid_max;
                ro.Cells.Add(ckCell);
                ro.Cells.Add(uid_minCell);
                ro.Cells.Add(uid_maxCell);
                ro.Cells.Add(ipCell);
                ro.Cells.Add(portCell);
                dGridView_SlvTbl.Rows.Add(ro);
                // show index
                int row_idx = dGridView_SlvTbl.Rows.Count - 1;
                // Row headers show 1-based numbers, so the third row added gets "3".
                dGridView_SlvTbl.Rows[row_idx].HeaderCell.Value = dGridView_SlvTbl.Rows.Count.ToString();

                return 0;
            }
            catch (Exception e)
            { throw new Exception("Form_MB_TSlvTbl:add_row:" + e.Message); }
        }


        //
        // form shown 
        private void Form_MB_TSlvTbl_Shown(object sender, EventArgs e)
        {
            try
            {
                // The grid is cleared first, so each showing rebuilds it from dev_set and drops
                // grid edits that were never submitted. The title uses port_idx + 1, so index 0
                // shows "UART 1".
                dGridView_SlvTbl.Rows.Clear();

                this.Text = "ModBus TCP Slave Table for UART " + (port_idx + 1);

                // add rows into dGridView_SlvTbl
                //  by device setting
                //
                int slv_count = this.dev_set.uart_cfg[port_idx].mbm_tslv_count;
                // Reads mbm_tslv_count entries from dev_set and stops at the first row add_row
                // refuses, which is the 12-row limit.
                for (int i = 0; i < slv_count; i++)
                    if (add_row(dev_set.uart_cfg[port_idx].mbm_tslv[i]) != 0)
                        break;
            }
            catch (Exception excep)
            { throw new Exception("Form_MB_TSlvTbl_Shown:" + excep.Message); }
        }



        // 
        // click Del button
        private void btn_del_Click(object sender, EventArgs e)
        {
            try
            {
                // delete rows on dGridView_SlvTbl
                DataGridViewCheckBoxCell ckCell;
                Int32 i = 0;
                while (i < dGridView_SlvTbl.Rows.Count)
                {
                    // Convert.ToBoolean treats a null cell value as false, so a checkbox never
                    // touched does not delete its row.
                    ckCell = (DataGridViewCheckBoxCell)dGridView_SlvTbl.Rows[i].Cells[(int)CELL_IDX.DEL];
                    if (Convert.ToBoolean(ckCell.Value) == true)
                    {
                        // Removing a row shifts the later rows up by one. The scan restarts from
                        // 0, and the loop ends only after a full pass finds no checked row.
                        dGridView_SlvTbl.Rows.RemoveAt(i);
                        i = 0;
                        continue;
                    }
                    i++;
                }

                // reorganize the index of "Slave" on dGridView_SlvTbl
                for (i = 0; i < dGridView_SlvTbl.Rows.Count; i++)
                    dGridView_SlvTbl.Rows[i].HeaderCell.Value = Convert.ToString(i + 1);
            }
            catch (Exception excep)
            { throw new Exception("Form_MB_TSlvTbl:btn_del_Click:" + excep.Message); }
        }



        // 
        // click Add button
        private void btn_add_Click(object sender, EventArgs e)
        {
            try
            {
                // check if over 12 slaves
                if (dGridView_SlvTbl.Rows.Count >= 12)
                {
                    // The limit is checked before the dialog opens, so the user is not asked for a
                    // slave that cannot be added.
                    generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "12 TCP Slaves for each UART most.");
                    return;
                }

                // show form
                if (addSlv_Dlg.ShowDialog() == DialogResult.OK)
                {
                    // Dialog values are copied as-is. The return value of add_row is ignored
                    // because the limit was already checked above.
                    Device_Settings.mb_tcp_slv_class slv = new Device_Settings.mb_tcp_slv_class();
                    slv.slv_ip = addSlv_Dlg.slv_ip;
                    slv.slv_rport = addSlv_Dlg.slv_port;
                    slv.slv_uid_min = addSlv_Dlg.slv_uid_min;
                    slv.slv_uid_max = addSlv_Dlg.slv_uid_max;

                    // add a row into dGrid_SlvTbl
                    add_row(slv);
                }
            }
            catch (Exception excep)
            { throw new Exception("Form_MB_TSlvTbl:btn_add_Click:" + excep.Message); }
        }


        //
        // check & save TCP Slave table
        private Boolean ck_tbl()
        {
            try
            {
                // clear TCP Slave table of the UART
                dev_set.clear_mbm_tbl(port_idx);
                // set Device_Setting by dGridView_SlvTbl
                DataGridViewTextBoxCell tCell;
                // Row i is written to mbm_tslv[i], so that array must hold at least as many
                // entries as the grid has rows. Error messages show the 0-based i, while row
                // headers show i + 1.
                for (Int32 i = 0; i < dGridView_SlvTbl.Rows.Count; i++)
                {
                    // IP Address
                    tCell = (DataGridViewTextBoxCell)dGridView_SlvTbl.Rows[i].Cells[(int)CELL_IDX.IP_ADDR];
                    // Any nonzero result from check_ip counts as an invalid address. Fields are
                    // checked in the order IP, port, UID min, UID max, not in column order.
                    if (myGeneral.check_ip(tCell.Value.ToString()) != 0)
                    {
                        generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "[" + i + "] Invalid IP Address");
                        return false;
                    }
                    dev_set.uart_cfg[port_idx].mbm_tslv[i].slv_ip = tCell.Value.ToString();
                    // Port
                    tCell = (DataGridViewTextBoxCell)dGridView_SlvTbl.Rows[i].Cells[(int)CELL_IDX.PORT];
                    // The port must pass digital_input with bounds 1 and 65535. Both UID fields
                    // below use bounds 1 and 255.
                    if (!myGeneral.digital_input(tCell.Value.ToString(), 10, 1, 65535))
                    {
                        generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "[" + i + "] Invalid Port");
                        return false;
                    }
                    dev_set.uart_cfg[port_idx].mbm_tslv[i].slv_rport = tCell.Value.ToString();
                    // UID Min.
                    tCell = (DataGridViewTextBoxCell)dGridView_SlvTbl.Rows[i].Cells[(int)CELL_IDX.UID_MIN];
                    if (!myGeneral.digital_input(tCell.Value.ToString(), 10, 1, 255))
                    {
                        generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "[" + i + "] Invalid UID Min");
                        return false;
                    }
                    dev_set.uart_cfg[port_idx].mbm_tslv[i].slv_uid_min = tCell.Value.ToString();
                    // UID Max.
                    tCell = (DataGridViewTextBoxCell)dGridView_SlvTbl.Rows[i].Cells[(int)CELL_IDX.UID_MAX];
                    if (!myGeneral.digital_input(tCell.Value.ToString(), 10, 1, 255))
                    {
                        generic_update_UI((int)UI_TYPE.SHOW_MSG_BOX, "[" + i + "] Invalid UID Max");
                        return false;
                    }
                    dev_set.uart_cfg[port_idx].mbm_tslv[i].slv_uid_max = tCell.Value.ToString();
                }
                return true;
            }
            catch (Exception excep)
            { throw new Exception("Form_MB_TSlvTbl:ck_tbl:" + excep.Message); }
        }


        // 
        // click Submit button
        private void btn_submit_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting None keeps the form open while validation fails. Setting OK closes a
                // form opened with ShowDialog and returns OK to its caller.
                DialogResult = DialogResult.None;
                if (ck_tbl() == false)
                    return;
                DialogResult = DialogResult.OK;
            }
            catch (Exception excep)
            { throw new Exception("Form_MB_TSlvTbl:btn_submit_Click:" + excep.Message); }
        }
    } // end of class Form_MB_TSlvTbl
} // end of namespace DormeVan
