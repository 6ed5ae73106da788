/*
 * Runs one log command against a device over a tcp_cmd session. With cmd_type 0 it reads the log
 * count and every entry and writes them to a text file; with any other cmd_type it clears the
 * device log. The address, port, MAC and command set come from the Device_Settings given to the
 * constructor. Progress queries read the session's own counters while it exists, so another thread
 * can poll them during run_process, and stop_process aborts the session and turns the result into
 * User aborted.
 */
using System;
using myLibrary.yTool;
using myLibrary.yFiles;
using myLibrary.galnoNo;
using myLibrary.yForms;

namespace DormeVan
{
    class log_file_process : Interface_ThreadProcess
    {
        public log_file_process(ref Device_Settings dev)
        {
            dev_set = dev;
        }

        /// <summary>
        /// Reports the live tcp_cmd progress. When a command fails, tcp_cmd_func is set to null and
        /// the local fields are returned instead; the field is read once, as the worker may clear
        /// it at any time.
        /// </summary>
        public int get_process()
        {
            try
            {
                tcp_cmd cmd_func = tcp_cmd_func;
                if (cmd_func != null)
                    return cmd_func.prg_value;
                return prg_value;
            }
            catch (System.Exception ex)
            {
                throw new Exception("log_file_process:get_process:" + ex.Message);
            }
        }

        /// <summary>
        /// Like get_process, this falls back to the local field after a failure, which holds its
        /// default of 100.
        /// </summary>
        public int get_process_max()
        {
            try
            {
                tcp_cmd cmd_func = tcp_cmd_func;
                if (cmd_func != null)
                    return cmd_func.prg_max;
                return prg_max;
            }
            catch (System.Exception ex)
            {
                throw new Exception("log_file_process:get_process_max:" + ex.Message);
            }
        }

        public string get_process_msg()
        {
            try
            {
                tcp_cmd cmd_func = tcp_cmd_func;
                if (cmd_func != null)
                    return cmd_func.status_str;
                return msg;
            }
            catch (System.Exception ex)
            {
                throw new Exception("log_file_process:get_process_msg:" + ex.Message);
            }
        }

        /// <summary>
        /// Any failed command clears tcp_cmd_func, so a failed instance cannot run again: a later
        /// call throws and comes back wrapped. filename must be set when cmd_type is 0.
        /// </summary>
        public string run_process()
        {
            try
            {
                if (dev_set == null)
                    return "dev_set NULL";

                _run_status = true;
                tcp_cmd_func.remote_ip = dev_set.OrgIP;
                _rip = dev_set.OrgIP;
                // A non-numeric port makes Convert.ToInt32 throw, which ends in the wrapped
                // exception below.
                tcp_cmd_func.remote_port = Convert.ToInt32(dev_set.OrgCmdPort);
                tcp_cmd_func.dev_mac = dev_set.MAC;
                tcp_cmd_func.cmd_set = dev_set.CommandSet;
                tcp_cmd_func.get_input_dev_set_str(ref dev_set);

                if (_cmd_type == 0)
                {
                    if (tcp_cmd_func.get_log_sum(ref _msg) != 0)
                    {
                        _run_status = false;
                        string err = tcp_cmd_func.error_msg;
                        tcp_cmd_func = null;
                        return err;
                    }
                    // The reply's text from index 10 onward must parse as a 16-bit number; for
                    // example, 25 there gives 25 entries and a progress maximum of 250.
                    int log_num = Convert.ToInt16(_msg.Substring(10));

                    log_file = new txt_write(filename, true, "ASCII");
                    if (log_num > 0)
                    {
                        // Each entry is worth 10 progress steps; with no entries, the session
                        // keeps its own maximum.
                        tcp_cmd_func.prg_max = 10 * log_num;
                    }

                    log_file.write_line("log sum:" + log_num + "\r\n");
                    int idx;
                    for (int i = 0; i < log_num; i++)
                    {
                        // Entries are numbered from 1. A failed read is skipped with no line and
                        // no progress, so the bar then ends short of its maximum.
                        if (tcp_cmd_func.get_log_data(i + 1, ref _msg) == 0)
                        {
                            idx = _msg.IndexOf("=");
                            // Writes the text after the first '='; with no '=', IndexOf gives -1
                            // and the whole reply is written.
                            log_file.write_line(_msg.Substring(idx + 1));
                            tcp_cmd_func.prg_value = tcp_cmd_func.prg_value + 10;
                        }
                    }
                    _msg = "Save log Finished";
                }
                else
                {
                    if (tcp_cmd_func.set_log_clear() != 0)
                    {
                        _run_status = false;
                        string err = tcp_cmd_func.error_msg;
                        tcp_cmd_func = null;
                        return err;
                    }

                    _msg = "Clear log Finished";
                }

                // The steps above never check _run_flag, so a stop shows up only here, as the
                // returned message.
                if (_run_flag == false)
                    return "User aborted";

                return _msg;
            }
            catch (System.Exception ex)
            {
                throw new Exception("log_file_process:run_process:" + ex.Message + ", msg:" + _msg);
            }
            finally
            {
                // Always ends the run, the command session and the file, on success and on error
                // alike.
                _run_status = false;
                if (tcp_cmd_func != null)
                    tcp_cmd_func.cmd_exit();
                if (log_file != null)
                    log_file.close();
            }
        }

        public bool run_status { get { return _run_status; } }
        public string msg { get { return _msg; } }

        public string filename { get { return _filename; } set { _filename = value; } }
        public int cmd_type { get { return _cmd_type; } set { _cmd_type = value; } }
        bool _run_flag = true;

        private bool _run_status;
        private string _msg = "";
        private int prg_value;
        private int prg_max = 100;
        private Device_Settings dev_set;
        private tcp_cmd tcp_cmd_func = new tcp_cmd();
        private txt_write log_file;
        private string _rip;
        private string _filename;
        private int _cmd_type;

        /// <summary>
        /// Copies the field once because run_process may clear it at any time. Nothing sets
        /// _run_flag back to true, so every later run on this instance reports User aborted.
        /// </summary>
        public void stop_process()
        {
            try
            {
                tcp_cmd cmd_func = tcp_cmd_func;
                if (cmd_func != null)
                    cmd_func.abort();
                _run_flag = false;
            }
            catch (System.Exception ex)
            {
                throw new Exception("log_file_process:stop_process:" + ex.Message);
            }
        }
    }
}
