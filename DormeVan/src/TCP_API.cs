/*
 * Wraps one IPv4 TCP stream socket that either listens for and accepts a single peer or connects
 * out to a remote endpoint, then sends and receives raw bytes over it. Callers set the port and
 * address properties first. They then call listen followed by accept, or call connect, and
 * afterwards use send and recv. The listening socket and the data socket are separate fields, so
 * close releases both while network errors release only the data socket. Most failures reach the
 * supplied callback as type 0 with a text line ending in CRLF, and are then rethrown.
 */
using System;
using System.Net.Sockets;
using System.Net;

namespace DormeVan
{
    class tcp_api
    {
        //日志回调函数
        public delegate void change_main_ui(int type,object argv);
        /// <summary>
        /// Receives type 0 and the error text from listen, accept, connect, set_recv_timeout and
        /// send; recv does not call it.
        /// </summary>
        private change_main_ui change_main_ui_callback;
        //日志内容
        private string dbg_str;
        //本机监听端口，用于启动服务器，监听客户端
        private Socket listen_fd;
        //网络IO数据传输端口，可以是服务器或者客户端
        private Socket socket_fd;
        //备份服务器IP地址，作为客户端向向控制端( 如手持机或者控制机Mgr)发送连接时，对端的IP地址
        private string _remote_ip;
        //备份服务器端口
        private int _remote_port;
        private int _listen_port;
        //连接状态,0：未连接，非0:已连接
        private int _status;
        public string remote_ip
        {
            set
            {
                // Only null and empty values are rejected here; text that is not a valid address
                // passes and fails later in IPAddress.Parse inside connect.
                if (value == null || value.Length == 0)
                {
                    throw new ArgumentException("invalid remote ip", "");
                }
                this._remote_ip = value;
            }
            get { return _remote_ip; }
        }
        public int remote_port
        {
            set
            {
                // Both bounds are inclusive, so 0 and 65535 are accepted.
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentException("invalid remote port", "");
                }
                this._remote_port = value;
            }
            get { return _remote_port; }
        }
        public int listen_port
        {
            set
            {
                // A listen port of 0 lets the operating system pick a free port when the socket is
                // bound.
                if (value < 0 || value > 65535)
                {
                    throw new ArgumentException("invalid listen port", "");
                }
                this._listen_port = value;
            }
            get { return _listen_port; }
        }

        /// <summary>
        /// Becomes 1 only after connect succeeds; listen and accept leave it at 0, and
        /// close_connect resets it to 0.
        /// </summary>
        public int status
        {
            get { return _status; }
        }
        public enum UI_TYPE
        {
            DISCONNECTED=0,
            CONNECTED
        }
        public tcp_api(change_main_ui showCallback)
        {
            change_main_ui_callback = showCallback;
        }

