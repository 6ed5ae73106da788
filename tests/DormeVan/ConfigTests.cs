using System;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using DormeVan;
using Xunit;
using static Fields;

namespace DormeVanTests
{
    [Collection("device")]
    public class ConfigTests
    {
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
                Dv.read(out result, "bad", "RIO-2010-A");
                Assert.StartsWith("E:", result);

                Device_Settings ds = Dv.read(out result, "pw", "RIO-2010-A");
                Assert.Contains("Finished", result);
                Assert.Equal("DEV1", ds.Device_Name);

                exec_config proc = new exec_config(ref ds);
                Assert.Equal(0, proc.set_dev_settings("txt_dn", "DEV2"));
                Assert.NotEqual(0, proc.set_dev_settings("txt_dn", "a_name_too_long_for_it"));
                ds.CommandPortEn = 0;
                ds.alarm_di_list[0].di_no = 10;
                Assert.Contains("Finished", run(proc, 0));

                ds = Dv.read(out result, "pw", "RIO-2010-A");
                Assert.Equal("DEV2|0|10", ds.Device_Name + "|" + ds.CommandPortEn + "|" + ds.alarm_di_list[0].di_no);

                proc = new exec_config(ref ds);
                Assert.Contains("Finished", run(proc, 1));
                Assert.Contains("Finished", run(proc, 2));
                Assert.Equal("DEV1", Dv.read(out result, "pw", "RIO-2010-A").Device_Name);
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
                ds.uart_cfg[0].opmode = 7;
                ds.uart_cfg[0].flowctl = 2;
                Assert.Contains("Finished", run(new exec_config(ref ds), 0));

                ds = Dv.read(out result);
                Form_Config form = new Form_Config((t, a) => { }, ds, 0);
                form.Show();
                Application.DoEvents();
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
                string[][] typed = { new[] { "new1", "new2" }, new[] { "new123456", "new123456" }, new[] { "new1", "new1" } };
                for (int i = 0; i < typed.Length; i++)
                {
                    field<TextBox>(dlg, "textBox_new").Text = typed[i][0];
                    field<TextBox>(dlg, "textBox_confirm").Text = typed[i][1];
                    field<Button>(dlg, "btn_ok").PerformClick();
                    Assert.Equal(i < 2 ? DialogResult.None : DialogResult.OK, dlg.DialogResult);
                }
                ds.NewPassword = dlg.get_input();
                dlg.Close();
                Assert.Contains("Finished", run(new exec_config(ref ds), 0));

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
                Assert.Contains("Finished", run(proc, 4));

                Dlg_disconnect dlg = new Dlg_disconnect(proc.msg, ds.CommandPort);
                dlg.Show();
                CheckedListBox list = field<CheckedListBox>(dlg, "checkedListBox_cnn");
                Assert.Equal(new object[] { "127.0.0.1:" + ((System.Net.IPEndPoint)session.Client.LocalEndPoint).Port + " -> port 6001" },
                    new System.Collections.ArrayList(list.Items).ToArray());
                list.SetItemChecked(0, true);
                field<Button>(dlg, "btn_ok").PerformClick();
                proc.arg_str_list = dlg.cmd_list;
                dlg.Close();
                Assert.Contains("Finished", run(proc, 3));

                // The device closed it: the console stream ends.
                session.ReceiveTimeout = 3000;
                Stream st = session.GetStream();
                byte[] buf = new byte[1024];
                int n = 1;
                for (DateTime end = DateTime.Now.AddSeconds(5); n > 0 && DateTime.Now < end; )
                    n = st.Read(buf, 0, buf.Length);
                Assert.Equal(0, n);
            }
        }

        /// <summary>Confirm (class 5): mode 5 sends the DO values, which the device keeps.</summary>
        [Fact]
        public void bluemix_confirm_sends_the_do_values()
        {
            using (Dv.device("--model", "RIO-2010-A", "--op", "5"))
            {
                string result;
                Device_Settings ds = Dv.read(out result, null, "RIO-2010-A");
                ds.do_bm_value[0] = 1;
                ds.do_bm_value[1] = 2;
                Assert.Contains("Finished", run(new exec_config(ref ds), 5));
                ds = Dv.read(out result, null, "RIO-2010-A");
                Assert.Equal(new[] { 1, 2 }, new[] { ds.do_bm_value[0], ds.do_bm_value[1] });
            }
        }
    }
}
