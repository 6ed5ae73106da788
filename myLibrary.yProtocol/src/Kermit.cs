/*
 * Sends one file to a peer as Kermit-style packets, using send, receive, buffer-clear and progress
 * callbacks given to the constructor. Transmit opens the file and runs a polled state machine.
 * Each send step puts a packet into the one shared KPackage buffer and sends it. The wait step
 * after it polls recv every 50 ms until chk_resp accepts an ACK for the current sequence number.
 * The order is Send-Init, file header, data packets until the file is read out, end-of-file 'Z',
 * then break 'B'. A wait longer than 5 seconds resends the last packet.
 */
using System;
using System.Threading;
using System.IO;

using myLibrary.yTool;

namespace myLibrary.yProtocol
{
    public class Kermit
    {
        /// <summary>
        /// SOH is the first byte of every packet; ASCII_Space is the offset toChar adds to turn
        /// small numbers into printable characters.
        /// </summary>
        private enum Kermit_CHAR
        {
            /// <summary>
            /// Start-of-Header
            /// </summary>
            SOH = 0x01,

            /// <summary>
            /// ASCII Space
            /// </summary>
            ASCII_Space = 32,
        }

        /// <summary>
        /// Results of chk_resp. Transmit acts only on Resp_OK; every other code leaves the wait
        /// step waiting until the 5-second retry check fires.
        /// </summary>
        private enum Kermit_Resp
        {
            Resp_OK = 0,
            ERR_PACKET = -1,
            ERR_CKSUM = -2,
            ERR_SEQ = -3,
            ERR_NAK = -4,
            ERR_UNKNOWN = -5,
        }

        /// <summary>
        /// States of the Transmit loop, stored as int in step_flag. Each SEND_ state moves to its
        /// WAIT_ partner. MAKE_FILE_DATA jumps straight into SEND_FILE_DATA, so a retry can resend
        /// the same bytes without reading the file again.
        /// </summary>
        private enum TX_STATS_TYPE
        {
            SEND_INIT = 0,
            WAIT_INIT_RESP,
            SEND_FILE_HEADER,
            WAIT_HEADER_RESP,
            MAKE_FILE_DATA,
            SEND_FILE_DATA,
            WAIT_DATA_RESP,
            SEND_EOF,
            WAIT_EOF_RESP,
            SEND_BREAK,
            WAIT_BREAK_RESP,
            READ_FILE  
        }

        /// <summary>
        /// Byte offsets in ByteData: 0 mark, 1 length, 2 sequence, 3 type, data from 4, then one
        /// checksum byte and a CR. The checksum covers index 1 up to the byte before it.
        /// </summary>
        private int ChksumBeginIndex = 1;
        private int PacketSeqIndex = 2;
        private int PacketTypeIndex = 3;
        private int PacketDataIndex = 4;

        /// <summary>
        /// Cap on encoded data bytes per packet. 91 + 3 = 94 is the maximum length advertised in
        /// the Send-Init, and 4 + 91 + 2 = 97 bytes fits the 128-byte buffer.
        /// </summary>
        private int PacketDataMaxLen = 91;

        /// <summary>
        /// Sequence number of the packet being sent and expected in its ACK. updateBlockNo advances
        /// both after each accepted ACK, and Transmit does not reset them.
        /// </summary>
        private byte currBlockNo = 0;
        private byte nextBlockNo = 1; //block counter should begin with one

        /// <summary>
        /// Set by make_file_data_packet when a file read returns no bytes; WAIT_DATA_RESP then goes
        /// to SEND_EOF instead of building another data packet.
        /// </summary>
        private bool file_data_end;

        /// <summary>
        /// recv fills a buffer and returns a count, and only counts above zero are handled. report
        /// gets bytes read so far, the file size and a message. recv_clean runs before every send
        /// so the next read sees only the reply.
        /// </summary>
        private ck_recv recv;
        private ck_send send;
        private ck_report report;
        private ck_recv_clean recv_clean;

        public delegate int ck_recv(byte[] rbuf, int rlen);
        public delegate void ck_recv_clean();
        public delegate void ck_send(byte[] sbuf, int slen);
        public delegate void ck_report(long curr, long total, string msg);

        /// <summary>
        /// Transmit loops while this is true. The break step clears it, and clearing it from
        /// outside before that ends the loop with an exception.
        /// </summary>
        private bool _run_flag = false;
        public bool run_flag
        {
            get { return _run_flag; }
            set { _run_flag = value; }
        }