        //设备端当作服务器端，监听客户端连接
        public int listen()
        {
            try
            {
                //监听端口            
                listen_fd = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);      
                IPEndPoint ip_p = new IPEndPoint(IPAddress.Any, _listen_port);
                listen_fd.Bind(ip_p);
                // A backlog of 1 queues at most one pending connection while waiting for accept.
                listen_fd.Listen(1);
                // Clears the data socket, so until accept returns, send and recv fail through
                // their exception paths.
                socket_fd = null;
                return 0;
            }
            catch (Exception exp)
            {
                dbg_str = "tcp_api listen: " + exp.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw exp;
            }         
        }

        //设备端当作服务器端，接受客户端连接
        public int accept(ref string client_ip,ref string client_port)
        {
            try
            {
                // Blocks until a client connects; the accepted socket gets no timeouts, unlike
                // connect, and status stays 0.
                socket_fd = listen_fd.Accept();
                IPEndPoint p = (IPEndPoint)socket_fd.RemoteEndPoint;
                client_ip = p.Address.ToString();
                // The port is handed back as decimal text, so 5000 becomes "5000".
                client_port = Convert.ToString(p.Port);
                return 0;
            }
            catch (Exception exp)
            {
                dbg_str = "tcp_api accept: " + exp.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw exp;
            }
        }

        //设备端当作客户端，连接远端的服务器
        public int connect()
        {
            try
            {
                //未连接前，状态设置为未连接状态       
                _status = 0;
                //初始化端口
                socket_fd = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Unparsable address text throws FormatException here, and the catch below closes
                // the new socket, logs the error and rethrows it.
                IPAddress ip_a = IPAddress.Parse(_remote_ip);
                IPEndPoint ip_ep = new IPEndPoint(ip_a, _remote_port);
                socket_fd.Connect(ip_ep);
                _status = 1;
                // From here on, a Receive that waits longer than 2000 ms throws, and recv treats
                // that as a failure and closes the connection.
                socket_fd.ReceiveTimeout = 2000;
                socket_fd.SendTimeout = 1000;
                return 0;
            }
            catch (Exception exp)
            {
                // The socket of the failed attempt is closed, so a retry does not leak it.
                close_connect();
                System.Console.WriteLine("tcp_api connect: " + exp.Message);
                dbg_str = "tcp_api connect: " + exp.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw exp;
            }     
        }

        public void set_recv_timeout(int ms)
        {
            try
            {
                // Works on an accepted socket too; if no data socket exists yet, the null access
                // is logged and rethrown.
                socket_fd.ReceiveTimeout = ms;
            }
            catch (Exception exp)
            {
                dbg_str = "tcp_api set_recv_timeout: " + exp.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw exp;
            }
        }
        //网络发生异常时，立刻关闭网络连接
        private void close_connect()
        {
            try
            {
                if (socket_fd != null)
                {
                    // Shutdown and Disconnect run only when connect() set status to 1; a socket
                    // taken from accept() leaves status at 0 and is only closed. On a link the
                    // peer has reset they throw, and the socket is still closed below.
                    if (_status == 1)
                    {
                        try
                        {
                            socket_fd.Shutdown(SocketShutdown.Both);
                            socket_fd.Disconnect(false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Status is cleared whether or not the graceful shutdown ran.
                    _status = 0;
                    socket_fd.Close();
                }
                socket_fd = null;

            }
            catch (Exception)
            {

            }

        }
        //关闭网络
        public void close()
        {
            try
            {
                // The data socket is closed as after a network error, even on a dropped link.
                close_connect();
                // The listener is closed after the data socket, so listen must be called again
                // before another accept.
                if (listen_fd != null)
                {
                    listen_fd.Close();
                }
                listen_fd = null;
            }
            catch (Exception)
            {
            
            }
        }

        //发送数据
        public int send(byte[] sbuf, int slen)
        {
            try
            {
                // A null buffer or a non-positive length returns -1 without touching the socket.
                if (sbuf == null || slen <= 0)
                {
                    return -1;
                }
                // Returns the byte count Socket.Send reports; any exception, including a send
                // timeout after 1000 ms on a connected socket, closes the data socket before
                // rethrowing.
                return socket_fd.Send(sbuf, slen, SocketFlags.None);
            }
            catch (Exception exp)
            {
                close_connect();
                dbg_str = "tcp_api send: " + exp.Message + "\r\n";
                change_main_ui_callback(0, dbg_str);
                throw exp;
            }
        }

        //接收数据
        public int recv(byte[] rbuf, int rlen)
        {
            try
            {
                // Reads up to rlen bytes into rbuf from offset 0; a result of 20 means 20 bytes
                // arrived, which may be fewer than asked for.
                int ret = socket_fd.Receive(rbuf, rlen, SocketFlags.None);

                //返回0,接收不到数据，表明服务器端已经关闭了该socket(close函数)，提示连接已经断开
                if (ret == 0)
                {
                    // The socket is left open on this path, so the caller must call close after
                    // seeing -1.
                    ret = -1;
                }
                return ret;
            }
            catch (Exception exp)
            {
                //为了确保稳定，网络发生异常时，需要立刻关闭该socket
                close_connect();
                // Unlike the other methods, this one sends no message to the callback; the caller
                // sees only the exception.
                throw exp;
            }
        }
    }
}
