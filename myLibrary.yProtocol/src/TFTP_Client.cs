using System;
using System.Net.Sockets;
using System.IO;

////
// tftp client process
// 1. send request and wait for response if response is ok then next step
// 2. send package and wait for respose
//    verify response sn, if sn is right then send next package,
//    else send package again 3 times until send wrong.
//    if timeout, send the package again 3 times until send wrong
// 3. close the file, then exit
/////

namespace myLibrary.yProtocol
{
    /// <summary>
    /// Uploads one file with a TFTP write request and then numbered data blocks; call send_request
    /// first, since only it opens the file stream that put_file reads.
    /// </summary>
    public class TFTP_Client
    {
        /// <summary>
        /// Receive callback; put_file and send_request catch anything it throws and treat that
        /// attempt as a lost reply.
        /// </summary>
        public delegate int ck_recv(byte []rbuf, int rlen);      // param1:recv buffer, param2:recv buffer length, return:recv length
        public delegate int ck_send(byte []sbuf, int slen);      // param1:send buffer, param2:send data length, return:send length

        // member variables
        private ck_recv recv;
        private ck_send send;
        private FileStream file_stream;
        private string file_name;
        private bool _run_flag;

        private int _prg_max;

        public string status_str
        {
            get { return _status_str; }
        }

        public int prg_max
        {
            get { return _prg_max; }
        }

        private int _prg_value;

        public int prg_value
        {
            get { return _prg_value; }
        }
        private string _status_str = "";
        /// <summary>
        /// Block payload size in bytes; it is also sent as the blksize option, so the server's
        /// replies are only checked against block numbers, not against this size.
        /// </summary>
        private int trans_size;
        /// <summary>
        /// Expected number of data blocks, used only in status text: file length / trans_size + 1,
        /// so 1000 bytes at 512 gives 2 and 1024 bytes gives 3, the last one empty.
        /// </summary>
        private int total_cnt;

        // member functions
        public TFTP_Client(ck_recv recv_func,
            ck_send send_func,
            string filename,
            int blk_size)
        {
            try
            {
                // receive and send function point
                recv = recv_func;
                send = send_func;
                file_name = filename;
                // Zero here makes the block count in make_request_packet divide by zero.
                trans_size = blk_size;

                _run_flag = true;
                _prg_max = 100;
                _prg_value = 0;
            }
            catch (Exception ex)
            {
                throw new Exception("TFTP_Client:" + ex.Message);
            }
        }

        /// <summary>
        /// Only cleared, never set again here, so once stopped this instance will not send any
        /// further attempts.
        /// </summary>
        public void stop()
        {
            _run_flag = false;
        }

        // destructor
        public void gc()
        {
            try
            {
                if (file_stream != null)
                {
                    // close the file stream
                    file_stream.Close();
                    file_stream = null;
                }
            }
            catch
            {
            }
        }

        // make tftp WRQ packet
        private int make_request_packet(byte[] sbuf)
        {
            try
            {
                int idx = 0;
                int len;
                // Opening the file here means every early return below must close it through gc(),
                // which each failing conversion does.
                FileInfo info = new FileInfo(file_name);

                // open the file stream
                file_stream = info.OpenRead();

                // format 'op','file_name','trans_mode',[option='value']
                // packet content : 16-bit opcode, file name, '\0', transfer mode, '\0', 
                // [option (filesize / blksize / etc.), '\0', value, '\0']

                // 1. opcode 2
                sbuf[idx++] = 0;
                sbuf[idx++] = 2;

                // file name
                int index = file_name.LastIndexOf("\\");
                string base_name = null;

                // A backslash at index 0 is not treated as a separator, so such a name is sent
                // with the backslash still in it.
                if (index > 0)
                {
                    base_name = file_name.Substring(index + 1);
                }
                else
                {
                    base_name = file_name;
                }

                // A negative length means the text did not fit into the buffer starting at idx.
                len = myLibrary.yTool.myConvert.ascii_str2byte(base_name, ref sbuf, idx, sbuf.Length);
                if (len < 0)
                {
                    gc();
                    return -1;
                }
                idx += len;

                // 'end'
                sbuf[idx++] = 0;

                // trans mode octet
                len = myLibrary.yTool.myConvert.ascii_str2byte("octet", ref sbuf, idx, sbuf.Length);
                if (len < 0)
                {
                    gc();
                    return -1;
                }
                idx += len;

                // 'end'
                sbuf[idx++] = 0;

                // packet size option name
                len = myLibrary.yTool.myConvert.ascii_str2byte("blksize", ref sbuf, idx, sbuf.Length);
                if (len < 0)
                {
                    gc();
                    return -1;
                }
                idx += len;

                // 'end'
                sbuf[idx++] = 0;

                // packet size value
                len = myLibrary.yTool.myConvert.ascii_str2byte(Convert.ToString(trans_size), ref sbuf, idx, sbuf.Length);
                if (len < 0)
                {
                    gc();
                    return -1;
                }
                idx += len;

                // 'end'
                sbuf[idx++] = 0;

                // file size option name
                len = myLibrary.yTool.myConvert.ascii_str2byte("tsize", ref sbuf, idx, sbuf.Length);
                if (len < 0)
                {
                    gc();
                    return -1;
                }
                idx += len;

                // 'end'
                sbuf[idx++] = 0;

                // file size value
                len = myLibrary.yTool.myConvert.ascii_str2byte(info.Length.ToString(), ref sbuf, idx, sbuf.Length);
                if (len < 0)
                {
                    gc();
                    return -1;
                }
                idx += len;

                // 'end'
                sbuf[idx++] = 0;

                // get total packet count
                total_cnt = (int)(info.Length / trans_size) + 1;

                return idx;
            }
            catch (Exception ex)
            {
                throw new Exception("TFTP_Client:make_request_packet:" + ex.Message);
            }
        }