        /// <summary>
        /// Current TX_STATS_TYPE value; it appears as a number in the timeout and stopped exception
        /// messages.
        /// </summary>
        private int step_flag;

        /// <summary>
        /// Transmit opens file_path + file_name by plain concatenation, so file_path needs its own
        /// trailing separator. Only file_name goes into the header packet.
        /// </summary>
        string file_name;
        string file_path;
        System.IO.FileStream fstream;

        /// <summary>
        /// When true, the loop ends right after the break packet is sent, without waiting for its
        /// ACK.
        /// </summary>
        private bool _no_break_resp = false;
        public bool no_break_resp
        {
            get { return _no_break_resp; }
            set { _no_break_resp = value; }
        }

        /// <summary>
        /// startTime is reset after every packet sent; the time since then drives both the 5-second
        /// retry check and the 30-second timeout.
        /// </summary>
        private System.DateTime startTime;
        private TimeSpan duration;

        /// <summary>
        /// A 128-byte packet buffer whose first four bytes are exposed as mark, length, sequence
        /// and type. The make_ methods fill the rest and return how many bytes to send.
        /// </summary>
        private class KPackage
        {
            private byte[] _ByteData;
            public byte[] ByteData
            {
                get { return _ByteData; }
            }
            public byte StartByte
            {
                get { return _ByteData[0]; }
                set { _ByteData[0] = value; }
            }
            public byte Length
            {
                get { return _ByteData[1]; }
                set { _ByteData[1] = value; }
            }
            public byte SEQNo
            {
                get { return _ByteData[2]; }
                set { _ByteData[2] = value; }
            }
            public byte Type
            {
                get { return _ByteData[3]; }
                set { _ByteData[3] = value; }
            }

            /// <summary>
            /// Each Transmit call creates a new one. The mark byte set here is never changed by the
            /// make_ methods.
            /// </summary>
            public KPackage()
            {
                _ByteData = new byte[128];
                StartByte = (byte)Kermit_CHAR.SOH;
                Length = 0;
                SEQNo = 0;
                Type = 0;
            }
        }

        private KPackage package;

