/*
 * Connects the Modbus object to TCP sockets, as a master that dials out or as a slave that
 * listens. The constructor passes recv_process and send_process to Modbus as its receive and send
 * callbacks. Both callbacks work through _recv_fd and _send_fd. A master points both at its single
 * client socket. A slave keeps a fixed table of accepted sockets, and on each recv call it points
 * both at the next occupied slot, so a reply goes back to the peer that was read. Call init or
 * connect first, then send, recv or send_recv, and finally stop or disconnect.
 */
using System;
using System.Collections;
using myLibrary.galnoNo;

namespace myLibrary.yProtocol
{
    public class Modbus_TCP : Interface_modbus
    {
        /// <summary>
        /// The code keeps the role in the int tcp_type and compares it with these values cast to
        /// int. The constructor and init treat every value other than MASTER as the listening side.
        /// </summary>
        public enum MB_TCP_TYPE
        {
            MASTER = 0,    // master client
            SLAVE = 1
        }

        /// <summary>
        /// Every catch block reports through this callback, and log_msg hands it on to Modbus as
        /// well.
        /// </summary>
        public delegate void report_log(string msg);

        /// <summary>
        /// Set to the TCP protocol type in each constructor; send calls its mb_send and recv calls
        /// its mb_recv.
        /// </summary>
        Modbus mb_data_process;
        myLibrary.galnoNo.tcp_proc tcp_func;
        int tcp_type;
        bool no_delay;

        /// <summary>
        /// The master's socket, set by connect or init; stop and disconnect close it.
        /// </summary>
        System.Net.Sockets.Socket client_fd;

        /// <summary>
        /// Sizes both the listen call and the accept_fd table in init, so it must be set before
        /// init; changing it afterwards does not resize the table.
        /// </summary>
        int _listen_max = 1;
        public int listen_max
        {
            get { return _listen_max; }
            set { _listen_max = value; }
        }

        /// <summary>
        /// Set by connect or init for a master and by the round-robin step in recv for a slave;
        /// recv_process clears it when a read returns -1.
        /// </summary>
        System.Net.Sockets.Socket _recv_fd;
        public System.Net.Sockets.Socket fd_recv
        {
            get { return _recv_fd; }
            set { _recv_fd = value; }
        }

        /// <summary>
        /// In server mode recv points it at the peer it reads, so replies go to that peer.
        /// </summary>
        System.Net.Sockets.Socket _send_fd;
        public System.Net.Sockets.Socket fd_send
        {
            get { return _send_fd; }
            set { _send_fd = value; }
        }

        /// <summary>
        /// A null entry is a free slot; init allocates _listen_max entries, and recv_process frees
        /// the slot of a peer whose read failed.
        /// </summary>
        System.Net.Sockets.Socket[] accept_fd;	// for slave
        /// <summary>
        /// Round-robin cursor for recv, advanced before use; with three slots and the cursor at 0,
        /// the search order is slots 1, 2, then 0.
        /// </summary>
        int accept_fd_idx;
     //   报告日志函数
        report_log rpt_log;

        public event EventHandler myLibModbusNoticeEvent;
        protected virtual void OnmyLibModbusNoticeEvent(myLibModbusNoticeEventArgs e)
        {
            if (myLibModbusNoticeEvent != null)
            {
                myLibModbusNoticeEvent(this, e);
            }
        }

        /// <summary>
        /// constructors
        /// </summary>
        /// <param name="type">MB_TCP_TYPE.MASTER for client; MB_TCP_TYPE.SLAVE for server</param>
        /// <param name="remote_ip">remote ip for client</param>
        /// <param name="remote_port">remote port for client; listen port for server</param>
        public Modbus_TCP(int type, string remote_ip, string remote_port, report_log rlog)
        {
            try
            {
                rpt_log = rlog;
                tcp_func = new tcp_proc();

                // The Modbus object is given this instance's methods, so its transfers run through
                // the current _recv_fd and _send_fd.
                mb_data_process = new Modbus(
                    new Modbus.ck_recv(recv_process),
                    new Modbus.ck_send(send_process),
                    new Modbus.report_log(log_msg));

                mb_data_process.protocol_type = (int)Modbus.MB_TYPE.TCP;
                tcp_type = type;

                // Convert.ToInt32 throws on a non-numeric port, and the catch rethrows that error
                // with a "Modbus_TCP:" prefix.
                if (tcp_type == (int)MB_TCP_TYPE.MASTER)
                {
                    tcp_func.remote_ip = remote_ip;
                    tcp_func.remote_port = Convert.ToInt32(remote_port);
                }
                else
                {
                    tcp_func.listen_port = Convert.ToInt32(remote_port);
                }
            }
            catch (Exception err)
            {
                throw new Exception("Modbus_TCP:" + err.Message);
            }
        }

