/*
 * A caller sets cmd_mode, and arg_str_list for mode 3, then calls run_process. It copies the
 * device address, port, MAC and command set from dev_set into one tcp_cmd and dispatches on the
 * mode. The return code becomes either a finished message or tcp_cmd's error_msg. The progress
 * getters read straight from that same tcp_cmd, and stop_process aborts it. set_dev_settings uses
 * the same tcp_cmd and dev_set outside run_process.
 */
using System;
using System.Collections;

using myLibrary.yForms;

namespace DormeVan
{
    /// <summary>
    /// Runs one Form_Config command over the TCP command channel, picked by cmd_mode: 0 save
    /// settings, 1 reboot, 2 reset to default, 3 send arg_str_list (disconnect), 4 read the
    /// session list into msg, 5 confirm Bluemix DO values. One object serves the whole form and
    /// keeps the caller's Device_Settings.
    /// </summary>
    class exec_config : Interface_ThreadProcess
    {
        bool _run_status = false;
        String _msg = "";       // error message, or the session list of mode 4

        /// <summary>
        /// Assigned once in the constructor; when it is null, both set_dev_settings and run_process
        /// refuse to do anything.
        /// </summary>
        Device_Settings dev_set;

        /// <summary>
        /// One tcp_cmd is reused across calls, so its error_msg, status_str and progress always
        /// describe the latest command.
        /// </summary>
        tcp_cmd tcp_cmd_func = new tcp_cmd();

        int _cmd_mode;
        /// <summary>
        /// Only mode 3 reads it, and it is never cleared between runs, so a list set earlier is
        /// sent again if mode 3 is run again without a new list.
        /// </summary>
        ArrayList _arg_str_list;

        public int cmd_mode
        {
            get { return _cmd_mode; }
            set { _cmd_mode = value; }
        }
        public ArrayList arg_str_list
        {
            get { return _arg_str_list; }
            set { _arg_str_list = value; }
        }
        public String msg
        {
            get { return _msg; }
        }

        public exec_config(ref Device_Settings dev)
        {
            dev_set = dev;
        }

        public int set_dev_settings(String name, String value)
        {
            try
            {
                if (dev_set == null)
                {
                    _msg = "dev_set NULL";
                    return -1;
                }

                // This is the same call that run_process makes before each command; it takes
                // dev_set by ref.
                tcp_cmd_func.get_input_dev_set_str(ref dev_set);
                int ret = tcp_cmd_func.set_dev_settings(name, value);
                // Non-zero means failure; the error text is kept in msg for the caller, and the
                // code is returned unchanged.
                if (ret != 0)
                {
                    _msg = tcp_cmd_func.error_msg;
                }
                return ret;
            }
            catch (System.Exception ex)
            {
                throw new Exception("exec_config:set_dev_settings:" + ex.Message);
            }
        }

        public bool run_status
        {
            get
            {
                return _run_status;
            }
        }

        public String run_process()
        {
            try
            {
                // Returned as the result text rather than thrown, and before _run_status is set,
                // so the status never turns true for this case.
                if (dev_set == null)
                {
                    return "dev_set NULL";
                }

                _run_status = true;
                // Cleared each run so a message from an earlier run is not read as this run's.
                _msg = "";

                // Connection details are copied on every run, so changes to dev_set between runs
                // take effect.
                tcp_cmd_func.remote_ip = dev_set.OrgIP;
                tcp_cmd_func.remote_port = Convert.ToInt32(dev_set.OrgCmdPort);
                tcp_cmd_func.dev_mac = dev_set.MAC;
                tcp_cmd_func.cmd_set = dev_set.CommandSet;
                tcp_cmd_func.get_input_dev_set_str(ref dev_set);

                int ret;
                String done_msg;
                switch (_cmd_mode)
                {
                    case 0:
                        ret = tcp_cmd_func.save_settings(dev_set);
                        done_msg = "Save settings Finished";
                        break;
                    case 1:
                        ret = tcp_cmd_func.reboot_device();
                        done_msg = "Reboot device Finished";
                        break;
                    case 2:
                        ret = tcp_cmd_func.reset_default();
                        done_msg = "Reset default settings Finished";
                        break;
                    case 3:
                        ret = tcp_cmd_func.discnn_device(_arg_str_list);
                        done_msg = "Disconnect Finished";
                        break;
                    case 4:
                        // _msg goes by ref so the session list ends up in msg for the caller to
                        // read.
                        ret = tcp_cmd_func.get_cnn_list(ref _msg);
                        done_msg = "Get connection list Finished";
                        break;
                    case 5:
                        ret = tcp_cmd_func.cfm_bm_cmd(dev_set);
                        done_msg = "Confirm command Finished";
                        break;
                    // An unknown mode sends nothing and just returns text, e.g. cmd_mode 6 gives
                    // "Unknown command mode: 6".
                    default:
                        _run_status = false;
                        return "Unknown command mode: " + _cmd_mode;
                }

                _run_status = false;
                // A non-zero ret returns tcp_cmd's error text as the result; unlike
                // set_dev_settings, msg is not set from it.
                if (ret != 0)
                {
                    return tcp_cmd_func.error_msg;
                }
                return done_msg;
            }
            catch (System.Exception ex)
            {
                // Reset on the failure path too, so anything polling run_status does not see a run
                // stuck as active.
                _run_status = false;
                throw new Exception("exec_config:run_process:" + ex.Message);
            }
        }

        public void stop_process()
        {
            try
            {
                // Only delegates to tcp_cmd.abort; run_status is left for run_process to clear.
                tcp_cmd_func.abort();
            }
            catch (System.Exception ex)
            {
                throw new Exception("exec_config:stop_process:" + ex.Message);
            }
        }

        public String get_process_msg()
        {
            // Status text, maximum and value all come from tcp_cmd, so they follow the command in
            // flight.
            return tcp_cmd_func.status_str;
        }

        public int get_process_max()
        {
            return tcp_cmd_func.prg_max;
        }

        public int get_process()
        {
            return tcp_cmd_func.prg_value;
        }
    }
}
