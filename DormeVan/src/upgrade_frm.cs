/*
 * Runs a two-stage firmware upgrade. run_process copies the device's address, port, MAC and
 * command set from Device_Settings into a tcp_cmd and asks the device to enter upgrade mode. It
 * then drops that object and hands the file to udp_tftp_client, which sends it over UDP through
 * TFTP_Client. The progress getters report from whichever stage object still exists, so clearing
 * tcp_cmd_func is what moves reporting to the TFTP stage. stop_process can be called while
 * run_process blocks: it aborts the live stage and clears _run_flag, which run_process checks
 * after the wait and after the transfer.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Net;

using myLibrary.yTool;
using myLibrary.yForms;
using myLibrary.yProtocol;
using myLibrary.galnoNo;

namespace DormeVan
{   
    /// <summary>
    /// Switches the device into upgrade mode over the TCP command channel, then sends the firmware
    /// by TFTP.
    /// </summary>
    class upgrade_frm : Interface_ThreadProcess
    {
        /// <summary>
        /// Cleared only by stop_process and never set back to true, so once it is cleared, a later
        /// run_process on this instance returns "User aborted" after the command stage.
        /// </summary>
        bool _run_flag = true;
        bool _run_status = false;
        bool _run_cmd = true;
        /// <summary>
        /// Set when set_dev_settings fails and to the TFTP result; get_process_msg returns it only
        /// when neither stage object exists.
        /// </summary>
        String _msg = "";       // for error message;

        /// <summary>
        /// Fallback progress used when neither stage object exists; nothing here updates it, so it
        /// reads 0 of 100.
        /// </summary>
        int prg_value = 0, prg_max = 100;
        Device_Settings dev_set;

        /// <summary>
        /// Created with the instance, so until run_process clears it the getters report the command
        /// stage.
        /// </summary>
        tcp_cmd tcp_cmd_func = new tcp_cmd();
        /// <summary>
        /// Stays null until the command stage succeeds and run_process creates it.
        /// </summary>
        udp_tftp_client tftp_func;

        int _trans_size = 512;
        /// <summary>
        /// Copy of the device IP, kept because tcp_cmd_func is cleared before the TFTP stage needs
        /// the address.
        /// </summary>
        String _rip = "";
        String _upgrade_filename;

        public String msg
        {
            get { return _msg; }
        }
        public String upgrade_filename
        {
            get { return _upgrade_filename; }
            set { _upgrade_filename = value; }
        }

        /// <summary>
        /// Forwards one name/value pair to the command object and returns its code; a nonzero code
        /// copies the command object's error text into _msg.
        /// </summary>
        public int set_dev_settings(String name, String value)
        {
            try
            {
                if (dev_set == null)
                {
                    _msg = "dev_set NULL";
                    return -1;
                }

                tcp_cmd_func.get_input_dev_set_str(ref dev_set);
                int ret = tcp_cmd_func.set_dev_settings(name, value);
                if (ret != 0)
                {
                    _msg = tcp_cmd_func.error_msg;
                }
                return ret;
            }
            catch (System.Exception ex)
            {
                throw new Exception("upgrade_frm:set_dev_settings:" + ex.Message);
            }
        }

        public upgrade_frm(ref Device_Settings dev)
        {
            dev_set = dev;
        }

        public bool run_status
        {
            get
            {
                return _run_status;
            }
        }

        /// <summary>
        /// Returns a status string rather than a code: "dev_set NULL", the command error text,
        /// "User aborted" or the TFTP result. A successful command stage makes it block for at
        /// least 3 s before the transfer.
        /// </summary>
        public String run_process()
        {
            try
            {
                if (dev_set == null)
                {
                    return "dev_set NULL";
                }

                _run_status = true;

                tcp_cmd_func.remote_ip = dev_set.OrgIP;
                _rip = dev_set.OrgIP;
                // A non-numeric OrgCmdPort makes Convert.ToInt32 throw; the exception is wrapped
                // in the catch below.
                tcp_cmd_func.remote_port = Convert.ToInt32(dev_set.OrgCmdPort);
                tcp_cmd_func.dev_mac = dev_set.MAC;
                tcp_cmd_func.cmd_set = dev_set.CommandSet;
                tcp_cmd_func.get_input_dev_set_str(ref dev_set);

                // Command set 1 uses 1024-byte TFTP blocks; every other value uses 512-byte
                // blocks.
                if (tcp_cmd_func.cmd_set == 1)
                {
                    _trans_size = 1024;
                }
                else
                {
                    _trans_size = 512;
                }

                if (tcp_cmd_func.enter_upgrade_mode() != 0)
                {
                    _run_status = false;
                    // The error text is read before the reference is cleared, because it comes
                    // from that object.
                    String err_msg = tcp_cmd_func.error_msg;
                    // With tftp_func still null, the getters now fall back to this instance's own
                    // fields.
                    tcp_cmd_func = null;
                    return err_msg;
                }

                // Gives the device 3 s to enter upgrade mode before TFTP starts.
                Thread.Sleep(3000);
                // Setting this to null switches progress reporting over to the TFTP client.
                tcp_cmd_func = null;

                // Catches a stop_process call made during the command stage or the 3 s wait,
                // before any TFTP traffic starts.
                if (_run_flag == false)
                {
                    _run_status = false;
                    return "User aborted";
                }

                // Assigned before transmit_file runs so that stop_process and the getters can
                // reach the client during the transfer.
                tftp_func = new udp_tftp_client();
                tftp_func.rip = _rip;
                _msg = tftp_func.transmit_file(upgrade_filename, _trans_size);
                _run_status = false;
                // The result is stored in _msg either way, but an abort replaces the returned text
                // with "User aborted".
                if (_run_flag == true)
                {
                    return _msg;
                }
                else
                {
                    return "User aborted";
                }
            }
            catch (System.Exception ex)
            {
                // _msg is appended so the last TFTP or settings message travels with the
                // exception.
                throw new Exception("upgrade_frm:run_process:" + ex.Message+", msg:"+_msg);
            }
        }

        public void stop_process()
        {
            try
            {
                // A local copy is taken because run_process may set the field to null between the
                // check and the abort call.
                tcp_cmd cmd_func = tcp_cmd_func;
                if (cmd_func != null)
                {
                    cmd_func.abort();                   
                }
                if (tftp_func != null)
                {
                    tftp_func.abort();                    
                }

                // The flag is cleared after the stage objects are aborted; run_process reads it
                // after the wait and after the transfer.
                _run_flag = false;
            }
            catch (System.Exception ex)
            {
                throw new Exception("upgrade_frm:stop_process:" + ex.Message);
            }
        }

        /// <summary>
        /// Reports progress from whichever stage is active: the command stage first, then TFTP,
        /// then the stored message. tcp_cmd_func is read once, as run_process may clear it at any
        /// time.
        /// </summary>
        public String get_process_msg()
        {
            try
            {
                tcp_cmd cmd_func = tcp_cmd_func;
                if (cmd_func != null)
                {
                    return cmd_func.status_str;
                }
                else if (tftp_func != null)
                {
                    return tftp_func.status_str;
                }
                else
                {
                    return msg;
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception("upgrade_frm:get_process_msg:" + ex.Message);
            }
        }

        public int get_process_max()
        {
            try
            {
                tcp_cmd cmd_func = tcp_cmd_func;
                if (cmd_func != null)
                {
                    return cmd_func.prg_max;
                }
                else if (tftp_func != null)
                {
                    return tftp_func.prg_max;
                }
                else
                {
                    return prg_max;
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception("upgrade_frm:get_process_max:" + ex.Message);
            }
        }

        public int get_process()
        {
            try
            {
                tcp_cmd cmd_func = tcp_cmd_func;
                if (cmd_func != null)
                {
                    return cmd_func.prg_value;
                }
                else if (tftp_func != null)
                {
                    return tftp_func.prg_value;
                }
                else
                {
                    return prg_value;
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception("upgrade_frm:get_process:" + ex.Message);
            }
        }

    }

    /// <summary>
    /// TFTP upload of one file to rip; the progress and status getters read from the TFTP client
    /// once it exists.
    /// </summary>
    class udp_tftp_client
    {
        /// <summary>
        /// Cleared by abort and checked after send_request and after put_file.
        /// </summary>
        bool _run_flag = true;
        String _status_str = "";
        String _rip;
        
        /// <summary>
        /// Progress values served only until tcp_clt exists; transmit_file sets them to 0 of 100.
        /// </summary>
        int _prg_max = 0;
        int _prg_value = 0;

        myLibrary.galnoNo.udp_proc udp_api;
        myLibrary.yProtocol.TFTP_Client tftp_clt;

        public String rip
        {
            get { return _rip; }
            set { _rip = value; }
        }

        /// <summary>
        /// tftp_clt is not cleared after transmit_file, so after a transfer the status still comes
        /// from the client.
        /// </summary>
        public String status_str
        {
            get { if (tftp_clt != null) return tftp_clt.status_str; else return _status_str; }
        }

        public int prg_max
        {
            get { if (tftp_clt != null) return tftp_clt.prg_max; else return _prg_max; }
        }
        public int prg_value
        {
            get { if (tftp_clt != null) return tftp_clt.prg_value; else return _prg_value; }
        }

        /// <summary>
        /// Returns "Transmit file Finished\r\n" only when put_file returns 0 and no abort came in;
        /// otherwise it returns the client's status text or "User aborted".
        /// </summary>
        public String transmit_file(String file_name,int trans_size)
        {
            try
            {
                _status_str = "prepare to transmit..." + _rip;
                _prg_max = 100;
                _prg_value = 0;
                // The transfer starts on the TFTP port 69; the replies then set the port for the
                // rest of the transfer.
                udp_api = new myLibrary.galnoNo.udp_proc(3000, 1000, _rip, 69);
                tftp_clt = new myLibrary.yProtocol.TFTP_Client(udp_api.recv_from, udp_api.send_to, file_name, trans_size);

                // When the first request fails, its status text is returned, and the finally block
                // still closes the socket.
                if (tftp_clt.send_request() != 0)
                {
                    return tftp_clt.status_str;
                }

                IPEndPoint recvIPEP = (IPEndPoint)udp_api.recv_ep;
                // Subsequent packets go to the port the device replied from, not to port 69.
                udp_api.set_send_ipep_port(recvIPEP.Port);

                if (_run_flag == false)
                {
                    return "User aborted";
                }

                // Blocks for the whole upload. If abort runs meanwhile, the flag check below
                // returns "User aborted" whatever put_file returned.
                int ret = tftp_clt.put_file();
                if (_run_flag == false)
                {
                    return "User aborted";
                }

                if (ret == 0)
                {
                    return "Transmit file Finished\r\n";
                }
                else
                {
                    return tftp_clt.status_str;
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception("udp_tftp_client:transmit_file:" + ex.Message);
            }
            finally
            {
                // The UDP socket is closed on every exit, including aborts and errors.
                if (udp_api != null)
                {
                    udp_api.close();
                }
                if (tftp_clt != null)
                {
                    tftp_clt.gc();
                }
            }
        }

        /// <summary>
        /// Stops the client and closes the socket while transmit_file may still be running, and
        /// clears the flag that transmit_file checks. Exceptions are swallowed, so
        /// upgrade_frm.stop_process goes on to clear its own flag.
        /// </summary>
        public void abort()
        {
            try
            {
                _run_flag = false;
                if (tftp_clt != null)
                {
                    tftp_clt.stop();
                }
                if (udp_api != null)
                {
                    udp_api.close();
                }
            }
            catch
            {
            }
        }
    }
}
