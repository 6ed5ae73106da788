/*
 * Frames Modbus ASCII messages over a serial port behind Interface_modbus. change_config_process
 * copies the serial settings onto the port, and start_process opens it. protocol_process turns hex
 * byte strings into a frame that starts with ':' and carries an LRC, send_process writes it, and
 * recv_process gathers incoming bytes into frames that end in CR LF. Bytes of an unfinished frame
 * stay in data_buf between recv_process calls, so one frame may arrive over several reads. Status
 * and errors go to the UI through the constructor's callback.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;

using myLibrary.yTool;
using myLibrary.yForms;
using myLibrary.yProtocol;

namespace DormeVan
{
    class Modbus_ascii : Interface_modbus
    {
        public delegate void change_main_ui(Int32 type, Object argv);
        change_main_ui change_main_ui_callback;
        
        String dbg_str = "";

        SerialPort serial_port = new SerialPort();
        public publicData.COMSettings com_cfg = new publicData.COMSettings("");

        /// <summary>
        /// Holds the frame being assembled across calls; data_buf_idx is how much of it is filled,
        /// and frame_flag is 1 right after a CR, when the next byte decides whether the frame ends.
        /// </summary>
        Byte[] data_buf = new Byte[256];
        int data_buf_idx = 0;
        int frame_flag = 0;

        public Modbus_ascii(change_main_ui showCallback)
        {
            change_main_ui_callback = showCallback;
        }

        void buf_init()
        {
            data_buf_idx = 0;
            frame_flag = 0;
        }

        /// <summary>
        /// Sums the bytes from offset up to index len with byte wraparound and returns the two's
        /// complement of the sum. Example: 01 03 00 00 00 02 sum to 0x06, and 0xFF - 0x06 + 1 gives
        /// 0xFA. A sum of zero gives 0x100, which the cast turns into 0x00.
        /// </summary>
        byte LRC(byte[] buf, int offset, int len)
        {
            Byte lrcVal = 0;

            int i = offset;
            while (i < len)
            {
                lrcVal += buf[i++];
                lrcVal = (Byte)(lrcVal & 0xFF);
            }
            lrcVal = (Byte)(0xFF - lrcVal + 0x01);
            return lrcVal;
        }

        public int start_process()
        {
            try
            {
                change_main_ui_callback(0, "Open COM Port...\r\n");
                serial_port.Open();
                // With a 500 ms read timeout, recv_process returns 0 when nothing arrives in that
                // time, because it catches TimeoutException.
                serial_port.ReadTimeout = 500;
                serial_port.WriteTimeout = 1000;

                // Drops any partial frame left from an earlier session.
                buf_init();

                return 0;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_ascii start_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        public int stop_process()
        {
            try
            {
                if (serial_port.IsOpen)
                {
                    serial_port.Close();
                }

                return 0;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_ascii stop_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        public int get_status()
        {
            if (serial_port.IsOpen)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public int send_process(byte[] sbuf, int slen)
        {
            try
            {
                if (sbuf == null || slen <= 0)
                {
                    return -1;
                }

                serial_port.Write(sbuf, 0, slen);

                return slen;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_ascii send_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        /// <summary>
        /// Does one read of up to 256 bytes and returns how many complete frames it copied into
        /// rbuf, with rlen set to their total length. It returns 0 on timeout or when no frame
        /// completed, -1 for a null or zero-length buffer, and -3 on other errors, after dropping
        /// the partial frame.
        /// </summary>
        public int recv_process(ref byte[] rbuf, int maxlen, ref int rlen)
        {
            byte[] read_buf = new byte[256];

            int frame_cnt = 0;
            int frame_data_len = 0;

            try
            {
                rlen = 0;
                if (rbuf == null || maxlen == 0)
                {
                    return -1;
                }

                int read_len = serial_port.Read(read_buf, 0, read_buf.Length);

                if (read_len > 0)
                {
                    dbg_str = serial_port.PortName+" recv: ";
                    for (int i = 0; i < read_len; i++ )
                    {
                        data_buf[data_buf_idx++] = read_buf[i];
                        dbg_str += read_buf[i].ToString("X2") + ", ";
                        
                        // When data_buf fills before a frame ends, the partial frame and the rest
                        // of this read are dropped.
                        if (data_buf_idx >= data_buf.Length)
                        {
                            dbg_str += "error frame: " + data_buf_idx;
                            buf_init();
                            break;
                        }
                        
                        // State 0 waits for CR. Once a CR is seen, the next byte is checked for
                        // LF, and frame_flag returns to 0 either way, so a CR without LF leaves
                        // the frame open.
                        switch (frame_flag)
                        {
                            case 0:
                                if (read_buf[i] == 0x0D)
                                {
                                    frame_flag = 1;
                                }
                                continue;
                            case 1:
                                break;
                            default:
                                continue;
                        }
                        if (read_buf[i] == 0x0A) 
                        {
                            // Each completed frame, including its ':' and CR LF, follows the
                            // ones before it in rbuf; one that would pass maxlen is dropped.
                            if (frame_data_len + data_buf_idx <= maxlen)
                            {
                                Array.Copy(data_buf, 0, rbuf, frame_data_len, data_buf_idx);
                                frame_data_len += data_buf_idx;
                                frame_cnt++;
                            }

                            buf_init();
                        }
                        frame_flag = 0;
                    }
                    dbg_str += "\r\n";
                    change_main_ui_callback(0, dbg_str);
                }
                rlen = frame_data_len;
                return frame_cnt;
            }
            catch (TimeoutException)
            {
                return 0;
            }
            catch (System.Exception ex)
            {
                buf_init();
                dbg_str = "Modbus_ascii recv_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                return -3;
            }
        }

        /// <summary>
        /// Each non-empty entry of cmd_buf is one data byte as a two-digit hex string: its
        /// characters go into the frame and its value into data_bytes. Example:
        /// {"01","03","00","00","00","02"} gives ":010300000002FA" plus CR LF, 17 bytes, the
        /// returned length. pro_buf needs room for 5 bytes plus two per entry. Convert.ToByte
        /// throws on text that is not hex or is above FF.
        /// </summary>
        public int protocol_process(String[] cmd_buf, ref byte[] pro_buf)
        {
            int len = 0;
            byte[] data_bytes = new byte[cmd_buf.Length];
            int data_len = 0;

            try
            {
                // send-buffer  : ':'  + 'content' + 'LRC' + 0x0d + 0x0a
                pro_buf[len++] = 0x3A;

                for (int i = 0; i < cmd_buf.Length; i++)
                {
                    if (cmd_buf[i] == "" || cmd_buf[i] == null)
                    {
                        continue;
                    }

                    myConvert.ascii_str2byte(cmd_buf[i], ref pro_buf, len, 2);
                    data_bytes[data_len++] = Convert.ToByte(cmd_buf[i], 16);

                    len += 2;
                }

                // The LRC is taken over the data bytes (address and PDU), not over their hex
                // characters.
                int lrcVal = LRC(data_bytes, 0, data_len);
                String lrcStr = lrcVal.ToString("X2");

                myConvert.ascii_str2byte(lrcStr, ref pro_buf, len, 2);
                len += 2;

                pro_buf[len++] = 0x0D;
                pro_buf[len++] = 0x0A;

                return len;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_ascii protocol_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        /// <summary>
        /// Applies port name, baud rate, parity, data bits and stop bits from a
        /// publicData.COMSettings. A parity string other than the five listed leaves the port's
        /// parity unchanged, and any stop-bits value but "2" means one. SerialPort rejects a new
        /// PortName while open, so this belongs before start_process.
        /// </summary>
        public int change_config_process(Object in_settings)
        {
            try
            {
                com_cfg = (publicData.COMSettings)in_settings;
                
                serial_port.PortName = com_cfg.PortName;
                serial_port.BaudRate = Convert.ToInt32(com_cfg.BaudRate);
                
                if (com_cfg.Parity.Equals("NONE"))
                {
                    serial_port.Parity = Parity.None;
                }
                else if (com_cfg.Parity.Equals("EVEN"))
                {
                    serial_port.Parity = Parity.Even;
                }
                else if (com_cfg.Parity.Equals("ODD"))
                {
                    serial_port.Parity = Parity.Odd;
                }
                else if (com_cfg.Parity.Equals("MARK"))
                {
                    serial_port.Parity = Parity.Mark;
                }
                else if (com_cfg.Parity.Equals("SPACE"))
                {
                    serial_port.Parity = Parity.Space;
                }

                serial_port.DataBits = Convert.ToInt16(com_cfg.DataBits);

                if (com_cfg.StopBits.Equals("2"))
                {
                    serial_port.StopBits = StopBits.Two;
                }
                else
                {
                    serial_port.StopBits = StopBits.One;
                }

                serial_port.Handshake = Handshake.None;
                return 0;
            }
            catch (System.Exception ex)
            {
                dbg_str = "Modbus_ascii change_config_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

    }
}
