/*
 * Programs a microcontroller's flash through a serial bootloader that speaks line-based text
 * commands, using receive, send, progress and log callbacks supplied by the caller. InitProtocal
 * must run first: it synchronizes with '?', then sends the clock value and turns echo off.
 * Transmit reads the file in 256-byte packages. For each package, cmd_send_data writes it to a
 * fixed RAM address and copies it to the next 256-byte step of flash, and on the first one also
 * erases sectors 0 to 7 and patches a checksum word. Every command goes through cmd_process and
 * recv_response, and the volatile _run_flag ends all their loops.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using myLibrary.yTool;

namespace myLibrary.yProtocol
{
    public class LPC11C14_Boot : Interface_TxProto
    {
        /// <summary>
        /// recv returns how many bytes it placed in rbuf, and only a count above zero is treated as
        /// data. send writes slen bytes, report takes progress as current and total counts, and
        /// report_log takes text that is already formatted.
        /// </summary>
        public delegate int ck_recv(byte[] rbuf, int rlen);
        public delegate void ck_send(byte[] sbuf, int slen);
        public delegate void ck_report(long curr, long total, string msg);
        public delegate void ck_recv_clean();
        public delegate void report_log(string msg);

        private ck_recv     recv;
        private ck_send     send;
        private ck_report   report;
        private ck_recv_clean recv_clean;
        private report_log  rpt_log;

        private int         end_sector_num;
        /// <summary>
        /// Volatile so that a stop issued from another thread is seen by the send and receive
        /// loops. Clearing it makes cmd_process return -1 without sending and ends Transmit's read
        /// loop.
        /// </summary>
        private volatile bool    _run_flag;
        public bool           run_flag
        {
            get 
            {
                return _run_flag;
            }
            set
            {
                _run_flag = value;
            }
        }
        private volatile bool _change_flag;
        private byte[] _change_bytes;
        private int _change_pkg_offset;
        private long _change_pkg_idx;
        private int _change_len;
       
        public bool           change_flag
        {
            get 
            { 
                return _change_flag;
            }
            set
            {
                _change_flag = value;
            }
        }
 

        private UU_Encode uu_en_process=new UU_Encode();

        private long flash_addr;
        private string ram_addr;
    
        public LPC11C14_Boot(ck_recv recv_func, ck_send send_func, ck_report report_func, ck_recv_clean recv_clean, report_log rlog)
        {
            try
            {
                recv          = recv_func;
                send          = send_func;
                report        = report_func;
                this.recv_clean = recv_clean;
                rpt_log       = rlog;

                _change_flag    = false;
                _change_pkg_offset = 0;
                _change_pkg_idx = 0;
                _change_len = 0;
                _run_flag       = true;

                flash_addr = 0;
                // Kept as decimal text because it is spliced unchanged into the W and C commands:
                // 268435968 = 0x10000000 + 0x200.
                ram_addr = "268435968";//0x10000200
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("LPC1768_Boot:" + ex.Message);
            }
        }

        /// <summary>
        /// Collects incoming bytes into a 128-byte buffer and returns 0 as soon as expect_bytes
        /// appears anywhere in what has arrived, so an echo or extra bytes before the reply do no
        /// harm. It returns -1 when the deadline passes, when the buffer fills with no match, or
        /// when _run_flag is cleared. Only the timeout path logs the received bytes in hex.
        /// </summary>
        private int recv_response(byte[] expect_bytes, int expect_len, int timeout_sec)
        {
            try
            {
                byte[] rtmp = new byte[64];
                byte[] rbuf = new byte[128];
                int    rlen = 0;

                DateTime start = DateTime.Now;

                // 接收数据
                while (_run_flag && rlen < rbuf.Length)
                {
                    // Polling goes on even when nothing arrives: a zero result just falls through
                    // to the match and timeout checks.
                    int len=recv(rtmp, rtmp.Length);
                    if (len > 0)
                    {
                        for (int i = 0; i < len && rlen < rbuf.Length; i++)
                        {
                            rbuf[rlen++] = rtmp[i];
                        }
                    }
                    // Searches the whole accumulated buffer, not just this chunk, so a reply split
                    // over several reads still matches.
                    if (rlen > 0 && myGeneral.search_bytes_in_bytes(expect_bytes, expect_len, rbuf, rlen))
                    {
                        return 0;
                    }
                    TimeSpan elapsed = DateTime.Now - start;
                    // Compared in fractional seconds, so a timeout_sec of 1 waits a little over
                    // one second from the first poll.
                    if (elapsed.TotalSeconds > timeout_sec)
                    {
                        string rinfo=string.Format("LPC11C14_Boot:recv_response:{0}\r\n", rlen);
 
                        for (int i = 0; i < rlen; i++)
                        {
                            rinfo += "[" + i + "]:" + rbuf[i].ToString("X") + ",";
                        }
                        rinfo += "\r\n";
                        rpt_log(rinfo);
                        break;
                    }
                }

                return -1;
            }
            catch( System.Exception ex)
            {
                throw new System.Exception("LPC11C14_Boot:"+ex.Message);
            }
        }

        /// <summary>
        /// Resends the whole command and waits for the expected reply, up to retry times, and each
        /// attempt gets its own timeout. With retry 3 and one second, about three seconds pass at
        /// most before -1 is returned.
        /// </summary>
        private int cmd_process(byte[] cmd, int clen, byte[] expect, int elen, int retry, int tmout_sec)
        {
            try
            {
                for (int i = 0; i < retry && _run_flag; i++)
                {
                    // 发送指令
                    send(cmd, clen);
                    // 检测返回
                    if (recv_response(expect, elen, tmout_sec) == 0)
                    {
                        return 0;
                    }
           
                }

                return -1;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("cmd_process:" + ex.Message);
            }
        }

        // 自动波特率设置
        private int sync_baudrate()
        {
            try
            {
            byte[] sync_chr = new byte[1];
            sync_chr[0] = 0x3f;
            byte[] sync_return = System.Text.Encoding.Default.GetBytes("Synchronized\rOK\r\n");

            // Expects only the first 13 of the 17 bytes, 'Synchronized\r', in reply to '?', with
            // three tries of one second each.
            if (cmd_process(sync_chr, sync_chr.Length, sync_return, sync_return.Length - 4, 3, 1) != 0)
            {
                rpt_log("sync_baudrate step 1 failed\r\n");
                return -1;
            }

            // Sends 'Synchronized\r' back. The bootloader still echoes at this point, so the full
            // 17-byte string, the echo followed by 'OK\r\n', is the expected reply.
            if (cmd_process(sync_return, sync_return.Length - 4, sync_return, sync_return.Length, 3, 1) != 0)
            {
                rpt_log("sync_baudrate step 2 failed\r\n");
                return -1;
            }
         
                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("sync_baudrate:" + ex.Message);
            }
        }

        // 波特率设置
        private int before_trans()
        {
            try
            {
                //      发送 12000（Fosc）无应答
                byte[] cmd_clock_freq = System.Text.Encoding.Default.GetBytes("12000\rOK\r\n");

                // Sends only '12000\r' (10 bytes less 4) and, with echo still on, expects that
                // echo followed by 'OK\r\n'.
                if (cmd_process(cmd_clock_freq, cmd_clock_freq.Length- 4, cmd_clock_freq, cmd_clock_freq.Length, 3, 1) != 0)
                {
                    rpt_log("Send frequency failed\r\n");
                    return -1;
                }

                //      发送 A 0 指令，关闭回显
                byte[] cmd_send_A0 = System.Text.Encoding.Default.GetBytes("A 0\r0\r\n");

                // Sends 'A 0\r' (7 bytes less 3) and expects its echo plus the '0\r\n' result
                // code. Later commands expect only the result code, so this step must come before
                // them.
                if (cmd_process(cmd_send_A0, cmd_send_A0.Length - 3, cmd_send_A0, cmd_send_A0.Length, 3, 1) != 0)
                {
                    rpt_log("Echo off failed\r\n");
                    return -1;
                }
    
                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("sync_baudrate:" + ex.Message);
            }
        }

        // 解锁
        private int cmd_unlock()
        {
            try
            {
                // From here on, every command treats '0\r\n' as its success code, matched anywhere
                // in the reply.
                byte[] cmd_unlock = System.Text.Encoding.Default.GetBytes("U 23130\r");
                byte[] ret_OK     = System.Text.Encoding.Default.GetBytes("0\r\n");
                
                if (cmd_process(cmd_unlock, cmd_unlock.Length, ret_OK, ret_OK.Length,3,1) != 0)
                {
                    rpt_log("cmd_unlock failed\r\n");
                    return -1;
                }

                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("cmd_unlock:" + ex.Message);
            }
        }

        // 选择扇区
        private int cmd_prepare_all()
        {
            try
            {
            // Covers sectors 0 to 7. ram2flash issues this prepare again before every copy.
            byte[] cmd_prepare_all = System.Text.Encoding.Default.GetBytes("P 0 7\r");
            byte[] ret_OK = System.Text.Encoding.Default.GetBytes("0\r\n");

            if (cmd_process(cmd_prepare_all, cmd_prepare_all.Length, ret_OK, ret_OK.Length,3,1) != 0)
            {
                rpt_log("cmd_prepare_all failed\r\n");
                return -1;
            }
         
                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("cmd_unlock:" + ex.Message);
            }
        }

        private int cmd_erase_all()
        {
            try
            {
            byte[] cmd_erase_all = System.Text.Encoding.Default.GetBytes("E 0 7\r");
            byte[] ret_OK        = System.Text.Encoding.Default.GetBytes("0\r\n");

            if (cmd_process(cmd_erase_all, cmd_erase_all.Length, ret_OK, ret_OK.Length,3,1) != 0)
            {
                rpt_log("cmd_erase_all failed\r\n");
                return -1;
            }
         
                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("cmd_unlock:" + ex.Message);
            }
        }

        // 下载到 RAM
        private int cmd_w_ram(string add_str, string len_str)
        {
            try
            {
                // Addresses and lengths go out as decimal text, for example 'W 268435968 256\r'.
                byte[] cmd_w_ram = System.Text.Encoding.Default.GetBytes("W "+add_str+" "+len_str+"\r");
                byte[] ret_OK    = System.Text.Encoding.Default.GetBytes("0\r\n");

                if (cmd_process(cmd_w_ram, cmd_w_ram.Length, ret_OK, ret_OK.Length,3,1) != 0)
                {
                    rpt_log("cmd_w_ram failed\r\n");
                    return -1;
                }

                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("cmd_unlock:" + ex.Message);
            }
        }

        // 烧录
        private int cmd_ram2flash(long flash_address)
        {
            try
            {
                // For the second package flash_address is 256, which gives 'C 256 268435968
                // 256\r': copy 256 bytes from the RAM buffer to flash offset 256.
                byte[] cmd_ram2flash = System.Text.Encoding.Default.GetBytes("C " + flash_address.ToString() + " " + ram_addr + " 256\r");
                byte[] ret_OK = System.Text.Encoding.Default.GetBytes("0\r\n");

                if (cmd_process(cmd_ram2flash, cmd_ram2flash.Length, ret_OK, ret_OK.Length,3,1) != 0)
                {
                    rpt_log("cmd_ram2flash failed\r\n");
                    return -1;
                }

                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("cmd_unlock:" + ex.Message);
            }
        }

        private int cmd_checksum(byte[] checksum_data)
        {
            try
            {
                // The checksum line is acknowledged with 'OK\r\n' rather than the '0\r\n' code the
                // other commands use.
                byte[] ret_OK = System.Text.Encoding.Default.GetBytes("OK\r\n");

                if (cmd_process(checksum_data, checksum_data.Length, ret_OK, ret_OK.Length, 3, 1) != 0)
                {
                    rpt_log("cmd_checksum failed\r\n");
                    return -1;
                }
           
                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("cmd_unlock:" + ex.Message);
            }
        }

        // 下载文件内容到 RAM 中
        private int write_ram(byte[] fdata, int flen)
        {
            try
            {
                // For each package: unlock, announce a 256-byte write to ram_addr, stream the
                // encoded lines, then send the last list entry through cmd_checksum and wait for
                // its acknowledgement. It returns -1, -2 or -3 depending on which step failed.
                ArrayList code_buff=new ArrayList();
                // 解锁
                if (cmd_unlock() != 0)
                {
                    return -1;
                }

                if (cmd_w_ram(ram_addr, "256") != 0)
                {
                    return -2;
                }

                byte[] send_buf;

                code_buff = uu_en_process.encode_512(fdata, flen);
                // A null or empty list skips both the data and the checksum, and the method still
                // returns 0.
                if (code_buff != null && code_buff.Count > 0)
                {
                    // Every entry except the last is sent without waiting for a reply. The last
                    // one is held back for cmd_checksum.
                    for (int i = 0; i < code_buff.Count - 1; i++)
                    {
                        send_buf = (byte[])code_buff[i];
                        send(send_buf, send_buf.Length);
                    }

                    if (cmd_checksum((byte[])code_buff[code_buff.Count - 1]) != 0)
                    {
                        return -3;
                    }
                }

                return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("write_ram:" + ex.Message);
            }
        }

        // 擦除整个Flash
        private int erase_all_flash()
        {
            try
            {
            // 解锁
            if (cmd_unlock() != 0)
            {
                return -1;
            }
            if (cmd_prepare_all() != 0)
            {
                return -1;
            }

            // 全片擦除
            if (cmd_erase_all() != 0)
            {
                return -1;
            }
            return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("erase_all_flash:" + ex.Message);
            }
        }

        private int ram2flash(long flash_address)
        {
            try
            {
            if (cmd_prepare_all() != 0)
            {
                return -1;
            }

            if (cmd_ram2flash(flash_address) != 0)
            {
                return -1;
            }

            return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("erase_all_flash:" + ex.Message);
            }
        }

        /// <summary>
        /// Reads bytes 0 to 27 as seven little-endian 32-bit words and writes into bytes 28 to 31
        /// the value that makes all eight words add up to zero modulo 2^32. For example, if the
        /// seven words sum to 0x10, the stored word is 0xFFFFFFF0, written as F0 FF FF FF. The
        /// array is changed in place and must hold at least 32 bytes.
        /// </summary>
        private void set_user_valid_code(byte[] file_data)
        {
            try
            {
            int sum = 0, temp;
            int idx = 0;
            for (int i = 0; i < 7; i++)
            {
                temp = 0;
                for (int j = 0; j < 4; j++)
                {
                    // Shifting a byte left by 24 can make temp negative. In the default unchecked
                    // context int addition wraps, which keeps the low 32 bits, the only ones used,
                    // right.
                    temp += (file_data[idx++] << (j * 8));
                }
                sum += temp;
            }
            // This equals -sum mod 2^32. A negative sum such as -16 gives 0x100000010, which the
            // cast cuts back to 16.
            int user_valid_code = (int)(0x100000000L - sum);
            for (int i = 0; i < 4; i++)
            {
                file_data[idx++] = (byte)((user_valid_code >> (i * 8)) & 0xff);
            }

            }
            catch(System.Exception ex)
            {
                throw new System.Exception("set_user_valid_code:" + ex.Message);
            }
        }

        /// <summary>
        /// Burns one 256-byte package at flash_addr. A flash_addr of 0 marks the first package,
        /// which first triggers the erase of sectors 0 to 7 and the checksum patch. It returns -2
        /// if the erase fails, -1 if the RAM write fails and -3 if the copy fails.
        /// </summary>
        private int cmd_send_data(byte[] file_data, int dlen)
        {
            try
            {
            if (flash_addr == 0)
            {
                // 擦除全片
                if (erase_all_flash() != 0)
                {
                    return -2;
                }
            
                // 设置 user valid code
                set_user_valid_code(file_data);
            }

            // 下载到 RAM
            if (write_ram(file_data, dlen) != 0)
            {
                return -1;
            }

            // 烧录到 FLASH
            if (ram2flash(flash_addr) != 0)
            {
                return -3;
            }
            // Advanced only after a successful copy, so packages land at 0, 256, 512 and so on.
            flash_addr += 0x00000100;
                
            return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("cmd_send_data:" + ex.Message);
            }
        }

        /// <summary>
        /// Counts 4 KB sectors (0x1000) for the first 64 KB and 32 KB sectors (0x8000) beyond that,
        /// rounding up, and returns the index of the last sector. For example, 0x2100 bytes is 2
        /// full sectors plus a remainder, so 3 sectors and index 2. 0x14000 bytes gives 16 + 1 = 17
        /// sectors and index 16. A length of 0 returns -1.
        /// </summary>
        private int set_end_sector_num(long flen)
        {
            try
            {
            int sec_num = 0;

            if (flen <= 0x00010000)
            {
                sec_num = (int)(flen / 0x00001000);
                if ((flen % 0x00001000) > 0)
                {
                    sec_num++;
                }
            }
            else
            {
                sec_num = 0x10;
                flen -= 0x00010000;
                sec_num += (int)(flen / 0x00008000);
                if ((flen % 0x00008000) > 0)
                {
                    sec_num++;
                }
            }

            return sec_num-1;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("set_end_sector_num:" + ex.Message);
            }
        }

        // 该方法定义了协议初始化流程
        public int InitProtocal()
        {
            try
            {
            // 自动选择波特率
            if (sync_baudrate() != 0)
            {
                return -1;
            }

            // Progress is reported as step 1 of 2 after sync and step 2 of 2 after the clock and
            // echo setup. A result of -1 or -2 tells which stage failed.
            report(1,2,"Init");

            // 波特率设置
            if (before_trans() != 0)
            {
                return -2;
            }

            report(2,2,"Init");

            rpt_log("InitProtocal OK\r\n");
            return 0;
            }
            catch(System.Exception ex)
            {
                throw new System.Exception("LPC1768_Boot:InitProtocal:"+ex.Message);
            }
        }

        // 该方法定义了协议的传输流程
        public void Transmit(string filename,string filetype)
        {
            // Expects InitProtocal to have succeeded first. Burns the file package by package, in
            // order. A failed package throws with its number and the code from cmd_send_data, and
            // a stop before end of file throws 'stopped'. The stream is closed on every path.
            FileStream mStream=null;
            try
            {
            int res;
            long packageNo;
            byte[] packageData=new byte[256];
            int   ctrlSize = 256;
            mStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);

            // Files of 0x8000 bytes (32 KB) or more are rejected before anything is sent.
            if (mStream.Length >= 0x8000)
            {
                throw new System.Exception("LPC11C14_Boot:Transmit:File length >= 0x00008000");
            }
            // Ceiling of the length over 256: a 1000-byte file is 3 full packages plus 232 bytes,
            // so 4 packages.
            long mPackageTotalCnt = mStream.Length / ctrlSize;
            if ((mStream.Length % ctrlSize) > 0)
            {
                mPackageTotalCnt++;
            }
            rpt_log("packageTotalCnt:" + mPackageTotalCnt+"\r\n");
            packageNo = 0;
            report(packageNo, mPackageTotalCnt, "Ready");

            // 'merge' and 'loader' are both accepted and then handled the same way. Any other
            // value throws, but only after the 'Ready' report has gone out.
            if (!filetype.Equals("merge") && !filetype.Equals("loader"))
            {
                throw new System.Exception("unknown file type:" + filetype);
            }

            end_sector_num = set_end_sector_num(mStream.Length);

            // Reset to 0 so that the first package erases flash and gets the checksum patch.
            flash_addr = 0;

            bool file_end = false;
            while (_run_flag)
            {
                int readLen = mStream.Read(packageData, 0, ctrlSize);
                if (readLen > 0)
                {
                    // Pads a short last package with 0xff so a full 256 bytes are always written.
                    // Because packageData is reused, this also overwrites bytes left over from the
                    // previous package.
                    if (readLen < ctrlSize)
                    {
                        for (int i = readLen; i < ctrlSize; i++)
                        {
                    	    packageData[i] = 0xff;
                        }
                    }
                    packageNo++;
                    if ((res = cmd_send_data(packageData, ctrlSize)) != 0)
                    {
                        throw new System.Exception("cmd send data failed:" + packageNo + ",e:" + res);
                    }
                    report(packageNo, mPackageTotalCnt, "send_data");
                }
                else
                {
                    // Clearing _run_flag ends the loop, but it also leaves the instance stopped.
                    // Later InitProtocal or Transmit calls fail at once until run_flag is set true
                    // again.
                    file_end = true;
                    _run_flag = false;
                }
            }
            // A stop ends the loop before the end of the file.
            if (!file_end)
            {
                throw new System.Exception("stopped:" + packageNo);
            }
          }//end try
          catch (System.Exception ex)
          {
               // Adds a prefix to every failure, including nested ones that already carry their
               // own method prefixes.
               throw new System.Exception("LPC1768_Boot:Transmit:" + ex.Message);
          }
          finally
          {
            // Errors from closing are swallowed so they never replace the exception thrown from
            // the try block.
            try
            {
                if (mStream != null)
                {
                    mStream.Close();
                }
            }
            catch { }
          }
        }

         public void ChangeBytes(byte[] cbyte, int pkg_offset, long pkg_idx, int len)
        {
        }

        public void stop()
        {
            // Only raises a signal: loops see it at their next check, so a recv call already under
            // way finishes first.
            _run_flag = false;
        }

        public string get_type()
        {
            // A fixed name for this protocol, returned whatever the state.
            return "LPC11C14_BOOT";
        }
    }
}
