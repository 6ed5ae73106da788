/*
 * Frames and parses Modbus messages over caller-supplied send and receive callbacks, with TCP, RTU
 * or ASCII framing chosen from protocol_type on each call. mb_send wraps a slave address and PDU
 * (function code plus data) in an MBAP header, a CRC16 or hex text with an LRC. It logs a hex dump
 * and returns what send returns. mb_recv clears the caller's list, reads once and adds decoded
 * frames as adu_class objects. RTU and ASCII reception gather bytes across calls in data_buf,
 * which serial_buf_init clears after each frame, overflow or error; TCP parsing keeps nothing
 * between reads.
 */
using System;
using System.Collections;

using myLibrary.yTool;
using myLibrary.galnoNo;

namespace myLibrary.yProtocol
{
    /// <summary>
    /// Modbus protocol processing class
    /// </summary>
    public class Modbus
    {
        /// <summary>
        /// Position in the MBAP header while parse_tcp_adu walks it. Values match byte offsets 0 to
        /// 5, and PDU_DATA covers the unit identifier and PDU after them.
        /// </summary>
        private enum ADU_CONTENT
        {
            TRANS_ID_0 = 0,
            TRANS_ID_1 = 1,
            PROTO_ID_0 = 2,
            PROTO_ID_1 = 3,
            PDU_LEN_0 = 4,
            PDU_LEN_1 = 5,
            PDU_DATA = 6,
        }

        /// <summary>
        /// Compared with MB_TYPE values; any other number makes mb_send and mb_recv return 0
        /// without sending or reading.
        /// </summary>
        private int _protocol_type;
        public int protocol_type
        {
            get { return _protocol_type; }
            set { _protocol_type = value; }
        }

        /// <summary>
        /// All three receive paths treat a TimeoutException from recv as no data, and only the TCP
        /// path passes a count of -1 through.
        /// </summary>
        private ck_recv recv;
        private ck_send send;
        private report_log rpt_log;

        public delegate int ck_recv(byte[] rbuf, int rlen);
        public delegate int ck_send(byte[] sbuf, int slen);
        public delegate void report_log(string msg);

        /// <summary>
        /// One received frame: the slave address or unit identifier, and the PDU without header,
        /// CRC or LRC. func_data_len equals func_data_buf.Length in every frame built here.
        /// </summary>
        public class adu_class
        {
            private byte _slave_addr;
            private byte[] _func_data_buf;
            private int _func_data_len;

            public byte slave_addr
            {
                get { return _slave_addr; }
                set { _slave_addr = value; }
            }

            public byte[] func_data_buf
            {
                get { return _func_data_buf; }
                set { _func_data_buf = value; }
            }

            public int func_data_len
            {
                get { return _func_data_len; }
                set { _func_data_len = value; }
            }
        }

        public enum MB_TYPE
        { 
            TCP = 0,
            RTU,
            ASCII
        }

        /// <summary>
        /// Transaction id for the next TCP request. It starts at 1 and rises by one per send; only
        /// its low 16 bits go into the header, and replies are not checked against it.
        /// </summary>
        int trans_id = 1;

        /// <summary>
        /// Gathers RTU or ASCII bytes across mb_recv calls until a frame ends; data_buf_idx is the
        /// next free slot. Reaching 512 bytes throws away everything gathered.
        /// </summary>
        byte[] data_buf = new byte[512];
        int data_buf_idx = 0;

        /// <summary>
        /// crc_16 follows the incoming RTU stream byte by byte; crc_16_add only appends the CRC to
        /// outgoing frames, so sending does not touch a half-received frame's matcher.
        /// </summary>
        CRC16 crc_16 = new CRC16();
        CRC16 crc_16_add = new CRC16();

        /// <summary>
        /// 1 right after a CR in ASCII reception, meaning the next byte decides whether the frame
        /// ends.
        /// </summary>
        int ascii_frame_flag = 0;

