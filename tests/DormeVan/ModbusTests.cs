using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DormeVan;
using Xunit;

namespace DormeVanTests
{
    /// <summary>
    /// One FC 03 request and its reply through each of DormeVan's transports against the device
    /// stand-in's Modbus slave (registers 0x1001, 0x0002), and the FC 03 decode in Form_Modbus.
    /// The serial ones run over a socat pty pair (LD_PRELOAD of stubs/serial/ptyioctl.so).
    /// </summary>
    [Collection("device")]
    public class ModbusTests
    {
        static readonly string[] request = "01 03 00 00 00 02 ".Split(' ');     // as Form_Modbus splits it

        static void nothing(int type, object argv) { }

        /// <summary>
        /// Sends the request (frames copies in one write) and collects the reply until
        /// recv_process gives a frame; with several, all replies are in before the first read.
        /// </summary>
        static byte[] exchange(Interface_modbus mb, byte[] expect_sent, int frames = 1)
        {
            byte[] tx = new byte[560];
            int len = mb.protocol_process(request, ref tx);
            Assert.Equal(expect_sent, tx.Take(len));
            for (int i = 1; i < frames; i++)
                Array.Copy(tx, 0, tx, i * len, len);
            mb.start_process();
            try
            {
                mb.send_process(tx, len * frames);
                if (frames > 1)
                    Thread.Sleep(500);
                byte[] rx = new byte[1024];
                int rlen = 0;
                for (int i = 0; i < 30; i++)
                {
                    if (mb.recv_process(ref rx, rx.Length, ref rlen) > 0 && rlen > 0)
                        return rx.Take(rlen).ToArray();
                    Thread.Sleep(100);
                }
                return new byte[0];
            }
            finally
            {
                mb.stop_process();
            }
        }

        static byte[] hex(string s)
        {
            return s.Split(' ').Select(t => Convert.ToByte(t, 16)).ToArray();
        }

        [Fact]
        public void tcp_request_and_reply()
        {
            using (new DeviceStub("--registers", "0x1001,0x0002"))
            {
                Modbus_tcp mb = new Modbus_tcp(nothing);
                publicData.TCPClientSettings cfg = new publicData.TCPClientSettings("");
                cfg.RemoteIP = "127.0.0.1";
                cfg.RemotePort = "5502";
                mb.change_config_process(cfg);
                Assert.Equal(hex("00 01 00 00 00 07 01 03 04 10 01 00 02"),
                    exchange(mb, hex("00 01 00 00 00 06 01 03 00 00 00 02")));
            }
        }

        /// <summary>A link the slave resets is closed: status reads disconnected after the failed receive.</summary>
        [Fact]
        public void tcp_link_reset_by_the_slave_is_closed()
        {
            var lis = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            lis.Start();
            tcp_api tcp = new tcp_api(nothing);
            tcp.remote_ip = "127.0.0.1";
            tcp.remote_port = ((System.Net.IPEndPoint)lis.LocalEndpoint).Port;
            tcp.connect();
            using (var peer = lis.AcceptSocket())
                peer.LingerState = new System.Net.Sockets.LingerOption(true, 0);
            lis.Stop();
            Assert.ThrowsAny<Exception>(() => tcp.recv(new byte[16], 16));
            Assert.Equal(0, tcp.status);
        }

        /// <summary>A full send box has no trailing space, so its split has no empty last entry.</summary>
        [Fact]
        public void tcp_length_counts_the_bytes_of_a_full_send_box()
        {
            byte[] tx = new byte[560];
            int len = new Modbus_tcp(nothing).protocol_process("01 03 00 00 00 02".Split(' '), ref tx);
            Assert.Equal(hex("00 01 00 00 00 06 01 03 00 00 00 02"), tx.Take(len));
        }

