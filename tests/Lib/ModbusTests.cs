using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using myLibrary.yProtocol;

namespace LibTests
{
    public class ModbusTests
    {
        static readonly byte[] Request = { 0x03, 0x00, 0x00, 0x00, 0x02 };
        /// <summary>
        /// Slave 1, function 3, byte count 2, data E5 72, then two CRC bytes.
        /// </summary>
        static readonly byte[] RtuReply = { 0x01, 0x03, 0x02, 0xE5, 0x72, 0x72, 0xF1 };

        static byte[] ReadN(Stream s, int n)
        {
            byte[] b = new byte[n];
            // Read may return fewer bytes than asked. 0 means the stream closed before n bytes
            // arrived.
            for (int i = 0; i < n; ) { int r = s.Read(b, i, n - i); if (r <= 0) throw new EndOfStreamException(); i += r; }
            return b;
        }

        static int Poll(Func<int> f)
        {
            int n = 0;
            DateTime end = DateTime.Now.AddSeconds(5);
            // 0 means nothing yet. Any other value, including -1, ends the poll, and after 5 s it
            // gives up with 0.
            while (n == 0 && DateTime.Now < end) { n = f(); if (n == 0) Thread.Sleep(20); }
            return n;
        }

        [Fact]
        public void Modbus_rtu_and_ascii_framing()
        {
            var l = new Link();
            var mb = new Modbus(l.Recv, (b, n) => { l.Send(b, n); return n; }, s => { });
            var list = new ArrayList();

            mb.protocol_type = (int)Modbus.MB_TYPE.RTU;
            // Address plus the 5 request bytes plus a 2-byte CRC makes 8. The CRC is sent low byte
            // first, C4 0B.
            Assert.Equal(8, mb.mb_send(1, Request, Request.Length));
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x02, 0xC4, 0x0B }, l.ToDev.Read(8));
            l.ToHost.Put(RtuReply);
            Assert.Equal(1, mb.mb_recv(ref list));
            var adu = (Modbus.adu_class)list[0];
            Assert.Equal(1, adu.slave_addr);
            Assert.Equal(new byte[] { 0x03, 0x02, 0xE5, 0x72 }, adu.func_data_buf);