        public Modbus(ck_recv recv_func, ck_send send_func, report_log rlog)
        {
            try
            {
                recv = recv_func;
                send = send_func;
                rpt_log = rlog;
                serial_buf_init();
            }
            catch (Exception e)
            {
                throw new Exception("Modbus:" + e.Message);
            }
        }

        // Calculates the LRC.
        private byte LRC(byte[] buf, int offset, int len)
        {
            byte result = (byte)0x00;

            // len is an end index, not a count; callers pass offset 0, so here the two agree.
            int i = offset;
            while (i < len)
            {
                result += buf[i++];
                result &= (byte)0xff;
            }

            // Two's complement of the sum, so sum plus LRC is 0 mod 256. Example: 01 03 00 00 00
            // 0A sum to 0x0E and give 0xF2.
            result = (byte)(0xff - result + 1);
            return result;
        }

        
        private int mb_tcp_send(byte addr, byte[] func_data_buf, int buf_len)
        {
            try
            {
                // Header of 7 bytes: transaction id, protocol id 0, length, unit id = addr,
                // followed by the PDU.
                byte[] tcp_data = new byte[buf_len + 1 + 6];
                int po = 0;
                tcp_data[po++] = (byte)((trans_id & 0xFF00) >> 8);
                tcp_data[po++] = (byte)(trans_id & 0xFF);

                tcp_data[po++] = 0;
                tcp_data[po++] = 0;

                // The length field counts the unit id and PDU; a 5-byte PDU gives 6 and a 12-byte
                // frame.
                int pdu_len = buf_len + 1;

                tcp_data[po++] = (byte)((pdu_len & 0xFF00) >> 8);
                tcp_data[po++] = (byte)(pdu_len & 0xFF);

                //unit identifier
                tcp_data[po++] = addr;

                int i;
                for (i = 0; i < buf_len; i++)
                {
                    tcp_data[po++] = func_data_buf[i];
                }

                // Advanced before send is called, so a send that fails still uses up the number.
                trans_id++;

                string ss = "mb tcp send:" + tcp_data.Length + "\r\n";
                for (int j = 0; j < tcp_data.Length; j++)
                {
                    ss += "0x" + tcp_data[j].ToString("X2") + ",";
                }
                ss += "\r\n";
                rpt_log(ss);

                return send(tcp_data, tcp_data.Length);

            }
            catch (Exception e)
            {
                rpt_log("mb_tcp_send:" + e.Message);
                throw new Exception("mb_tcp_send:" + e.Message);
            }
        }


        private int mb_rtu_send(byte addr, byte[] func_data_buf, int buf_len)
        {
            try
            {
                // Address, PDU and two trailing bytes. addCRC is given buf_len + 1, the count of
                // bytes before those two, and matcher_reset is then called on crc_16_add.
                byte[] rtu_data = new byte[buf_len + 1 + 2];

                rtu_data[0] = addr;

                int i;
                for (i = 0; i < buf_len; i++)
                {
                    rtu_data[1 + i] = func_data_buf[i];
                }

                crc_16_add.addCRC(ref rtu_data, (buf_len + 1));
                crc_16_add.matcher_reset();

                string ss = "mb rtu send:" + rtu_data.Length + "\r\n";
                for (int j = 0; j < rtu_data.Length; j++)
                {
                    ss += "0x" + rtu_data[j].ToString("X2") + ",";
                }
                ss += "\r\n";
                rpt_log(ss);

                return send(rtu_data, rtu_data.Length);

            }
            catch (Exception e)
            {
                rpt_log("mb_rtu_send:" + e.Message);
                throw new Exception("mb_rtu_send:" + e.Message);
            }
        }