        public int send_request()
        {
            try
            {
                // The whole request (name, mode and three options) must fit in 512 bytes.
                byte[] sbuf = new byte[512];
                byte[] rbuf = new byte[128];

                _status_str = "Get file information";
                _prg_value = 10;

                // make request packet
                int len = make_request_packet(sbuf);
                if (len <= 0)
                {
                    _status_str = "make request packet failed";
                    return -1;
                }

                int i, rlen;
                // send WRQ(write request) packet
                for (i = 0; i < 5 && _run_flag; i++)
                {
                    _status_str = "Send request: " + (i + 1) + "/5";
                    // Starts at 10 and adds 10 for each of up to five attempts, so progress peaks
                    // at 60 of prg_max 100.
                    _prg_value += 10;

                    send(sbuf, len);

                    try
                    {
                        rlen = recv(rbuf, rbuf.Length);
                        // Two bytes hold only the opcode, so anything that short counts as a wrong
                        // response.
                        if (rlen > 2)
                        {
                            // response is 'OACK'
                            if ((rbuf[0] == 0) && (rbuf[1] == 6))
                            {
                                _status_str = "Get response";
                                return 0;
                            }
                            // response is 'ACK' block #0
                            if ((rlen == 4) && (rbuf[0] == 0) && (rbuf[1] == 4)
                                && (rbuf[2] == 0) && (rbuf[3] == 0))
                            {
                                _status_str = "Get response";
                                return 0;
                            }
                        }

                        _status_str = "Get wrong response:\r\n";
                        for (int k = 0; k < rlen; k++)
                        {
                            _status_str = _status_str + rbuf[k].ToString("X") + ", ";
                        }
                        // Any reply that is neither form stops the retries at once and leaves the
                        // file open for put_file; only a thrown receive moves on to the next
                        // attempt.
                        return -3;
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                gc();
                throw new Exception("TFTP_Client:send_request:" + ex.Message);
            }

            // Reached after five failed attempts or a stop; the file is closed so put_file cannot
            // run.
            gc();
            _status_str	= "no response";
            return -2;
        }

        // put a file to tftp server
        public int put_file()
        {
            try
            {
                // Four header bytes (opcode 3 and the 16-bit block number) come before each
                // payload.
                byte[] sbuf = new byte[trans_size + 4];
                byte[] rbuf = new byte[128];
                int cnt = 0;
                int len;
                int rlen;
                int i;
                bool put_flag = true;

                sbuf[0] = 0;    // tftp data package flag
                sbuf[1] = 3;

                for( ; _run_flag && put_flag != false; )
                {
                    // Block numbers start at 1; past 65535 the two header bytes wrap because only
                    // the low 16 bits are written.
                    cnt++;
                    sbuf[2] = (byte)((cnt & 0xFF00) >> 8);      // package count
                    sbuf[3] = (byte)(cnt & 0x00FF);

                    len = file_stream.Read(sbuf, 4, trans_size);
                    // A short read marks the end of the transfer, so a file of exact multiple size
                    // ends with a header-only block of 4 bytes.
                    if (len < trans_size)
                    {
                        put_flag = false;	// the last packet
                    }
                    len = len + 4;		// get the transfer length

                    // Each block is sent at most three times; a wrong block number in the ACK
                    // counts as a failed attempt, like a timeout.
                    for (i = 0; i < 3 && _run_flag; i++)
                    {
                        _status_str = "Send package: " + cnt + "/" + total_cnt;
                        if (i > 0)
                        {
                            _status_str = "Send package retry block no: " + cnt + " " + i + " times\r\n";
                        }

                        send(sbuf, len);

                        try
                        {
                            rlen = recv(rbuf, rbuf.Length);

                            if ((rlen == 4) && (rbuf[0] == 0) && (rbuf[1] == 4))
                            {
                                // check response package count right
                                if ((rbuf[2] == sbuf[2]) && (rbuf[3] == sbuf[3]))
                                {
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // The loop exits with i below 3 after a matching ACK or a stop; a stop is
                    // caught after the outer loop.
                    if (i >= 3)
                    {
                        // if this packet doesn't sent after 3 times, break
                        _status_str = "Send package retry #" + cnt + " failed";
                        return -4;
                    }
                }

                // A stop ends both loops before the last block is acknowledged.
                if (!_run_flag)
                {
                    _status_str = "Send package #" + cnt + " stopped";
                    return -5;
                }
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("TFTP_Client:put_file:" + ex.Message);
            }
            finally
            {
                // Runs on every exit, so after put_file the file stream is always closed.
                gc();
            }
        }
    }
}
