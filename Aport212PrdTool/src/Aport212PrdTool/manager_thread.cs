/*
 * Runs one production session over all host serial ports. mthread_start clears the grid and
 * creates, wires and starts one factorywork and one auto-reset wait handle per port. update_status
 * pushes each worker's shared status to the UI through the callback. The worker events are handled
 * on the worker threads. The finish handler restores the buttons once every worker has stopped,
 * and the MAC handler waits until every port is waiting or failed, then collects one MAC per
 * waiting port through a dialog and releases each port's handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using myLibrary.yTool;

namespace Aport212PrdTool
{
    public class manager_thread
    {
        public enum RUN_TYPE
        {
            INIT = 0,
            RUNNING = 1,
            FINISHED = 2,
            FAILED = 3
        };

        /// <summary>
        /// Per-port status written by a worker and read here. run_stat holds RUN_TYPE values as
        /// int.
        /// </summary>
        public class status_class
        {
            private int _work_id;
            private string _item_name;
            private int _run_stat;
            private string _curr_doing;
            private int _curr_prg;
            private string _exception;
            private string _dbg_str;

            public int work_id { get { return _work_id; } set { _work_id = value; } }
            public string item_name { get { return _item_name; } set { _item_name = value; } }
            public int run_stat { get { return _run_stat; } set { _run_stat = value; } }
            public string curr_doing { get { return _curr_doing; } set { _curr_doing = value; } }
            public int curr_prg { get { return _curr_prg; } set { _curr_prg = value; } }
            public string exception { get { return _exception; } set { _exception = value; } }
            public string dbg_str { get { return _dbg_str; } set { _dbg_str = value; } }

            public status_class()
            {
                _item_name = "";
                _curr_doing = "";
                _curr_prg = 0;
                _exception = null;
                _dbg_str = null;
            }
        }

        public delegate void callback_update_UI(Form_Main.UI_TYPE type, object argv);
        private callback_update_UI update_main_ui;

        public App_Settings app_cfg= new App_Settings();
        private App_Settings.mode_class app_mode;

        private List<factorywork> factory_worker_list = new List<factorywork>();
        private bool _run_flag;
        public bool run_flag { get { return _run_flag; } }
        /// <summary>
        /// One handle per port, indexed by work id and created anew by each mthread_add. A worker
        /// blocks on its handle while waiting for a MAC, and the MAC handler or the worker's stop()
        /// sets it.
        /// </summary>
        public static EventWaitHandle[] weh;
        /// <summary>
        /// Held from the all-ready check to the last dialog, so workers arriving together show the
        /// dialogs only once.
        /// </summary>
        private object lockWaitMACObj = new object();

        public manager_thread(callback_update_UI main_ui_callback)
        {
            try
            {
                update_main_ui = main_ui_callback;
                _run_flag = false;
            }
            catch (Exception e)
            {
                throw new Exception("manager_thread:" + e.Message);
            }
        }

        public void update_status()
        {
            try
            {
                // Does nothing between runs.
                if (_run_flag == false)
                {
                    return;
                }
                for (int i = 0; i < factory_worker_list.Count; i++)
                {
                    update_main_ui(Form_Main.UI_TYPE.GRID_UPDATE, factory_worker_list[i].status_arg);
                    // Cleared after each push, so a debug message set there reaches the grid at
                    // most once.
                    factory_worker_list[i].status_arg.dbg_str = null;
                }
            }
            catch (Exception e)
            {
                throw new Exception("manager_thread:update_status:" + e.Message);
            }
        }

        private void mthread_add()
        {
            try
            {
                // The previous run's workers are dropped from the list. mthread_start refuses to
                // run while a run is flagged, so those workers have already finished.
                factory_worker_list.Clear();
                if (app_cfg.loader_mode == (int)App_Settings.LD_MODE_TYPE.CPU_LD)
                {
                    app_mode = app_cfg.cpu_loader;
                }
                else if (app_cfg.loader_mode == (int)App_Settings.LD_MODE_TYPE.DEVICE_LD)
                {
                    app_mode = app_cfg.device_loader;
                }
                // Workers exist only for a serial interface. With any other interface the list
                // stays empty.
                if (app_mode.itface == (int)App_Settings.LD_IF_TYPE.IF_SERIAL)// do serial
                {
                    weh = new EventWaitHandle[app_cfg.host_COM_list.Count];
                    for (int i = 0; i < app_cfg.host_COM_list.Count; i++)
                    {
                        weh[i] = new EventWaitHandle(false, EventResetMode.AutoReset);

                        factorywork fwork = new factorywork(app_cfg, i);
                        // Handlers are attached before start(), because the worker can raise
                        // either event as soon as it runs.
                        fwork.fworkFinish += new EventHandler(mthread_event_finish);
                        fwork.fworkWaitMAC += new EventHandler(mthread_event_waitMAC);
                        factory_worker_list.Add(fwork);
                        update_main_ui(Form_Main.UI_TYPE.GRID_ADD, fwork.status_arg.item_name);
                        fwork.start();
                    }
                }
                Console.Write("factory_worker_list:" + factory_worker_list.Count + "\r\n");
            }
            catch (Exception e)
            {
                throw new Exception("mthread_add:" + e.Message);
            }
        }

        public void mthread_start()
        {
            try
            {
                if (_run_flag == true)
                {
                    throw new Exception("mthread_start:already run");
                }

                update_main_ui(Form_Main.UI_TYPE.GRID_CLEAR, 0);

                mthread_add();
                // Set only after every worker was created, so a failure in mthread_add leaves the
                // manager not running.
                _run_flag = true;
            }
            catch (Exception e)
            {
                throw new Exception("mthread_start:" + e.Message);
            }
        }

        private void mthread_del_all()
        {
            try
            {
                for (int i = 0; i < factory_worker_list.Count; i++)
                {
                    factory_worker_list[i].stop();
                }
            }
            catch (Exception e)
            {
                throw new Exception("mthread_del:" + e.Message);
            }
        }

        public void mthread_stop()
        {
            try
            {
                // Each stop() blocks until its worker has exited, so the workers are stopped one
                // after another.
                mthread_del_all();
                _run_flag = false;
            }
            catch (Exception e)
            {
                throw new Exception("mthread_stop:" + e.Message);
            }
        }

        private void mthread_event_finish(object sender, EventArgs e)
        {
            try
            {
                factorywork.fworkEventArgs args = (factorywork.fworkEventArgs)e;
                update_main_ui(Form_Main.UI_TYPE.GRID_UPDATE, factory_worker_list[args.index].status_arg);
                if (factory_worker_list[args.index].status_arg.exception != null)
                {
                    update_main_ui(Form_Main.UI_TYPE.SHOW_MSG_BOX, "[" + args.index + "]:" + factory_worker_list[args.index].status_arg.exception);
                }

                Console.Write("fw:" + args.index + " finished\r\n");

                // do all finish check
                for (int i = 0; i < factory_worker_list.Count; i++)
                {
                    if (factory_worker_list[i].stop_flag == false)
                    {
                        return;
                    }
                }
                Console.Write("all fw finished\r\n");
                // Clearing the flag first keeps the end-of-run steps from repeating on a later
                // call.
                if (_run_flag == true)
                {
                    _run_flag = false;
                    if (app_mode.prg_mac != (int)App_Settings.PMAC_TYPE.NONE)
                    {
                        update_main_ui(Form_Main.UI_TYPE.SHOW_MAC, 0);
                    }
                    update_main_ui(Form_Main.UI_TYPE.BTN_START, true);
                }
            }
            catch (Exception ee)
            {
                throw new Exception("mthread_event_finish:" + ee.Message);
            }
        }

        private void mthread_event_waitMAC(object sender, EventArgs e)
        {
            try
            {
                factorywork.fworkEventArgs args = (factorywork.fworkEventArgs)e;

                Console.Write("recv MAC event:" + args.index + ",name:" + factory_worker_list[args.index].status_arg.item_name + "\r\n");

                // The lock lets only one worker thread at a time run the ready check and the
                // dialogs.
                lock (lockWaitMACObj)
                {
                    int i;
                    for (i = 0; i < factory_worker_list.Count; i++)
                    {
                        // A port counts as ready when it is waiting for a MAC or has failed, and
                        // any other port ends this call. Example: with three ports where port 1
                        // failed and port 0 is already waiting, port 2's arrival passes the check
                        // and that thread shows the dialogs. Port 0's thread has returned and is
                        // blocked on its handle.
                        if ((factory_worker_list[i].status_arg.curr_doing.Equals("wait MAC input") != true)
                            && (factory_worker_list[i].status_arg.run_stat != (int)manager_thread.RUN_TYPE.FAILED))
                        {
                            return;// not all theads is ready
                        }
                    }

                    // all thread are ready
                    update_main_ui(Form_Main.UI_TYPE.BTN_START_EN, false);
                    update_main_ui(Form_Main.UI_TYPE.BTN_SET_EN, false);
                    Thread.Sleep(2500);
                    // Dialogs are shown one port at a time, in list order. Each ShowDialog blocks
                    // this worker thread until it closes.
                    for (i = 0; i < factory_worker_list.Count; i++)
                    {
                        if (factory_worker_list[i].status_arg.curr_doing.Equals("wait MAC input") == true)
                        {
                            factory_worker_list[i].ready_led_flash(0);//four-flash for ready mac input
                            Dlg_MAC_Input mac_input_dlg = new Dlg_MAC_Input(factory_worker_list[i].status_arg.item_name);						
                            // Cancelling releases the wait with no input, so that worker fails its
                            // eeprom step.
                            if (mac_input_dlg.ShowDialog() == DialogResult.OK)
                            {
                                factory_worker_list[i].set_mac_input(mac_input_dlg.mac_str_input);
                                factory_worker_list[i].ready_led_flash(1);//down-flash for closing led
                            }
                            // The port leaves the wait state before its worker runs on, so a worker
                            // that reaches the lock later does not ask for it again.
                            factory_worker_list[i].status_arg.curr_doing = "download:eeprom";
                            weh[i].Set();
                        }
                    }
                    // The buttons come back only after every waiting port has been released.
                    update_main_ui(Form_Main.UI_TYPE.BTN_START_EN, true);
                    update_main_ui(Form_Main.UI_TYPE.BTN_SET_EN, true);
                }
            }
            catch (Exception ee)
            {
                throw new Exception("mthread_event_waitMAC:" + ee.Message);
            }
        }

        public string get_thread_log(int index)
        {
            try
            {
                // An out-of-range index returns a text message instead of throwing.
                if ((index<0)||(index >= factory_worker_list.Count))
                {
                    return "wrong index";
                }
                return factory_worker_list[index].log_str;
            }
            catch (Exception e)
            {
                throw new Exception("get_thread_log:" + e.Message);
            }
        }
    }
}