        private int mb_ascii_send(byte addr, byte[] func_data_buf, int buf_len)
        {
            try
            {
                int po = 0;
                int i;

                string temp_str = ":";
                temp_str += addr.ToString("X2");

                for (i = 0; i < buf_len; i++)
                {
                    temp_str += func_data_buf[i].ToString("X2");
                }

                // Room for ':', two hex digits per address and PDU byte, two LRC digits, and CR
                // LF. For addr 0x01 and PDU 03 00 00 00 0A that is 17 bytes, ':01030000000AF2'
                // plus CR LF.
                byte[] ascii_data = new byte[(buf_len + 1) * 2 + 1 + 2 + 2];

                // The returned count is used as the end of the hex text, where the LRC digits are
                // written next.
                po = myConvert.ascii_str2byte(temp_str, ref ascii_data, 0, ascii_data.Length);

                // The LRC is computed over the binary address and PDU bytes, not over their hex
                // characters.
                byte[] lrc_data = new byte[buf_len + 1];
                lrc_data[0] = addr;
                Array.Copy(func_data_buf, 0, lrc_data, 1, buf_len);
                int tmp_lrc = LRC(lrc_data, 0, lrc_data.Length);
                string tmp_str = tmp_lrc.ToString("X2");

                myConvert.ascii_str2byte(tmp_str, ref ascii_data, po, 2);
                po += 2;

                ascii_data[po++] = 0x0D;
                ascii_data[po++] = 0x0A;

                string ss = "mb ascii send:" + ascii_data.Length + "\r\n";
                for (int j = 0; j < ascii_data.Length; j++)
                {
                    ss += "0x" + ascii_data[j].ToString("X2") + ",";
                }
                ss += "\r\n";
                rpt_log(ss);

                return send(ascii_data, ascii_data.Length);

            }
            catch (Exception e)
            {
                rpt_log("mb_ascii_send:" + e.Message);
                throw new Exception("mb_ascii_send:" + e.Message);
            }
        }

        /**
         * Send a master request.
         * 
         * 
         * addr: Slave address
         * func_data_buf: function code + data
         * buf_len: length of function code + data
         * 
         * return: if < 0, an error has been occurred. Otherwise, the number of byte that sent.
         */
        public int mb_send(byte addr, byte[] func_data_buf, int buf_len)
        {
            try
            {
                // A null buffer or non-positive length raises an exception, logged first; an
                // unknown protocol_type falls through to return 0.
                if (func_data_buf == null || buf_len <= 0)
                {
                    rpt_log("Modbus:mb_send:arg null");
                    throw new Exception("Modbus:mb_send:arg null");
                }

                if (this._protocol_type == (int)MB_TYPE.TCP)
                {
                    return mb_tcp_send(addr, func_data_buf, buf_len);
                }
                else if (this._protocol_type == (int)MB_TYPE.RTU)
                {
                    return mb_rtu_send(addr, func_data_buf, buf_len);
                }
                else if (this._protocol_type == (int)MB_TYPE.ASCII)
                {
                    return mb_ascii_send(addr, func_data_buf, buf_len);
                }
                return 0;
            }
            catch (Exception e)
            {
                throw new Exception("Modbus:mb_send:" + e.Message);
            }
        }

        private void serial_buf_init()
        {
            // Drops any partial RTU or ASCII frame and resets both CRC matchers. It runs at
            // construction, after each decoded frame, on overflow and on receive errors.
            data_buf_idx = 0;
            ascii_frame_flag = 0;
            crc_16.matcher_reset();
            crc_16_add.matcher_reset();
        }