        /// <summary>
        /// Leaves the address unset; a master gets it later through connect.
        /// </summary>
        public Modbus_TCP(int type, report_log rlog)
        {
            try
            {
                rpt_log = rlog;
                tcp_func = new tcp_proc();

                mb_data_process = new Modbus(
                    new Modbus.ck_recv(recv_process),
                    new Modbus.ck_send(send_process),
                    new Modbus.report_log(log_msg));

                mb_data_process.protocol_type = (int)Modbus.MB_TYPE.TCP;
                tcp_type = type;
            }
            catch (Exception err)
            {
                throw new Exception("Modbus_TCP:" + err.Message);
            }
        }

        /// <summary>
        /// Reports failure by logging and returning 1 instead of throwing. On success it returns 0,
        /// and both fds point at the new blocking socket, which has a 2000 ms receive timeout.
        /// </summary>
        public int connect(string remote_ip, string remote_port, bool no_delay)
        {
            try
            {
                tcp_func.remote_ip = remote_ip;
                tcp_func.remote_port = Convert.ToInt32(remote_port);

                this.no_delay = no_delay;
                tcp_func.blocking = true;
                tcp_func.ReceiveTimeout = 2000;

                client_fd = tcp_func.connect(no_delay);

                _send_fd = client_fd;
                _recv_fd = client_fd;

                return 0;
            }
            catch (Exception err)
            {
                rpt_log("Modbus_TCP.connect:" + err.Message);
                return 1;
            }
        }

        /// <summary>
        /// Closes the client socket and every accepted socket, then clears both fds. Errors are
        /// only logged here, while stop rethrows them.
        /// </summary>
        public void disconnect()
        {
            try
            {
                tcp_func.close(null);

                if (client_fd != null)
                {
                    tcp_func.close(client_fd);
                }

                if (accept_fd != null)
                {
                    for (int i = 0; i < accept_fd.Length; i++)
                    {
                        if (accept_fd[i] != null)
                        {
                            tcp_func.close(accept_fd[i]);
                        }
                    }
                }

                _recv_fd = null;
                _send_fd = null;
            }
            catch (Exception err)
            {
                rpt_log("Modbus_TCP.disconnect:" + err.Message);
            }
        }

        /// <summary>
        /// Always sends with address 1. It returns -1 when the send fails; otherwise it returns
        /// recv's result, which on the slave side may come from a different peer than the one just
        /// sent to.
        /// </summary>
        public int send_recv(byte[] func_data_buf, int buf_len, ref ArrayList adu_list)
        {
            try
            {
                int ret = send(1, func_data_buf, buf_len);

                if (ret == -1)
                {
                    return -1;
                }

                return recv(ref adu_list);
            }
            catch(Exception err)
            {
                rpt_log("Modbus_TCP.send_recv:" + err.Message);
                return -1;
            }
        }

        public int send_process(byte[] sbuf, int slen)
        {
            try
            {
                // Throwing here lands in this method's own catch, so the caller gets -1 rather
                // than an exception.
                if ((sbuf == null) || (slen <= 0) || (_send_fd == null))
                {
                    rpt_log("Modbus_TCP.send_process:arg null");
                    throw new Exception("Modbus_TCP.send_process:arg null");
                }

                return tcp_func.send(_send_fd, sbuf, slen);
            }
            catch (Exception err)
            {
                rpt_log("Modbus_TCP.send_process:" + err.Message);
                return -1;
            }
        }

        public int recv_process(byte[] rbuf, int rlen)
        {
            try
            {
                if ((rbuf == null) || (rlen == 0) || (_recv_fd == null))
                {
                    rpt_log("Modbus_TCP.recv_process:arg null");
                    return -1;
                }


                // A result of -1 from tcp_func.recv is taken as a lost peer.
                int ret = tcp_func.recv(_recv_fd, rbuf, rlen);

                if (ret == -1)
                {
                    if (myLibModbusNoticeEvent != null)
                    {
                        System.Net.IPEndPoint ep;
                        string ip_str;
                        string port_str;

                        // RemoteEndPoint is read before the close below, because a closed socket
                        // no longer reports its endpoint.
                        ep = (System.Net.IPEndPoint)_recv_fd.RemoteEndPoint;
                        ip_str = ep.Address.ToString();
                        port_str = Convert.ToString(ep.Port);

                        myLibModbusNoticeEventArgs evt = new myLibModbusNoticeEventArgs(
                                "closed:" + ip_str + "@" + port_str);
                        myLibModbusNoticeEvent(this, evt);
                    }

                    tcp_func.close(_recv_fd);

                    // Freeing the slot lets a later recv call accept a new connection into it.
                    if (tcp_type == (int)MB_TCP_TYPE.SLAVE)
                    {
                        // accept fd
                        for (int i = 0; i < accept_fd.Length; i++)
                        {
                            if (_recv_fd == accept_fd[i])
                            {
                                accept_fd[i] = null;
                                break;
                            }
                        }
                    }

                    // While this is null, recv_process fails its argument check until recv picks
                    // another socket.
                    _recv_fd = null;
                }

                return ret;
            }
            catch (Exception err)
            {
                rpt_log("Modbus_TCP.recv_process:" + err.Message);
                return -1;
            }
        }

