/*
 * xUnit tests that run each file-transfer or boot-loader sender against an in-process peer. A Link
 * object's Recv, Send and Clean members are handed to the sender, and the same Link goes to a
 * receiver or device model on the other end, usually on a Task. Delivery tests compare what the
 * peer collected with a random file written to a temp directory. Stop tests halt the sender from
 * its progress callback and expect an exception or a nonzero result. The TFTP tests use real
 * loopback UDP sockets, and the last tests check known values for the UU encoder and the CRC and
 * checksum helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using myLibrary.galnoNo;
using myLibrary.yProtocol;

namespace LibTests
{
    public class ProtocolTests
    {
        /// <summary>
        /// A false return from Wait fails the test, so a hung sender fails within the limit instead
        /// of blocking. Wait also rethrows a sender exception wrapped in AggregateException, which
        /// fails the test as well.
        /// </summary>
        static void Done(Task t, int sec) { Assert.True(t.Wait(sec * 1000), "sender did not finish"); }

        [Fact]
        public void Xmodem_1K_delivers_file()
        {
            string dir = Util.TempDir();
            byte[] f = Util.RandomFile(dir + "x.bin", 2100, 1);   // 1K, 1K, then a 128-byte SOH tail
            var l = new Link();
            var x = new Xmodem_1K(l.Recv, l.Send, (c, t, m) => { }, l.Clean);
            // Transmit runs on a task because Receive below blocks this thread on the same link.
            Task t = Task.Run(() => x.Transmit(dir + "x.bin", ""));
            byte[] got = XmodemReceiver.Receive(l, true);
            Done(t, 10);
            // Padding is kept: 2100 = 1024 + 1024 + 52, and the 52-byte rest fills a 128-byte
            // block, so 2176 bytes arrive and only the first 2100 are compared.
            Assert.Equal(2048 + 128, got.Length);
            Assert.Equal(f, Util.Sub(got, 0, f.Length));
        }

        [Fact]
        public void Xmodem_1K_receiver_starts_late()
        {
            string dir = Util.TempDir();
            byte[] f = Util.RandomFile(dir + "x.bin", 100, 1);
            var l = new Link();
            var x = new Xmodem_1K(l.Recv, l.Send, (c, t, m) => { }, l.Clean);
            Task t = Task.Run(() => x.Transmit(dir + "x.bin", ""));
            // Sixteen seconds of silence before the receiver starts checks that the sender is
            // still waiting. Done then allows ten more seconds.
            System.Threading.Thread.Sleep(16000);   // the receiver has 30 s to send 'C'
            Task<byte[]> got = Task.Run(() => XmodemReceiver.Receive(l, true));
            Done(t, 10);
            // Result blocks until the receiver task has returned the data.
            Assert.Equal(f, Util.Sub(got.Result, 0, f.Length));
        }

        [Fact]
        public void Xmodem_1K_stop_is_not_finished()
        {
            string dir = Util.TempDir();
            Util.RandomFile(dir + "x.bin", 2100, 1);
            var l = new Link();
            Xmodem_1K x = null;
            // The variable is declared first so the lambda can call stop on the instance once it
            // exists. The first callback whose first argument is 1 stops the transfer.
            x = new Xmodem_1K(l.Recv, l.Send, (c, t, m) => { if (c == 1) x.stop(); }, l.Clean);
            // The receiver task is never awaited; it only has to answer until the stop takes
            // effect.
            Task.Run(() => XmodemReceiver.Receive(l, true));
            // xUnit's Throws<Exception> matches the exact type, so a derived exception type would
            // fail this assert.
            Assert.Throws<Exception>(() => x.Transmit(dir + "x.bin", ""));
        }

        [Fact]
        public void Xmodem_Checksum_delivers_file()
        {
            string dir = Util.TempDir();
            byte[] f = Util.RandomFile(dir + "x.bin", 300, 2);
            var l = new Link();
            // This variant takes the path in its constructor, and its Transmit takes no arguments.
            var x = new Xmodem_Checksum(l.Recv, l.Send, (c, t, m) => { }, l.Clean, dir + "x.bin");
            Task t = Task.Run(() => x.Transmit());
            byte[] got = XmodemReceiver.Receive(l, false);
            Done(t, 10);
            // 300 bytes need three 128-byte blocks, so 384 bytes arrive, padding included.
            Assert.Equal(384, got.Length);
            Assert.Equal(f, Util.Sub(got, 0, f.Length));
        }

        [Fact]
        public void Kermit_delivers_file_with_name()
        {
            string dir = Util.TempDir();
            byte[] f = Util.RandomFile(dir + "k.bin", 400, 3);
            // These bytes need escaping in Kermit. '#' is its default control-prefix character, CR
            // and DEL are control characters, and 0x81 has the high bit set.
            f[0] = (byte)'#'; f[1] = 0x0D; f[2] = 0x7F; f[3] = 0x81;
            // The file on disk is rewritten so that it matches the patched array.
            File.WriteAllBytes(dir + "k.bin", f);
            var l = new Link();
            // The file name and directory are passed separately; the receiver must report the bare
            // name.
            var k = new Kermit(l.Recv, l.Send, (c, t, m) => { }, l.Clean, "k.bin", dir);
            Task t = Task.Run(() => k.Transmit());
            string name;
            byte[] got = KermitReceiver.Receive(l, out name);
            Done(t, 10);
            Assert.Equal("k.bin", name);
            // Unlike the Xmodem tests, the data must match exactly, with no padding.
            Assert.Equal(f, got);
        }

        [Fact]
        public void Kermit_stop_is_not_finished()
        {
            string dir = Util.TempDir();
            Util.RandomFile(dir + "k.bin", 400, 3);
            var l = new Link();
            Kermit k = null;
            // This test halts the sender by clearing run_flag instead of calling stop.
            k = new Kermit(l.Recv, l.Send, (c, t, m) => { if (m.StartsWith("send file data")) k.run_flag = false; }, l.Clean, "k.bin", dir);
            Task.Run(() => { string name; KermitReceiver.Receive(l, out name); });
            Assert.Throws<Exception>(() => k.Transmit());
        }

        // The LPC ISP senders patch word 7 of block 0 so that words 0..7 add up to zero.
        static byte[] WithValidCode(byte[] f)
        {
            // Cloning leaves the caller's array untouched.
            byte[] e = (byte[])f.Clone();
            uint s = 0;
            // BitConverter reads in machine byte order, little-endian on common platforms. The
            // uint sum wraps modulo 2^32 in the default unchecked context.
            for (int i = 0; i < 7; i++) s += BitConverter.ToUInt32(e, i * 4);
            // Word 7 (bytes 28..31) gets the two's complement of the sum, so all eight words add
            // to zero. For example, s = 5 stores 0xFFFFFFFB.
            BitConverter.GetBytes(0u - s).CopyTo(e, 28);
            return e;
        }

        [Fact]
        public void LPC11C14_Boot_programs_flash()
        {
            string dir = Util.TempDir();
            byte[] f = Util.RandomFile(dir + "fw.bin", 600, 4);
            var l = new Link();
            var dev = new IspDevice(l);
            Task d = Task.Run(() => dev.Run());
            var b = new LPC11C14_Boot(l.Recv, l.Send, (c, t, m) => { }, l.Clean, s => { });
            // InitProtocal must return 0 before Transmit is used.
            Assert.Equal(0, b.InitProtocal());
            b.Transmit(dir + "fw.bin", "merge");
            Assert.Equal(WithValidCode(f), Util.Sub(dev.Flash, 0, 600));
            // Byte 767 lies past the 600 file bytes and must read 0xFF.
            Assert.Equal(0xFF, dev.Flash[767]);
            // A fresh instance that skipped InitProtocal, given mode "app", must throw.
            Assert.Throws<Exception>(() => new LPC11C14_Boot(l.Recv, l.Send, (c, t, m) => { }, l.Clean, s => { }).Transmit(dir + "fw.bin", "app"));
        }

        [Fact]
        public void LPC1768_Boot_programs_flash()
        {
            string dir = Util.TempDir();
            byte[] f = Util.RandomFile(dir + "fw.bin", 1100, 5);
            var l = new Link();
            var dev = new IspDevice(l);
            Task d = Task.Run(() => dev.Run());
            var b = new LPC1768_Boot(l.Recv, l.Send, (c, t, m) => { }, l.Clean, s => { });
            Assert.Equal(0, b.InitProtocal());
            b.Transmit(dir + "fw.bin", "loader");
            Assert.Equal(WithValidCode(f), Util.Sub(dev.Flash, 0, 1100));
            // Byte 1535 lies past the 1100 file bytes and must still read 0xFF.
            Assert.Equal(0xFF, dev.Flash[1535]);
        }

        [Fact]
        public void LPC_Boot_stop_is_not_finished()
        {
            string dir = Util.TempDir();
            Util.RandomFile(dir + "fw.bin", 1100, 5);
            var l = new Link();
            // The device task is never awaited; it only serves the aborted session.
            Task.Run(() => new IspDevice(l).Run());
            LPC1768_Boot b = null;
            b = new LPC1768_Boot(l.Recv, l.Send, (c, t, m) => { if (m == "send_data") b.stop(); }, l.Clean, s => { });
            Assert.Equal(0, b.InitProtocal());
            Assert.Throws<Exception>(() => b.Transmit(dir + "fw.bin", "loader"));
            // A second link and device give the LPC11C14 run a fresh peer, unaffected by the first
            // aborted session.
            var l2 = new Link();
            Task.Run(() => new IspDevice(l2).Run());
            LPC11C14_Boot b2 = null;
            b2 = new LPC11C14_Boot(l2.Recv, l2.Send, (c, t, m) => { if (m == "send_data") b2.stop(); }, l2.Clean, s => { });
            Assert.Equal(0, b2.InitProtocal());
            Assert.Throws<Exception>(() => b2.Transmit(dir + "fw.bin", "merge"));
        }

        [Fact]
        public void Luminary_Boot_programs_flash()
        {
            string dir = Util.TempDir();
            byte[] f = Util.RandomFile(dir + "fw.bin", 600, 6);
            var l = new Link();
            var dev = new SerialBootDevice(l);
            Task d = Task.Run(() => dev.Run());
            var b = new Luminary_Boot(l.Recv, l.Send, (c, t, m) => { }, l.Clean, s => { });
            Assert.Equal(0, b.InitProtocal());
            // The test expects file bytes 4 and 5 to become 0xAA and 0xBB, so two bytes from
            // source index 0 overwrite the image at offset 4 before sending.
            b.ChangeBytes(new byte[] { 0xAA, 0xBB }, 4, 0, 2);
            b.Transmit(dir + "fw.bin", "merge");
            // The device's Run must end here, whereas in the stop test it keeps running.
            Done(d, 5);
            f[4] = 0xAA; f[5] = 0xBB;
            // The device must record the full file length, 600.
            Assert.Equal(600, dev.Size);
            Assert.Equal(f, Util.Sub(dev.Flash, 0, 600));
        }

        [Fact]
        public void Luminary_Boot_stop_sends_no_reset()
        {
            string dir = Util.TempDir();
            Util.RandomFile(dir + "fw.bin", 600, 6);
            var l = new Link();
            var dev = new SerialBootDevice(l);
            Task d = Task.Run(() => dev.Run());
            Luminary_Boot b = null;
            b = new Luminary_Boot(l.Recv, l.Send, (c, t, m) => { if (m == "send_data") b.stop(); }, l.Clean, s => { });
            Assert.Equal(0, b.InitProtocal());
            Assert.Throws<Exception>(() => b.Transmit(dir + "fw.bin", "merge"));
            Assert.False(d.IsCompleted);   // the device saw no reset
        }

        [Fact]
        public void TFTP_Client_puts_file_over_udp_proc()
        {
            string dir = Util.TempDir();
            // 1024 = 2 × 512, so the server must receive two full blocks and an empty third one.
            byte[] f = Util.RandomFile(dir + "up.bin", 1024, 7);    // exact multiple: ends with an empty block
            var srv = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)srv.Client.LocalEndPoint).Port;
            string req = null;
            var got = new MemoryStream();
            Task s = Task.Run(() =>
            {
                IPEndPoint ep = null;
                byte[] r = srv.Receive(ref ep);
                // The request text starts after the 2-byte opcode.
                req = Encoding.ASCII.GetString(r, 2, r.Length - 2);
                var tid = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));   // new transfer id, as a server does
                tid.Client.ReceiveTimeout = 5000;
                // An OACK, opcode 6, accepts the 512-byte blksize option.
                byte[] oack = Encoding.ASCII.GetBytes("\0\u0006blksize\0" + "512\0");
                tid.Send(oack, oack.Length, ep);
                for (int blk = 1; ; blk++)
                {
                    byte[] d = tid.Receive(ref ep);
                    // The block number sits big-endian in bytes 2 and 3; blocks must arrive in
                    // order from 1.
                    Assert.Equal(blk, d[2] << 8 | d[3]);
                    got.Write(d, 4, d.Length - 4);
                    // The ACK, opcode 4, echoes the block number.
                    tid.Send(new byte[] { 0, 4, d[2], d[3] }, 4, ep);
                    // A packet shorter than 516 bytes (4-byte header plus 512) is the last one.
                    if (d.Length < 516) break;
                }
                tid.Close();
            });
            var udp = new udp_proc(3000, 1000, "127.0.0.1", port);
            var c = new TFTP_Client(udp.recv_from, udp.send_to, dir + "up.bin", 512);
            Assert.Equal(0, c.send_request());
            // Replies come from the new transfer-id port, so later sends are redirected to the
            // port seen in recv_ep.
            udp.set_send_ipep_port(((IPEndPoint)udp.recv_ep).Port);
            Assert.Equal(0, c.put_file());
            udp.close();
            Done(s, 5);
            srv.Close();
            // The request must carry the name, octet mode, blksize 512 and tsize 1024, each
            // NUL-terminated.
            Assert.Contains("up.bin\0octet\0blksize\0" + "512\0tsize\0" + "1024\0", req);
            Assert.Equal(f, got.ToArray());
        }

        [Fact]
        public void TFTP_Client_stop_is_not_success()
        {
            string dir = Util.TempDir();
            Util.RandomFile(dir + "up.bin", 2000, 7);
            TFTP_Client c = null;
            byte[] reply = null;
            // The fake receive returns the last reply built by the fake send, so each send is
            // answered at once.
            c = new TFTP_Client(
                (b, n) => { reply.CopyTo(b, 0); return reply.Length; },
                (b, n) =>
                {
                    // a server: OACK to the write request, an ACK with the number of each data block
                    reply = b[1] == 2 ? Encoding.ASCII.GetBytes("\0\u0006blksize\0" + "512\0") : new byte[] { 0, 4, b[2], b[3] };
                    if (b[1] == 3) c.stop();   // the user stops while block 1 is out
                    return n;
                },
                dir + "up.bin", 512);
            Assert.Equal(0, c.send_request());
            // After the stop, put_file must report failure with a nonzero result.
            Assert.NotEqual(0, c.put_file());
        }

        [Fact]
        public void TFTP_Srv_serves_read_request()
        {
            string dir = Util.TempDir();
            byte[] f = Util.RandomFile(dir + "get.bin", 1300, 8);
            var sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            sock.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            // A 100 ms timeout turns an idle wait into a SocketException, and the receive lambda
            // passes it to the server as a 0-byte read.
            sock.ReceiveTimeout = 100;
            // ReceiveFrom updates peer by reference, and the send lambda replies to that same
            // captured variable.
            EndPoint peer = new IPEndPoint(IPAddress.Loopback, 0);
            var srv = new TFTP_Srv(
                (b, n) => { try { return sock.ReceiveFrom(b, n, SocketFlags.None, ref peer); } catch (SocketException) { return 0; } },
                (b, n) => sock.SendTo(b, n, SocketFlags.None, peer),
                (c, t, m) => { }, () => { }, dir);
            Task run = Task.Run(() => srv.server_get());

            var cli = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            cli.Client.ReceiveTimeout = 5000;
            var to = (IPEndPoint)sock.LocalEndPoint;
            // A read request is opcode 1, then the file name and the mode "octet", each
            // NUL-terminated.
            byte[] rrq = Encoding.ASCII.GetBytes("\0\u0001get.bin\0octet\0");
            cli.Send(rrq, rrq.Length, to);
            var got = new MemoryStream();
            // 1300 = 512 + 512 + 276, so three data packets arrive and the last is 280 bytes long.
            for (int blk = 1; ; blk++)
            {
                IPEndPoint ep = null;
                byte[] d = cli.Receive(ref ep);
                Assert.Equal(3, d[1]);
                Assert.Equal(blk, d[2] << 8 | d[3]);
                got.Write(d, 4, d.Length - 4);
                cli.Send(new byte[] { 0, 4, d[2], d[3] }, 4, ep);
                if (d.Length < 516) break;
            }
            // The server is aborted only after the last ACK has been sent, so server_get can
            // finish.
            srv.abort();
            Done(run, 5);
            cli.Close(); sock.Close();
            Assert.Equal(f, got.ToArray());
        }

        [Fact]
        public void UU_Encode_known_lines_and_sum()
        {
            // "Cat" gives the length character '#' (32 + 3) and the standard uuencoding "0V%T".
            // The second entry is the decimal byte sum: 67 + 97 + 116 = 280.
            ArrayList l = new UU_Encode().encode_512(Encoding.ASCII.GetBytes("Cat"), 3);
            Assert.Equal("#0V%T\r", Encoding.ASCII.GetString((byte[])l[0]));
            Assert.Equal("280\r\n", Encoding.ASCII.GetString((byte[])l[1]));
            byte[] z = new byte[45];
            l = new UU_Encode().encode_512(z, 45);
            // 45 bytes give the length character 'M' (32 + 45) and 60 characters, and each zero
            // group is written as '`' rather than a space.
            Assert.Equal("M" + new string('`', 60) + "\r", Encoding.ASCII.GetString((byte[])l[0]));
        }

        [Fact]
        public void DataValidation_known_values()
        {
            byte[] r = new byte[2];
            // Bytes 1..9 are "123456789", and 0x31C3 is the standard CRC-16/XMODEM check value,
            // stored high byte first.
            DataValidation.CRC_16(Encoding.ASCII.GetBytes("x123456789"), 1, 9, ref r);
            Assert.Equal(new byte[] { 0x31, 0xC3 }, r);
            // 0x01 + 0x02 + 0xFF = 0x102, and only the low byte 0x02 is kept.
            Assert.Equal(0x02, DataValidation.Checksum(new byte[] { 0x01, 0x02, 0xFF }, 0, 3));
            // Offset 1 plus length 2 runs past a 2-byte array.
            Assert.Throws<Exception>(() => DataValidation.Checksum(new byte[2], 1, 2));
        }

        [Fact]
        public void CRC16_appends_and_matches_frames()
        {
            var c = new CRC16();
            // This is a Modbus RTU read request, and its CRC-16 is C4 0B, appended low byte first
            // at offset 6; addCRC returns the new length.
            byte[] req = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x02, 0, 0 };
            Assert.Equal(8, c.addCRC(ref req, 6));
            Assert.Equal(0xC4, req[6]);
            Assert.Equal(0x0B, req[7]);
            // The last two bytes are this frame's CRC. isMatched must stay false after every
            // shorter prefix and turn true only after the final byte.
            byte[] frame = { 0x01, 0x03, 0x02, 0xE5, 0x72, 0x72, 0xF1 };
            c.matcher_reset();
            for (int i = 0; i < frame.Length; i++)
            {
                Assert.False(c.isMatched());
                c.matcher_update(frame[i]);
            }
            Assert.True(c.isMatched());
        }
    }
}
