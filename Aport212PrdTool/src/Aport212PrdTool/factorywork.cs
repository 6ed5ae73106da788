/*
 * Drives one device through the production steps for one host port, on a thread of its own.
 * do_work builds a serial or network download interface and initialises it. It then transmits each
 * configured item file, patching a MAC address into the eeprom data when MAC programming is on,
 * switches the device to its firmware to read back the device MAC, and runs the factory tests and
 * then the command items. Progress and state go into status_arg, which the manager reads for the
 * grid, and a text log builds up in _log_str. Every path out of do_work stops the interface and
 * ends in do_work_exit, which records FINISHED or FAILED, sets the stop flag and raises
 * fworkFinish. In BARCODE mode the worker raises fworkWaitMAC and blocks on this port's handle in
 * manager_thread.weh until the manager releases it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using myLibrary.yTool;

namespace Aport212PrdTool
{
    public class factorywork
    {
        /// <summary>
        /// Status shared with the manager: the worker thread writes it, and manager_thread reads it
        /// to update the grid and to decide whether every port is ready for MAC input.
        /// </summary>
        public manager_thread.status_class status_arg = new manager_thread.status_class();
        private App_Settings app_cfg;
        private App_Settings.mode_class app_mode;    

        /// <summary>
        /// True while do_work is still succeeding. Failure paths clear it, and so does stop() from
        /// another thread. The item loop tests it before each item, and do_work_exit turns it into
        /// FINISHED (still true) or FAILED (false).
        /// </summary>
        private volatile bool _run_flag;
        public bool run_flag { get { return _run_flag; } }

        /// <summary>
        /// Only do_work_exit sets this. stop() spins until it is true, and the manager's
        /// all-finished check reads it for every worker.
        /// </summary>
        private bool _stop_flag;
        public bool stop_flag { get { return _stop_flag; } }        
        
        private Thread fw_thread;
        private Interface_Download download_proc;
        public event EventHandler fworkFinish;
        public event EventHandler fworkWaitMAC;

        /// <summary>
        /// Device MAC returned by jump2firmware. It is used in the final status text and as the
        /// search key for the "net" test.
        /// </summary>
        string dev_mac;
        /// <summary>
        /// Written by set_mac_input from the manager's dialog before the wait handle is set, and
        /// read by do_work once WaitOne returns. It stays null when the dialog was cancelled.
        /// </summary>
        string _mac_input;

        string _log_str;
        public string log_str { get { return _log_str; } }

        /// <summary>
        /// Chooses the loader mode settings from loader_mode. For a serial interface, wid must
        /// index host_COM_list, and that entry's text becomes the row name. Any failure is rethrown
        /// with a "factorywork:" prefix.
        /// </summary>
        public factorywork(App_Settings app_cfg,int wid)
        {
            try
            {
                this._log_str = "Thread #" + wid + "\r\n";
                this.app_cfg = app_cfg;
                status_arg.work_id = wid;
                if(app_cfg.loader_mode==(int)App_Settings.LD_MODE_TYPE.CPU_LD)
                {
                    app_mode = app_cfg.cpu_loader;
                }
                else if (app_cfg.loader_mode==(int)App_Settings.LD_MODE_TYPE.DEVICE_LD)
                {
                    app_mode = app_cfg.device_loader;
                }
                if (app_mode.itface == (int)App_Settings.LD_IF_TYPE.IF_SERIAL)
                {
                    // With two ports configured, ids 0 and 1 are accepted and id 2 throws here.
                    if (status_arg.work_id >= app_cfg.host_COM_list.Count)
                    {
                        throw new Exception("factorywork:wrong id:" + status_arg.work_id);
                    }
                    status_arg.item_name = app_cfg.host_COM_list[status_arg.work_id].ToString();
                }
                // start() runs it, once the owner has attached fworkFinish and fworkWaitMAC.
                fw_thread = new Thread(do_work);
                Console.Write("factorywork:" + status_arg.work_id + ",pool?" + fw_thread.IsThreadPoolThread
                    + ",back?" + fw_thread.IsBackground + "\r\n");
            }
            catch (Exception e)
            {
                throw new Exception("factorywork:" + e.Message);
            }
        }

        /// <summary>
        /// Starts do_work on the worker thread. The event handlers must already be attached,
        /// because do_work raises them from that thread.
        /// </summary>
        public void start()
        {
            fw_thread.Start();
        }

        /// <summary>
        /// Runs from do_work's finally block on the worker thread. The status is derived from
        /// _run_flag: still true means no step failed. _stop_flag is set before fworkFinish is
        /// raised, because the manager's handler checks every worker's stop_flag. If this worker
        /// were not yet marked, the last worker to finish would never see all stopped and the start
        /// button would not be re-enabled. Exceptions here are rethrown with a "do_work:exit:"
        /// prefix.
        /// </summary>
        private void do_work_exit()
        {
            try
            {
                if(_run_flag==true)
                {
                    status_arg.run_stat = (int)manager_thread.RUN_TYPE.FINISHED;
                }
                else
                {
                    status_arg.run_stat = (int)manager_thread.RUN_TYPE.FAILED;
                }
                _run_flag = false;
                _stop_flag = true;
                if (fworkFinish != null)
                {
                    fworkEventArgs args = new fworkEventArgs(status_arg.work_id);
                    fworkFinish(this, args);
                }
                Console.Write("factorywork:do_work end:" + status_arg.work_id + "\r\n");
            }
            catch (Exception e)
            {
                throw new Exception("do_work:exit:" + e.Message);
            }
        }

        /// <summary>
        /// The whole production sequence for one port. Every failed step clears _run_flag, writes a
        /// reason into curr_doing or exception, appends to the log and returns. Each return still
        /// passes through the finally block, so the interface is stopped and do_work_exit reports
        /// FAILED. An exception anywhere is caught and handled the same way.
        /// </summary>
        private void do_work()
        {
            try
            {
                string mac_str;
                int i;
                byte[] mac_byte;
                int ret = 0;
                
                _run_flag = true;
                _log_str += "Begin:";
                // The serial downloader gets the settings, this port's id, the progress callback
                // and the log callback. The network downloader takes no arguments.
                if (app_mode.itface==(int)App_Settings.LD_IF_TYPE.IF_SERIAL)
                {
                    download_proc = new serial_download(app_cfg, status_arg.work_id, dl_report_callback, report_log);
                    _log_str += "serial download\r\n";
                }
                else if (app_mode.itface == (int)App_Settings.LD_IF_TYPE.IF_ETHERNET)
                {
                    download_proc = new net_download();
                    _log_str += "net download\r\n";
                }
                // Null here means the interface type was neither serial nor Ethernet. run_stat is
                // never set to RUNNING, and the exit path marks the run FAILED.
                if (download_proc == null)
                {
                    _run_flag = false;
                    status_arg.exception = "do_work:download_proc:null";
                    _log_str += "download_proc:null\r\n";
                    return;
                }

                status_arg.run_stat = (int)manager_thread.RUN_TYPE.RUNNING;
                status_arg.curr_doing = "init interface";
                _log_str += "init_interface...";
                // A nonzero return is a failure code, and it is shown in the status text.
                ret = download_proc.init_interface();
                if (ret != 0)
                {
                    _run_flag = false;
                    status_arg.curr_doing = "init interface failed:" + ret;
                    _log_str += "failed:" + ret + "\r\n";
                    return;
                }
                _log_str += "ok\r\n";
                status_arg.curr_doing = "Ready to download";

                string filename = null;
                // Items are sent in the order of itemlist. _run_flag is checked before each item,
                // so a stop() between items ends the loop.
                for (i = 0; i < app_mode.itemlist.Count && _run_flag == true; i++)
                {
                    status_arg.curr_doing = "download:" + app_mode.itemlist[i];
                    _log_str += "[" + i + "]: download:" + app_mode.itemlist[i] + "\r\n";
                    // get_filename returns only a file name matched inside file_dir, or null when
                    // no file matches this item type.
                    filename = get_filename(app_mode.itemlist[i].ToString(), app_mode.file_dir);
                    if (filename == null)
                    {
                        _run_flag = false;
                        status_arg.curr_doing = "no file:" + app_mode.itemlist[i];
                        _log_str += "filename null\r\n";
                        return;
                    }
                    _log_str += "filename:" + filename + "\r\n";

                    // The eeprom item is the one that can carry a MAC address. The MAC comes
                    // either from the shared range manager (AUTO_INC) or from operator input
                    // (BARCODE). It is patched into the data before the transmit below.
                    if (app_mode.itemlist[i].Equals("eeprom")==true)
                    {
                        if (app_mode.prg_mac != (int)App_Settings.PMAC_TYPE.NONE)
                        {
                            _log_str += "program MAC...";
                            mac_str = null;
                            mac_byte = null;
                            if (app_mode.prg_mac == (int)App_Settings.PMAC_TYPE.AUTO_INC)
                            {
                                // assign_mac returns the next MAC from the stored range and
                                // advances and saves the range. It returns null when no range was
                                // loaded or the range is used up.
                                mac_str = Form_Main.mac_mgr.assign_mac();// from store mac file
                                if (mac_str == null)
                                {
                                    _run_flag = false;
                                    status_arg.curr_doing = "get assign mac failed";
                                    _log_str += "get assigned failed\r\n";
                                    return;
                                }
                                mac_byte = myConvert.mac_str2byte(mac_str, ':');// mac hex byte stream
                                // A MAC in colon form must convert to exactly six bytes. Anything
                                // else fails the port before data is sent.
                                if (mac_byte.Length != 6)
                                {
                                    _run_flag = false;
                                    status_arg.curr_doing = "get mac bytes failed";
                                    _log_str += "get mac bytes failed\r\n";
                                    return;
                                }
                            }
                            else if (app_mode.prg_mac == (int)App_Settings.PMAC_TYPE.BARCODE)// from manual input
                            {
                                // With no handler attached, mac_str and mac_byte stay null and
                                // change_bytes below still runs with null.
                                if (fworkWaitMAC != null)
                                {
                                    ready_led_flash(2);// one-flash for waiting mac program									

                                    // The manager's ready check compares against this exact text,
                                    // so changing it would keep every port from being counted as
                                    // ready.
                                    status_arg.curr_doing = "wait MAC input";
                                    fworkEventArgs args = new fworkEventArgs(status_arg.work_id);
                                    // The handler runs synchronously on this worker thread. If
                                    // this is the last port to become ready, the handler itself
                                    // shows the dialogs before returning.
                                    fworkWaitMAC(this, args);
                                    // Blocks until the manager sets this port's auto-reset handle
                                    // after the dialog, or stop() sets it; with the dialog
                                    // cancelled or the run stopped, _mac_input stays null.
                                    manager_thread.weh[status_arg.work_id].WaitOne();

                                    mac_str = _mac_input;//from manual dialog
                                    Console.WriteLine("mac input:" + mac_str);
                                    if (mac_str == null)
                                    {
                                        _run_flag = false;
                                        status_arg.curr_doing = "get assign mac failed";
                                        _log_str += "get assigned failed\r\n";
                                        return;
                                    }
                                    mac_byte = myConvert.mac_str2byte(mac_str, ':');// mac hex byte stream
                                    if (mac_byte.Length != 6)
                                    {
                                        _run_flag = false;
                                        status_arg.curr_doing = "get mac bytes failed";
                                        _log_str += "get mac bytes failed\r\n";
                                        return;
                                    }
                                }
                                
                            }
                            _log_str += mac_str + "\r\n";
                            download_proc.change_bytes(mac_byte, 4, 1, 6);// "filename head 4 byte"/"filedata offset-from 1"/len
                        }
                    }
                    else if (app_mode.itemlist[i].Equals("firmware")==true)
                    {
                        Console.WriteLine("app_mode.itemlist[i] firmware");
                    }
                    _log_str += "transmit...";
                    // The path is built by plain string concatenation, so file_dir must already
                    // end with a directory separator.
                    download_proc.transmit(app_mode.file_dir + filename, app_mode.itemlist[i].ToString());
                    _log_str += "ok\r\n";
                } // end of itemlist transmit

                // Progress is reset for the firmware switch. active becomes 1 only when "net"
                // appears among the factory test items, and that value is passed to jump2firmware.
                status_arg.curr_prg = 0;
                status_arg.curr_doing = "jump to firmware";
                _log_str += "jump to firmware...";
                int active = 0;
                for (int k = 0; k < app_cfg.factoryTestItemlist.Count; k++)
                {
                    if (app_cfg.factoryTestItemlist[k].Equals("net") == true)
                    {
                        active = 1;
                        break;
                    }
                }
                // A null result means the switch failed. Otherwise the result is the device MAC
                // text used by the later steps.
                dev_mac = download_proc.jump2firmware(active);
                if (dev_mac == null)
                {
                    _run_flag = false;
                    status_arg.curr_doing = "jump to firmware failed";
                    _log_str += "failed\r\n";
                    return;
                }
                status_arg.curr_prg = 100;
                _log_str += "\r\nget device mac...";
                _log_str += dev_mac + "\r\n";

                _log_str += "factoryTestItemlist:"+app_cfg.factoryTestItemlist.Count+"\r\n";
                // With no test items the run ends here as a success, and the cmdItemlist commands
                // are skipped as well.
                if (app_cfg.factoryTestItemlist.Count == 0)
                {
                    status_arg.curr_doing = dev_mac + " OK";
                    return;
                }

                // start of factory testing
                for (int i1 = 0; i1 < app_cfg.factoryTestItemlist.Count; i1++)
                {
                    status_arg.curr_prg = 0;
                    status_arg.curr_doing = "Test:" + app_cfg.factoryTestItemlist[i1];
                    _log_str += "[" + i1 + "]:" + app_cfg.factoryTestItemlist[i1] + "...";
                    if (app_cfg.factoryTestItemlist[i1].Equals("uart232") == true)
                    {					
						ret = download_proc.factory_test(app_cfg.factoryTestItemlist[i1].ToString());
						
						status_arg.curr_prg = 100;
                        if (ret == 0)
                        {
                            status_arg.curr_doing += " OK";
                            _log_str += "ok\r\n";
                            status_arg.curr_prg = 100;
                        }
                        else
                        {
                            status_arg.curr_doing += " Failed:" + ret;
                            _log_str += "failed\r\n";
                            _run_flag = false;
                            status_arg.curr_prg = 100;
                            return;
                        }
                    }
                    else if (app_cfg.factoryTestItemlist[i1].Equals("net") == true)
                    {
                        // Passes the limited broadcast address, the device MAC and the log
                        // callback to the shared UDP searcher. A return of 0 counts as the device
                        // being found.
                        if (Form_Main.udp_sch.udp_search_by_mac("255.255.255.255", dev_mac, report_log) == 0)
                        {
                            status_arg.curr_doing += " OK";
                            status_arg.curr_prg = 100;
                            _log_str += "ok\r\n";
                        }
                        else
                        {
                            // On failure the status text is replaced, not appended to, so the row
                            // shows the device MAC and " Failed".
                            status_arg.curr_doing = dev_mac + " Failed";
                            _log_str += "failed\r\n";
                            status_arg.curr_prg = 100;
                            _run_flag = false;
                            return;
                        }
                    }
                    else if (app_cfg.factoryTestItemlist[i1].Equals("eeprom") == true)
                    {
                        ret = download_proc.factory_test(app_cfg.factoryTestItemlist[i1].ToString());
                        status_arg.curr_prg = 100;
                        if (ret == 0)
                        {
                            status_arg.curr_doing += " OK";
                            _log_str += "ok\r\n";
                            status_arg.curr_prg = 100;
                        }
                        else
                        {
                            status_arg.curr_doing += " Failed:" + ret;
                            _log_str += "failed\r\n";
                            _run_flag = false;
                            status_arg.curr_prg = 100;
                            return;
                        }
                    }
                } // end of test
                
                _log_str += "cmdItemlist:" + app_cfg.cmdItemlist.Count + "\r\n";
                // Command items run after all tests pass. Only "rtc" acts, and any other name is
                // skipped.
                for (int i1 = 0; i1 < app_cfg.cmdItemlist.Count; i1++)
                {
                    status_arg.curr_prg = 0;
                    status_arg.curr_doing = "Test:" + app_cfg.cmdItemlist[i1];
                    _log_str += "[" + i1 + "]:" + app_cfg.cmdItemlist[i1] + "...";
                    if (app_cfg.cmdItemlist[i1].Equals("rtc") == true)
                    {
                        ret = download_proc.cmd_set_rtc();

                        status_arg.curr_prg = 100;
                        if (ret == 0)
                        {
                            status_arg.curr_doing += " OK";
                            _log_str += "ok\r\n";
                            status_arg.curr_prg = 100;
                        }
                        else
                        {
                            status_arg.curr_doing += " Failed:" + ret;
                            _log_str += "failed\r\n";
                            _run_flag = false;
                            status_arg.curr_prg = 100;
                            return;
                        }
                    }
                }
                // Reached only when every step passed. _run_flag is still true, so do_work_exit
                // reports FINISHED.
                status_arg.curr_doing = dev_mac + " OK";
            }
            catch (Exception e)
            {
                // The message goes into status_arg.exception, and the manager's finish handler
                // shows it in a message box for this port.
                _run_flag = false;
                status_arg.exception = "do_work:" + e.Message;
                _log_str += "\r\nException:" + e.Message + "\r\n";
            }
            finally
            {
                // The interface is stopped on success as well as on failure, before the exit
                // handler reports the result.
                if (download_proc != null)
                {
                    download_proc.stop();
                }
                do_work_exit();
            }
        }

        /// <summary>
        /// Carries the worker id. The manager uses it as the index into its worker list and into
        /// manager_thread.weh.
        /// </summary>
        public class fworkEventArgs : EventArgs
        {
            public int index { get; private set; } // readonly

            public fworkEventArgs(int index)
            {
                this.index = index;
            }
        }

        /// <summary>
        /// Called by the manager from another thread and forwarded to the download interface. A
        /// failure is rethrown with a prefix.
        /// </summary>
        public void ready_led_flash(int type)
        {
            try
            {
                download_proc.ready_led_flash(type);                
            }
            catch (Exception e)
            {
                throw new Exception("factorywork:ready_led_flash:" + e.Message);
            }
        }

        /// <summary>
        /// Must be called before this port's wait handle is set, because do_work reads _mac_input
        /// as soon as WaitOne returns.
        /// </summary>
        public void set_mac_input(string mac_str)
        {
            try
            {
                _mac_input = mac_str;
            }
            catch (Exception e)
            {
                throw new Exception("factorywork:ready_led_flash:" + e.Message);
            }
        }

        /// <summary>
        /// Maps an item type and the loader mode to a tag, then returns the name of the first file
        /// in dir whose name contains that tag. The match is a case-sensitive substring test, in
        /// the order GetFiles returns, and the result is a name without the directory. Example:
        /// type "firmware" in CPU_LD mode gives tag "fwb", so a file named "a_fwb.bin" matches. An
        /// unknown type, or no matching file, gives null.
        /// </summary>
        private string get_filename(string type, string dir)
        {
            try
            {
                string target = null;

                DirectoryInfo di = new DirectoryInfo(dir);
                FileInfo[] files = di.GetFiles();
                if (type.Equals("eeprom")==true)
                {
                    // The eeprom tag depends on whether MAC programming is enabled. do_work uses
                    // the same condition to decide whether to patch a MAC.
                    if (app_mode.prg_mac != (int)App_Settings.PMAC_TYPE.NONE)
                    {
                        target = "factory_eedata";
                    }
                    else
                    {
                        target = "user_eedata";
                    }
                }
                else if(type.Equals("firmware")==true)
                {
                    if(app_cfg.loader_mode==(int)App_Settings.LD_MODE_TYPE.CPU_LD)
                    {
                        target = "fwb";
                    }
                    else
                    {
                        target = "fwf";
                    }
                }
                else if (type.Equals("loader")==true)
                {
                    if (app_cfg.loader_mode == (int)App_Settings.LD_MODE_TYPE.CPU_LD)
                    {
                        target = "ldb";
                    }
                    else
                    {
                        target = "ldf";
                    }
                }
                else if (type.Equals("merge") == true)
                {
                    if (app_cfg.loader_mode == (int)App_Settings.LD_MODE_TYPE.CPU_LD)
                    {
                        target = "mgb";
                    }
                    else
                    {
                        target = "mgf";
                    }
                }
                if (target == null)
                {
                    return null;
                }
                foreach (FileInfo f in files)
                {
                    if (f.Name.IndexOf(target) >= 0)
                    {
                        return f.Name;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                throw new Exception("get_filename:" + e.Message);
            }
        }

        /// <summary>
        /// Called from the UI thread. Interrupts the transfer and releases the manual MAC wait,
        /// then spins until do_work_exit has run, so the caller blocks until the worker ends.
        /// </summary>
        public void stop()
        {
            try
            {
                // Only a running worker is stopped. For a worker that has already exited, this
                // call returns without waiting.
                if (_run_flag == true)
                {
                    if (download_proc != null)
                    {
                        download_proc.stop();
                    }
                    // Clearing the flag ends the item loop and makes the exit path report FAILED.
                    _run_flag = false;
                    if (fworkWaitMAC != null)
                    {
                        // The handle is set only when a MAC handler is attached, because that is
                        // the only case in which the worker can block on it.
                        manager_thread.weh[status_arg.work_id].Set();
                    }
                    while (_stop_flag == false)
                    {
                        Thread.Sleep(1);
                    }
                    // Written after the worker has exited, so FAILED is the final state left in
                    // the status.
                    status_arg.run_stat = (int)manager_thread.RUN_TYPE.FAILED;
                }

            }
            catch (Exception e)
            {
                throw new Exception("factorywork:stop:" + e.Message);
            }
        }

        /// <summary>
        /// Converts the downloader's progress into a percentage for the grid. The multiply is done
        /// in long, so large totals do not overflow before the divide. Example: 512 of 2048 gives
        /// 51200 / 2048 = 25. A total of zero or less leaves the progress unchanged.
        /// </summary>
        private void dl_report_callback(long curr_stats, long total, string msg)
        {
            try
            {
                if (total > 0)
                {
                    status_arg.curr_prg = (int)((curr_stats * 100) / total);
                }
            }
            catch (Exception e)
            {
                throw new Exception("factorywork:dl_report_callback:" + e.Message);
            }
        }
        /// <summary>
        /// Appends the message exactly as given, with no line break added. The serial downloader
        /// and the UDP search write their own text into this port's log through it.
        /// </summary>
        public void report_log(string msg)
        {
            try
            {
                this._log_str += msg;
            }
            catch (Exception e)
            {
                throw new Exception("factorywork:report_log:" + e.Message);
            }
        }		
    }
}