        /// <summary>
        /// Stores the callbacks and file location and sets run_flag; nothing is opened until
        /// Transmit.
        /// </summary>
        public Kermit(ck_recv recv_func, ck_send send_func, ck_report report_func, ck_recv_clean recv_clean, string filename, string filepath)
        {
            try
            {
                recv = recv_func;
                send = send_func;
                report = report_func;
                this.recv_clean = recv_clean;
                this.file_name = filename;
                this.file_path = filepath;

                _run_flag = true;
            }
            catch (Exception e)
            {
                throw new Exception("Kermit Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Runs the whole transfer on the calling thread and returns only after the break step.
        /// Retry exhaustion, the 30-second check, a helper failure or run_flag cleared from outside
        /// each surface as an exception. run_flag is set only by the constructor or from outside,
        /// so calling again on the same instance needs it set true first.
        /// </summary>
        public void Transmit()
        {
            try
            {
                byte[] rbuf = new byte[128];
                int rlen;

                int tlen = 0;

                package = new KPackage();

                // The stream is closed in the finally block whatever the outcome.
                fstream = new System.IO.FileStream(file_path + file_name, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                long file_size = fstream.Length;

                this.file_data_end = false;

                step_flag = (int)TX_STATS_TYPE.SEND_INIT;
                startTime = System.DateTime.Now;

                // Both this limit and the 5-second check measure from the last send. So this one
                // is reached only when a single pass of the loop takes that long, such as a recv
                // that blocks.
                int ack_timeout = 30;
                int retry_time = 0;

                long len = 0;
                // len counts bytes read from the file, not bytes sent; make_file_data_packet
                // raises it through ref.
                report(len, file_size, "Filename:" + file_name);

                while (_run_flag == true)
                {
                    switch (step_flag)
                    {
                        case (int)TX_STATS_TYPE.SEND_INIT:
                            recv_clean();
                            tlen = make_init_packet();
                            send(package.ByteData, tlen);

                            step_flag = (int)TX_STATS_TYPE.WAIT_INIT_RESP;
                            startTime = System.DateTime.Now;
                            break;

                        // Any reply other than a valid ACK, such as a NAK or a bad checksum, is
                        // ignored. The packet is resent only when the timing check below fires.
                        case (int)TX_STATS_TYPE.WAIT_INIT_RESP:
                            rlen = recv(rbuf, rbuf.Length);
                            if (rlen > 0)
                            {
                                int ret;
                                ret = chk_resp(rbuf, rlen);
                                if (ret == (int)Kermit_Resp.Resp_OK)
                                {
                                    step_flag = (int)TX_STATS_TYPE.SEND_FILE_HEADER;
                                    // The ACK for the current number was accepted, so the next
                                    // packet uses the next number: 1 after the Send-Init's 0 on a
                                    // fresh instance.
                                    updateBlockNo();
                                    retry_time = 0;
                                }
                            }
                            break;

                        case (int)TX_STATS_TYPE.SEND_FILE_HEADER:
                            report(len, file_size, "send file header packet " + retry_time);
                            recv_clean();
                            tlen = make_file_header_packet();
                            send(package.ByteData, tlen);

                            step_flag = (int)TX_STATS_TYPE.WAIT_HEADER_RESP;
                            startTime = System.DateTime.Now;
                            break;

                        case (int)TX_STATS_TYPE.WAIT_HEADER_RESP:
                            rlen = recv(rbuf, rbuf.Length);
                            if (rlen > 0)
                            {
                                int ret;
                                ret = chk_resp(rbuf, rlen);
                                if (ret == (int)Kermit_Resp.Resp_OK)
                                {
                                    step_flag = (int)TX_STATS_TYPE.MAKE_FILE_DATA;
                                    updateBlockNo();
                                    retry_time = 0;
                                }
                            }
                            break;

                        case (int)TX_STATS_TYPE.MAKE_FILE_DATA:
                            // Reads and encodes the next chunk into package. tlen keeps its full
                            // length for SEND_FILE_DATA and any retries.
                            tlen = make_file_data_packet(ref len);

                            goto case (int)TX_STATS_TYPE.SEND_FILE_DATA;

                        // The retry check also lands here with package unchanged, so a retried
                        // data packet is byte-for-byte the one sent before.
                        case (int)TX_STATS_TYPE.SEND_FILE_DATA:
                            string str = "send file data packet: " + tlen;
                            if (retry_time > 0)
                            {
                                str += ", retry: " + retry_time;
                            }
                            report(len, file_size, str);
                            recv_clean();
                            send(package.ByteData, tlen);

                            step_flag = (int)TX_STATS_TYPE.WAIT_DATA_RESP;
                            startTime = System.DateTime.Now;
                            break;
                        
                        case (int)TX_STATS_TYPE.WAIT_DATA_RESP:
                            rlen = recv(rbuf, rbuf.Length);
                            if (rlen > 0)
                            {
                                int ret;
                                ret = chk_resp(rbuf, rlen);
                                if (ret == (int)Kermit_Resp.Resp_OK)
                                {
                                    // When the file ends exactly at the end of the previous
                                    // packet, the last data packet carries no bytes; its ACK still
                                    // leads to EOF.
                                    if (file_data_end == false)
                                    {
                                        step_flag = (int)TX_STATS_TYPE.MAKE_FILE_DATA;
                                    }
                                    else
                                    {
                                        step_flag = (int)TX_STATS_TYPE.SEND_EOF;
                                    }
                                    updateBlockNo();
                                    retry_time = 0;
                                }
                            }
                            break;

                        case (int)TX_STATS_TYPE.SEND_EOF:
                            report(len, file_size, "send eof packet " + retry_time);
                            recv_clean();
                            // 'Z' with no data marks end of file; 'B' below ends the session.
                            tlen = make_cmd_packet((byte)'Z');
                            send(package.ByteData, tlen);

                            step_flag = (int)TX_STATS_TYPE.WAIT_EOF_RESP;
                            startTime = System.DateTime.Now;
                            break;
                        case (int)TX_STATS_TYPE.WAIT_EOF_RESP:
                            rlen = recv(rbuf, rbuf.Length);
                            if (rlen > 0)
                            {
                                int ret;
                                ret = chk_resp(rbuf, rlen);
                                if (ret == (int)Kermit_Resp.Resp_OK)
                                {
                                    step_flag = (int)TX_STATS_TYPE.SEND_BREAK;
                                    updateBlockNo();
                                    retry_time = 0;
                                }
                            }
                            break;

                        case (int)TX_STATS_TYPE.SEND_BREAK:
                            report(len, file_size, "send break packet " + retry_time);
                            recv_clean();
                            tlen = make_cmd_packet((byte)'B');
                            send(package.ByteData, tlen);

                            if (_no_break_resp == true)
                            {
                                _run_flag = false;
                            }
                            else
                            {
                                step_flag = (int)TX_STATS_TYPE.WAIT_BREAK_RESP;
                                startTime = System.DateTime.Now;
                            }
                            break;

                        // On timeout here the check below ends the loop instead of resending, so a
                        // missing ACK to the break still finishes normally.
                        case (int)TX_STATS_TYPE.WAIT_BREAK_RESP:
                            rlen = recv(rbuf, rbuf.Length);
                            if (rlen > 0)
                            {
                                int ret;
                                ret = chk_resp(rbuf, rlen);
                                if (ret == (int)Kermit_Resp.Resp_OK)
                                {
                                    _run_flag = false;
                                }
                            }
                            break;

                    }

                    // Example: a wait entered at t = 0 goes back to its send step at about 5 s,
                    // with retry_time going from 0 to 1. After six resends retry_time is 6, and
                    // the seventh silent wait throws 'retry failed'. An accepted ACK puts it back
                    // to 0.
                    duration = System.DateTime.Now - startTime;
                    if (duration.TotalSeconds > 5)
                    {
                        if (step_flag == (int)TX_STATS_TYPE.WAIT_BREAK_RESP)
                        {
                            _run_flag = false;
                        }
                        else
                        {
                            if (retry_time > 5)
                            {
                                throw new Exception("retry failed");
                            }
                            else
                            {
                                if (step_flag == (int)TX_STATS_TYPE.WAIT_INIT_RESP)
                                {
                                    step_flag = (int)TX_STATS_TYPE.SEND_INIT;
                                    retry_time++;
                                }
                                else if (step_flag == (int)TX_STATS_TYPE.WAIT_HEADER_RESP)
                                {
                                    step_flag = (int)TX_STATS_TYPE.SEND_FILE_HEADER;
                                    retry_time++;
                                }
                                else if (step_flag == (int)TX_STATS_TYPE.WAIT_DATA_RESP)
                                {
                                    step_flag = (int)TX_STATS_TYPE.SEND_FILE_DATA;
                                    retry_time++;
                                }
                                else if (step_flag == (int)TX_STATS_TYPE.WAIT_EOF_RESP)
                                {
                                    step_flag = (int)TX_STATS_TYPE.SEND_EOF;
                                    retry_time++;
                                }

                            }

                        }
                    }
                    duration = System.DateTime.Now - startTime;
                    if (duration.TotalSeconds > ack_timeout)
                    {
                        throw new Exception("timeout (" + step_flag + ")");
                    }

                    // Polls rather than blocks, so a 5-second wait makes about 100 recv calls when
                    // recv returns at once.
                    Thread.Sleep(50);

                }

                // Only the break step ends the loop in SEND_BREAK or WAIT_BREAK_RESP; a cleared run
                // flag ends it anywhere else.
                if (step_flag != (int)TX_STATS_TYPE.SEND_BREAK && step_flag != (int)TX_STATS_TYPE.WAIT_BREAK_RESP)
                {
                    throw new Exception("stopped (" + step_flag + ")");
                }
                report(len, file_size, "Finished");

            }
            catch (Exception e)
            {
                // Wraps every failure, including those already wrapped by helpers, so messages
                // nest, e.g. 'Kermit:Transmit Exception: make_file_data_packet: ...'.
                throw new Exception("Kermit:Transmit Exception: " + e.Message);
            }
            finally
            {
                // Errors while closing are swallowed so they cannot replace an exception already
                // leaving the method.
                try
                {
                    if (fstream != null)
                    {
                        fstream.Close();
                        fstream.Dispose();
                    }
                }
                catch
                {
 
                }
            }

        }

        /// <summary>
        /// Builds the 'S' packet with ten parameter bytes and sequence currBlockNo. It returns 16:
        /// length toChar(13), checksum at index 14 and CR at 15.
        /// </summary>
        private int make_init_packet()
        {
            try
            {
                package.Type = (byte)'S';
                package.SEQNo = toChar(currBlockNo);

                // Parameters in Kermit order: max length toChar(94) = '~', timeout 5, no padding,
                // pad char ctl(0) = '@', end-of-line CR as toChar(13) = '-', control quote '#',
                // eighth-bit quote 'Y', check type '1', repeat ' ', capabilities 0.
                int po = PacketDataIndex;
                package.ByteData[po++] = toChar((byte)(PacketDataMaxLen + 3));

                package.ByteData[po++] = toChar(5);
                package.ByteData[po++] = toChar(0);
                package.ByteData[po++] = ctl(0);
                package.ByteData[po++] = toChar(13);
                package.ByteData[po++] = (byte)'#';
                package.ByteData[po++] = (byte)'Y';
                package.ByteData[po++] = ((byte)'1');
                package.ByteData[po++] = ((byte)' ');
                package.ByteData[po++] = toChar(0);

                package.Length = toChar((byte)(3 + po - PacketDataIndex));
                package.ByteData[po] = chksum1(package.ByteData, po);
                package.ByteData[po + 1] = 13;
                return (po + 2);
            }
            catch (Exception e)
            {
                throw new Exception("make_send_init_packet:" + e.Message);
            }
        }

        /// <summary>
        /// Builds the 'F' packet with file_name as its data. The count returned by
        /// myConvert.ascii_str2byte (offset 4, 91-byte cap) is used as the number of name bytes,
        /// and they are not control-quoted. Example: a count of 10 gives length toChar(13) and a
        /// 16-byte packet.
        /// </summary>
        private int make_file_header_packet()
        {
            try
            {
                package.Type = (byte)'F';
                package.SEQNo = toChar(currBlockNo);

                // The name is written at offset 4 in a scratch buffer and copied from index 4
                // onward, which leaves package's header bytes untouched.
                byte[] temp = new byte[128];

                int tlen = myConvert.ascii_str2byte(file_name, ref temp, PacketDataIndex, PacketDataMaxLen);
                int i;
                for (i = 0; i < tlen; i++)
                {
                    package.ByteData[PacketDataIndex + i] = temp[PacketDataIndex + i];
                }
                int po = PacketDataIndex + tlen;

                // 3+n
                package.Length = toChar((byte)(3 + tlen));
                package.ByteData[po] = chksum1(package.ByteData, po);
                package.ByteData[po + 1] = 13;
                return (po + 2);
            }
            catch (Exception e)
            {
                throw new Exception("make_file_header_packet:" + e.Message);
            }
        }

        /// <summary>
        /// Fills one 'D' packet by reading the file a byte at a time. i counts encoded bytes, so a
        /// quoted byte takes two of the 90 loop slots. A quote at slot 89 takes i to 91, equal to
        /// PacketDataMaxLen. curr_len counts file bytes, not encoded bytes.
        /// </summary>
        private int make_file_data_packet(ref long curr_len)
        {
            try
            {
                package.Type = (byte)'D';
                package.SEQNo = toChar(currBlockNo);

                int po = PacketDataIndex;
                int len;
                byte[] fdata = new byte[1];
                byte temp;

                int i;
                for (i = 0; i < (PacketDataMaxLen - 1); i++)
                {
                    len = fstream.Read(fdata, 0, 1);
                    // End of file: i stays at the count already written, which is 0 when the
                    // previous packet took the last byte.
                    if (len == 0)
                    {
                        file_data_end = true;
                        break;
                    }
                    curr_len++;
                    // The control test uses the low 7 bits, and bit 8 survives the XOR. 0x0A is
                    // sent as '#','J', 0x7F as '#','?', and 0x81 as '#', 0xC1.
                    temp = (byte)(fdata[0] & 0x7F);
                    if (temp < (int)Kermit_CHAR.ASCII_Space || temp == 0x7F)
                    {
                        package.ByteData[po++] = ((byte)'#');
                        package.ByteData[po++] = (byte)(fdata[0] ^ 0x40);
                        // The extra increment counts the second byte written, keeping i equal to
                        // the encoded length.
                        i++;
                    }
                    else if (fdata[0] == (byte)'#')
                    {
                        package.ByteData[po++] = ((byte)'#');
                        package.ByteData[po++] = fdata[0];
                        i++;
                    }
                    else
                    {
                        package.ByteData[po++] = fdata[0];
                    }

                }

                package.Length = toChar((byte)(3 + i));
                package.ByteData[po] = chksum1(package.ByteData, po);
                package.ByteData[po + 1] = 13;
                // Length counts sequence, type, data and checksum. For example, 90 plain bytes
                // give toChar(93) = '}' and a 96-byte packet.
                return (po + 2);
            }
            catch (Exception e)
            {
                throw new Exception("make_file_data_packet:" + e.Message);
            }
        }

        /// <summary>
        /// Packet without data, used for 'Z' and 'B': length toChar(3) = '#', checksum at index 4,
        /// CR at 5, six bytes in all.
        /// </summary>
        private int make_cmd_packet(byte type)
        {
            try
            {
                package.Type = type;
                package.SEQNo = toChar(currBlockNo);

                int po = PacketDataIndex;

                package.Length = toChar(3);
                package.ByteData[po] = chksum1(package.ByteData, po);
                package.ByteData[po + 1] = 13;
                return (po + 2);
            }
            catch (Exception e)
            {
                throw new Exception("make_cmd_packet:" + e.Message);
            }
        }

        /// <summary>
        /// toChar
        /// </summary>
        private byte toChar(byte x)
        {
            try
            {
               // Adds 32, so values 0 to 94 become the printable characters ' ' to '~'.
               return (byte)(x + (int)Kermit_CHAR.ASCII_Space);
            }
            catch (Exception e)
            {
                throw new Exception("toChar:" + e.Message);
            }
        }

        /// <summary>
        /// ctl
        /// </summary>
        private byte ctl(byte x)
        {
            try
            {
               // Flips bit 6, mapping a control code to its printable partner and back, e.g. 0 and
               // '@', 13 and 'M'.
               return (byte)(x ^ 0x40);
            }
            catch (Exception e)
            {
                throw new Exception("toChar:" + e.Message);
            }
        }

        /// <summary>
        /// checksum1: one char
        /// </summary>
        private byte chksum1(byte[] byteData, int end_idx)
        {
            try
            {
                byte sum1 = 0, result;
                int i;

                // Bytes from the length field up to end_idx - 1 are summed into a byte, wrapping
                // mod 256.
                for (i = ChksumBeginIndex; i < end_idx; i++)
                {
                    sum1 += byteData[i];
                }

                // The top two bits are folded into the low six. Example: a sum of 0xC5 gives 0xC5
                // + 3 = 0xC8, then & 0x3F = 0x08, returned as toChar(8) = '('.
                result = (byte)((sum1 + ((sum1 & 0xC0) / 64)) & 0x3F);

                return toChar(result);
            }
            catch (Exception e)
            {
                throw new Exception("chksum1:" + e.Message);
            }
        }

        /// <summary>
        /// chk_resp
        /// </summary>
        private int chk_resp(byte[] rbuf, int rlen)
        {
            try
            {
                // Needs a buffer holding exactly one packet: SOH first and CR last. The length
                // byte is not checked.
                if ( (rbuf[0] != (byte)Kermit_CHAR.SOH) || (rbuf[rlen-1] != 0x0D) )
                {
                    return (int)Kermit_Resp.ERR_PACKET;
                }

                // The checksum covers bytes 1 to rlen - 3 and is compared with the byte just
                // before the CR.
                byte cksum = chksum1(rbuf, rlen - 2);
                if (cksum != rbuf[rlen - 2])
                {
                    return (int)Kermit_Resp.ERR_CKSUM;
                }

                if (rbuf[PacketTypeIndex] == 'Y')
                {
                    // Only a 'Y' for the sequence just sent counts as success; an ACK for another
                    // number gives ERR_SEQ.
                    if (rbuf[PacketSeqIndex] == toChar(currBlockNo))
                    {
                        return (int)Kermit_Resp.Resp_OK;
                    }
                    else
                    {
                        return (int)Kermit_Resp.ERR_SEQ;
                    }
                }
                else if (rbuf[PacketTypeIndex] == 'N')
                {
                    return (int)Kermit_Resp.ERR_NAK;
                }

                return (int)Kermit_Resp.ERR_UNKNOWN;
            }
            catch (Exception e)
            {
                throw new Exception("chk_resp:" + e.Message);
            }
        }

        private byte updateBlockNo()
        {
            try
            {
                // Numbers run 0, 1, ..., 63, 0, so with toChar they stay between ' ' and '_'.
                this.currBlockNo = this.nextBlockNo;
                nextBlockNo++;
                nextBlockNo %= 64;

                return this.currBlockNo;
            }
            catch (Exception e)
            {
                throw new Exception("updateBlockNo:" + e.Message);
            }
        }
    }
}
