using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DormeVan;
using Xunit;

namespace DormeVanTests
{
    [Collection("device")]
    public class ConsoleTests
    {
        /// <summary>
        /// console_tcp as Form_child_log uses it: connect, read the device's lines, append them to
        /// the log file, and see the closed peer.
        /// </summary>
        [Fact]
        public void console_receives_lines_logs_them_and_reports_the_closed_peer()
        {
            string log = Path.Combine(Path.GetTempPath(), "dv_cns_" + Guid.NewGuid().ToString("N") + ".log");
            console_tcp cns = new console_tcp("127.0.0.1", "6001", log);
            byte[] buf = new byte[1024];
            string got = "";
            int n = 0;
            using (new DeviceStub("--console-interval", "100"))
            {
                Assert.True(cns.run_process().IndexOf("Finished") > 0);
                Assert.True(cns.cnn_flag);
                for (int i = 0; i < 50 && got.IndexOf("line 2 ") < 0; i++)
                {
                    n = cns.recv_process(buf, buf.Length);
                    if (n > 0)
                    {
                        got += Encoding.UTF8.GetString(buf, 0, n);
                        cns.write_log(Encoding.UTF8.GetString(buf, 0, n));
                    }
                    Thread.Sleep(100);
                }
            }
            Assert.Contains(": line 1 uptime", got);
            Assert.Equal(got, File.ReadAllText(log));

            for (int i = 0; i < 50 && (n = cns.recv_process(buf, buf.Length)) >= 0; i++)
                Thread.Sleep(100);
            Assert.True(n < 0);
            cns.stop_process();
            cns.stop_process();
        }

        /// <summary>
        /// An update that a worker posts after the console window is gone returns instead of
        /// calling itself without end.
        /// </summary>
        [Fact]
        public void console_update_after_the_window_is_gone_returns()
        {
            Form_child_log form = new Form_child_log("127.0.0.1", "6001", Path.Combine(Path.GetTempPath(), "dv_cns.log"));
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            form.Dispose();
            MethodInfo update = typeof(Form_child_log).GetMethod("generic_update_UI", BindingFlags.NonPublic | BindingFlags.Instance);
            Thread worker = new Thread(() => update.Invoke(form, new object[] { (int)Form_child_log.UI_TYPE.STATUS_MSG, "Disconnected" }));
            worker.Start();
            Assert.True(worker.Join(5000));
        }

        /// <summary>
        /// Closing the main window before its start-up has built the Modbus and Log windows (the
        /// Log window is built on the UI thread, so not before the window is shown) is let through.
        /// </summary>
        [Fact]
        public void main_window_closes_before_its_forms_exist()
        {
            MethodInfo closing = typeof(Form_Main).GetMethod("Form_Main_FormClosing", BindingFlags.NonPublic | BindingFlags.Instance);
            Form_Main form = new Form_Main();
            FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
            closing.Invoke(form, new object[] { form, e });
            Assert.False(e.Cancel);
            // The start-up thread builds the Log window through the shown window; it ends there.
            form.Show();
            ToolStrip bar = Fields.field<ToolStrip>(form, "toolStrip_Main");
            for (int i = 0; i < 100 && !bar.Enabled; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(bar.Enabled);
            form.Close();
        }
    }
}
