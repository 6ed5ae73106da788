/*
 * Wraps an IPv4 TCP socket for both the server and the client role. A server sets listen_port and
 * blocking, calls listen to bind every local address, and then calls accept repeatedly. A client
 * sets remote_ip, remote_port and the timeouts, and then calls connect. The Socket objects these
 * return are passed back into recv, send and close, which turn socket outcomes into integer codes
 * where they can. Other failures surface as a plain Exception whose message starts with the class
 * and method name.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace myLibrary.galnoNo
{
    public class tcp_proc
    {
        /// <summary>
        /// Listening socket that listen creates and accept uses; close shuts it down and clears it,
        /// so listen must run again before the next accept.
        /// </summary>
        private Socket listen_fd = null;
        /// <summary>
        /// Applied to the listener after Listen and to a client socket after Connect; false makes
        /// accept and recv return at once instead of waiting.
        /// </summary>
        private bool _blocking = false;
        private string _remote_ip = null;
        private int _remote_port = 0;
        private int _listen_port = 0;
        private int _ReceiveTimeout = 0;
        private int _SendTimeout = 0;

        public bool blocking { get { return this._blocking; } set { this._blocking = value; } }
        public string remote_ip
        {
            get { return this._remote_ip; }
            set
            {
                if (value == null || value.Length == 0)
                { throw new ArgumentException("invalid remote ip", ""); }
                this._remote_ip = value;
            }
        }
        public int remote_port
        {
            get { return this._remote_port; }
            set
            {
                if (value < 0 || value > 65535)
                { throw new ArgumentException("invalid remote port", ""); }
                this._remote_port = value;
            }
        }
        public int listen_port
        {
            get { return this._listen_port; }
            set
            {
                // Port 0 passes this check and lets the operating system choose a free port at
                // Bind.
                if (value < 0 || value > 65535)
                { throw new ArgumentException("invalid listen port", ""); }
                this._listen_port = value;
            }
        }
        public int ReceiveTimeout { get { return this._ReceiveTimeout; } set { this._ReceiveTimeout = value; } }
        public int SendTimeout { get { return this._SendTimeout; } set { this._SendTimeout = value; } }

        public tcp_proc() { this._blocking = false; }

        /// <summary>
        /// Binds IPAddress.Any at listen_port and starts listening with the given backlog; it
        /// returns 0 on success, and any failure, such as a port already in use, becomes an
        /// Exception.
        /// </summary>
        public int listen(int backlog, int max_connections)
        {
            try
            {
                this.listen_fd = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint ipep = new IPEndPoint(IPAddress.Any, this._listen_port);
                this.listen_fd.Bind(ipep);
                this.listen_fd.Listen(backlog);
                // Set after Listen, so it affects only later Accept calls; in non-blocking mode
                // Accept throws when no client is waiting.
                this.listen_fd.Blocking = this._blocking;

                return 0;
            }
            catch (Exception e)
            { throw new Exception("tcp_proc:listen:" + e.Message); }
        }

        /// <summary>
        /// Returns null on any SocketException, which for a non-blocking listener includes having
        /// no pending connection, so callers poll until the result is non-null. client_port is
        /// filled as decimal text, so port 50123 becomes "50123".
        /// </summary>
        public Socket accept(bool no_delay, ref string client_ip, ref string client_port)
        {
            try
            {
                Socket socket_fd = this.listen_fd.Accept();
                socket_fd.NoDelay = no_delay;

                IPEndPoint remote = (IPEndPoint)socket_fd.RemoteEndPoint;
                client_ip = remote.Address.ToString();
                client_port = Convert.ToString(remote.Port);

                return socket_fd;
            }
            catch (System.Net.Sockets.SocketException)
            { return null; }
            catch (Exception e)
            { throw new Exception("tcp_proc:accept:" + e.Message); }
        }

        /// <summary>
        /// Opens a new socket on each call; the connect itself always blocks, because Blocking is
        /// changed only after Connect returns.
        /// </summary>
        public Socket connect(bool no_delay)
        {
            Socket socket_fd = null;
            try
            {
                socket_fd = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                socket_fd.NoDelay = no_delay;
                
                IPAddress ip = IPAddress.Parse(this.remote_ip);
                IPEndPoint ipep = new IPEndPoint(ip, this.remote_port);
                socket_fd.Connect(ipep);
                socket_fd.Blocking = this._blocking;
                // Timeouts are in milliseconds and apply only to blocking calls, so they are set
                // only in that mode; a value of 0 leaves them unlimited.
                if (socket_fd.Blocking)
                {
                    socket_fd.ReceiveTimeout = this._ReceiveTimeout;
                    socket_fd.SendTimeout = this._SendTimeout;
                }
                return socket_fd;
            }
            catch (Exception e)
            {
                // Closes the partly set-up socket so that a failed connect does not leave it open.
                if (socket_fd != null) { socket_fd.Close(); }
                throw new Exception("tcp_proc:connect:" + e.Message);
            }
        }

        /// <summary>
        /// Reads at most rlen bytes into the start of rbuf. It returns a byte count above 0 for
        /// data, 0 when a non-blocking socket has nothing yet, and -1 when the socket is null, no
        /// longer connected, or closed by the peer.
        /// </summary>
        public int recv(Socket socket_fd, byte[] rbuf, int rlen)
        {
            try
            {
                if (socket_fd == null) { return -1; }
                // A socket that reports itself disconnected is closed here, so callers must not
                // use it again after -1.
                if (!socket_fd.Connected) { socket_fd.Close(); return -1; }
                int result = socket_fd.Receive(rbuf, rlen, SocketFlags.None);
                // Receive returns 0 only when the peer shuts down in an orderly way; mapping that
                // to -1 keeps 0 free to mean no data yet.
                if (result == 0) { result = -1; }
                return result;                
            }
            catch (SocketException e)
            {
                // WouldBlock equals 10035, the would-block code that a non-blocking socket reports
                // when no data is waiting.
                if (e.SocketErrorCode == SocketError.WouldBlock) { return 0; }
                //在没有数据到来时，编号等于<10035>的异常信号会被发出。
                throw new Exception("tcp_proc:recv:" + e.Message);
            }
            catch (Exception e) { throw new Exception("tcp_proc:recv:" + e.Message); }
        }
        /// <summary>
        /// Returns the number of bytes sent, -1 for a null or disconnected socket, and -2 for any
        /// socket error, including would-block in non-blocking mode.
        /// </summary>
        public int send(Socket socket_fd, byte[] sbuf, int slen)
        {
            try
            {
                if (socket_fd == null || !socket_fd.Connected) { return -1; }
                return socket_fd.Send(sbuf, slen, SocketFlags.None);
            }
            catch (SocketException)
            { return -2; }
            catch (Exception e) { throw new Exception("tcp_proc:send:" + e.Message); }
        }
        /// <summary>
        /// Releases both the listener and the given socket, and passing null closes just the
        /// listener. Each step has its own try, so a Shutdown that throws, as it can on the
        /// listening socket, does not stop the Close calls after it.
        /// </summary>
        public void close(Socket socket_fd)
        {
            try { if (this.listen_fd != null) { this.listen_fd.Shutdown(SocketShutdown.Both); } }
            catch { }
            try { if (this.listen_fd != null) { this.listen_fd.Close(); } this.listen_fd = null; }
            catch { }
            try { if (socket_fd != null) { socket_fd.Shutdown(SocketShutdown.Both); } }
            catch { }
            try { if (socket_fd != null) { socket_fd.Close(); } socket_fd = null; }
            catch { }
        }
    }
}
