/*
 * Sends and receives Modbus RTU frames over one serial port, and reports activity as text through
 * the constructor's callback, always with type 0. change_config_process sets the port name and
 * line settings, so it comes before start_process, which opens the port and sets read and write
 * timeouts; stop_process closes the port. protocol_process turns hex strings into bytes and
 * appends a checksum, send_process writes them, and recv_process splits incoming bytes into
 * frames. Received bytes gather in data_buf across calls, and crc_16 tracks them so that a
 * checksum match marks a complete frame.
 */
using System;
using System.IO.Ports;

namespace DormeVan
{
    class Modbus_rtu : Interface_modbus
    {
        public delegate void change_main_ui(int type, object argv);
        private change_main_ui change_main_ui_callback;

        SerialPort serial_port = new SerialPort();
        public publicData.COMSettings com_cfg = new publicData.COMSettings("");

        string dbg_str;
        CRC16 crc_16 = new CRC16();
        /// <summary>
        /// crc_16 follows incoming bytes while crc_16_add appends checksums to outgoing frames, so
        /// building a frame does not disturb a partly received one.
        /// </summary>
        CRC16 crc_16_add = new CRC16();

        /// <summary>
        /// Holds the bytes of the frame being received, kept between recv_process calls;
        /// data_buf_idx is the next free slot.
        /// </summary>
        byte[] data_buf = new byte[256];
        int data_buf_idx;
        /// <summary>
        /// Starts a new frame by emptying data_buf and resetting both matchers; runs after opening,
        /// after each complete frame, and after a full buffer or a read error.
        /// </summary>
        private void buf_init()
        {
            data_buf_idx = 0;
            crc_16.matcher_reset();
            crc_16_add.matcher_reset();
        }
        public Modbus_rtu(change_main_ui showCallback)
        {
            change_main_ui_callback = showCallback;
        }
        public int start_process()
        {
            try
            {
                change_main_ui_callback(0, "Open COM Port...\r\n");
                serial_port.Open();
                // With 500 ms, a Read that gets no byte throws TimeoutException, which
                // recv_process turns into a result of 0 frames.
                serial_port.ReadTimeout = 500;
                serial_port.WriteTimeout = 1000;
                buf_init();
                return 0;
            }
            catch (Exception ex)
            {
                dbg_str = "Modbus_rtu start_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        public int stop_process()
        {
            try
            {
                if (serial_port.IsOpen)
                    serial_port.Close();

                return 0;
            }
            catch (Exception ex)
            {
                dbg_str = "Modbus_rtu stop_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        public int get_status()
        {
            if (serial_port.IsOpen)
                return 1;
            else
                return 0;
        }

        public int send_process(byte[] sbuf, int slen)
        {
            try
            {
                // Returns -1 without writing for a null buffer or a non-positive length; otherwise
                // returns slen once Write has sent the bytes.
                if (sbuf == null || slen <= 0)
                    return -1;

                serial_port.Write(sbuf, 0, slen);
                return slen;

            }
            catch (Exception ex)
            {
                dbg_str = "Modbus_rtu send_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }

        }

        /// <summary>
        /// Returns the number of complete frames found in one read and sets rlen to their total
        /// bytes, which are packed one after another into rbuf. Returns -1 for a null rbuf or zero
        /// maxlen, 0 on read timeout, and -3 on other errors, which also discard the partial frame.
        /// Bytes of an unfinished frame stay in data_buf, so a frame split over two reads is
        /// completed by a later call. Example: one read of 16 bytes holding two 8-byte frames, with
        /// maxlen 256, returns 2 with rlen 16.
        /// </summary>
        public int recv_process(ref byte[] rbuf, int maxlen, ref int rlen)
        {
            byte[] read_buf = new byte[256];
            int recv_frame_cnt = 0;
            int recv_frame_data_cnt = 0;
            try
            {
                rlen = 0;
                if (rbuf == null || maxlen == 0)
                    return -1;

                int read_len = serial_port.Read(read_buf, 0, read_buf.Length);
                if (read_len > 0)
                {
                    dbg_str = serial_port.PortName + " recv: ";
                    for (int i = 0; i < read_len; i++)
                    {
                        data_buf[data_buf_idx++] = read_buf[i];
                        dbg_str += read_buf[i].ToString("X2") + ", ";

                        // Reached when the 256th byte has been stored: data_buf is full, so the
                        // gathered bytes are discarded and the rest of this read is skipped.
                        if (data_buf_idx >= data_buf.Length)
                        {
                            dbg_str += "error frame: " + data_buf_idx;
                            buf_init();
                            break;
                        }

                        // Each byte goes to the matcher in arrival order; once isMatched reports
                        // true, the bytes gathered so far are taken as one frame.
                        crc_16.matcher_update(read_buf[i]);
                        if (crc_16.isMatched() == true)
                        {
                            // Each frame follows the ones before it in rbuf; one that would pass
                            // maxlen is dropped.
                            if (recv_frame_data_cnt + data_buf_idx <= maxlen)
                            {
                                Array.Copy(data_buf, 0, rbuf, recv_frame_data_cnt, data_buf_idx);
                                recv_frame_data_cnt += data_buf_idx;
                                recv_frame_cnt++;
                            }
                            buf_init();
                        }
                    }
                    dbg_str += "\r\n";
                    change_main_ui_callback(0, dbg_str);
                }
                rlen = recv_frame_data_cnt;
                return recv_frame_cnt;
            }
            catch (TimeoutException)
            {
                return 0;
            }
            catch (Exception ex)
            {
                buf_init();
                dbg_str = "Modbus_rtu recv_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                return -3;
            }
        }

        /// <summary>
        /// Parses each non-empty entry of cmd_buf as hex and stores it in pro_buf, then has
        /// crc_16_add write a checksum after those bytes. The returned count includes the two
        /// checksum bytes: {"01","03","","0A"} gives 3 data bytes and returns 5. The cast keeps
        /// only the low byte, so "1FF" (511) is stored as 0xFF. pro_buf needs room for the data
        /// plus two.
        /// </summary>
        public int protocol_process(string[] cmd_buf, ref byte[] pro_buf)
        {
            int p_len = 0;
            try
            {
                for (int i = 0; i < cmd_buf.Length; i++)
                {
                    if (cmd_buf[i] != "" && cmd_buf[i] != null)
                        pro_buf[p_len++] = (byte)Convert.ToInt16(cmd_buf[i], 16);
                }
                crc_16_add.addCRC(ref pro_buf, p_len);
                p_len += 2;
                // Leaves crc_16_add ready for the next frame built here.
                crc_16_add.matcher_reset();
                return p_len;
            }
            catch (Exception ex)
            {
                dbg_str = "Modbus_rtu protocol_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

        public int change_config_process(object in_settings)
        {
            try
            {
                // A settings object of any other type fails this cast; like every error in this
                // method, it is shown and then rethrown.
                com_cfg = (publicData.COMSettings)in_settings;

                serial_port.PortName = com_cfg.PortName;
                serial_port.BaudRate = Convert.ToInt32(com_cfg.BaudRate);

                // A Parity text outside these five leaves the port's previous parity setting in
                // place.
                if (com_cfg.Parity.Equals("NONE"))
                    serial_port.Parity = Parity.None;
                else if (com_cfg.Parity.Equals("EVEN"))
                    serial_port.Parity = Parity.Even;
                else if (com_cfg.Parity.Equals("ODD"))
                    serial_port.Parity = Parity.Odd;
                else if (com_cfg.Parity.Equals("MARK"))
                    serial_port.Parity = Parity.Mark;
                else if (com_cfg.Parity.Equals("SPACE"))
                    serial_port.Parity = Parity.Space;

                serial_port.DataBits = Convert.ToInt16(com_cfg.DataBits);

                // Any StopBits text other than "2", including "1.5", gives one stop bit.
                if (com_cfg.StopBits.Equals("2"))
                    serial_port.StopBits = StopBits.Two;
                else
                    serial_port.StopBits = StopBits.One;

                serial_port.Handshake = Handshake.None;
                return 0;
            }
            catch (Exception ex)
            {
                dbg_str = "Modbus_rtu change_config_process: " + ex.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw ex;
            }
        }

    }
}
