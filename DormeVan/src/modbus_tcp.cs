/*
 * Frames Modbus TCP messages through tcp_api behind Interface_modbus. protocol_process puts an
 * MBAP header in front of the unit ID and PDU, while connecting, sending, receiving and closing
 * pass through to tcp_api. The constructor hands the UI callback's Invoke to tcp_api, so both
 * report to the same place. change_config_process sets the remote address and port that tcp_api
 * uses.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Net.NetworkInformation;


using myLibrary.yTool;
using myLibrary.yForms;
using myLibrary.yProtocol;
using myLibrary.galnoNo;

namespace DormeVan
{
    class Modbus_tcp : Interface_modbus
    {
        public delegate void change_main_ui(int type, Object argv);
        change_main_ui change_main_ui_callback;

        String dbg_str = "";
        
        public publicData.TCPClientSettings tcp_cfg = new publicData.TCPClientSettings("");
        tcp_api tcp_func;
        
        public Modbus_tcp(change_main_ui showCallback)
        {
            change_main_ui_callback = showCallback;
            
            tcp_func = new tcp_api(change_main_ui_callback.Invoke);
        }

        public int start_process()
        {
            try
            {
                change_main_ui_callback(0, "Connect to server...\r\n");
                tcp_func.connect();
                tcp_func.set_recv_timeout(0);

                return 0;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_tcp start_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        public int stop_process()
        {
            try
            {
                tcp_func.close();

                return 0;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_tcp stop_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        public int get_status()
        {
            return tcp_func.status;
        }

        public int send_process(byte[] sbuf, int slen)
        {
            try
            {
                if (sbuf == null || slen <= 0)
                {
                    return -1;
                }

                return (tcp_func.send(sbuf, slen));
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_tcp send_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        /// <summary>
        /// Counts each receive that returns data as one frame, so the result is 1 or 0, while rlen
        /// holds whatever tcp_api.recv returned.
        /// </summary>
        public int recv_process(ref byte[] rbuf, int maxlen, ref int rlen)
        {
            int frame_cnt = 0;

            try
            {
                if (rbuf == null || maxlen == 0)
                {
                    return -1;
                }

                rlen = tcp_func.recv(rbuf, maxlen);
                if (rlen > 0)
                {
                    frame_cnt++;
                }

                return frame_cnt;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes transaction ID 0x0001 and protocol ID 0x0000, then the length, then one byte per
        /// non-empty entry. Example: {"01","03","00","00","00","02"} yields 00 01 00 00 00 06 01 03
        /// 00 00 00 02 and returns 12. Entries are parsed as 16-bit hex and only the low byte is
        /// kept, so "1FF" becomes FF.
        /// </summary>
        public int protocol_process(String[] cmd_buf, ref byte[] pro_buf)
        {
            int len = 0;

            try
            {
                pro_buf[len++] = 0x00;      // Message Ident.
                pro_buf[len++] = 0x01;
                pro_buf[len++] = 0x00;
                pro_buf[len++] = 0x00;
                // The length field counts the bytes that follow it, one per non-empty entry. For
                // example, "01 03 00 00 00 02" gives a length of 6.
                int mbap_len = Array.FindAll(cmd_buf, s => s != "" && s != null).Length;
                pro_buf[len++] = (byte)((mbap_len & 0xFF00) >> 8);
                pro_buf[len++] = (byte)(mbap_len & 0x00FF);

                for (int i = 0; i < cmd_buf.Length; i++)
                {
                    if (cmd_buf[i] == "" || cmd_buf[i] == null)
                    {
                        continue;
                    }

                    pro_buf[len++] = (byte)(Convert.ToInt16(cmd_buf[i],16));
                }

                return len;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_tcp protocol_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        /// <summary>
        /// Copies the remote IP and port from a publicData.TCPClientSettings into tcp_api. A port
        /// that is not a number makes Convert.ToInt32 throw; the error is sent to the callback and
        /// then rethrown.
        /// </summary>
        public int change_config_process(Object in_settings)
        {
            try
            {
                tcp_cfg = (publicData.TCPClientSettings)in_settings;

                tcp_func.remote_ip =tcp_cfg.RemoteIP;
                tcp_func.remote_port = Convert.ToInt32(tcp_cfg.RemotePort);

                return 0;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_tcp change_config_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

    }
}
