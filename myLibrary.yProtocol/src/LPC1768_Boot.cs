/*
 * Runs a serial bootloader session that writes a binary file into flash 512 bytes at a time, using
 * send and receive callbacks supplied by the caller. InitProtocal must run first: it synchronises
 * by sending '?' and 'Synchronized', sends "12000", and runs the step the log calls echo off.
 * After that, command replies are matched as "0\r\n". Transmit reads the file in 512-byte blocks,
 * and cmd_send_data handles each one: on the first block it erases flash and patches the check
 * word, then it uploads the block to a fixed RAM address as uuencoded lines from UU_Encode and
 * copies it to flash_addr, which advances by 512. Every command goes through cmd_process, which
 * resends it and waits in recv_response until the expected bytes appear, a timeout passes, or
 * _run_flag is cleared.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using myLibrary.yTool;

namespace myLibrary.yProtocol
{
    public class LPC1768_Boot : Interface_TxProto
    {
        /// <summary>
        /// recv must return the number of bytes it placed in rbuf, at most rlen. Zero or less means
        /// nothing has arrived yet, and recv_response keeps polling.
        /// </summary>
        public delegate int ck_recv(byte[] rbuf, int rlen);
        public delegate void ck_send(byte[] sbuf, int slen);
        /// <summary>
        /// report receives the current and total block counts plus a stage label.
        /// </summary>
        public delegate void ck_report(Int64 curr, Int64 total, string msg);
        public delegate void ck_recv_clean();
        public delegate void report_log(string msg);

        ck_recv recv;
        ck_send send;
        ck_report report;
        ck_recv_clean recv_clean;
        report_log rpt_log;

        private int end_sector_num;

        private UU_Encode uu_en_process = new UU_Encode();

        /// <summary>
        /// Read inside every polling and retry loop and cleared by stop() or at the end of
        /// Transmit; volatile makes a clear from another thread visible to those loops.
        /// </summary>
        volatile bool _run_flag;
        volatile bool _change_flag;

        byte[] _change_bytes;
        int _change_pkg_offset;
        Int64 _change_pkg_idx;
        int _change_len;


        /// <summary>
        /// Transmit leaves the flag false after a finished transfer, and cmd_process sends nothing
        /// while it is false, so it must be set true before the instance is used again.
        /// </summary>
        public bool run_flag
        {
            set { _run_flag = value; }
            get { return _run_flag; }
        }
        public bool change_flag
        {
            set { _change_flag = value; }
            get { return _change_flag; }
        }

        /// <summary>
        /// Flash destination for the next 512-byte block. Zero marks the first block, which
        /// triggers the erase and the check-word patch in cmd_send_data.
        /// </summary>
        Int64 flash_addr;
        /// <summary>
        /// RAM address in decimal text, used both as the W upload target and as the C copy source,
        /// so the two commands refer to the same buffer.
        /// </summary>
        string ram_addr;

        public LPC1768_Boot(ck_recv recv_func, ck_send send_func
        , ck_report report_func, ck_recv_clean recv_clean, report_log rlog)
        {
            try
            {
                recv = recv_func;
                send = send_func;
                report = report_func;
                this.recv_clean = recv_clean;
                rpt_log = rlog;

                _change_flag = false;
                _change_pkg_offset = 0;
                _change_pkg_idx = 0;
                _change_len = 0;
                _run_flag = true;

                flash_addr = 0;
                ram_addr = "268435968";
            }
            catch (Exception ex)
            {
                throw new Exception("LPC1768_Boot:" + ex.Message);
            }
        }

        /// <summary>
        /// Collects the reply into a 128-byte window and returns 0 as soon as
        /// myGeneral.search_bytes_in_bytes reports the expected bytes in it; otherwise it returns
        /// -1.
        /// </summary>
        int recv_response(byte[] expect_bytes, int expect_len, int timeout_sec)
        {
            try
            {
                #region received response
                DateTime start_time;
                TimeSpan ts;

                byte[] temp_buf = new byte[64];
                byte[] rbuf = new byte[128];
                int rlen = 0;

                start_time = DateTime.Now;
                // The window never slides. Once 128 bytes have arrived without a match, the loop
                // ends and -1 is returned without the timeout log.
                while (_run_flag && rlen < rbuf.Length)
                {
                    int len = recv(temp_buf, temp_buf.Length);
                    if (len > 0)
                    {
                        for (int i = 0; i < len && rlen < rbuf.Length; i++)
                        {
                            rbuf[rlen++] = temp_buf[i];
                        }
                    }

                    // The search reruns over the whole window after each read, so a reply split
                    // across several reads is still found.
                    if (rlen > 0 && myGeneral.search_bytes_in_bytes(expect_bytes, expect_len, rbuf, rlen))
                    {
                        return 0;
                    }

                    ts = DateTime.Now - start_time;
                    // The timeout counts from the start of this call, not from the last byte
                    // received. When it expires, the bytes received are logged in hex.
                    if (ts.TotalSeconds > timeout_sec)
                    {
                        {
                            string rstr = "LPC1768_Boot:recv_response:" + rlen + "\r\n";
                            for (int i = 0; i < rlen; i++)
                            {
                                rstr += "[" + i + "]:" + rbuf[i].ToString("X") + ",";
                            }
                            rstr += "\r\n";
                            rpt_log(rstr);
                        }
                        break;
                    }
                }
                #endregion
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("LPC1768_Boot:" + ex.Message);
            }
        }

        /// <summary>
        /// Each attempt resends the full command and waits up to tmout_sec seconds, so with retry 3
        /// and timeout 1 a silent target fails after about three seconds. Returns 0 on the first
        /// match, or -1 when the retries run out or the run flag is cleared.
        /// </summary>
        int cmd_process(byte[] cmd, int clen, byte[] expect, int elen, int retry, int tmout_sec)
        {
            try
            {
                for (int i = 0; i < retry && _run_flag; i++)
                {
                    #region send response
                    send(cmd, clen);
                    if (recv_response(expect, elen, tmout_sec) == 0)
                    {
                        return 0;
                    }
                    #endregion
                }
                return -1;
            }
            catch (Exception ex)
            {
                throw new Exception("cmd_process:" + ex.Message);
            }
        }

        int sync_baudrate()
        {
            try
            {
                #region sync_baudrate
                byte[] cmd = new byte[1];
                cmd[0] = (byte)'?';
                // This string is 17 bytes long. Length - 4 is 13, so step 1 only waits for
                // "Synchronized\r" after sending '?'.
                byte[] expect = Encoding.Default.GetBytes("Synchronized\rOK\r\n");

                if (cmd_process(cmd, cmd.Length, expect, expect.Length - 4, 3, 1) != 0)
                {
                    rpt_log("sync_baudrate step 1 failed\r\n");
                    return -1;
                }

                // Step 2 sends those same 13 bytes back and waits for all 17: the target's echo of
                // the word followed by "OK\r\n".
                byte[] send_bytes = expect;
                int send_len = expect.Length - 4;
                if (cmd_process(send_bytes, send_len, expect, expect.Length, 3, 1) != 0)
                {
                    rpt_log("sync_baudrate step 2 failed\r\n");
                    return -1;
                }
                return 0;
                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("sync_baudrate:" + ex.Message);
            }
        }

        int before_trans()
        {
            try
            {
                #region frequency and echo
                // Sends the first 6 bytes, "12000\r", and expects the whole 10-byte string,
                // meaning the echo plus "OK\r\n". The failure log calls this value the frequency.
                byte[] send_bytes = Encoding.Default.GetBytes("12000\rOK\r\n");
                int send_len = send_bytes.Length - 4;
                if (cmd_process(send_bytes, send_len, send_bytes, send_bytes.Length, 3, 1) != 0)
                {
                    rpt_log("Send frequency failed\r\n");
                    return -1;
                }
                // Sends "A 0\r" (7 - 3 = 4 bytes) and expects it echoed and followed by "0\r\n".
                // Commands after this step expect only "0\r\n", with no echo.
                send_bytes = Encoding.Default.GetBytes("A 0\r0\r\n");
                send_len = send_bytes.Length - 3;
                if (cmd_process(send_bytes, send_len, send_bytes, send_bytes.Length, 3, 1) != 0)
                {
                    rpt_log("Echo off failed\r\n");
                    return -1;
                }
                #endregion
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("sync_baudrate:" + ex.Message);
            }
        }

        int cmd_unlock()
        {
            try
            {
                // From here on each command is sent whole, and finding "0\r\n" in the reply counts
                // as success.
                byte[] send_bytes = Encoding.Default.GetBytes("U 23130\r");
                int send_len = send_bytes.Length;
                byte[] expect = Encoding.Default.GetBytes("0\r\n");
                if (cmd_process(send_bytes, send_len, expect, expect.Length, 3, 1) != 0)
                {
                    rpt_log("cmd_unlock failed\r\n");
                    return -1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("cmd_unlock:" + ex.Message);
            }
        }

        int cmd_prepare_all()
        {
            try
            {
                // The range arguments are fixed. The same prepare command runs before the erase
                // and again before every copy.
                byte[] send_bytes = Encoding.Default.GetBytes("P 0 29\r");
                int send_len = send_bytes.Length;
                byte[] expect = Encoding.Default.GetBytes("0\r\n");
                if (cmd_process(send_bytes, send_len, expect, expect.Length, 3, 1) != 0)
                {
                    rpt_log("cmd_prepare_all failed\r\n");
                    return -1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("cmd_unlock:" + ex.Message);
            }
        }

        int cmd_erase_all()
        {
            try
            {
                byte[] send_bytes = Encoding.Default.GetBytes("E 0 29\r");
                int send_len = send_bytes.Length;
                byte[] expect = Encoding.Default.GetBytes("0\r\n");
                if (cmd_process(send_bytes, send_len, expect, expect.Length, 3, 1) != 0)
                {
                    rpt_log("cmd_erase_all failed\r\n");
                    return -1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("cmd_unlock:" + ex.Message);
            }
        }

        int cmd_w_ram(string add_str, string len_str)
        {
            try
            {
                // Announces a RAM write of len_str bytes at add_str; the data lines follow from
                // write_ram after this succeeds.
                byte[] send_bytes = Encoding.Default.GetBytes("W "
                + add_str + " " + len_str + "\r");
                int send_len = send_bytes.Length;
                byte[] expect = Encoding.Default.GetBytes("0\r\n");
                if (cmd_process(send_bytes, send_len, expect, expect.Length, 3, 1) != 0)
                {
                    rpt_log("cmd_w_ram failed\r\n");
                    return -1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("cmd_unlock:" + ex.Message);
            }
        }

        int cmd_ram2flash(Int64 flash_address)
        {
            try
            {
                // The flash address is written in decimal. The size 512 must match the upload size
                // in write_ram and the step added in cmd_send_data.
                byte[] send_bytes = Encoding.Default.GetBytes("C "
                + flash_address + " " + ram_addr + " 512\r");
                int send_len = send_bytes.Length;
                byte[] expect = Encoding.Default.GetBytes("0\r\n");
                if (cmd_process(send_bytes, send_len, expect, expect.Length, 3, 1) != 0)
                {
                    rpt_log("cmd_ram2flash failed\r\n");
                    return -1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("cmd_unlock:" + ex.Message);
            }
        }

        /// <summary>
        /// checksum_data is the last element from UU_Encode.encode_512, the decimal byte sum
        /// followed by "\r\n". Success needs "OK\r\n" in the reply.
        /// </summary>
        int cmd_checksum(byte[] checksum_data)
        {
            try
            {
                byte[] expect = Encoding.Default.GetBytes("OK\r\n");
                if (cmd_process(checksum_data, checksum_data.Length, expect, expect.Length, 3, 1) != 0)
                {
                    rpt_log("cmd_checksum failed\r\n");
                    return -1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("cmd_unlock:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns -1 if unlock fails, -2 if the W command is refused, -3 if the checksum is not
        /// acknowledged, and 0 otherwise.
        /// </summary>
        int write_ram(byte[] fdata, int flen)
        {
            try
            {
                ArrayList uu_en_list = new ArrayList();

                if (cmd_unlock() != 0) return -1;
                if (cmd_w_ram(ram_addr, "512") != 0) return -2;

                #region UUencode
                uu_en_list = uu_en_process.encode_512(fdata, flen);
                if (uu_en_list != null && uu_en_list.Count > 0)
                {
                    byte[] snddata;
                    // Data lines are sent back to back without waiting for any reply; only the
                    // checksum line after them goes through cmd_process.
                    for (int i = 0; i < uu_en_list.Count - 1; i++)
                    {
                        snddata = (byte[])uu_en_list[i];
                        send(snddata, snddata.Length);
                    }

                    if (cmd_checksum((byte[])uu_en_list[uu_en_list.Count - 1]) != 0)
                    {
                        return -3;
                    }
                }
                #endregion
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("write_ram:" + ex.Message);
            }
        }

        int erase_all_flash()
        {
            try
            {
                #region erase all flash
                // Unlock, prepare and erase run in this order, and the first failure stops the
                // sequence with -1.
                if (cmd_unlock() != 0) return -1;
                if (cmd_prepare_all() != 0) return -1;
                if (cmd_erase_all() != 0) return -1;
                #endregion
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("erase_all_flash:" + ex.Message);
            }
        }

        int ram2flash(Int64 flash_address)
        {
            try
            {
                // Prepare is sent again before every copy, not only once after the erase.
                if (cmd_prepare_all() != 0) return -1;
                if (cmd_ram2flash(flash_address) != 0) return -1;
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("erase_all_flash:" + ex.Message);
            }
        }

        void set_user_valid_code(byte[] file_data)
        {
            try
            {
                // Reads bytes 0 to 27 as seven little-endian 32-bit words, sums them with
                // wraparound, and writes the two's complement into bytes 28 to 31, so all eight
                // words sum to zero modulo 2^32. For example, a sum of 0x10 writes F0 FF FF FF.
                // The buffer is changed in place.
                int temp;
                int sum = 0;
                int complement;

                int idx = 0;

                for (int i = 0; i < 7; i++)
                {
                    temp = 0;
                    for (int j = 0; j < 4; j++)
                    {
                        temp += (file_data[idx++] << (j * 8));
                    }
                    sum += temp;
                }
                // sum may be negative after wrapping, but the long subtraction followed by the
                // cast to int still leaves the low 32 bits equal to minus sum.
                complement = (int)(0x100000000L - sum);
                for (int i = 0; i < 4; i++)
                {
                    file_data[idx++] = (byte)((complement >> (i * 8)) & 0xFF);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("set_user_valid_code:" + ex.Message);
            }
        }

        int cmd_send_data(byte[] file_data, int dlen)
        {
            try
            {
                // Only the block at address zero erases flash and gets the check word. Both happen
                // before write_ram, so the patched bytes are the ones uploaded.
                if (flash_addr == 0)
                {
                    if (erase_all_flash() != 0) return -2;
                    set_user_valid_code(file_data);
                }

                if (write_ram(file_data, dlen) != 0)
                {
                    return -1;
                }


                // Returns -2 for the erase, -1 for the upload and -3 for the copy. flash_addr
                // advances only after a successful copy.
                if (ram2flash(flash_addr) != 0)
                {
                    return -3;
                }

                flash_addr += 512;

                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("cmd_send_data:" + ex.Message);
            }
        }

        /// <summary>
        /// Maps a length to the index of the last sector it touches, counting sixteen 0x1000-byte
        /// sectors followed by 0x8000-byte ones. For example, 0x1001 needs 2 sectors and returns 1,
        /// 0x10000 returns 15, 0x12000 needs 16 + 1 and returns 16, and a length of 0 returns -1.
        /// </summary>
        int set_end_sector_num(Int64 flen)
        {
            try
            {
                int ret = 0;
                if (flen <= 0x10000)
                {
                    ret = (int)(flen / 0x1000);
                    if ((flen % 0x1000) > 0) ret++;
                }
                else
                {
                    ret = 16;//sector 0-15
                    Int64 rem = flen - 0x10000;
                    ret += (int)(rem / 0x8000);
                    if ((rem % 0x8000) > 0) ret++;
                }
                return ret - 1;
            }
            catch (Exception ex)
            {
                throw new Exception("set_end_sector_num:" + ex.Message);
            }
        }

        //Interface_TxProto
        public int InitProtocal()
        {
            try
            {
                // Returns -1 if synchronisation fails and -2 if the setup step fails; report shows
                // progress as 1 of 2 and then 2 of 2.
                if (sync_baudrate() != 0)
                {
                    return -1;
                }
                report(1, 2, "Init");

                if (before_trans() != 0)
                {
                    return -2;
                }
                report(2, 2, "Init");

                rpt_log("InitProtocal OK\r\n");

                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("LPC1768_Boot:InitProtocal:" + ex.Message);
            }
        }

        //Interface_TxProto
        public void Transmit(string filename, string filetype)
        {
            FileStream file_obj = null;
            try
            {
                #region Transmit

                byte[] snddata = new byte[512];
                int uulen = 512;
                long total_cnt;

                #region open file
                file_obj = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);

                // Files over 512 KiB are rejected before anything is sent.
                if (file_obj.Length > 512 * 1024)
                {
                    throw new Exception("LPC1768_Boot:Transmit:File length > 0x00080000");
                }

                // The block count rounds up: 1300 bytes give 2 full blocks plus 276 bytes, so 3.
                total_cnt = file_obj.Length / uulen;
                if (file_obj.Length % uulen > 0)
                {
                    total_cnt++;
                }
                rpt_log("packageTotalCnt:" + total_cnt + "\r\n");
                #endregion

                #region process
                Int64 curr_cnt = 0;
                report(curr_cnt, total_cnt, "Ready");

                // Both accepted types are handled the same way by the code below.
                if (!(filetype.Equals("merge") || filetype.Equals("loader")))
                {
                    throw new Exception("unknown file type:" + filetype);
                }

                end_sector_num = set_end_sector_num(file_obj.Length);
                // Resetting this to zero makes the first block erase flash again on every call.
                flash_addr = 0;

                bool file_end = false;
                while (_run_flag)
                {
                    int len;
                    len = file_obj.Read(snddata, 0, uulen);

                    if (len > 0)
                    {
                        // A short read would leave bytes from the previous block after len, so the
                        // tail is filled with 0xFF and a full 512 bytes are always sent.
                        if (len < uulen)
                        {
                            for (int i = len; i < uulen; i++)
                            {
                                snddata[i] = 0xFF;
                            }
                        }

                        curr_cnt++;

                        int retval;
                        if ((retval = cmd_send_data(snddata, uulen)) != 0)
                        {
                            throw new Exception("cmd send data failed:" + curr_cnt + ",e:" + retval);
                        }
                        report(curr_cnt, total_cnt, "send_data");
                    }
                    else
                    {
                        // Read returning 0 is the only normal exit. Clearing _run_flag ends the
                        // loop and leaves the flag false afterwards.
                        file_end = true;
                        _run_flag = false;
                    }
                }
                // A stop ends the loop before the end of the file.
                if (!file_end)
                {
                    // curr_cnt here is the number of blocks counted before the stop was seen.
                    throw new Exception("stopped:" + curr_cnt);
                }

                #endregion
                #endregion

            }
            catch (Exception ex)
            {
                // Every failure reaches the caller as one Exception whose message carries the
                // nested prefixes. A stop during a command makes that command fail, so it shows up
                // as a failed block rather than as "stopped".
                throw new Exception("LPC1768_Boot:Transmit:" + ex.Message);
            }
            finally
            {
                // Closing the file is attempted on every exit, and any error from the close is
                // ignored.
                try { if (file_obj != null) file_obj.Close(); }
                catch { }
            }
        }

        //Interface_TxProto
        public void ChangeBytes(byte[] cbyte, int pkg_offset, long pkg_idx, int len)
        {
            // Always throws, so callers cannot alter bytes during a transfer with this protocol.
            throw new NotSupportedException();
        }

        //Interface_TxProto
        public void stop()
        {
            // Only clears the flag. recv_response notices it on its next poll and cmd_process
            // before its next retry.
            _run_flag = false;
        }

        //Interface_TxProto
        public string get_type()
        {
            return "LPC1768_BOOT";
        }



    }
}