        static void serial(string mode, Interface_modbus mb, byte[] expect_sent, byte[] expect_reply, int frames = 1)
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dv_mb_" + Guid.NewGuid().ToString("N"))).FullName;
            Process socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + dir + "/host pty,raw,echo=0,link=" + dir + "/dev") { UseShellExecute = false });
            try
            {
                for (int i = 0; i < 50 && !File.Exists(dir + "/dev"); i++)
                    Thread.Sleep(100);
                using (new DeviceStub("--registers", "0x1001,0x0002", "--serial", dir + "/dev", "--serial-mode", mode))
                {
                    publicData.COMSettings cfg = new publicData.COMSettings(dir + "/host");
                    cfg.Parity = "NONE";
                    mb.change_config_process(cfg);
                    Assert.Equal(expect_reply, exchange(mb, expect_sent, frames));
                }
            }
            finally
            {
                socat.Kill();
                socat.WaitForExit(5000);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void rtu_request_with_crc_and_reply()
        {
            serial("rtu", new Modbus_rtu(nothing), hex("01 03 00 00 00 02 C4 0B"), hex("01 03 04 10 01 00 02 2E F2"));
        }

        /// <summary>Two replies in one read are given one after the other.</summary>
        [Fact]
        public void rtu_two_replies_in_one_read()
        {
            byte[] reply = hex("01 03 04 10 01 00 02 2E F2");
            serial("rtu", new Modbus_rtu(nothing), hex("01 03 00 00 00 02 C4 0B"), reply.Concat(reply).ToArray(), 2);
        }

        /// <summary>
        /// The frame ends at its CRC although its last data byte equals the low byte of the CRC
        /// that includes that byte.
        /// </summary>
        [Fact]
        public void crc_matcher_finds_the_end_of_a_reply()
        {
            CRC16 crc = new CRC16();
            byte[] frame = hex("01 03 04 28 1B 00 02 02 55");
            for (int i = 0; i < frame.Length; i++)
            {
                Assert.False(crc.isMatched());
                crc.matcher_update(frame[i]);
            }
            Assert.True(crc.isMatched());
        }

        /// <summary>The LRC is taken over the bytes 01 03 00 00 00 02, not their hex characters.</summary>
        [Fact]
        public void ascii_request_with_lrc_and_reply()
        {
            serial("ascii", new Modbus_ascii(nothing), Encoding.ASCII.GetBytes(":010300000002FA\r\n"),
                Encoding.ASCII.GetBytes(":01030410010002E5\r\n"));
        }

        [Fact]
        public void ascii_two_replies_in_one_read()
        {
            byte[] reply = Encoding.ASCII.GetBytes(":01030410010002E5\r\n");
            serial("ascii", new Modbus_ascii(nothing), Encoding.ASCII.GetBytes(":010300000002FA\r\n"),
                reply.Concat(reply).ToArray(), 2);
        }

        /// <summary>
        /// A received RTU row as Form_Modbus lists it: the row keeps its text under Mono and the
        /// FC 03 reply decodes to byte count and registers; after the window is gone an update
        /// from a worker returns instead of calling itself without end.
        /// </summary>
        [Fact]
        public void fc03_reply_row_is_kept_and_decoded()
        {
            Form_Modbus form = new Form_Modbus((t, a) => { });
            BindingFlags nf = BindingFlags.NonPublic | BindingFlags.Instance;
            form.Show();
            typeof(Form_Modbus).GetField("mb_obj", nf).SetValue(form, typeof(Form_Modbus).GetField("mb_rtu", nf).GetValue(form));
            MethodInfo update = typeof(Form_Modbus).GetMethod("generic_update_UI", nf);
            update.Invoke(form, new object[] { 1, "01 03 04 10 01 00 02 2E F2 " });

            DataGridView recv = (DataGridView)typeof(Form_Modbus).GetField("dataGridView_recv", nf).GetValue(form);
            DataGridView ana = (DataGridView)typeof(Form_Modbus).GetField("dataGridView_analyzer", nf).GetValue(form);
            Assert.Equal("01 03 04 10 01 00 02 2E F2 ", recv.Rows[0].Cells[0].Value);
            Assert.Equal(new[] { "Unit ID: 0x01", "Function Code: 0x03", "Byte count: 0x04", "Register[0]: 0x1001",
                "Register[1]: 0x0002", "CRC16: 0x2EF2" }, ana.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));

            form.Close();
            Thread worker = new Thread(() => update.Invoke(form, new object[] { 5, 0 }));
            worker.Start();
            Assert.True(worker.Join(5000));
        }

        static void until(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>A transport whose connect waits for the test; it counts the receive polls.</summary>
        class SlowConnect : Interface_modbus
        {
            public ManualResetEvent connected = new ManualResetEvent(false);
            public int polls;
            public int start_process() { connected.WaitOne(5000); return 0; }
            public int stop_process() { return 0; }
            public int get_status() { return 1; }
            public int send_process(byte[] sbuf, int slen) { return slen; }
            public int recv_process(ref byte[] rbuf, int maxlen, ref int rlen) { polls++; rlen = 0; return 0; }
            public int protocol_process(string[] cmd_buf, ref byte[] pro_buf) { return 0; }
            public int change_config_process(object in_settings) { return 0; }
        }

        /// <summary>
        /// Disconnect clicked while the connect is pending, which then succeeds: in both Modbus
        /// windows the connect thread ends without polling for replies.
        /// </summary>
        [Fact]
        public void disconnect_while_connecting_starts_no_receive_loop()
        {
            foreach (Form form in new Form[] { new Form_Modbus((t, a) => { }), new Form_Modbus_User((t, a) => { }) })
            {
                SlowConnect mb = new SlowConnect();
                BindingFlags nf = BindingFlags.NonPublic | BindingFlags.Instance;
                form.Show();
                form.GetType().GetField("mb_obj", nf).SetValue(form, mb);
                form.GetType().GetMethod("start_thread").Invoke(form, null);
                Button connect = (Button)form.GetType().GetField("btn_connect", nf).GetValue(form);
                until(() => connect.Text == "Disconnect");
                connect.PerformClick();
                mb.connected.Set();
                Thread start = (Thread)form.GetType().GetField("exec_start_thread", nf).GetValue(form);
                until(() => !start.IsAlive);
                bool ended = !start.IsAlive;
                form.GetType().GetField("_run_flag", nf).SetValue(form, false);
                form.Close();
                Assert.True(ended, form.Name);
                Assert.Equal(0, mb.polls);
                Assert.Equal("Connect", connect.Text);
            }
        }

        /// <summary>Closing the Modbus User Define Test window while connected ends its receive loop.</summary>
        [Fact]
        public void user_test_closed_while_connected_stops_receiving()
        {
            Form_Modbus_User form = new Form_Modbus_User((t, a) => { });
            SlowConnect mb = new SlowConnect();
            mb.connected.Set();
            BindingFlags nf = BindingFlags.NonPublic | BindingFlags.Instance;
            form.Show();
            typeof(Form_Modbus_User).GetField("mb_obj", nf).SetValue(form, mb);
            form.start_thread();
            until(() => mb.polls > 0);
            form.Close();
            Thread start = (Thread)typeof(Form_Modbus_User).GetField("exec_start_thread", nf).GetValue(form);
            until(() => !start.IsAlive);
            bool ended = !start.IsAlive;
            typeof(Form_Modbus_User).GetField("_run_flag", nf).SetValue(form, false);
            Assert.True(ended);
        }

        /// <summary>
        /// Modbus User Define Test over TCP with the window's own buttons: a request typed over two
        /// lines (Mono's TextBox ends lines with "\n") is sent as one, and the reply is listed.
        /// </summary>
        [Fact]
        public void user_test_sends_a_request_typed_over_two_lines()
        {
            using (new DeviceStub("--registers", "0x1001,0x0002"))
            {
                string refused = null;
                Form_Modbus_User form = new Form_Modbus_User((t, a) => { if (t == 1) refused = (string)a; });
                Func<string, object> f = n => typeof(Form_Modbus_User).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.Show();
                Application.DoEvents();
                ((Control)f("rip_input")).Controls[0].Text = "127.0.0.1";
                ((TextBox)f("textBox_rport")).Text = "5502";
                Button connect = (Button)f("btn_connect"), send = (Button)f("btn_send");
                connect.PerformClick();
                until(() => connect.Text == "Disconnect" && send.Enabled);
                ((TextBox)f("Txt_send")).Text = "01 03 00 00\n00 02";
                send.PerformClick();
                DataGridView recv = (DataGridView)f("dataGridView_recv");
                until(() => recv.Rows.Count >= 2 || refused != null);
                Assert.Null(refused);
                Assert.Equal("00 01 00 00 00 07 01 03 04 10 01 00 02 ",
                    string.Concat(recv.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value)));
                connect.PerformClick();
                form.Close();
            }
        }
    }
}