        public void log_msg(string msg)
        {
            try
            {
                rpt_log(msg);
            }
            catch (Exception err)
            {
                throw new Exception("Modbus_TCP.log_msg:" + err.Message);
            }
        }

        /// <summary>
        /// A master connects to the address given to the constructor, and a slave starts listening
        /// and allocates the slot table. Unlike connect, this method rethrows a failure after
        /// logging it.
        /// </summary>
        public int init(bool no_delay)
        {
            try
            {
                this.no_delay = no_delay;

                // connect as client or listen as server
                if (tcp_type == (int)MB_TCP_TYPE.MASTER)
                {
                    // MASTER
                    client_fd = tcp_func.connect(no_delay);
                    _send_fd = client_fd;
                    _recv_fd = client_fd;
                }
                else
                {
                    // SLAVE
                    tcp_func.listen(_listen_max, _listen_max);
                    accept_fd = new System.Net.Sockets.Socket[_listen_max];
                }

                return 0;
            }
            catch (Exception err)
            {
                rpt_log("Modbus_TCP:init:" + err.Message);
                throw new Exception("Modbus_TCP:init:" + err.Message);
            }
        }

        /// <summary>
        /// Any failure, including empty input, raises a notice event with the message, is logged,
        /// and returns -1.
        /// </summary>
        public int send(byte addr, byte[] func_data_buf, int buf_len)
        {
            try
            {
                if ((func_data_buf == null) || (buf_len <= 0))
                {
                    rpt_log("Modbus_TCP:send:arg null");
                    throw new Exception("Modbus_TCP:send:arg null");
                }

                return mb_data_process.mb_send(addr, func_data_buf, buf_len);
            }
            catch (Exception err)
            {
                if (myLibModbusNoticeEvent != null)
                {
                    myLibModbusNoticeEventArgs evt = new myLibModbusNoticeEventArgs(
                        "Modbus_TCP:send:" + err.Message + "\r\n");

                    myLibModbusNoticeEvent(this, evt);
                }

                rpt_log("Modbus_TCP:send:" + err.Message);
                return -1;
            }
        }

        public int recv(ref ArrayList adu_list)
        {
            try
            {
                string ip_str;
                string port_str;
                int i;

                ip_str = "";
                port_str = "";

                // accept a connect
                if (tcp_type == (int)MB_TCP_TYPE.SLAVE)
                {
                    // Each call accepts at most one new connection, into the lowest free slot;
                    // when every slot is full, no accept is attempted.
                    for (i = 0; i < accept_fd.Length; i++)
                    {
                        if (accept_fd[i] == null)
                        {
                            accept_fd[i] = tcp_func.accept(no_delay, ref ip_str, ref port_str);

                            if ((accept_fd[i] != null) && (myLibModbusNoticeEvent != null))
                            {
                                myLibModbusNoticeEventArgs evt = new myLibModbusNoticeEventArgs(
                                    "accept[" + i + "]:" + ip_str + "@" + port_str);

                                myLibModbusNoticeEvent(this, evt);
                            }

                            break;
                        }
                    }

                    // set recv_fd and send_fd for normal connect
                    for (i = 0; i < accept_fd.Length; i++)
                    {
                        accept_fd_idx++;
                        if (accept_fd_idx >= accept_fd.Length)
                        {
                            accept_fd_idx = 0;
                        }

                        if (accept_fd[accept_fd_idx] != null)
                        {
                            _recv_fd = accept_fd[accept_fd_idx];
                            _send_fd = _recv_fd;
                            break;
                        }
                    }

                    // The counter reaches the table length only when no slot holds a socket, and
                    // then 0 is returned without calling mb_recv.
                    if (i >= accept_fd.Length)
                    {
                        return 0;
                    }
                }

                return mb_data_process.mb_recv(ref adu_list);
            }
            catch (Exception err)
            {
                rpt_log("Modbus_TCP:recv:" + err.Message);
                return -1;
            }
        }

        /// <summary>
        /// Does the same cleanup as disconnect but rethrows errors after logging them.
        /// </summary>
        public void stop()
        {
            try
            {
                tcp_func.close(null);

                if (client_fd != null)
                {
                    tcp_func.close(client_fd);
                }

                if (accept_fd != null)
                {
                    for (int i = 0; i < accept_fd.Length; i++)
                    {
                        if (accept_fd[i] != null)
                        {
                            tcp_func.close(accept_fd[i]);
                        }
                    }
                }

                _recv_fd = null;
                _send_fd = null;
            }
            catch (Exception err)
            {
                rpt_log("Modbus_TCP:stop:" + err.Message);
                throw new Exception("Modbus_TCP:stop:" + err.Message);
            }
        }
    }
}
