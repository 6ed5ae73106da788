/*
 * Drives a serial bootloader download through caller-supplied send, receive, report and log
 * delegates. InitProtocal runs a two-byte sync exchange and then a ping. Transmit then announces
 * the file length with a download command, streams the file in 252-byte packets and finishes with
 * a reset; it does not run the sync or ping itself. Every command goes through cmd_process, which
 * sends the command and then has recv_response poll until the expected byte sequence appears in
 * the accumulated reply or the time runs out. The volatile run flag is checked by the polling, the
 * retries and the packet loop, so stop from another thread aborts a transfer. ChangeBytes lets
 * another thread patch one packet before it is sent.
 */
using System;
using System.Threading;
using System.IO.Ports;
using System.Timers;
using System.IO;
using myLibrary.yTool;

#pragma warning disable 0219, 0168

namespace myLibrary.yProtocol
{
    public class Luminary_Boot : Interface_TxProto
    {
        /// <summary>
        /// Returns the number of bytes read into rbuf; recv_response treats zero or less as nothing
        /// received and keeps polling.
        /// </summary>
        public delegate int ck_recv(byte[] rbuf, int rlen);
        private ck_recv recv;

        /// <summary>
        /// Writes the first slen bytes of sbuf; each command and packet frame is passed whole in
        /// one call.
        /// </summary>
        public delegate void ck_send(byte[] sbuf, int slen);
        private ck_send send;

        /// <summary>
        /// Progress callback: curr out of total, plus a stage text such as "Init", "Ready",
        /// "send_data" or "Finished".
        /// </summary>
        public delegate void ck_report(long curr, long total, string msg);
        private ck_report report;

        public delegate void ck_recv_clean();
        private ck_recv_clean recv_clean;

        /// <summary>
        /// Free-text log sink; it receives the download fields and the hex dump of a reply that
        /// timed out.
        /// </summary>
        public delegate void report_log(string msg);
        private report_log rpt_log;

        //var
        private volatile bool _run_flag = false;
        /// <summary>
        /// When false, recv_response stops polling, cmd_process stops retrying and Transmit leaves
        /// its packet loop. Transmit's finally block sets it to false on every exit, so it must be
        /// set back to true before the instance is used again.
        /// </summary>
        public bool run_flag
        {
            get { return _run_flag; }
            set { _run_flag = value; }
        }

        /// <summary>
        /// Set by ChangeBytes and cleared by Transmit when it handles the next packet read, whether
        /// or not the patch matched that packet.
        /// </summary>
        private volatile bool _change_flag = false;
        public bool change_flag
        {
            get { return _change_flag; }
            set { _change_flag = value; }
        }

        /// <summary>
        /// Patch data: _change_len bytes from _change_bytes are copied into the packet whose
        /// zero-based index is _change_pkg_idx, starting at byte _change_pkg_offset of that packet.
        /// </summary>
        private byte[] _change_bytes;
        private int _change_pkg_offset = 0;
        private Int64 _change_pkg_idx = 0;
        private int _change_len = 0;
        /// <summary>
        /// Stores the delegates, clears any patch state and sets the run flag to true, so commands
        /// can be sent right after construction.
        /// </summary>
        public Luminary_Boot(ck_recv recv_func,
                    ck_send send_func,
                    ck_report report_func,
                    ck_recv_clean recv_clean,
                    report_log rlog)
        {
            try
            {
                this.recv = recv_func;
                this.send = send_func;
                this.report = report_func;
                this.recv_clean = recv_clean;
                rpt_log = rlog;
                _change_flag = false;
                _change_pkg_offset = 0;
                _change_pkg_idx = 0;
                _change_len = 0;

                _run_flag = true;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("Luminary_Boot:" + s.Message);
            }
        }

