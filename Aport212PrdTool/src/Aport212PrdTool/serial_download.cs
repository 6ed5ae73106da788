using System;
using System.IO.Ports;

using myLibrary.yProtocol;
using myLibrary.yTool;

namespace Aport212PrdTool
{
    /// <summary>
    /// Interface_Download over the host serial port host_COM_list[work_id]. Files go through
    /// Xmodem_1K (Device Loader mode) or LPC1768_Boot (CPU Boot Loader mode); device commands are
    /// "X:name=value\r\n" lines through commandSet_process, answered "A:...\r\n" or "E:...\r\n".
    /// </summary>
    internal class serial_download : Interface_Download
    {
        public delegate void ck_report(long curr, long total, string msg);
        public delegate void report_log(string msg);

        private App_Settings app_cfg;
        private string port_name;
        private ck_report report;
        private report_log rpt_log;

        private SerialPort port;
        private Interface_TxProto tx_proto;
        private commandSet_process cmd_proc;

        public serial_download(App_Settings app_cfg, int work_id, ck_report report_func, report_log rlog)
        {
            try
            {
                this.app_cfg = app_cfg;
                this.port_name = app_cfg.host_COM_list[work_id].ToString();
                this.report = report_func;
                this.rpt_log = rlog;
            }
            catch (Exception e)
            {
                throw new Exception("serial_download:" + e.Message);
            }
        }

        /// <summary>
        /// Returns 0 at once when nothing has arrived, as the protocols poll.
        /// </summary>
        private int port_recv(byte[] rbuf, int rlen)
        {
            if (port.BytesToRead <= 0)
            {
                return 0;
            }
            return port.Read(rbuf, 0, rlen);
        }

        private void port_send(byte[] sbuf, int slen)
        {
            port.Write(sbuf, 0, slen);
        }

        private void port_recv_clean()
        {
            port.DiscardInBuffer();
        }

        /// <summary>
        /// Returns the text after "A:" up to CR, or null when the device answers "E:..." (logged as
        /// the reason) or does not answer.
        /// </summary>
        private string do_command(string cmd)
        {
            string reply = cmd_proc.do_cmd(cmd + "\r\n", 10);
            if (reply == null)
            {
                rpt_log(cmd + ": no reply\r\n");
                return null;
            }
            if (reply.IndexOf("A:") < 0)
            {
                rpt_log(cmd + ": " + reply.Substring(reply.IndexOf("E:")).Split('\r')[0] + "\r\n");
                return null;
            }
            return reply.Substring(reply.IndexOf("A:") + 2).Split('\r')[0];
        }

        #region Interface_Download

        public int init_interface()
        {
            try
            {
                port = new SerialPort(port_name, 115200, Parity.None, 8, StopBits.One);
                port.Open();
                cmd_proc = new commandSet_process(port_recv, port_send, report.Invoke, port_recv_clean);
                if (app_cfg.loader_mode == (int)App_Settings.LD_MODE_TYPE.CPU_LD)
                {
                    tx_proto = new LPC1768_Boot(port_recv, port_send, report.Invoke, port_recv_clean, rpt_log.Invoke);
                }
                else
                {
                    tx_proto = new Xmodem_1K(port_recv, port_send, report.Invoke, port_recv_clean);
                }
                return tx_proto.InitProtocal();
            }
            catch (Exception e)
            {
                throw new Exception("init_interface:" + e.Message);
            }
        }

        public int transmit(string file_name, string file_type)
        {
            // LPC1768_Boot clears its run flag at the end of each file.
            if (tx_proto is LPC1768_Boot)
            {
                ((LPC1768_Boot)tx_proto).run_flag = true;
            }
            tx_proto.Transmit(file_name, file_type);
            return 0;
        }

        public void change_bytes(byte[] cbyte, int pkg_offset, long pkg_idx, int len)
        {
            // The protocols count packets from 0, this interface from 1.
            tx_proto.ChangeBytes(cbyte, pkg_offset, pkg_idx - 1, len);
        }

        public string jump2firmware(int wait_type)
        {
            if (do_command("S:jump=" + wait_type) == null)
            {
                return null;
            }
            return get_dev_mac();
        }

        public int factory_test(string item_name)
        {
            return (do_command("S:test=" + item_name) == null) ? -1 : 0;
        }

        public string get_dev_mac()
        {
            string ret = do_command("G:mac=");
            if (ret == null || ret.IndexOf("mac=") != 0)
            {
                return null;
            }
            byte[] mac = myConvert.mac_str2byte(ret.Substring(4), ':');
            if (mac == null)
            {
                return null;
            }
            return myConvert.digital2str(mac, 0, 6, 16, ':', 0);
        }

        public int cmd_set_rtc()
        {
            return (do_command("S:rtc=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) == null) ? -1 : 0;
        }

        public int stop()
        {
            lock (this)
            {
                if (tx_proto != null)
                {
                    tx_proto.stop();
                }
                if (port != null && port.IsOpen)
                {
                    port.Close();
                }
            }
            return 0;
        }

        /// <summary>
        /// 0: four flashes, ready for MAC input; 1: LED off; 2: one flash, waiting for MAC program.
        /// </summary>
        public void ready_led_flash(int type)
        {
            do_command("S:led=" + type);
        }

        #endregion
    }
}
