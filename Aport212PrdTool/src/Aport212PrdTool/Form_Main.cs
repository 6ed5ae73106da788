/*
 * Hosts a task grid, a log box and Start/Stop and Settings buttons that drive a manager_thread.
 * The constructor starts a worker running system_init, which has the UI thread load the config and
 * the stored MAC; only if that load returns 0 does the run button switch from its designer text
 * "Stop" to "Start". Every UI change goes through generic_update_UI, which marshals to
 * func_update_UI on the UI thread; manager_thread gets the same callback, so its grid and log
 * updates arrive this way too. While running, a one-second timer calls update_status. The button
 * text doubles as the run state that the double-click and Settings handlers check.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;

using myLibrary.yForms;
using myLibrary.yProtocol;
using myLibrary.yTool;
using myLibrary.yFiles;

namespace Aport212PrdTool
{
    public partial class Form_Main : Form
    {
        /// <summary>
        /// Static, so other classes can reach the MAC state through Form_Main without holding a
        /// form reference.
        /// </summary>
        public static manager_mac mac_mgr = new manager_mac();
        public static object lockMACObj = new object();

        public static udp_search udp_sch = new udp_search();
        public static object lockSearchObj = new object();

        /// <summary>
        /// Cell indexes within a grid row. Columns are added as Column1, Column2, Column4, Column3,
        /// so 0 to 3 map to Task, Status, Item and Progress, and grid_add_task adds its cells in
        /// the same order.
        /// </summary>
        public enum GRID_IDX
        {
            TASK_NAME = 0,
            STATUS,
            ITEM,
            PROGRESS,
        };

        /// <summary>
        /// Commands for func_update_UI, each with its own argv type: DBG_WND, SHOW_MSG_BOX, LOG_TXT
        /// and GRID_ADD take a string; BTN_START, BTN_START_EN and BTN_SET_EN take a bool;
        /// GRID_UPDATE takes a manager_thread.status_class; SYS_INIT, GRID_CLEAR and SHOW_MAC
        /// ignore argv.
        /// </summary>
        public enum UI_TYPE
        {
            DBG_WND = 0,
            SHOW_MSG_BOX,
            SYS_INIT,
            BTN_START,
            BTN_START_EN,
            LOG_TXT,
            GRID_ADD,
            GRID_CLEAR,
            GRID_UPDATE,
            SHOW_MAC,
            BTN_SET_EN,
        };
        
        /* myLibrary */
        Form_dbg_console dbg_console;
        Form_myMsg myMsgBox;

        /* Member */
        Dlg_Config cfg_dlg;

        /* UI */
        private delegate void callback_update_UI(UI_TYPE type, object argv);
        /// <summary>
        /// Passed to Invoke so that a call made from another thread lands in func_update_UI on the
        /// UI thread.
        /// </summary>
        private callback_update_UI handle_update_ui;

        private Thread db_operate_thread;
        private manager_thread thread_mgr;

        string main_version = "SAM4E ProductTool V1.00";

        /// <summary>
        /// Set only inside the SYS_INIT branch, and read by the worker thread after that branch has
        /// returned.
        /// </summary>
        bool init_flag;

        delegate void delegate_db_op();

        public Form_Main()
        {
            InitializeComponent();

            this.Text = main_version;

            handle_update_ui = new callback_update_UI(func_update_UI);
            // manager_thread reports back through generic_update_UI, so its calls from worker
            // threads are marshalled like the form's own.
            thread_mgr = new manager_thread(new manager_thread.callback_update_UI(generic_update_UI));

            // The window handle is made here, before the worker starts, so its InvokeRequired is
            // true and its Invoke waits for the message loop.
            CreateHandle();
            db_operate_thread = new Thread(new ThreadStart(system_init));
            db_operate_thread.Start();

            return;
        }

        void system_init()
        {
            try
            {
                dbg_console = new Form_dbg_console();
                myMsgBox = new Form_myMsg();

                // Invoke is synchronous, so the config and MAC load has finished and init_flag is
                // final before the next check.
                generic_update_UI(UI_TYPE.SYS_INIT, 0);

                if (init_flag)
                {
                    generic_update_UI(UI_TYPE.BTN_START, true);

                    // With prg_mac set, the title bar also shows the current-to-end MAC range.
                    if (Form_Main.mac_mgr.prg_mac)
                    {
                        generic_update_UI(UI_TYPE.SHOW_MAC, true);
                    }
                }
            }
            catch (Exception err)
            {
                // Initialization failure is fatal: the message is shown from the worker thread and
                // the form is closed on the UI thread, with any error from Close ignored.
                MessageBox.Show(err.Message);
                try
                {
                    this.Invoke(new MethodInvoker(this.Close));
                }
                catch
                {
                }
            }

            return;
        }

        void generic_update_UI(UI_TYPE type, object argv)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Invoke blocks the caller until func_update_UI returns, including any modal
                    // dialog it opens.
                    this.Invoke(handle_update_ui, new object[] { type, argv });
                }
                else
                {
                    func_update_UI(type, argv);
                }
            }
            catch (Exception err)
            {
                // Exceptions that func_update_UI rethrows, including those that Invoke carries
                // back to a worker, end here as a message box on the calling thread instead of
                // reaching the caller.
                MessageBox.Show("generic_update_UI Exception: " + err.Message + "\r\n");
            }

            return;
        }

        void func_update_UI(UI_TYPE type, object argv)
        {
            try
            {
                if (type == UI_TYPE.SYS_INIT)
                {
                    thread_mgr.app_cfg.get_cfg();

                    // init_flag stays false for any other return value, leaving the button at
                    // "Stop" and Settings blocked.
                    if (mac_mgr.get_storeMAC() == 0)
                    {
                        init_flag = true;
                    }
                }
                else if (type == UI_TYPE.DBG_WND)
                {
                    if (dbg_console.Visible)
                    {
                        string text = (string)argv;
                        dbg_console.AppendText(text);
                    }
                }
                else if (type == UI_TYPE.SHOW_MSG_BOX)
                {
                    string text = (string)argv;

                    // A message that arrives while another is still open is dropped, not queued.
                    if (myMsgBox.Visible)
                    {
                        return;
                    }

                    myMsgBox.show_msg(text);
                    // Modal, so a worker that sent this through Invoke waits until the user closes
                    // it.
                    myMsgBox.ShowDialog();
                }
                else if (type == UI_TYPE.LOG_TXT)
                {
                    string str = (string)argv;
                    txtBox_log.AppendText(str);
                }
                else if (type == UI_TYPE.BTN_START)
                {
                    bool start = (bool)argv;

                    // true means idle, shown as "Start" with image 0; false means running, shown
                    // as "Stop" with image 1.
                    if (start)
                    {
                        btn_run.Text = "Start";
                        btn_run.Image = imageList_run.Images[0];
                    }
                    else
                    {
                        btn_run.Text = "Stop";
                        btn_run.Image = imageList_run.Images[1];
                    }
                }
                else if (type == UI_TYPE.BTN_START_EN)
                {
                    bool enable = (bool)argv;
                    btn_run.Enabled = enable;
                }
                else if (type == UI_TYPE.BTN_SET_EN)
                {
                    bool enable = (bool)argv;
                    btn_set.Enabled = enable;
                }
                else if (type == UI_TYPE.GRID_CLEAR)
                {
                    grid_clear_task();
                }
                else if (type == UI_TYPE.GRID_ADD)
                {
                    grid_add_task((String)argv);
                }
                else if (type == UI_TYPE.GRID_UPDATE)
                {
                    manager_thread.status_class sc = (manager_thread.status_class)argv;
                    grid_update_task(sc);
                }
                else if (type==UI_TYPE.SHOW_MAC)
                {
                    // The title is left as it is until both ends of the range are known.
                    if (mac_mgr.curr_str != null && mac_mgr.end_str != null)
                    {
                        this.Text = main_version + " [" + mac_mgr.curr_str + " - " + mac_mgr.end_str +"]";
                    }
                }
            }
            catch (Exception err)
            {
                // The message is prefixed with the method name so the box in generic_update_UI
                // shows where the failure happened.
                throw new Exception("func_update_UI:" + err.Message);
            }

            return;
        }

        private void btn_run_Click(object sender, EventArgs e)
        {
            try
            {
                if (btn_run.Text.Equals("Start"))
                {
                    // run_flag still being true while the button reads "Start" means the previous
                    // run has not yet wound down, so a new start is refused.
                    if (thread_mgr.run_flag)
                    {
                        generic_update_UI(UI_TYPE.SHOW_MSG_BOX, "Please wait a moment\r\nand then try again.");
                        return;
                    }

                    thread_mgr.mthread_start();
                    generic_update_UI(UI_TYPE.BTN_START, false);

                    // The timer ticks on the UI thread, so update_status is polled there once
                    // every 1000 ms.
                    update_timer.Enabled = true;
                }
                else
                {
                    // Confirmation is asked only while work is active; otherwise stop goes ahead
                    // at once.
                    if (thread_mgr.run_flag)
                    {
                        myMsgBox.show_msg("Process is running, stop now?");
                        if (myMsgBox.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                    }

                    thread_mgr.mthread_stop();
                    generic_update_UI(UI_TYPE.BTN_START, true);

                    update_timer.Enabled = false;
                }
            }
            catch (Exception err)
            {
                throw new Exception("btn_run_Click:" + err.Message);
            }

            return;
        }

        private void update_timer_Tick(object sender, EventArgs e)
        {
            try
            {
                thread_mgr.update_status();
            }
            catch (Exception err)
            {
                throw new Exception("update_timer_Tick:" + err.Message);
            }

            return;
        }

        void grid_add_task(string task_name)
        {
            try
            {
                // Cells must be added in GRID_IDX order, because grid_update_task writes them by
                // those indexes.
                DataGridViewRow row = new DataGridViewRow();

                DataGridViewTextBoxCell TxtCell0 = new DataGridViewTextBoxCell();
                DataGridViewImageCell ImgCell1 = new DataGridViewImageCell();
                DataGridViewTextBoxCell TxtCell2 = new DataGridViewTextBoxCell();
                DataGridViewProgressCell ProgCell3 = new DataGridViewProgressCell();

                TxtCell0.Value = task_name;

                // Status starts at image 0; later updates index this four-image list with
                // run_stat, so run_stat must be 0 to 3.
                ImgCell1.Value = imageList_task.Images[0];
                ImgCell1.ImageLayout = DataGridViewImageCellLayout.Zoom;

                ProgCell3.str_x = 40;
                ProgCell3.str_y = 6;
                // Progress starts at 0; the item cell stays empty until the first update.
                ProgCell3.Value = 0;

                row.Cells.Add(TxtCell0);
                row.Cells.Add(ImgCell1);
                row.Cells.Add(TxtCell2);
                row.Cells.Add(ProgCell3);

                row.Resizable = DataGridViewTriState.False;
                dGridView_task.Rows.Add(row);
            }
            catch (Exception err)
            {
                throw new Exception("grid_add_task:" + err.Message);
            }

            return;
        }

        void grid_clear_task()
        {
            try
            {
                if (dGridView_task.Rows.Count > 0)
                {
                    dGridView_task.Rows.Clear();
                }
            }
            catch (Exception err)
            {
                throw new Exception("grid_clear_task:" + err.Message);
            }

            return;
        }

        void grid_update_task(manager_thread.status_class sc)
        {
            try
            {
                if (sc.dbg_str != null)
                {
                    txtBox_log.AppendText(sc.dbg_str);
                }

                // An update for a work_id that has no row yet is skipped, though its log text
                // above has already been appended.
                if (sc.work_id < dGridView_task.Rows.Count)
                {
                    dGridView_task.Rows[sc.work_id].Cells[(int)GRID_IDX.STATUS].Value = imageList_task.Images[sc.run_stat];
                    dGridView_task.Rows[sc.work_id].Cells[(int)GRID_IDX.ITEM].Value = sc.curr_doing;
                    dGridView_task.Rows[sc.work_id].Cells[(int)GRID_IDX.PROGRESS].Value = sc.curr_prg;
                }
            }
            catch (Exception err)
            {
                throw new Exception("grid_update_task:" + err.Message);
            }

            return;
        }

        private void dGridView_task_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                Console.Write("e.RowIndex:" + e.RowIndex + ", count:" + this.dGridView_task.Rows.Count + "\r\n");
                // A double-click on the column header gives RowIndex -1 and is ignored.
                if (e.RowIndex < 0 || e.RowIndex >= this.dGridView_task.Rows.Count)
                {
                    return;
                }

                // A thread log is shown only while idle, when the button reads "Start".
                if (btn_run.Text.Equals("Stop"))
                {
                    generic_update_UI(UI_TYPE.SHOW_MSG_BOX, "Stop process first(Click).");
                    return;
                }

                Dlg_log dlg = new Dlg_log();
                // The row index serves as the thread number, so row 2 opens the log of thread #2.
                dlg.set_tital("Thread #" + e.RowIndex);
                dlg.add_string(thread_mgr.get_thread_log(e.RowIndex));

                dlg.Show();
            }
            catch (Exception err)
            {
                throw new Exception("dGridView_task_CellDouble:" + err.Message);
            }

            return;
        }

        private void btn_set_Click(object sender, EventArgs e)
        {
            try
            {
                if (btn_run.Text.Equals("Stop"))
                {
                    generic_update_UI(UI_TYPE.SHOW_MSG_BOX, "Stop process first.");
                    return;
                }

                // The dialog gets app_cfg by ref, so edits apply to the config that manager_thread
                // holds.
                using (cfg_dlg = new Dlg_Config(ref thread_mgr.app_cfg))
                {
                    if (cfg_dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // This box is modal on the UI thread, so the form closes only after the
                        // user dismisses it.
                        generic_update_UI(UI_TYPE.SHOW_MSG_BOX, "Tool need to be restart.");
                        this.Close();
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception("btn_set:" + err.Message);
            }

            return;
        }
    }
}