        private int mb_rtu_recv(ref ArrayList adu_list)
        {
            // Reads at most 256 bytes per call; bytes left in data_buf by earlier calls form the
            // start of the frame.
            byte[] temp_recv_buf = new byte[256];

            int rlen;
            try
            {
                rlen = recv(temp_recv_buf, temp_recv_buf.Length);
            }
            catch (TimeoutException)
            {
                // A timeout keeps the partial frame so a later call can complete it.
                return 0;
            }
            catch (Exception e)
            {
                serial_buf_init();
                rpt_log("mb_rtu_recv:" + e.Message);
                throw new Exception("mb_rtu_recv:" + e.Message);
            }

            if (rlen > 0)
            {
                string ss = "mb rtu recv:" + rlen + "\r\n";
                for (int j = 0; j < rlen; j++)
                {
                    ss += "0x" + temp_recv_buf[j].ToString("X2") + ",";
                }
                ss += "\r\n";
                rpt_log(ss);

                try
                {
                    int i;
                    for (i = 0; i < rlen; i++)
                    {
                        data_buf[data_buf_idx++] = temp_recv_buf[i];

                        // On overflow the rest of this read is dropped too, because the loop stops
                        // here.
                        if (data_buf_idx >= data_buf.Length)
                        {
                            rpt_log("mb rtu recv:data_buf_idx:" + data_buf_idx + ">=data_buf.Length:" + data_buf.Length + "\r\n");

                            serial_buf_init();
                            break;
                        }

                        crc_16.matcher_update(temp_recv_buf[i]);
                        // A frame ends only when the matcher reports a match, not by any gap in
                        // time between bytes.
                        if (crc_16.isMatched())
                        {
                            rpt_log("crc_16.isMatched:addr:" + data_buf[0].ToString("X2"));
                            adu_class one_adu_class = new adu_class();
                            one_adu_class.slave_addr = data_buf[0];
                            // Leading address and the two CRC bytes are excluded. Example: 01 03
                            // 00 00 00 0A plus CRC is 8 bytes and gives address 0x01 with a 5-byte
                            // PDU.
                            one_adu_class.func_data_len = (data_buf_idx - 1 - 2);

                            one_adu_class.func_data_buf = new byte[one_adu_class.func_data_len];

                            for (int j = 0; j < one_adu_class.func_data_len; j++)
                            {
                                one_adu_class.func_data_buf[j] = data_buf[1 + j];
                            }

                            serial_buf_init();

                            adu_list.Add(one_adu_class);

                            // Returns at the first match, so bytes after that frame in the same
                            // read are not kept.
                            return adu_list.Count;
                        }

                    }

                }
                catch (Exception e)
                {
                    serial_buf_init();
                    rpt_log("mb_rtu_recv:" + e.Message);
                    throw new Exception("mb_rtu_recv:" + e.Message);
                }

            }

            return 0;
        }

        private int parse_ascii_adu(ref ArrayList adu_list, byte[] data_buf, int buf_len)
        {
            try
            {
                // Hex digit count without the colon, two LRC characters and CR LF. Example: a
                // 17-byte frame gives 12 digits and 6 binary bytes, address plus 5 PDU bytes.
                int len = buf_len - 1 - 4;
                if (data_buf[0] != ':' || len <= 0)
                {
                    rpt_log("parse_ascii_adu:failed:data_buf[0]:" + data_buf[0] + ",len:" + len + "\r\n");
                    return 0;
                }

                byte[] ascii_buf = new byte[len / 2];
                int i = 1;
                for (int j = 0; j < ascii_buf.Length; j++)
                {
                    // High digit times 16 plus low digit, with myConvert.ascii2byte used as the
                    // value of one character.
                    ascii_buf[j] = (byte)(myConvert.ascii2byte(data_buf[i++]) * 16);
                    ascii_buf[j] += myConvert.ascii2byte(data_buf[i++]);
                }

                adu_class one_adu_class = new adu_class();

                one_adu_class.slave_addr = ascii_buf[0];
                one_adu_class.func_data_len = ascii_buf.Length - 1;

                one_adu_class.func_data_buf = new byte[one_adu_class.func_data_len];
                for (int j = 0; j < one_adu_class.func_data_len; j++)
                {
                    one_adu_class.func_data_buf[j] = ascii_buf[1 + j];
                }

                adu_list.Add(one_adu_class);

                return adu_list.Count;

            }
            catch (Exception e)
            {
                rpt_log("parse_ascii_adu:" + e.Message);
                throw new Exception("parse_ascii_adu:" + e.Message);
            }

        }

