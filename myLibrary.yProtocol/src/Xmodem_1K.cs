/*
 * Sends a file as XMODEM-1K frames through caller-supplied receive, send, report and clear
 * callbacks. Transmit drives a polling state machine. It waits for 'C', then reads up to 1024
 * bytes per block and frames them as STX with 1024 data bytes, or SOH with 128 when 128 or fewer
 * remain. Each frame carries the block number, its complement, zero padding and a CRC from
 * DataValidation.CRC_16. A block is resent on NAK and the next one is read on ACK; EOT follows and
 * is repeated until it is acknowledged. stop and ChangeBytes reach the running loop through
 * volatile flags, and ChangeBytes patches one block's data before its CRC is computed.
 */
using System;
using System.IO;

namespace myLibrary.yProtocol
{
    public class Xmodem_1K : Interface_TxProto
    {
        /// <summary>
        /// Transmit treats any positive count as data and inspects only the last byte of what
        /// arrived.
        /// </summary>
        public delegate int ck_recv(byte[] rbuf, int rlen);      // param1:recv buffer, param2:recv buffer length, return:recv length
        public delegate void ck_send(byte[] sbuf, int slen);      // param1:send buffer, param2:send data length
        public delegate void ck_report(long curr, long total, string msg);
        /// <summary>
        /// Called by the constructor and before every frame or EOT is sent.
        /// </summary>
        public delegate void ck_recv_clean();

        private ck_recv recv;
        private ck_send send;
        private ck_report report;
        private ck_recv_clean recv_clean;

        /// <summary>
        /// Transmit sets it to true on entry; stop or an ACK to EOT clears it. Being volatile lets
        /// a stop from another thread reach the loop.
        /// </summary>
        private volatile bool _run_flag;

        public bool run_flag
        {
            get { return _run_flag; }
            set { _run_flag = value; }
        }

        /// <summary>
        /// One-shot: Transmit clears it after applying the patch, so a second patch needs another
        /// ChangeBytes call.
        /// </summary>
        private volatile bool _change_flag;
        public bool change_flag
        {
            get { return _change_flag; }
            set { _change_flag = value; }
        }

        private byte[] _change_bytes;
        private int _change_pkg_offset;
        private long _change_pkg_idx;
        private int _change_len;

        /// <summary>
        /// step_flag stores these values as ints, and error texts show that number; for example,
        /// "timeout (3)" means WAIT_RESP.
        /// </summary>
        private enum TX_STATS_TYPE
        {
            WAIT_C,		// wait 'C'
            READ_FILE,	// read a 1024 byte pkg from file
            SEND_DATA,	// send 1024 byte pkg
            WAIT_RESP,	// wait response
            SEND_EOT,	// send eot
            WAIT_END_ACK,	// wait end ack
        };

        private enum XMODEM_CHAR
        {
            NAK = 0x15,
            SOH = 0x01,
            EOT = 0x04,
            ACK = 0x06,
            STX = 0x02
        };
        /// <summary>
        /// Frame layout is start byte, block number, complement, then DataLen data bytes starting
        /// at index 3, then two CRC bytes. 1029 = 3 + 1024 + 2.
        /// </summary>
        private class XPackage
        {
            public byte[] ByteData;
            public byte[] CRC16;

            public byte StartByte
            {
                get { return ByteData[0]; }
                set { ByteData[0] = value; }
            }
            public byte BlockNo
            {
                get { return ByteData[1]; }
                set { ByteData[1] = value; }
            }
            public byte NotBlockNo
            {
                get { return ByteData[2]; }
                set { ByteData[2] = value; }
            }

            private int _DataLen;
            public int DataLen
            {
                get { return _DataLen; }
                set { _DataLen = value; }
            }

            public XPackage()
            {
                // 1024 + 5
                ByteData = new byte[1029];
                CRC16 = new byte[2];	// CRC16 校验

                BlockNo = 1;	// 起始块号
                // 254 is the one's complement of block number 1.
                NotBlockNo = (byte)(255 - 1);
            }
        };

        private int step_flag;
        private XPackage package;
        public Xmodem_1K(ck_recv recv_func, ck_send send_func, ck_report report_func, ck_recv_clean recv_clean)
        {
            try
            {
                // receive and send function point
                recv = recv_func;
                send = send_func;
                report = report_func;
                this.recv_clean = recv_clean;

                _change_flag = false;
                _change_pkg_offset = 0;
                _change_pkg_idx = 0;
                _change_len = 0;

                recv_clean();
            }
            catch (Exception err)
            {
                throw new Exception("Xmodem_1K:" + err.Message);
            }
        }

        // 初始化通信协议，如帧头、帧尾等
        public int InitProtocal()
        {
            return 0;
        }

        private DateTime startTime;
        private TimeSpan duration;