        /// <summary>
        /// Appends each 64-byte read to a 128-byte reply buffer and returns 0 once the first
        /// expect_len bytes of expect_bytes are found in it. Returns -1 when the run flag clears,
        /// when 128 bytes have arrived without a match, or when more than timeout_sec seconds have
        /// passed. Only the timeout case logs what was received.
        /// </summary>
        private int recv_response(byte[] expect_bytes, int expect_len, int timeout_sec)
        {
            try
            {
                byte[] rbuf = new byte[64];
                byte[] cmd_resp = new byte[128];
                int index = 0;
                DateTime start = DateTime.Now;
                TimeSpan duration;

                // A full buffer with no match also ends the loop, and it returns -1 without
                // writing the log.
                while (_run_flag && index < cmd_resp.Length)
                {                    
                    int rlen = recv(rbuf, rbuf.Length);//不知道協議返回有多長
                    if (rlen > 0)
                    {
                        for (int j = 0; j < rlen && index < cmd_resp.Length; j++)
                        {
                            cmd_resp[index++] = rbuf[j];
                        }
                    }
                    // The whole accumulated reply is searched, not just the latest read, so a
                    // sequence split across two reads still matches.
                    if (index > 0 && myGeneral.search_bytes_in_bytes(expect_bytes, expect_len, cmd_resp, index))
                    {
                        return 0;
                    }
                    duration = DateTime.Now - start;
                    // The check runs after each read, so with timeout_sec 1 it gives up on the
                    // first pass that finds more than one second elapsed.
                    if (duration.TotalSeconds > timeout_sec)
                    {
                        string debug_log = "Luminary_Boot:recv_response:" + index + "\r\n";
                        for(int j=0;j<index;j++)
                        {
                            // Bytes are written in unpadded hex, so 0x0A shows as "A".
                            debug_log += "[" + j + "]:" + cmd_resp[j].ToString("X") + ",";
                        }
                        debug_log += "\r\n";
                        rpt_log(debug_log);
                        break;
                    }
                }

                return -1;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("Luminary_Boot:" + s.Message);
            }
        }
        /// <summary>
        /// Sends cmd and waits for expect up to retry times, with a full recv_response timeout for
        /// each try. For example, retry 3 and tmout_sec 1 take at most about three seconds before
        /// it returns -1. A cleared run flag returns -1 without sending.
        /// </summary>
        private int cmd_process(byte[] cmd, int clen, byte[] expect, int elen, int retry, int tmout_sec)
        {
            try
            {
                for (int t = 0; t < retry && _run_flag == true; t++ )
                {                    
                    send(cmd, clen);
                    if (recv_response(expect, elen, tmout_sec) == 0)
                    {
                        return 0;
                    }
                }                
            }
            catch (System.Exception s)
            {
                throw new System.Exception("cmd_process:" + s.Message);
            }
            return -1;
        }
        /// <summary>
        /// Sends two 0x55 bytes and accepts any reply containing 0xCC. It makes three attempts of
        /// one second each.
        /// </summary>
        private int sync_baudrate()
        {
            try
            {
                byte[] cmd = new byte[2];
                cmd[0] = (byte)0x55;
                cmd[1] = (byte)0x55;

                byte[] expect = new byte[1];
                expect[0] = (byte)0xCC;

                return cmd_process(cmd, cmd.Length, expect, expect.Length, 3, 1);
            }
            catch (System.Exception s)
            {
                throw new System.Exception("sync_baudrate:" + s.Message);
            }
        }
        /// <summary>
        /// Runs two exchanges. The first accepts 0xCC alone. The second must see the four-byte
        /// sequence 0xCC 0x03 0x40 0x40. It then sends a single 0xCC byte back and pauses 2 ms.
        /// </summary>
        private int cmd_ping()
        {
            try
            {
                byte[] cmd = new byte[3];
                byte[] expect = new byte[4];

                cmd[0] = (byte)0x03;
                cmd[1] = (byte)0x20;
                cmd[2] = (byte)0x20;

                expect[0] = (byte)0xCC;
                
                // expect has four bytes, but elen 1 compares only expect[0] here.
                if (cmd_process(cmd, cmd.Length, expect, 1, 1, 1) != 0)
                {
                    return -1;
                }
                
                cmd[0] = (byte)0x03;
                cmd[1] = (byte)0x23;
                cmd[2] = (byte)0x23;

                expect[0] = (byte)0xCC;
                expect[1] = (byte)0x03;
                expect[2] = (byte)0x40;
                expect[3] = (byte)0x40;

                if (cmd_process(cmd, cmd.Length, expect, expect.Length, 1, 1) != 0)
                {
                    return -1;
                }
                
                // Only expect[0], 0xCC, is sent.
                send(expect, 1);
                Thread.Sleep(2);

                return 0;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("cmd_ping:" + s.Message);
            }
        }
        /// <summary>
        /// Sends the three-byte 0x25 command and accepts 0xCC, then sleeps two seconds before
        /// returning 0.
        /// </summary>
        private int cmd_reset()
        {
            try
            {
                byte[] cmd = new byte[3];
                byte[] expect = new byte[4];

                cmd[0] = (byte)0x03;
                cmd[1] = (byte)0x25;
                cmd[2] = (byte)0x25;

                expect[0] = (byte)0xCC;

                if (cmd_process(cmd, cmd.Length, expect, 1, 1, 1) != 0)
                {
                    return -1;
                }

                Thread.Sleep(2000);

                return 0;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("cmd_ping:" + s.Message);
            }
        }
        /// <summary>
        /// Builds an 11-byte frame: [0] frame length, [1] checksum, [2] command 0x21, [3..6] addr
        /// and [7..10] size, both most significant byte first. It then runs the same four-byte
        /// status exchange and single-byte reply as cmd_ping. For example, size 1000 (0x3E8) gives
        /// the bytes 0, 0, 3, 232.
        /// </summary>
        private int cmd_download(Int64 addr, Int64 size)
        {
            try
            {
                byte[] cmd = new byte[11];                
                byte[] expect = new byte[4];                
                int index = 2;
                cmd[index++] = (byte)0x21;

                rpt_log("download:addr:");
                for (int v = 0; v < 4; v++)
                {
                    // v = 0 shifts by 24, so the high byte goes first; bits above 32 are dropped.
                    cmd[index++] = (byte)((addr >> ((3 - v) * 8)) & 0xff);
                    rpt_log(cmd[index - 1] + ",");
                }

                rpt_log("\r\ndownload:size:");
                for (int v = 0; v < 4; v++)
                {
                    cmd[index++] = (byte)((size >> ((3 - v) * 8)) & 0xff);
                    rpt_log(cmd[index - 1] + ",");
                }
                rpt_log("\r\n");
                // The checksum is computed from index 2 with a count of 9: the command byte plus
                // the eight field bytes.
                cmd[1] = DataValidation.Checksum(cmd, 2, 9);
                // The length byte is set after the checksum, and it is also the send length,
                // because cmd[0] is passed as clen.
                cmd[0] = (byte)cmd.Length;

                expect[0] = (byte)0xCC;
                
                if (cmd_process(cmd, cmd[0], expect, 1, 1, 1) != 0)
                {
                    return -1;
                }
                                
                // The same array is reused; cmd[0] = 3 makes only the first three bytes go out,
                // and the stale bytes after them are not sent.
                cmd[0] = (byte)0x03;
                cmd[1] = (byte)0x23;
                cmd[2] = (byte)0x23;

                expect[0] = (byte)0xCC;
                expect[1] = (byte)0x03;
                expect[2] = (byte)0x40;
                expect[3] = (byte)0x40;

                if (cmd_process(cmd, cmd[0], expect, 4, 1, 1) != 0)
                {
                    return -1;
                }
                
                send(expect, 1);
                Thread.Sleep(2);

                return 0;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("cmd_ping:" + s.Message);
            }
        }
        /// <summary>
        /// Frames one packet as [length][checksum][0x26][data] and waits up to two seconds for
        /// 0xCC. It then runs the same status exchange as cmd_download. dlen must not exceed 252: a
        /// larger value runs past the 255-byte buffer and throws.
        /// </summary>
        private int cmd_send_data(byte[] file_data, int dlen)
        {
            try
            {
                byte[] cmd = new byte[255];                               
                byte[] expect = new byte[4];                
                int index = 2;
                cmd[index++] = (byte)0x26;

                for (int v = 0; v < dlen; v++)
                {
                    cmd[index++] = file_data[v];
                }

                // The checksum covers the command byte and the dlen data bytes, starting at index
                // 2.
                cmd[1] = DataValidation.Checksum(cmd, 2, dlen+1);
                // A full 252-byte packet gives 255, the largest value a length byte can hold.
                cmd[0] = (byte)(dlen + 3);

                expect[0] = (byte)0xCC;
                
                if (cmd_process(cmd, cmd[0], expect, 1, 1, 2) != 0)
                {
                    return -1;
                }
                
                cmd[0] = (byte)0x03;
                cmd[1] = (byte)0x23;
                cmd[2] = (byte)0x23;
                
                expect[0] = (byte)0xCC;
                expect[1] = (byte)0x03;
                expect[2] = (byte)0x40;
                expect[3] = (byte)0x40;

                if (cmd_process(cmd, cmd[0], expect, 4, 1, 1) != 0)
                {
                    return -1;
                }
                
                send(expect, 1);
                Thread.Sleep(2);

                return 0;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("cmd_ping:" + s.Message);
            }
        }