            mb.protocol_type = (int)Modbus.MB_TYPE.ASCII;
            mb.mb_send(1, Request, Request.Length);
            // ':' plus 7 bytes as 14 hex digits plus CR LF is 17 chars. The sum 01+03+02 = 0x06,
            // and its two's complement is 0xFA.
            Assert.Equal(":010300000002FA\r\n", Encoding.ASCII.GetString(l.ToDev.Read(17)));   // LRC of the bytes 01 03 00 00 00 02
            // 01+03+02+00+05 = 0x0B, and its two's complement is 0xF5, so the reply passes the LRC
            // check.
            l.ToHost.Put(":0103020005F5\r\n");
            Assert.Equal(1, mb.mb_recv(ref list));
            Assert.Equal(new byte[] { 0x03, 0x02, 0x00, 0x05 }, ((Modbus.adu_class)list[0]).func_data_buf);
            // A null payload must throw rather than send a frame.
            Assert.Throws<Exception>(() => mb.mb_send(1, null, 0));
        }

        [Fact]
        public void Modbus_TCP_master_send_recv()
        {
            var lis = new TcpListener(IPAddress.Loopback, 0);
            lis.Start();
            int port = ((IPEndPoint)lis.LocalEndpoint).Port;
            byte[] req = null;
            var slave = new Thread(() =>
            {
                using (var c = lis.AcceptTcpClient())
                {
                    var ns = c.GetStream();
                    req = ReadN(ns, 12);
                    // The reply echoes the transaction and unit IDs. Length 7 = unit + function +
                    // count + 4 data bytes.
                    byte[] rep = { req[0], req[1], 0, 0, 0, 7, req[6], 0x03, 0x04, 0x00, 0x0A, 0x00, 0x0B };
                    ns.Write(rep, 0, rep.Length);
                    // Holding the socket open until the master closes keeps the reply from being
                    // cut off by a close.
                    ns.ReadByte();   // until the master closes
                }
            });
            slave.Start();
            var m = new Modbus_TCP((int)Modbus_TCP.MB_TCP_TYPE.MASTER, s => { });
            Assert.Equal(0, m.connect("127.0.0.1", port.ToString(), true));
            var list = new ArrayList();
            Assert.Equal(1, m.send_recv(Request, Request.Length, ref list));
            m.disconnect();
            Assert.True(slave.Join(5000));
            lis.Stop();
            // Transaction 1, protocol 0, length 6 (unit plus 5 PDU bytes), unit 1, then the
            // request.
            Assert.Equal(new byte[] { 0, 1, 0, 0, 0, 6, 1, 0x03, 0, 0, 0, 2 }, req);
            Assert.Equal(new byte[] { 0x03, 0x04, 0x00, 0x0A, 0x00, 0x0B }, ((Modbus.adu_class)list[0]).func_data_buf);
        }

        [Fact]
        public void Modbus_TCP_slave_accepts_and_replies()
        {
            // The probe only finds a free port and releases it, so the slave can bind that port
            // itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string notice = null;
            var m = new Modbus_TCP((int)Modbus_TCP.MB_TCP_TYPE.SLAVE, "127.0.0.1", port.ToString(), s => { });
            m.myLibModbusNoticeEvent += (o, e) => notice = ((myLibModbusNoticeEventArgs)e).mesg_str;
            m.init(true);
            using (var cli = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 })
            {
                var ns = cli.GetStream();
                // Transaction 7, protocol 0, length 6, unit 0x11: read one register at address 1.
                byte[] req = { 0, 7, 0, 0, 0, 6, 0x11, 0x03, 0x00, 0x01, 0x00, 0x01 };
                ns.Write(req, 0, req.Length);
                var list = new ArrayList();
                Assert.Equal(1, Poll(() => m.recv(ref list)));
                Assert.Equal(0x11, ((Modbus.adu_class)list[0]).slave_addr);
                Assert.StartsWith("accept[0]:127.0.0.1@", notice);
                // 11 = 7-byte MBAP header + 4 PDU bytes.
                Assert.Equal(11, m.send(0x11, new byte[] { 0x03, 0x02, 0x00, 0x2A }, 4));
                Assert.Equal(new byte[] { 0, 1, 0, 0, 0, 5, 0x11, 0x03, 0x02, 0x00, 0x2A }, ReadN(ns, 11));
            }
            var l2 = new ArrayList();
            // Once the client has closed, recv reports -1 and the notice changes to "closed".
            Assert.Equal(-1, Poll(() => m.recv(ref l2)));
            Assert.StartsWith("closed:127.0.0.1@", notice);
            m.stop();
        }

        [Fact]
        public void Modbus_Serial_rtu_over_pty()
        {
            Assert.True((Environment.GetEnvironmentVariable("LD_PRELOAD") ?? "").Contains("ptyioctl"),
                "run the tests with LD_PRELOAD=stubs/serial/ptyioctl.so (a pty has no modem lines)");
            string a = "/tmp/mbs_" + Guid.NewGuid().ToString("N"), b = a + "_dev";
            // socat links two raw ptys. Path a is opened by Modbus_Serial, while b plays the
            // device.
            var socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + a + " pty,raw,echo=0,link=" + b) { UseShellExecute = false });
            try
            {
                // This waits up to 5 s (50 × 100 ms) for socat to create the links.
                for (int i = 0; i < 50 && !File.Exists(b); i++) Thread.Sleep(100);
                var m = new Modbus_Serial((int)Modbus.MB_TYPE.RTU, a, "115200", "NONE", "8", "1", s => { });
                m.init(false);
                // A buffer size of 1 turns off FileStream buffering, so each write reaches the pty
                // at once.
                using (var dev = new FileStream(b, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
                {
                    m.send(1, Request, Request.Length);
                    Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x02, 0xC4, 0x0B }, ReadN(dev, 8));
                    dev.Write(RtuReply, 0, RtuReply.Length);
                    dev.Flush();
                    var list = new ArrayList();
                    Assert.Equal(1, Poll(() => m.recv(ref list)));
                    Assert.Equal(new byte[] { 0x03, 0x02, 0xE5, 0x72 }, ((Modbus.adu_class)list[0]).func_data_buf);
                }
                m.disconnect();
            }
            finally
            {
                // socat is killed even when an assertion fails, so the ptys do not outlive the
                // test.
                socat.Kill();
                socat.WaitForExit();
            }
        }
    }
}