        /// <summary>
        /// Blocks until the transfer ends. It throws on a timeout, on a seventh NAK for one block,
        /// on a stop before the final ACK, or on a file error, and closes the file in every case.
        /// </summary>
        public void Transmit(string filename, string filetype)
        {
            FileStream file_stream = null;

            try
            {
                byte[] rbuf = new byte[128];
                byte[] sbuf = new byte[5];
                int len;
                int retry_cnt;
                int timeout;
                long packet_count;
                long rp_cnt;
                string str;

                _run_flag = true;
                package = new XPackage();

                file_stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);

                // A 2500-byte file gives 2 full blocks plus a 452-byte remainder, so 3 packets; an
                // empty file gives 0 and goes from READ_FILE straight to EOT.
                packet_count = file_stream.Length / 1024;
                if ((file_stream.Length % 1024) > 0)
                {
                    packet_count++;
                }

                step_flag = (int)TX_STATS_TYPE.WAIT_C;	// first wait 'C'
                startTime = DateTime.Now;
                // The receiver gets 30 seconds to send 'C'; every later step gets 15.
                timeout = 30;
                retry_cnt = 0;
                // Counts the blocks built so far; it is compared with the patch index before being
                // incremented, so the patch index is zero-based.
                rp_cnt = 0;

                report(rp_cnt, packet_count, "Ready");

                while (_run_flag)
                {
                    switch (step_flag)
                    {
                        case (int)TX_STATS_TYPE.WAIT_C:
                            // wait till get 'C'
                            len = recv(rbuf, rbuf.Length);
                            if (len > 0)
                            {
                                Console.Write("WAIT_C recv:" + len + "\r\n");
                                // Only a 'C' as the last byte received starts the transfer;
                                // anything else keeps waiting.
                                if (rbuf[len - 1] == 'C')
                                {	
									// xmodem_1k start with char 'C'
                                    Console.Write("READ_FILE\r\n");
                                    step_flag = (int)TX_STATS_TYPE.READ_FILE;
                                    timeout = 15;
                                    startTime = DateTime.Now;
                                }
                            }
                            break;
                        case (int)TX_STATS_TYPE.READ_FILE:
                            // Each block gets a fresh retry count.
                            retry_cnt = 0;
                            // read 1024 byte from file
                            package.DataLen = 1024;
                            // Data goes in after the three header bytes.
                            len = file_stream.Read(package.ByteData, 3, package.DataLen);
                            if (len == 0)
                            {
                                // file end, all package send finish
                                step_flag = (int)TX_STATS_TYPE.SEND_EOT;
                            }
                            else
                            {
                                package.StartByte = (byte)XMODEM_CHAR.STX;
                                // If length is less than 1K, pad it; use 128 when it fits
                                if (len < 1024)
                                {
                                    // With 452 bytes left, the frame stays STX and 572 zero bytes
                                    // fill the 1024-byte data area; with 100 left, it becomes SOH
                                    // with 128 data bytes, 28 of them zero.
                                    if (len <= 128)
                                    {
                                        package.StartByte = (byte)XMODEM_CHAR.SOH;	// xmodem_128 start with 'SOH'
                                        package.DataLen = 128;
                                    }
                                    for (int i = len; i < package.DataLen; i++)
                                        package.ByteData[i + 3] = 0;
                                }

                                // is it necessary to change bytes
                                if (_change_flag && (_change_pkg_idx == rp_cnt))
                                {
                                    // The offset counts from the first data byte: a patch of 2
                                    // bytes at offset 0x10 writes ByteData[0x13] and [0x14]. The
                                    // patch is applied before the CRC, so the CRC covers the
                                    // patched data.
                                    for (int i = 0; i < _change_len; i++)
                                    {
                                        package.ByteData[3 + _change_pkg_offset + i] = _change_bytes[i];
                                    }

                                    // clear change flag
                                    _change_flag = false;
                                    _change_bytes = null;
                                    Console.Write("Change 1K:" + _change_pkg_offset.ToString("X") + "\r\n");
                                }

                                // calculate crc16
                                DataValidation.CRC_16(package.ByteData, 3, package.DataLen, ref package.CRC16);
                                package.ByteData[package.DataLen + 3] = package.CRC16[0];
                                package.ByteData[package.DataLen + 3 + 1] = package.CRC16[1];
                                step_flag = (int)TX_STATS_TYPE.SEND_DATA;	// start send package
                                rp_cnt++;
                            }
                            break;
                        case (int)TX_STATS_TYPE.SEND_DATA:
                            // Clearing input before each send means the following wait inspects
                            // only bytes received after the frame went out.
                            recv_clean();

                            // send package
                            str = "send data: " + (package.DataLen + 5);
                            if (retry_cnt > 0)
                            {
                                str = str + ", retry: " + retry_cnt;
                            }
                            report(rp_cnt, packet_count, str);
                            // Sends 1029 bytes for an STX frame or 133 for an SOH frame.
                            send(package.ByteData, package.DataLen + 5);
                            step_flag = (int)TX_STATS_TYPE.WAIT_RESP;
                            startTime = DateTime.Now;
                            break;
                        case (int)TX_STATS_TYPE.WAIT_RESP:
                            len = recv(rbuf, rbuf.Length);
                            if (len > 0)
                            {
                                // retry_cnt counts up from 0 and is compared before incrementing,
                                // so the seventh NAK throws; a block is sent at most seven times.
                                if (rbuf[len - 1] == (byte)XMODEM_CHAR.NAK)
                                {
                                    // send pkg fail
                                    if (retry_cnt++ > 5)	// retry 5 times
                                        throw new Exception("send data retry fail");
                                    // Resends the same frame unchanged; SEND_DATA restarts the
                                    // timer.
                                    step_flag = (int)TX_STATS_TYPE.SEND_DATA;
                                }
                                else if (rbuf[len - 1] == (byte)XMODEM_CHAR.ACK)
                                {
                                    // send end
                                    step_flag = (int)TX_STATS_TYPE.READ_FILE;

                                    package.BlockNo++;	// send next pkg count
                                    package.NotBlockNo = (byte)~package.BlockNo;
                                }
                            }
                            // Bytes that are neither NAK nor ACK are ignored, and the wait
                            // continues until the timeout.
                            break;
                        case (int)TX_STATS_TYPE.SEND_EOT:
                            report(rp_cnt, packet_count, "send eot");

                            recv_clean();

                            sbuf[0] = (byte)XMODEM_CHAR.EOT;	// all pkg send finish, now send EOT
                            send(sbuf, 1);

                            step_flag = (int)TX_STATS_TYPE.WAIT_END_ACK;
                            startTime = DateTime.Now;
                            break;
                        case (int)TX_STATS_TYPE.WAIT_END_ACK:
                            // Reads a single byte, so only that byte decides the outcome.
                            len = recv(rbuf, 1);
                            if (len > 0)
                            {
                                // A NAK has no count limit; each resend restarts the 15-second
                                // timer.
                                if (rbuf[len - 1] == (byte)XMODEM_CHAR.NAK)
                                {
                                    // EOT rejected, send it again
                                    step_flag = (int)TX_STATS_TYPE.SEND_EOT;
                                }
                                else if (rbuf[len - 1] == (byte)XMODEM_CHAR.ACK)
                                {
                                    // send end
                                    _run_flag = false;	// recv 'ACK', EOT is over
                                }
                            }
                            break;
                    }

                    // wait timeout ?
                    duration = DateTime.Now - startTime;
                    // startTime is reset only when 'C' arrives or a packet or EOT is sent, so the
                    // limit counts from that, not from the last byte received.
                    if (duration.TotalSeconds > timeout)
                    {
                        throw new Exception("timeout (" + step_flag + ")");
                    }

                    // Pauses about a millisecond between polls, so the loop does not spin.
                    System.Threading.Thread.Sleep(1);
                }

                // Only the EOT acknowledgment ends the loop in WAIT_END_ACK; stop() ends it
                // anywhere else.
                if (step_flag != (int)TX_STATS_TYPE.WAIT_END_ACK)
                {
                    throw new Exception("stopped (" + step_flag + ")");
                }
                report(rp_cnt, packet_count, "Finished");
            }
            catch (Exception err)
            {
                // Every failure reaches the caller with a "Xmodem_1K:Transmit:" prefix on the
                // inner message.
                throw new Exception("Xmodem_1K:Transmit:" + err.Message);
            }
            finally
            {
                try
                {
                    if (file_stream != null)
                    {
                        file_stream.Close();
                        file_stream.Dispose();
                    }
                }
                catch { }
            }
        }

        // 改变指定位置的报文数据
        public void ChangeBytes(byte[] cbyte, int pkg_offset, long pkg_idx, int len)
        {
            try
            {
                // The flag is set last, so Transmit never sees it before the patch fields.
                _change_bytes = cbyte;
                // pkg_idx selects the zero-based block, pkg_offset a position within its data, and
                // len the number of bytes copied from cbyte.
                _change_pkg_offset = pkg_offset;
                _change_pkg_idx = pkg_idx;
                _change_len = len;
                _change_flag = true;
            }
            catch (Exception err)
            {
                throw new Exception("Xmodem_1K:ChangeBytes:" + err.Message);
            }
        }

        /// <summary>
        /// Fixed protocol name for the caller.
        /// </summary>
        public string get_type()
        {
            return "XMODEM_1K";
        }

        /// <summary>
        /// The loop ends after its current pass, and Transmit then throws "stopped" unless it was
        /// waiting for the final ACK.
        /// </summary>
        public void stop()
        {
            _run_flag = false;
        }
    }
}
