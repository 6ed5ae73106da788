/*
 * Serves TFTP read requests through caller-supplied receive, send, report and clean delegates.
 * server_get keeps calling service_readreq until abort; an exception from one request is reported,
 * and the next request is awaited after a 100 ms pause. service_readreq is a polled state machine:
 * it waits for a read request, has parse_option extract the file name and options, and opens the
 * file under file_path. It then sends numbered blocks, each a four-byte header followed by data,
 * resending a block when its matching ACK does not come within 5 seconds. A block shorter than
 * block_size is the last one, and its ACK ends the request. file_name, block_size and the package
 * buffer are instance fields reused from request to request.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

using System.Threading;
using myLibrary.yTool;


#pragma warning disable 0168, 0169, 0219

namespace myLibrary.yProtocol
{
    /// <summary>
    /// 傳送客戶端
    /// </summary>
    public class TFTP_Srv
    {
        /// <summary>
        /// Returns the byte count of one received packet; the states accept it only when it is
        /// larger than 2.
        /// </summary>
        public delegate int ck_recv(byte[] rbuf, int rlen);
        private ck_recv recv;

        public delegate void ck_send(byte[] sbuf, int slen);
        private ck_send send;

        public delegate void ck_report(long curr, long total, string msg);
        private ck_report report;

        public delegate void ck_recv_clean();
        private ck_recv_clean recv_clean;

        //var
        private bool _run_flag;
        /// <summary>
        /// Keeps server_get's outer loop running; abort clears it.
        /// </summary>
        public bool run_flag
        {
            get { return _run_flag; }
            set { _run_flag = value; }
        }

        /// <summary>
        /// Keeps one request's state machine running. It is set at the start of each request and
        /// cleared by the final ACK or by abort.
        /// </summary>
        private bool _sub_run_flag;

        private bool _fix_block_size;
        /// <summary>
        /// When true, parse_option ignores the blksize option, so blocks stay at 512 bytes.
        /// </summary>
        public bool fix_block_size
        {
            get { return _fix_block_size; }
            set { _fix_block_size = value; }
        }

        /// <summary>
        /// file_path is the prefix that resolve_request_path joins with the requested name;
        /// file_name is the first string parse_option takes from the request.
        /// </summary>
        string file_path;
        string file_name;

        /// <summary>
        /// Reset on entering each timed state; it measures both the 5-second resend and the
        /// 30-second overall limit.
        /// </summary>
        private DateTime startTime;
        private TimeSpan duration;

        /// <summary>
        /// Holds an SRV_STATS_TYPE value as an int; it is included in the timeout and exception
        /// messages.
        /// </summary>
        private int step_flag;
        private enum SRV_STATS_TYPE
        {
            WAIT_REQUEST = 0x0000,
            OPEN_FILE = 0x0001,
            READ_FILE = 0x0002,
            SEND_DATA = 0x0003,
            WAIT_DATA_RESP = 0x0004,
        }

        private enum TFTP_OPCODE
        {
            READ_REQ = 1,
            WRITE_REQ = 2,
            DATA = 3,
            ACK = 4,
            ERROR = 5,
        }

        /// <summary>
        /// 512 by default and 1024 when negotiated; package holds the four header bytes plus the
        /// largest 1024-byte block.
        /// </summary>
        int block_size = 512;
        byte[] package = new byte[1024 + 4];

        public TFTP_Srv(ck_recv recv_func,
                    ck_send send_func,
                    ck_report report_func,
                    ck_recv_clean recv_clean,
                    string filepath)
        {
            try
            {
                this.recv = recv_func;
                this.send = send_func;
                this.report = report_func;
                this.recv_clean = recv_clean;
                file_path = filepath;                
                _run_flag = true;
                _fix_block_size = false;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("TFTP Exception: " + s.Message);
            }
        }
        /// <summary>
        /// Blocks the calling thread until abort. A failed request is reported with total -1 and
        /// does not end the loop.
        /// </summary>
        public void server_get()
        {            
            try
            {
                while (_run_flag)
                {                    
                    try
                    {
                        service_readreq();
                    }
                    catch (System.Exception s)
                    {                        
                        report(0, -1, s.Message);
                    }                    
                    Thread.Sleep(100);
                }
                Console.WriteLine("server_get end");                 
            }
            catch (System.Exception s)
            {
                throw new System.Exception("TFTP:server Exception: " + s.Message);
            }
        }
        
        /// <summary>
        /// Handles one read request from start to finish and closes the file on any exit. It
        /// returns normally after the last ACK or after an abort, and throws on a timeout, a TFTP
        /// error packet, an open failure or too many resends.
        /// </summary>
        private void service_readreq()
        {
            //response
            byte[] cmd_resp = new byte[128];//導收返回var   
            int srv_recv_len;

            //read file
            int read_len = 0;
            int retry;
            string message;
            Int64 re_total = 0;
            Int64 re_current = 0;                        
            bool last_block = false;
            FileStream read_file = null;
            try
            {                
                _sub_run_flag = true;

                // Reset for each request so the size negotiated last time does not carry over;
                // parse_option may then raise it to 1024.
                block_size = 512;
                report(re_current, re_total, "service read request Ready");
                
                step_flag = (int)SRV_STATS_TYPE.WAIT_REQUEST;
                //cmd1 data
                package[0] = 0x00;
                package[1] = (int)TFTP_OPCODE.DATA;

                startTime = DateTime.Now;
                int timeout_sec;
                // startTime is not reset in WAIT_REQUEST, so 30 seconds without a read request
                // throws, and server_get then starts over.
                timeout_sec = 30;
		 retry = 0;
                while (_sub_run_flag)
                {
                    switch (step_flag)
                    {
                        case (int)SRV_STATS_TYPE.WAIT_REQUEST:

                            srv_recv_len = recv(cmd_resp, cmd_resp.Length);//等候接收數據
                            // Needs at least 3 bytes with opcode 0x00 0x01; any other packet is
                            // ignored while waiting.
                            if (srv_recv_len > 2 && cmd_resp[0] == 0x00 && cmd_resp[1] == (int)TFTP_OPCODE.READ_REQ)
                            {
                                // Parsing starts after the two opcode bytes; the request is
                                // accepted once at least one string, the file name, is found.
                                ArrayList request_list = parse_option(cmd_resp, 2, srv_recv_len);
                                if (request_list.Count > 0)
                                {
                                    step_flag = (int)SRV_STATS_TYPE.OPEN_FILE;                                                                        
                                }
                            }
                            break;


                        case (int)SRV_STATS_TYPE.OPEN_FILE:
                            
                            // The path check or the open can throw, which ends this request.
                            read_file = new FileStream(resolve_request_path(file_name), FileMode.Open, FileAccess.Read, FileShare.Read);

                            // Rounds up: 1300 bytes in 512-byte blocks give 2 full blocks plus 276
                            // bytes, so 3.
                            re_total = read_file.Length / block_size;
                            if (read_file.Length % block_size > 0)
                            {
                                re_total++;
                            }
                            report(re_current, re_total, "Filename:" + file_name);

                            step_flag = (int)SRV_STATS_TYPE.READ_FILE;
                            startTime = DateTime.Now;
                            break;

                        case (int)SRV_STATS_TYPE.READ_FILE:
                            
                            // Block numbers start at 1 and only their low 16 bits are stored, most
                            // significant byte first, so block 65536 goes out as 0, 0.
                            re_current++;
                            package[2] = (byte)(re_current >> 8);
                            package[3] = (byte)(re_current & 0xFF);
                            // A file that is an exact multiple of block_size ends with a 0-byte
                            // block. For example, 1024 bytes at 512 are sent as 512, 512 and then
                            // an empty last block.
                            read_len = read_file.Read(package, 4, block_size);                            
                            if(read_len < block_size)
                            {
                                last_block = true;
                            }
			   // Each new block starts its resend count from zero.
			   retry = 0;
                            // Jumps straight to sending, without waiting for another pass of the
                            // loop.
                            goto case (int)SRV_STATS_TYPE.SEND_DATA;

                        case (int)SRV_STATS_TYPE.SEND_DATA:

                            message = "send: " + read_len;
                            if (retry > 0)
                            {
                                message += ", retry: " + retry;
                            }
                            report(re_current, re_total, message);

                            // Called before every send, including resends, so input that the
                            // caller's delegate clears is not taken as this block's reply.
                            recv_clean();

                            // The four header bytes plus the data read; a resend sends the same
                            // buffer again.
                            send(package, read_len + 4);//傳送封包
                            step_flag = (int)SRV_STATS_TYPE.WAIT_DATA_RESP;
                            startTime = DateTime.Now;//開始檢查是否傳送結束
                            break;

                        case (int)SRV_STATS_TYPE.WAIT_DATA_RESP:

                            srv_recv_len = recv(cmd_resp, cmd_resp.Length);//等候接收數據
                            // A reply shorter than 3 bytes, or one not starting with 0x00, is
                            // ignored and the wait continues.
                            if (srv_recv_len > 2 && cmd_resp[0] == 0x00)
                            {
                                if (cmd_resp[1] == (int)TFTP_OPCODE.ACK)
                                {
                                    // The ACK must be exactly 4 bytes and carry this block's
                                    // number; any other ACK leaves the block waiting.
                                    if (srv_recv_len == 4 && cmd_resp[2] == package[2] && cmd_resp[3] == package[3])
                                    {
                                        if (last_block)
                                        {
                                            _sub_run_flag = false;//downlod end
                                        }
                                        else
                                        {
                                           step_flag = (int)SRV_STATS_TYPE.READ_FILE;                                            
                                        }
                                    }
                                }
                                else if (cmd_resp[1] == (int)TFTP_OPCODE.ERROR)
                                {
                                    // Error packet layout: bytes 2 and 3 hold the code, and the
                                    // text runs from byte 4 to the end of the reply.
                                    string err_msg = "";
                                    if (srv_recv_len > 3)
                                    {
                                        err_msg = "ErrorCode: 0x" + cmd_resp[2].ToString("X2") + cmd_resp[3].ToString("X2");
                                    }
                                    if (srv_recv_len > 5)
                                    {
                                        err_msg += ", message: " + myConvert.byte2str(cmd_resp, 4, srv_recv_len - 4);
                                    }
                                    throw new System.Exception("Error: " + err_msg);
                                }
                            }

                            duration = DateTime.Now - startTime;
			    // The block is resent after 5 seconds without a matching ACK (a matching ACK has
			    // just left this state or ended the run). The transfer fails once the retry
			    // count is already above 5.
			    if (_sub_run_flag && step_flag == (int)SRV_STATS_TYPE.WAIT_DATA_RESP && duration.TotalSeconds > 5)
			    {
				// The count starts at 0, so resends happen at counts 0 through 5, six in all, and
				// the seventh 5-second lapse throws, about 35 seconds after the first send.
				if (retry > 5)
				{
					throw new System.Exception("retry failed");
				}

				step_flag = (int)SRV_STATS_TYPE.SEND_DATA;
				retry++;
			    }
                            break;

                    }//switch      
                    // In WAIT_DATA_RESP the 5-second resend resets startTime first, so the
                    // 30-second limit mainly ends the wait for a request.
                    duration = DateTime.Now - startTime;
                    if (duration.TotalSeconds > timeout_sec)
                    {
                        throw new System.Exception("timeout (" + step_flag + ")");
                    }
                    // A 1 ms pause between polls of the receive delegate.
                    Thread.Sleep(1);
                }

                report(re_current, re_total, "service read request Finished");                
            }
            catch (System.Exception s)
            {                
                throw new System.Exception("service_readreq Exception: " + s.Message + ", step_flag: " + step_flag);
            }
            finally
            {
                try
                {
                    if (read_file != null)
                    {
                        read_file.Close();
                        read_file.Dispose();
                    }
                    read_file = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Builds the full path of a requested file. Empty or rooted names are rejected. With no
        /// file_path, the name is combined with the current directory; otherwise the name is
        /// appended to file_path as given, so "dir/" and "a.bin" give "dir/a.bin". The result must
        /// start with the base path (ignoring case) and be longer than it; for example "../x" under
        /// base "/srv/" resolves to "/x" and is rejected.
        /// </summary>
        private string resolve_request_path(string request_name)
        {
            string base_path = string.IsNullOrEmpty(file_path)
                ? Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar
                : Path.GetFullPath(file_path);
            if (string.IsNullOrEmpty(request_name) || Path.IsPathRooted(request_name))
            {
                throw new System.Exception("invalid file name: " + request_name);
            }
            string full_path = Path.GetFullPath(Path.Combine(string.IsNullOrEmpty(file_path) ? base_path : "", file_path + request_name));
            if (!full_path.StartsWith(base_path, StringComparison.OrdinalIgnoreCase) || full_path.Length == base_path.Length)
            {
                throw new System.Exception("invalid file name: " + request_name);
            }
            return full_path;
        }

        /// <summary>
        /// Splits the bytes from offset up to in_len at each zero byte into UTF-8 strings. Empty
        /// strings are skipped, and a final string without a terminating zero is dropped. For
        /// example, "a.bin\0octet\0blksize\01024\0" gives a.bin, octet, blksize and 1024, and sets
        /// file_name to "a.bin" and block_size to 1024.
        /// </summary>
        private ArrayList parse_option(byte[] in_data, int offset, int in_len)
        {
            try
            {
                ArrayList out_list = new ArrayList();
                // No string can be longer than the input, so in_len bytes are enough for the
                // scratch buffer.
                byte[] buffer = new byte[in_len];
                int index = offset;
                
                while (index < in_len)
                {            
                    int blen = 0;
                    while (index < in_len)
                    {
                        buffer[blen] = in_data[index];
                        if (buffer[blen] == 0)
                        {
                            if (blen > 0)
                            {
                                char[] cbuffer = new char[blen];

                                System.Text.Decoder d = System.Text.Encoding.UTF8.GetDecoder();
                                d.GetChars(buffer, 0, blen, cbuffer, 0);

                                out_list.Add(new string(cbuffer));
                            }
                            index++;
                            break;
                        }
                        index++;
                        blen++;
                    }
                }

                if (out_list.Count > 0)
                {
                    file_name = out_list[0].ToString();
                    if (!_fix_block_size)
                    {
                        for (int i = 1; i < out_list.Count; i++)
                        {
                            if (out_list[i].ToString().Equals("blksize") && i + 1 < out_list.Count)
                            {
                                // Convert.ToInt16 throws on a non-numeric value or one above
                                // 32767, and parse_option wraps that as its own exception. Values
                                // below 1024 leave block_size at 512.
                                int new_blk_size = Convert.ToInt16(out_list[i + 1]);
                                Console.WriteLine("get blksize: " + new_blk_size);
                                if (new_blk_size >= 1024)//check range (8~1024?)
                                {
                                    block_size = 1024;
                                }
                            }
                        }
                    }
                }

                return out_list;
            }
            catch (System.Exception s)
            {
                throw new System.Exception("parse_option: " + s.Message);
            }
        }

        /// <summary>
        /// Clears both flags: the current request's loop ends and returns, and server_get stops
        /// after its 100 ms pause.
        /// </summary>
        public void abort()
        {
            _sub_run_flag = false;
            _run_flag = false;
        }
    }
}