        private int mb_ascii_recv(ref ArrayList adu_list)
        {
            // Reads up to 512 bytes and scans for CR followed by LF, which closes a frame.
            // Scanning goes on after each frame, so one read can add several frames.
            byte[] temp_recv_buf = new byte[512];

            int rlen;
            try
            {
                rlen = recv(temp_recv_buf, temp_recv_buf.Length);
            }
            catch (TimeoutException)
            {
                return 0;
            }
            catch (Exception e)
            {
                serial_buf_init();
                rpt_log("mb_ascii_recv:" + e.Message);
                throw new Exception("mb_ascii_recv:" + e.Message);
            }

            if (rlen > 0)
            {
                string ss = "mb ascii recv:" + rlen + "\r\n";
                for (int j = 0; j < rlen; j++)
                {
                    ss += "0x" + temp_recv_buf[j].ToString("X2") + ",";
                }
                ss += "\r\n";
                rpt_log(ss);

                try
                {
                    int i;
                    for (i = 0; i < rlen; i++)
                    {
                        data_buf[data_buf_idx++] = temp_recv_buf[i];

                        if (data_buf_idx >= data_buf.Length)
                        {
                            rpt_log("mb ascii recv:data_buf_idx:" + data_buf_idx + ">=data_buf.Length:" + data_buf.Length + "\r\n");

                            serial_buf_init();
                            break;
                        }

                        switch (ascii_frame_flag)
                        {
                            case 0:
                                // Bytes before ':' stay at the front of data_buf and make
                                // parse_ascii_adu reject that frame.
                                if (temp_recv_buf[i] == 0x0d)
                                {
                                    ascii_frame_flag = 1;
                                }
                                break;
                            case 1:

                                if (temp_recv_buf[i] == 0x0A)
                                {
                                    rpt_log("mb ascii recv:find adu:" + data_buf_idx + "\r\n");
                                    parse_ascii_adu(ref adu_list, data_buf, data_buf_idx);
                                    serial_buf_init();

                                }

                                // A CR followed by anything else counts as data, and the search
                                // for CR starts again.
                                ascii_frame_flag = 0;
                                
                                break;

                        }

                    }

                    if (adu_list != null && adu_list.Count > 0)
                    {
                        return adu_list.Count;
                    }

                }
                catch (Exception e)
                {
                    serial_buf_init();
                    rpt_log("mb_ascii_recv:" + e.Message);
                    throw new Exception("mb_ascii_recv:" + e.Message);
                }

            }

            return 0;
        }