        /// <summary>
        /// Returns -1 if the sync fails, -2 if the ping fails, and 0 on success. It reports step 1
        /// of 2 after the sync and 2 of 2 after the ping.
        /// </summary>
        public int InitProtocal()
        {
            try
            {
                if (sync_baudrate() != 0)
                {
                    return -1;
                }
                report(1, 2, "Init");

                if (cmd_ping() != 0)
                {
                    return -2;
                }
                report(2, 2, "Init");

                return 0;

            }
            catch (System.Exception s)
            {
                throw new System.Exception("Luminary_Boot:InitProtocal:" + s.Message);
            }
        }

        /// <summary>
        /// Opens the file, sends the download command with address 0 and the full file length, and
        /// then sends one packet per 252-byte read until Read returns 0. After the last packet it
        /// sends the reset. Any failure, an unknown filetype or a stop throws an exception prefixed
        /// "Luminary_Boot:Transmit:", and the stream is closed in every case.
        /// </summary>
        public void Transmit(string filename, string filetype)
        {            
            FileStream file_strem = null;
            Int64 re_total, re_curr, addr;
            int read_len = 252;
            int len;
            bool file_end = false;
            byte[] Pkg = new byte[252];//原本是256，但結果時不時收到沒寫進flash的情況，只好改成252，剛好4整除
            try
            {
                file_strem = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);

                // Rounds up: a 1000-byte file gives 3 full packets with 244 bytes left over, so 4
                // packets.
                re_total = file_strem.Length / read_len;
                if (file_strem.Length % read_len > 0)
                {
                    re_total++;
                }
                rpt_log("packageTotalCnt:" + re_total + "\r\n");

                re_curr = 0;
                report(re_curr, re_total, "Ready");

                // The comparison is case-sensitive; "merge" and "loader" both start at address 0.
                if (filetype.Equals("merge") || filetype.Equals("loader"))
                {
                    addr = 0;
                }                
                else
                {
                    throw new System.Exception("unknown file type:" + filetype);
                }
                if (cmd_download(addr, file_strem.Length) != 0)
                {
                    throw new System.Exception("cmd download failed");
                }

                while (_run_flag)
                {                    
                    len = file_strem.Read(Pkg, 0, read_len);                    
                    if (len > 0)
                    {
                        // The patch applies only when _change_pkg_idx equals re_curr before its
                        // increment, which is the zero-based index of the packet just read; for
                        // example, 0 patches the first packet. A patch that does not match is
                        // still cleared and discarded. pkg_offset plus len must stay within 252.
                        if (_change_flag == true)//for error ram
                        {
                            if (_change_pkg_idx == re_curr)
                            {
                                for (int i = 0; i < _change_len; i++)
                                {
                                    Pkg[_change_pkg_offset + i] = _change_bytes[i];
                                }
                            }
                            _change_flag = false;
                            _change_bytes = null;
                            rpt_log("Change:" + _change_pkg_offset.ToString("X")+ "\r\n");
                        }

                        // re_curr becomes the one-based number of the packet being sent, which is
                        // used in the progress report and in the failure message.
                        re_curr++;
                        if (cmd_send_data(Pkg, len) != 0)
                        {
                            throw new System.Exception("cmd send data failed:" + re_curr);
                        }
                        report(re_curr, re_total, "send_data");
                    }
                    else
                    {                        
                        // A read of 0 means the end of the file; clearing the run flag ends the
                        // loop, and file_end tells this apart from a stop.
                        file_end = true;
                        _run_flag = false;
                    }
                }
                // A stop ends the loop before the end of the file: no reset then.
                if (!file_end)
                {
                    throw new System.Exception("stopped:" + re_curr);
                }
                report(re_curr, re_total, "Finished");

                // cmd_process sends nothing while the run flag is false, so it has to be set again
                // for the reset command to go out.
                _run_flag = true;//要reset
                if (cmd_reset() != 0)
                {
                    throw new System.Exception("reset failed");
                }
            }
            catch (System.Exception s)
            {
                throw new System.Exception("Luminary_Boot:Transmit:" + s.Message);
            }
            finally
            {
                // This also runs after success, so every later command on this instance returns -1
                // until run_flag is set to true again.
                _run_flag = false;
                try
                {
                    if (file_strem != null)
                    {
                        file_strem.Close();
                        file_strem.Dispose();
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Stores a patch for Transmit to apply to the next packet it reads. The patch is used at
        /// most once.
        /// </summary>
        public void ChangeBytes(byte[] cbyte, int pkg_offset, Int64 pkg_idx, int len)
        {
            try
            {
                // The flag is set last, so Transmit never sees it before the patch fields.
                _change_bytes = cbyte;
                _change_pkg_offset = pkg_offset;
                _change_pkg_idx = pkg_idx;
                _change_len = len;
                _change_flag = true;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("Luminary_Boot:ChangeBytes:" + s.Message);
            }
        }
        public string get_type()
        {
            return "LUMINARY_BOOT";
        }
        /// <summary>
        /// Clears the run flag. A Transmit in progress then stops before the end of the file and
        /// throws "stopped:" with the packet count.
        /// </summary>
        public void stop()
        {
            _run_flag = false;
        }
    }//class
}//myLibrary.yProtocol
