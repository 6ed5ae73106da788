/*
 * Sends a text command to a device through delegates the caller supplies, then polls for its
 * reply. The constructor stores the send, receive, receive-clean and report callbacks. do_cmd
 * clears pending input, sends the encoded command, and gathers received bytes until the library
 * search finds "A:" or "E:" in them, with 0x0D (carriage return) passed as the terminator. If
 * neither marker arrives, it gives up after a set number of polls.
 */
using System;
using System.Text;

using myLibrary.yTool;

namespace Aport212PrdTool
{
    public class commandSet_process
    {
        private ck_recv recv;
        private ck_send send;
        private ck_report report;
        private ck_recv_clean recv_clean;

        /// <summary>
        /// Marked volatile so a flag set on one thread is seen by another. do_cmd itself never
        /// reads it.
        /// </summary>
        private volatile bool _run_flag;
        public bool run_flag
        {
            set { this._run_flag = value; }
            get { return this._run_flag; }
        }
        public commandSet_process(ck_recv recv_func, ck_send send_func, ck_report report_func, ck_recv_clean recv_clean)
        {
            try
            {
                this.recv = recv_func;
                this.send = send_func;
                this.report = report_func;
                this.recv_clean = recv_clean;
            }
            catch(Exception e){throw new Exception ("commandSet_process:"+e.Message);}
        }
        /// <summary>
        /// Returns the whole gathered reply as text, or null if no marker is found within tmout_cnt
        /// polls. Any exception is rethrown with a "do_cmd:" prefix.
        /// </summary>
        public string do_cmd(string cmd_str, int tmout_cnt)
        {
            try
            {
                //do send
                byte[] bCmd = null;
                byte[] rBuf = new byte[1024];
                byte[] recv_buf = new byte[512];

                int rLen;
                int rtr_idx = 0;
                string found_line = "";
                // Stale input is discarded first so that a reply left over from an earlier command
                // is not taken as this command's answer.
                this.recv_clean();
                bCmd = Encoding.Default.GetBytes(cmd_str);
                send(bCmd, bCmd.Length);

                Console.Write("s_cmd:" +bCmd.Length+"\r\n");
                //wait  recv
                for (int idx = 0; idx < tmout_cnt && (rtr_idx < rBuf.Length); idx++)
                {
                    rLen = recv(recv_buf, recv_buf.Length);
                    if (rLen > 0)
                    {
                        for (int idx_1 = 0; idx_1 < rLen && (rtr_idx < rBuf.Length); idx_1++)
                            rBuf[rtr_idx++] = recv_buf[idx_1];

                        // The search covers every byte gathered so far, so a marker split across
                        // two reads is still found. "A:" is checked before "E:".
                        if(myLibrary.yTool.myGeneral.search_string_in_bytes("A:",rBuf,rtr_idx,0x0D,ref found_line))
                        {
                            Console.Write("recv A:\r\n");
                            return myLibrary.yTool.myConvert.byte2str(rBuf, 0,rtr_idx);
                        }
                        if (myLibrary.yTool.myGeneral.search_string_in_bytes("E:", rBuf, rtr_idx, 0x0D, ref found_line))
                        {
                            
                            Console.Write("recv E:\r\n");
                            return myLibrary.yTool.myConvert.byte2str(rBuf, 0, rtr_idx);
                        }
                    }
                    System.Threading.Thread.Sleep(500);

                }

                // On timeout, any partial bytes are printed as unpadded hex. For example, bytes
                // 0x41 0x0A print as "41,A,".
                if (rtr_idx > 0)
                {
                    Console.Write("recv_idx:" + rtr_idx + "\r\n");
                    string hex_dump = "";
                    for (int idx1 = 0; idx1 < rtr_idx; idx1++)
                    {
                        hex_dump += rBuf[idx1].ToString("X") + ",";
                    }
                    Console.Write(hex_dump+"\r\n");
                }
                return null;
            }
            catch(Exception e)
            {
                throw new Exception("do_cmd:" + e.Message);
            }
        }
        
        /// <summary>
        /// do_cmd takes the return value as the count of bytes placed at the start of rbuf, and
        /// treats zero or less as no data.
        /// </summary>
        public delegate int ck_recv(byte[] rbuf, int rlen);
        public delegate void ck_recv_clean();
        public delegate void ck_send(byte[] sbuf, int slen);
        public delegate void ck_report(long curr, long total, string msg);
    }
}
