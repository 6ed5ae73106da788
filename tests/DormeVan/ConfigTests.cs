/*
 * Tests the configuration path of the DormeVan client against a running device. exec_config
 * carries one Device_Settings and runs whichever command mode is set in cmd_mode; run_process
 * returns a result string in which "Finished" marks success and an "E:" prefix marks a refused
 * login. Several tests reuse one exec_config across modes and read proc.msg from one run to feed
 * the next. The dialogs and forms are driven through their private controls, fields and methods by
 * reflection, so that their own handlers run as on a click.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DormeVan;
using Xunit;
using static Fields;

namespace DormeVanTests
{
    /// <summary>
    /// Runs these tests one at a time with the other "device" tests, because all of them use the
    /// same fixed loopback ports, 6000 and 6001 included.
    /// </summary>
    [Collection("device")]
    public class ConfigTests
    {
        /// <summary>
        /// The same exec_config is reused across modes, for example 1 and then 2 in the first test,
        /// so the mode has to be set before every run.
        /// </summary>
        static string run(exec_config proc, int mode)
        {
            proc.cmd_mode = mode;
            return proc.run_process();
        }

        /// <summary>Class 5 (Bluemix) sends every kind of setting, alarms included.</summary>
        [Fact]
        public void save_reads_back_and_reset_restores()
        {
            using (Dv.device("--model", "RIO-2010-A", "--op", "5", "--password", "pw"))
            {
                string result;
                // The wrong password is tried first, so the test also shows that a refused login
                // does not block the correct login that follows.
                Dv.read(out result, "bad", "RIO-2010-A");
                Assert.StartsWith("E:", result);

                Device_Settings ds = Dv.read(out result, "pw", "RIO-2010-A");
                Assert.Contains("Finished", result);
                Assert.Equal("DEV1", ds.Device_Name);

                exec_config proc = new exec_config(ref ds);
                Assert.Equal(0, proc.set_dev_settings("txt_dn", "DEV2"));
                // A 22-character name gets a nonzero return, while the 4-character "DEV2" above
                // gets 0.
                Assert.NotEqual(0, proc.set_dev_settings("txt_dn", "a_name_too_long_for_it"));
                // These fields are changed after the exec_config was built, yet the read-back
                // below expects them to reach the device along with the new name.
                ds.CommandPortEn = 0;
                ds.alarm_di_list[0].di_no = 10;
                Assert.Contains("Finished", run(proc, 0));

                ds = Dv.read(out result, "pw", "RIO-2010-A");
                // The three values are joined so that one assertion reports all of them, for
                // example "DEV2|0|10".
                Assert.Equal("DEV2|0|10", ds.Device_Name + "|" + ds.CommandPortEn + "|" + ds.alarm_di_list[0].di_no);

                // A fresh exec_config is built from the settings just read; after modes 1 and 2
                // the name reads back as "DEV1" again.
                proc = new exec_config(ref ds);
                Assert.Contains("Finished", run(proc, 1));
                Assert.Contains("Finished", run(proc, 2));
                Assert.Equal("DEV1", Dv.read(out result, "pw", "RIO-2010-A").Device_Name);
            }
        }

        /// <summary>An op-mode list that starts with the gateway modes 0+1+2 reads as class 0.</summary>
        [Fact]
        public void op_list_starting_with_gateway_modes_reads_as_class_0()
        {
            using (Dv.device("--op", "0+1+2+6+7+8"))
            {
                string result;
                Assert.Equal(0, Dv.read(out result).type_class);
            }
        }

        /// <summary>A link the device resets during a read is closed by the client too.</summary>
        [Fact]
        public void read_ended_by_a_reset_link_closes_the_socket()
        {
            Dv.init();
            // The listener on loopback port 6000 takes the device's place, so the test controls
            // exactly how the link ends.
            TcpListener peer = new TcpListener(IPAddress.Loopback, 6000);
            peer.Start();
            Thread t = new Thread(() =>
            {
                using (Socket s = peer.AcceptSocket())
                {
                    s.Receive(new byte[1024]);
                    // A zero linger timeout makes the close at the end of the using block send a
                    // reset instead of an orderly shutdown. Receiving first holds the reset back
                    // until the client's request has arrived.
                    s.LingerState = new LingerOption(true, 0);
                }
            });
            t.Start();
            try
            {
                tcp_cmd cmd = new tcp_cmd();
                cmd.remote_ip = "127.0.0.1";
                cmd.remote_port = 6000;
                cmd.dev_mac = "00-11-22-33-44-55";
                cmd.cmd_set = 1;
                Device_Settings ds = new Device_Settings();
                ds.Model_Name = "Aport-212";
                Assert.ThrowsAny<Exception>(() => cmd.get_settings(ref ds));
                // Reading Available on the private socket throws ObjectDisposedException only once
                // the client has closed it after the failed read.
                Assert.Throws<ObjectDisposedException>(() => field<Socket>(cmd, "socket_fd").Available);
            }
            finally
            {
                // The join is bounded so that a peer thread stuck in AcceptSocket cannot hang the
                // test; stopping the listener frees the port.
                t.Join(5000);
                peer.Stop();
            }
        }

        /// <summary>
        /// Save from Form_Config (class 1) with the flow control combo left alone: XON/XOFF stays
        /// XON/XOFF on the device.
        /// </summary>
        [Fact]
        public void config_form_save_keeps_an_untouched_flow_control()
        {
            using (Dv.device("--op", "1"))
            {
                string result;
                Device_Settings ds = Dv.read(out result);
                // Saving opmode 7 with flowctl 2 first means the form loads a device that already
                // has XON/XOFF set.
                ds.uart_cfg[0].opmode = 7;
                ds.uart_cfg[0].flowctl = 2;
                Assert.Contains("Finished", run(new exec_config(ref ds), 0));

                ds = Dv.read(out result);
                Form_Config form = new Form_Config((t, a) => { }, ds, 0);
                form.Show();
                // Lets queued window messages run before check_settings reads the controls.
                Application.DoEvents();
                // check_settings must return true before the save; flowctl still reading back as 2
                // shows the untouched combo left the value alone.
                Assert.True((bool)typeof(Form_Config).GetMethod("check_settings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, null));
                Assert.Contains("Finished", run(new exec_config(ref ds), 0));
                form.Close();
                Assert.Equal(2, Dv.read(out result).uart_cfg[0].flowctl);
            }
        }

        /// <summary>
        /// Change Password as Form_Config does it: Dlg_chg_passwd's OK keeps the dialog open until
        /// both entries agree and fit 8 characters, and the next Save sends the new password.
        /// </summary>
        [Fact]
        public void changed_password_is_needed_at_the_next_login()
        {
            using (Dv.device("--password", "pw"))
            {
                string result;
                Device_Settings ds = Dv.read(out result, "pw");
                Dlg_chg_passwd dlg = new Dlg_chg_passwd((t, a) => { });
                dlg.Show();
                // There are three attempts: mismatched entries, then matching entries of 9
                // characters, then a matching "new1". The first two must leave DialogResult at
                // None, which keeps the dialog open.
                string[][] typed = { new[] { "new1", "new2" }, new[] { "new123456", "new123456" }, new[] { "new1", "new1" } };
                for (int i = 0; i < typed.Length; i++)
                {
                    field<TextBox>(dlg, "textBox_new").Text = typed[i][0];
                    field<TextBox>(dlg, "textBox_confirm").Text = typed[i][1];
                    field<Button>(dlg, "btn_ok").PerformClick();
                    Assert.Equal(i < 2 ? DialogResult.None : DialogResult.OK, dlg.DialogResult);
                }
                // The accepted entry becomes NewPassword, so the mode 0 save sends it.
                ds.NewPassword = dlg.get_input();
                dlg.Close();
                Assert.Contains("Finished", run(new exec_config(ref ds), 0));

                // After the save the old password is refused and the new one logs in.
                Dv.read(out result, "pw");
                Assert.StartsWith("E:", result);
                Dv.read(out result, "new1");
                Assert.Contains("Finished", result);
            }
        }

        /// <summary>
        /// Disconnect as Form_Config does it: mode 4 reads the session list, Dlg_disconnect lists
        /// the sessions off the command port, and mode 3 sends the picked one, which the device
        /// then closes.
        /// </summary>
        [Fact]
        public void disconnect_closes_the_picked_session()
        {
            using (Dv.device())
            using (TcpClient session = new TcpClient("127.0.0.1", 6001))
            {
                string result;
                Device_Settings ds = Dv.read(out result);
                exec_config proc = new exec_config(ref ds);
                // Mode 4 leaves the session list in proc.msg, which Dlg_disconnect parses together
                // with the command port.
                Assert.Contains("Finished", run(proc, 4));

                Dlg_disconnect dlg = new Dlg_disconnect(proc.msg, ds.CommandPort);
                dlg.Show();
                CheckedListBox list = field<CheckedListBox>(dlg, "checkedListBox_cnn");
                Assert.Equal(new object[] { "127.0.0.1:" + ((System.Net.IPEndPoint)session.Client.LocalEndPoint).Port + " -> port 6001" },
                    new System.Collections.ArrayList(list.Items).ToArray());
                list.SetItemChecked(0, true);
                field<Button>(dlg, "btn_ok").PerformClick();
                // The commands that OK built for the checked rows become the arguments of mode 3.
                proc.arg_str_list = dlg.cmd_list;
                dlg.Close();
                Assert.Contains("Finished", run(proc, 3));

                // The device closed it: the console stream ends.
                session.ReceiveTimeout = 3000;
                Stream st = session.GetStream();
                byte[] buf = new byte[1024];
                int n = 1;
                // n starts at 1 so the loop runs at least once. It stops when Read returns 0 or
                // after 5 seconds, and a Read that passes ReceiveTimeout throws, which fails the
                // test.
                for (DateTime end = DateTime.Now.AddSeconds(5); n > 0 && DateTime.Now < end; )
                    n = st.Read(buf, 0, buf.Length);
                Assert.Equal(0, n);
            }
        }

        /// <summary>
        /// Disconnect with two picked sessions, the first already gone: the second is still
        /// closed, and the result shows the failure.
        /// </summary>
        [Fact]
        public void disconnect_with_a_gone_session_reports_failure()
        {
            using (Dv.device())
            using (TcpClient session = new TcpClient("127.0.0.1", 6001))
            {
                string result;
                Device_Settings ds = Dv.read(out result);
                exec_config proc = new exec_config(ref ds);
                // Both commands share the form "S:dbgt_tdcn=<port>_<ip>_<client port>". The first
                // names client port 1, which no open session uses.
                proc.arg_str_list = new System.Collections.ArrayList { "S:dbgt_tdcn=6001_127.0.0.1_1\r\n",
                    "S:dbgt_tdcn=6001_127.0.0.1_" + ((IPEndPoint)session.Client.LocalEndPoint).Port + "\r\n" };
                // One failed close keeps "Finished" out of the result, but mode 4 then lists no
                // sessions, so the second close still happened.
                Assert.DoesNotContain("Finished", run(proc, 3));
                Assert.Contains("Finished", run(proc, 4));
                Assert.Equal("A:dbgt_tcnn=0", proc.msg.Trim());
            }
        }

        /// <summary>
        /// A refused login ends the session: after Reboot with a wrong password no session stays
        /// open.
        /// </summary>
        [Fact]
        public void refused_login_leaves_no_session_open()
        {
            using (Dv.device("--password", "pw"))
            {
                string result;
                Device_Settings ds = Dv.read(out result, "pw");
                ds.OrgPassword = "bad";
                exec_config refused = new exec_config(ref ds);
                Assert.StartsWith("E:", run(refused, 1));

                ds.OrgPassword = "pw";
                exec_config proc = new exec_config(ref ds);
                // The session list is polled every 100 ms for up to 2 seconds, because the refused
                // session may take a moment to close. The assertion after the loop checks the last
                // reading.
                for (DateTime end = DateTime.Now.AddSeconds(2); ; Thread.Sleep(100))
                {
                    Assert.Contains("Finished", run(proc, 4));
                    if (proc.msg.Trim() == "A:dbgt_tcnn=0" || DateTime.Now > end)
                        break;
                }
                Assert.Equal("A:dbgt_tcnn=0", proc.msg.Trim());
                // Keeps the refused exec_config reachable until the count has been checked, so its
                // collection cannot play a part in the result.
                GC.KeepAlive(refused);
            }
        }

        /// <summary>Confirm (class 5): mode 5 sends the DO values, which the device keeps.</summary>
        [Fact]
        public void bluemix_confirm_sends_the_do_values()
        {
            using (Dv.device("--model", "RIO-2010-A", "--op", "5"))
            {
                string result;
                // No password is passed here, unlike the tests that start the device with
                // "--password".
                Device_Settings ds = Dv.read(out result, null, "RIO-2010-A");
                ds.do_bm_value[0] = 1;
                ds.do_bm_value[1] = 2;
                Assert.Contains("Finished", run(new exec_config(ref ds), 5));
                ds = Dv.read(out result, null, "RIO-2010-A");
                Assert.Equal(new[] { 1, 2 }, new[] { ds.do_bm_value[0], ds.do_bm_value[1] });
            }
        }

        /// <summary>A Bluemix token that ends a G: reply is kept, '&' in it included.</summary>
        [Fact]
        public void token_at_the_end_of_a_reply_is_kept()
        {
            Device_Settings ds = new Device_Settings();
            tcp_cmd cmd = new tcp_cmd();
            // Called before parse_resp; the assertion below expects the parsed token in this same
            // settings object.
            cmd.get_input_dev_set_str(ref ds);
            // '&' separates the key=value pairs, yet the last value, "tok&en", must keep its own
            // '&'.
            byte[] reply = Encoding.ASCII.GetBytes("A:txt_bmorg=org1&txt_bmtoken=tok&en\r\n");
            Assert.Equal(0, cmd.parse_resp(reply, reply.Length));
            Assert.Equal("tok&en", ds.blmix_app.token);
        }
    }
}
