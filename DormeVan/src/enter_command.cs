/*
 * Runs one device command over TCP on behalf of a thread-process host. run_process builds a
 * tcp_cmd from the properties set beforehand. It then either resets the device or, in
 * enter_config, reads the device's settings into dev_settings. The progress getters report from
 * that tcp_cmd once it exists and from local defaults before that, and stop_process aborts it.
 */
using System;

namespace DormeVan
{
    /// <summary>
    /// Thread-process wrapper that resets one device to factory settings over TCP (enter_config
    /// reads its settings instead). The caller sets the device properties before run_process.
    /// </summary>
    class enter_command : myLibrary.yForms.Interface_ThreadProcess
    {
        // Set by enter_config: read the settings instead of resetting the device.
        protected bool read_settings = false;
        private bool _run_flag = true;
        private bool _run_status; public bool run_status { get { return _run_status; } }

        private string msg = "";
        private int prg_value;
        private int prg_max = 100;

        private tcp_cmd tcp_cmd_func;
        private string _rip; public string rip { get { return _rip; } set { _rip = value; } }
        private int _rport; public int rport { get { return _rport; } set { _rport = value; } }
        private string _mac; public string mac { get { return _mac; } set { _mac = value; } }
        private int _cmd_set; public int cmd_set { get { return _cmd_set; } set { _cmd_set = value; } }
        private string _org_passwd; public string org_passwd { get { return _org_passwd; } set { _org_passwd = value; } }
        private int _idx; public int idx { get { return _idx; } set { _idx = value; } }
        private string _model_name; public string model_name { get { return _model_name; } set { _model_name = value; } }

        private Device_Settings _dev_settings = new Device_Settings();
        public Device_Settings dev_settings { get { return _dev_settings; } }

        /// <summary>
        /// Before run_process creates tcp_cmd_func this returns prg_value, which is 0; afterwards
        /// it returns the tcp_cmd's progress, even after the run has ended.
        /// </summary>
        public int get_process()
        {
            try
            {
                if (tcp_cmd_func == null)
                    return prg_value;
                else
                    return tcp_cmd_func.prg_value;
                
            }
            catch (Exception ex)
            {
                throw new Exception("enter_config:get_process:" + ex.Message);
            }
        }

        /// <summary>
        /// Before any run the maximum reported is 100.
        /// </summary>
        public int get_process_max()
        {
            try
            {
                if (tcp_cmd_func == null)
                    return prg_max;
                else
                    return tcp_cmd_func.prg_max;

            }
            catch (Exception ex)
            {
                throw new Exception("enter_config:get_process_max:" + ex.Message);
            }
        }

        /// <summary>
        /// Before any run the message is empty.
        /// </summary>
        public string get_process_msg()
        {
            try
            {
                if (tcp_cmd_func == null)
                    return msg;
                else
                    return tcp_cmd_func.status_str;
            }
            catch (Exception ex)
            {
                throw new Exception("enter_config:get_process_msg:" + ex.Message);
            }
        }

        public string run_process()
        {
            try
            {
                
                // run_status is true only while this call runs; both the success and the failure
                // returns set it back to false.
                _run_status = true;
                tcp_cmd_func = new tcp_cmd();
                tcp_cmd_func.remote_ip = _rip;
                tcp_cmd_func.remote_port = _rport;
                tcp_cmd_func.dev_mac = _mac;
                tcp_cmd_func.cmd_set = _cmd_set;

                // The Org fields record the device as it is addressed now, before
                // get_input_dev_set_str fills in further fields of the same object through ref.
                _dev_settings.OrgIP = _rip;
                _dev_settings.OrgCmdPort = _rport.ToString();
                _dev_settings.OrgPassword = _org_passwd;
                _dev_settings.MAC = _mac;
                _dev_settings.CommandSet = _cmd_set;
                _dev_settings.Model_Name = _model_name;
                tcp_cmd_func.get_input_dev_set_str(ref _dev_settings);

                // A nonzero result means failure: the tcp_cmd's error text is returned as the
                // result string rather than thrown, and only exceptions reach the catch below.
                int ret = read_settings ? tcp_cmd_func.get_settings(ref _dev_settings) : tcp_cmd_func.reset_default();
                if (ret != 0)
                {
                    _run_status = false;
                    return tcp_cmd_func.error_msg;
                }
                _run_status = false;
                return read_settings ? "Get device settings Finished" : "Reset default settings Finished";


            }
            catch (Exception ex)
            {
                throw new Exception("enter_command:run_process:" + ex.Message);
            }
        }

        /// <summary>
        /// Needs run_process to have created tcp_cmd_func first, because the abort is sent to that
        /// object.
        /// </summary>
        public void stop_process()
        {
            try
            {
                tcp_cmd_func.abort();
                _run_flag = false;

            }
            catch (Exception ex)
            {
                throw new Exception("enter_config:stop_process:" + ex.Message);
            }
        }
    }

    /// <summary>
    /// Reads all settings of one device over TCP into dev_settings, for Form_Config.
    /// </summary>
    class enter_config : enter_command
    {
        /// <summary>
        /// Only switches run_process onto the read path; all other behaviour is inherited.
        /// </summary>
        public enter_config()
        {
            read_settings = true;
        }
    }
}
