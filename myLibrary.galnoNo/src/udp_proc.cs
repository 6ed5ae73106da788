/*
 * Sends and receives IPv4 UDP datagrams through one socket with a fixed remote address. The
 * constructor parses the address once into a send endpoint at rport and a receive endpoint at port
 * 0, and then sets the socket timeouts. send_to always targets the send endpoint, while recv_from
 * stores the sender of each datagram in recv_ep. The set_ methods change those ports later, and
 * close ends the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace myLibrary.galnoNo
{
    public class udp_proc
    {
        private Socket udp_fd = null;
        private IPEndPoint _send_ipep = null;
        private IPEndPoint _recv_ipep = null;
        /// <summary>
        /// Passed by ref to ReceiveFrom, which replaces it with the sender's endpoint, so after a
        /// receive it no longer refers to _recv_ipep.
        /// </summary>
        private EndPoint _recv_ep = null;

        public EndPoint recv_ep
        {
            get { return this._recv_ep; }
        }


        public udp_proc(int recv_tmout, int send_tmout, string rip, int rport)
        {
            try
            {
                this._send_ipep = new IPEndPoint(IPAddress.Parse(rip), rport);
                this._recv_ipep = new IPEndPoint(IPAddress.Parse(rip), 0);
                this._recv_ep = this._recv_ipep;

                this.udp_fd = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Timeouts are in milliseconds; a receive that times out throws a SocketException,
                // which recv_from rewraps as an Exception.
                this.udp_fd.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, recv_tmout);
                this.udp_fd.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, send_tmout);
            }
            catch (Exception e)
            {
                throw new Exception("udp_proc:" + e.Message);
            }
        }
        public void set_send_ipep_port(int rport)
        {
            try { this._send_ipep.Port = rport; }
            catch (Exception e)
            { throw new Exception("udp_proc:set_send_ipep:" + e.Message); }
        }
        public void set_recv_ep_port(int rport)
        {
            // Reassigning _recv_ep restores it to _recv_ipep and discards the sender endpoint left
            // by the last recv_from.
            try { this._recv_ipep.Port = rport; this._recv_ep = this._recv_ipep; }
            catch (Exception e)
            { throw new Exception("udp_proc:set_send_ipep:" + e.Message); }
        }
        public int send_to(byte[] sbuf, int slen)
        {
            try
            {
                // Returns 0 instead of throwing when the socket or endpoint is missing, so 0 can
                // mean either nothing was sent or the datagram was empty.
                if (this.udp_fd == null || this._send_ipep == null) { return 0; }
                return this.udp_fd.SendTo(sbuf, slen, SocketFlags.None, this._send_ipep);
            }
            catch (Exception e)
            { throw new Exception("udp_proc:send_to:" + e.Message); }
        }
        public int recv_from(byte[] rbuf, int rlen)
        {
            try
            {
                if (this.udp_fd == null || this._recv_ep == null)
                { return 0; }
                // Reads one datagram of up to rlen bytes into rbuf; recv_ep then holds its source
                // address and port.
                return this.udp_fd.ReceiveFrom(rbuf, rlen, SocketFlags.None, ref this._recv_ep);
            }
            catch (Exception e)
            { throw new Exception("udp_proc:recv_from:" + e.Message); }
        }
        public void close()
        {
            // A separate try lets Close run even if Shutdown throws; udp_fd is not cleared, so a
            // send_to after close throws instead of returning 0.
            try { if (udp_fd != null) { this.udp_fd.Shutdown(SocketShutdown.Both); } }
            catch { }
            try { if (udp_fd != null) { this.udp_fd.Close(); } }
            catch { }
        }
    }
}