        /// <summary>
        /// Each read is parsed on its own, so a frame cut off at the end of the buffer is dropped.
        /// Several frames in one buffer are all returned. Example: 00 01 00 00 00 06 01 03 00 00 00
        /// 0A gives unit id 0x01 and PDU 03 00 00 00 0A.
        /// </summary>
        private int parse_tcp_adu(ref ArrayList adu_list, byte[] data_buf, int buf_len)
        {
            try
            {
                int pkg_begin = 0;

                int pdu_len = 0;
                int pdu_cnt = 0;
                int head_flag = (int)ADU_CONTENT.TRANS_ID_0;
                int i;
                for (i = 0; i < buf_len; i++)
                {
                    // Transaction and protocol id bytes are stepped over without being checked.
                    if (head_flag == (int)ADU_CONTENT.TRANS_ID_0)
                    {
                        head_flag = (int)ADU_CONTENT.TRANS_ID_1;
                    }
                    else if (head_flag == (int)ADU_CONTENT.TRANS_ID_1)
                    {
                        head_flag = (int)ADU_CONTENT.PROTO_ID_0;
                    }
                    else if (head_flag == (int)ADU_CONTENT.PROTO_ID_0)
                    {
                        head_flag = (int)ADU_CONTENT.PROTO_ID_1;
                    }
                    else if (head_flag == (int)ADU_CONTENT.PROTO_ID_1)
                    {
                        head_flag = (int)ADU_CONTENT.PDU_LEN_0;
                    }
                    else if (head_flag == (int)ADU_CONTENT.PDU_LEN_0)
                    {
                        head_flag = (int)ADU_CONTENT.PDU_LEN_1;
                        // The length field is big-endian: high byte times 256 plus low byte.
                        pdu_len = data_buf[i] * 256;
                    }
                    else if (head_flag == (int)ADU_CONTENT.PDU_LEN_1)
                    {
                        head_flag = (int)ADU_CONTENT.PDU_DATA;
                        pdu_len += data_buf[i];

                        pdu_cnt = 0;
                        // pkg_begin points at the unit identifier, the first byte counted by the
                        // length field.
                        pkg_begin = i + 1;
                    }
                    else if (head_flag == (int)ADU_CONTENT.PDU_DATA)
                    {
                        pdu_cnt++;
                        if (pdu_cnt == pdu_len)
                        {
                            rpt_log("parse_tcp_adu:find a package:" + pkg_begin + "\r\n");

                            adu_class one_adu_class = new adu_class();
                            one_adu_class.slave_addr = data_buf[pkg_begin];
                            one_adu_class.func_data_buf = new byte[pdu_cnt - 1];
                            int j;
                            for (j = 0; j < (pdu_cnt - 1); j++)
                            {
                                one_adu_class.func_data_buf[j] = data_buf[pkg_begin + j + 1];
                            }

                            one_adu_class.func_data_len = (pdu_cnt - 1);
                            adu_list.Add(one_adu_class);

                            // Back to the header state, so the next byte starts another frame in
                            // the same buffer.
                            head_flag = (int)ADU_CONTENT.TRANS_ID_0;
                        }
                    }

                }

                if (adu_list != null && adu_list.Count > 0)
                {
                    return adu_list.Count;
                }


            }
            catch (Exception e)
            {
                rpt_log("parse_tcp_adu:" + e.Message);
                throw new Exception("parse_tcp_adu:" + e.Message);
            }

            return 0;
        }

        private int mb_tcp_recv(ref ArrayList adu_list)
        {
            byte[] temp_recv_buf = new byte[512];

            try
            {
                int rlen = recv(temp_recv_buf, temp_recv_buf.Length);
                if (rlen > 0)
                {
                    string ss = "mb tcp recv:" + rlen + "\r\n";
                    for (int j = 0; j < rlen; j++)
                    {
                        ss += "0x" + temp_recv_buf[j].ToString("X2") + ",";
                    }
                    ss += "\r\n";
                    rpt_log(ss);

                    return parse_tcp_adu(ref adu_list, temp_recv_buf, rlen);
                }
                else if(rlen == -1)
                {
                    // A count of -1 from recv is passed up unchanged; 0 and other negative counts
                    // give 0.
                    return rlen;
                }

            }
            catch (TimeoutException)
            {
                return 0;
            }
            catch (Exception e)
            {
                serial_buf_init();
                rpt_log("mb_tcp_recv:" + e.Message);
                throw new Exception("mb_tcp_recv:" + e.Message);
            }

            return 0;
        }

        public int mb_recv(ref ArrayList adu_list)
        {
            try
            {
                // The list is emptied first, so the count returned covers only this read.
                if (adu_list != null)
                {
                    adu_list.Clear();
                }

                // Returns the number of frames found, 0 for none, a timeout or an unknown type, or
                // -1 from the TCP recv.
                if (this._protocol_type == (int)MB_TYPE.TCP)
                {
                    return mb_tcp_recv(ref adu_list);
                }
                else if (this._protocol_type == (int)MB_TYPE.RTU)
                {
                    return mb_rtu_recv(ref adu_list);
                }
                else if (this._protocol_type == (int)MB_TYPE.ASCII)
                {
                    return mb_ascii_recv(ref adu_list);
                }
                return 0;
            }
            catch (Exception e)
            {
                throw new Exception("Modbus:mb_recv:" + e.Message);
            }

        }
    }
}
