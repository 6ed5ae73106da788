/*
 * Uploads a local file to a TFTP server over UDP. send_request opens the file and builds a write
 * request (opcode 2) with the file name, mode "octet" and the blksize and tsize options. It sends
 * the request to port 69 and keeps the port that answers with an option acknowledgement (opcode
 * 6). put_file then sends the file on the same socket to that port as DATA packets of up to 1024
 * bytes, each waiting for a matching ACK; write_file runs the two in order. The stream, socket,
 * remote_port and _run_flag are shared between these calls; gc releases the stream and socket and
 * abort stops a running transfer.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.IO.Ports;
using myLibrary.yFiles;
using myLibrary.yForms;
using myLibrary.galnoNo;
using myLibrary.yProtocol;
using myLibrary.yTool;

namespace DormeVan
{
    // TFTP Opcodes
    // http://www.networksorcery.com/enp/protocol/tftp.htm#Opcodes
    // http://www.networksorcery.com/enp/RFC/RFC1350.htm
    class udp_tftp
    {
        #region UI SETTING

        /// <summary>
        /// WAIT_TEXT is the callback type used for log lines; status lines use the ui_type_idx
        /// given to the constructor, so if that is 0 both go to the same place.
        /// </summary>
        private enum UI_TYPE
        {
            WAIT_TEXT = 0
        }

        public delegate void change_main_ui(int type, object argv);

        #endregion
        #region PRIVATE VARIABLE

        /// <summary>
        /// Invoked without a null check, so a null showCallback makes the first status report
        /// throw.
        /// </summary>
        private change_main_ui change_main_ui_callback = null;

        private string dbg_str;
        private int ui_type_idx;
        /// <summary>
        /// Opened by send_request, read by put_file, closed and nulled by gc.
        /// </summary>
        private FileStream file_stream = null;
        private Socket udp_fd = null;
        /// <summary>
        /// Source port of the server's option acknowledgement; put_file sends every DATA packet
        /// there, not to port 69.
        /// </summary>
        private int remote_port;
        /// <summary>
        /// Used only for progress text: length / 1024 + 1, so 1500 bytes gives 2 and 2048 bytes
        /// gives 3, matching put_file, which ends a multiple of 1024 with an empty block.
        /// </summary>
        private int total_cnt;
        private string _remote_ip = "";
        /// <summary>
        /// Only null and empty are rejected here; the address is parsed later with IPAddress.Parse,
        /// so a malformed value throws inside send_request.
        /// </summary>
        public string remote_ip
        {
            get { return _remote_ip; }
            set
            {
                if(value==null || value.Length==0)
                    throw new System.ArgumentException("invalid remote ip", "");       
                _remote_ip = value;
            }
        }
        private string _filename = "";
        /// <summary>
        /// Full local path; only the part after the last backslash is sent to the server.
        /// </summary>
        public string filename
        {
            get { return _filename; }
            set
            {
                if (value == null || value.Length == 0)
                    throw new System.ArgumentException("invalid file name", "");
                _filename = value;
            }
        }
        /// <summary>
        /// Nothing in the class sets this back to true, so once abort has run, later transfers on
        /// the instance stop at their first flag check.
        /// </summary>
        private bool _run_flag = true;
        #endregion
        #region CONSTRUCTOR

        /// <summary>
        /// ui_idx is the callback type used for short status lines such as progress counts.
        /// </summary>
        public udp_tftp(change_main_ui showCallback, int ui_idx)
        {
            this.change_main_ui_callback = showCallback;
            this.ui_type_idx = ui_idx;
        }
        #endregion
        #region UDP_TFTP FUNCTION

        /// <summary>
        /// Returns 0 on an option acknowledgement, leaving the stream and socket open for put_file.
        /// Returns -1 if a request field does not fit in the buffer, and -2 after five unanswered
        /// tries or an abort. On any exception it releases resources, logs and rethrows.
        /// </summary>
        public int send_request()
        {
            // http://www.networksorcery.com/enp/protocol/tftp.htm
            byte[] sbuf = new byte[512];
            byte[] rbuf = new byte[512];
            int sbuf_idx = 0;

            try
            {
                change_main_ui_callback(this.ui_type_idx, "Get file information");
                int len;
                // OpenRead throws if the file cannot be opened; the outer catch then releases
                // resources and rethrows.
                FileInfo file_info = new FileInfo(this._filename);

                file_stream = file_info.OpenRead();

                // Opcode 2 (write request) as two big-endian bytes.
                sbuf[sbuf_idx++] = 0x00;
                sbuf[sbuf_idx++] = 0x02;

                // Example: "C:\fw\a.bin" gives "a.bin"; with no backslash, or one only at index 0,
                // the whole string is sent.
                int filename_end_idx = this._filename.LastIndexOf("\\");
                string remote_filename = null;
                if (filename_end_idx > 0)
                {
                    remote_filename = this._filename.Substring(filename_end_idx + 1);
                }
                else
                {
                    remote_filename = this._filename;
                }
                
                // ascii_str2byte returns the bytes written or a negative value; each string is
                // followed by the zero byte TFTP uses as a terminator.
                if ((len = myConvert.ascii_str2byte(remote_filename, ref sbuf, sbuf_idx, sbuf.Length)) < 0)
                {
                    gc();
                    return -1;
                }
                sbuf_idx += len;
                sbuf[sbuf_idx++] = 0x00;

                if ((len = myConvert.ascii_str2byte("octet", ref sbuf, sbuf_idx, sbuf.Length)) < 0)
                {
                    gc();
                    return -1;
                }
                sbuf_idx += len;
                sbuf[sbuf_idx++] = 0x00;

                // Asks for 1024-byte blocks, the same size put_file reads per packet.
                if ((len = myConvert.ascii_str2byte("blksize", ref sbuf, sbuf_idx, sbuf.Length)) < 0)
                {
                    gc();
                    return -1;
                }
                sbuf_idx += len;
                sbuf[sbuf_idx++] = 0x00;

                if ((len = myConvert.ascii_str2byte("1024", ref sbuf, sbuf_idx, sbuf.Length)) < 0)
                {
                    gc();
                    return -1;
                }
                sbuf_idx += len;
                sbuf[sbuf_idx++] = 0x00;

                // tsize carries the file length in decimal text so the server knows the size in
                // advance.
                if ((len = myConvert.ascii_str2byte("tsize", ref sbuf, sbuf_idx, sbuf.Length)) < 0)
                {
                    gc();
                    return -1;
                }
                sbuf_idx += len;
                sbuf[sbuf_idx++] = 0x00;

                if ((len = myConvert.ascii_str2byte(file_info.Length.ToString(), ref sbuf, sbuf_idx, sbuf.Length)) < 0)
                {
                    gc();
                    return -1;
                }
                sbuf_idx += len;
                sbuf[sbuf_idx++] = 0x00;

                total_cnt = (int)(file_info.Length / 1024) + 1;

                udp_fd =
                    new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // A receive that waits longer than 1000 ms throws; the inner catch swallows that
                // and the loop resends.
                udp_fd.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000/*ms*/);
     
                IPEndPoint send_point =
                    new IPEndPoint(IPAddress.Parse(this._remote_ip), 69);
                // Port 0 is a placeholder; ReceiveFrom replaces the endpoint with the actual
                // sender, which is where remote_port comes from.
                EndPoint recv_point =
                    new IPEndPoint(IPAddress.Parse(this._remote_ip), 0);
                for (int i = 0; i < 5; i++)
                {
                    dbg_str = "Send request: " + (i + 1) + "/5";
                    change_main_ui_callback(this.ui_type_idx, dbg_str);
                    udp_fd.SendTo(sbuf, sbuf_idx, SocketFlags.None, send_point);

                    try
                    {
                        len = udp_fd.ReceiveFrom(rbuf, ref recv_point);
                        // Only an option acknowledgement counts; any other reply, including ACK or
                        // ERROR, is ignored and the request is sent again.
                        if (len > 2 && rbuf[0] == 0x00 && rbuf[1] == 0x06)
                        {
                            IPEndPoint ep = (IPEndPoint)recv_point;
                            remote_port = ep.Port;
                            change_main_ui_callback(this.ui_type_idx, "Get response");
                            dbg_str = "remote_port:" + remote_port + "\r\n";
                            change_main_ui_callback((int)udp_tftp.UI_TYPE.WAIT_TEXT, dbg_str);
                            return 0;
                        }
                    }
                    catch { }

                    // Checked after each try so that an abort ends the loop; the socket is already
                    // closed by then.
                    if (_run_flag == false)
                        break;
                }
                gc();
                return -2;
            }
            catch (System.Exception e)
            {
                gc();
                dbg_str = "send_request Exception: " + e.Message + "\r\n";
                change_main_ui_callback((int)udp_tftp.UI_TYPE.WAIT_TEXT, dbg_str);              
                throw e;
            }
        }

        /// <summary>
        /// Needs a successful send_request first, for the stream, socket and remote_port. Each
        /// block gets 3 tries. Returns -4 if a block is never acknowledged, -3 if aborted, or 0
        /// after the short last block is acknowledged. Resources are always released.
        /// </summary>
        public int put_file()
        {
            // http://www.networksorcery.com/enp/protocol/tftp.htm#Opcodes
            byte[] sbuf = new byte[1100];
            // The send buffer above holds 4 header bytes plus 1024 data bytes; 128 bytes is ample
            // for a 4-byte ACK.
            byte[] rbuf = new byte[128];
            // Incremented before each block, so the first DATA packet carries block 1.
            int block_no = 0;

            int slen = 0;
            int rlen;
            bool more_blocks = true;
            int j;
            int retry;

            try
            {
                // Sends to the port learned in send_request, so send_request must have returned 0
                // first.
                IPEndPoint send_point = new IPEndPoint(IPAddress.Parse(this._remote_ip), this.remote_port);
                EndPoint recv_point = new IPEndPoint(IPAddress.Parse(this._remote_ip), 0);
                // The opcode is written once; only the block number and data change per packet.
                sbuf[0] = 0x00;
                sbuf[1] = 0x03; // Data (DATA)

                while (_run_flag && more_blocks != false)
                {
                    ++block_no;

                    // 16-bit big-endian block number: block 258 gives 0x01, 0x02, and the masks
                    // drop higher bits, so block 65536 would be sent as 0x00, 0x00.
                    sbuf[2] = (byte)((0xFF00 & block_no) >> 8); // Block number High byte
                    sbuf[3] = (byte)(0x00FF & block_no); // Block number Low byte

                    // A short read marks the last block; at end of file it reads 0 bytes and the
                    // last packet is just the 4-byte header.
                    if ((slen = file_stream.Read(sbuf, 4, 0x0400)) < 0x0400)
                    {
                        more_blocks = false;
                    }
                    slen += 4;

                    // retry reaches 3 only when all three tries end without the ACK break or the
                    // abort break.
                    for (retry=0; retry<3; retry++)
                    {
                        if (retry > 0)
                        {
                            dbg_str = "udp_tftp put file retry block no: " + block_no + " " + retry + " times\r\n";
                            change_main_ui_callback((int)udp_tftp.UI_TYPE.WAIT_TEXT, dbg_str);
                        }

                        dbg_str = "Send package: " + block_no + "/" + total_cnt;
                        change_main_ui_callback(this.ui_type_idx, dbg_str);
                        udp_fd.SendTo(sbuf, slen, SocketFlags.None, send_point);

                        try
                        {
                            rlen = udp_fd.ReceiveFrom(rbuf, ref recv_point);                                                      
                            // A valid ACK is exactly 4 bytes with opcode 4 and the same block
                            // number as the packet just sent.
                            if (rlen == 4 && rbuf[0] == 0x00 && rbuf[1] == 0x04 && rbuf[2] == sbuf[2] && rbuf[3] == sbuf[3])
                            {
                                break;
                            }

                            // Any other reply is dumped byte by byte in hex to the log, then the
                            // same block is sent again.
                            dbg_str = "udp_tftp put file recv len: " + rlen + "\r\n";
                            change_main_ui_callback((int)udp_tftp.UI_TYPE.WAIT_TEXT, dbg_str);                       
                            dbg_str = "";
                            for (j=0;j<rlen;j++)
                                dbg_str = dbg_str + "rbuf[" + j + "]=" + rbuf[j].ToString("X2") + ", ";
                            dbg_str += "\r\n";
                            change_main_ui_callback((int)udp_tftp.UI_TYPE.WAIT_TEXT, dbg_str);
                        }
                        catch { }                    

                        // abort() clears the flag and closes the socket. The pending receive then
                        // fails and the block is not sent again.
                        if (_run_flag == false)
                            break;
                    }
                    // An abort breaks with retry below 3, so it skips this and ends through the
                    // while condition instead.
                    if (retry >= 3) // Fail to put file
                    {
                        gc();
                        return -4;
                    }
                }
                gc();
                // An abort ends the loop before the last block is acknowledged.
                return (_run_flag == false) ? -3 : 0;
            }
            catch (System.Exception e)
            {
                gc();
                dbg_str = "put_file Exception: " + e.Message + "\r\n";
                change_main_ui_callback((int)udp_tftp.UI_TYPE.WAIT_TEXT, dbg_str);
                throw e;
            }
        }

        /// <summary>
        /// Returns send_request's -1 or -2 as is, -3 if abort came after the option
        /// acknowledgement, and otherwise put_file's result (0, -3 or -4).
        /// </summary>
        public int write_file()
        {
            try
            {
                int ret = send_request();
                if (ret != 0)
                {          
                    return ret;
                }
                else if (this._run_flag == false)
                {
                    return -3;
                }

                return put_file();
            }
            catch (System.Exception e)
            {
                // The inner methods have already released resources and logged; this repeats both
                // before rethrowing.
                gc();
                dbg_str = "write_file Exception: " + e.Message + "\r\n";
                change_main_ui_callback((int)udp_tftp.UI_TYPE.WAIT_TEXT, dbg_str);
                throw e;
            }
        }

        /// <summary>
        /// Nulling each field after closing it means a second call does nothing more.
        /// </summary>
        public void gc()
        {
            if (file_stream != null)
            {
                file_stream.Close();
                file_stream = null;
            }
            if (udp_fd != null)
            {
                udp_fd.Close();
                udp_fd = null;
            }
        }

        /// <summary>
        /// Does not wait for the transfer; the running method sees the cleared flag at its next
        /// check and returns -2 from send_request or -3 from put_file.
        /// </summary>
        public void abort()
        {
            this._run_flag = false;
            this.gc();
        }
        #endregion
    }
}
