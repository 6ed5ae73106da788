using System;
using System.Threading;
using System.Windows.Forms;
using myLibrary.yForms;
using Xunit;

public class yFormsTests
{
    class proc : Interface_ThreadProcess
    {
        public Func<String> run;
        public bool stopped;
        public String run_process() { return run(); }
        public void stop_process() { stopped = true; }
        public String get_process_msg() { return "working"; }
        public int get_process_max() { return 10; }
        /// <summary>
        /// Progress 20 is above the maximum of 10, so the dialog runs with a value out of range.
        /// </summary>
        public int get_process() { return 20; }
        /// <summary>
        /// This stays true until stop_process is called, which is what Cancel should do.
        /// </summary>
        public bool run_status { get { return !stopped; } }
    }

    static String wait(proc p, bool cancel)
    {
        Form_waitMsg dlg = new Form_waitMsg(p);
        if (cancel)
        {
            // Cancel is pressed as soon as the dialog appears, while run_process is still looping.
            dlg.Shown += (s, e) => ((Button)dlg.Controls.Find("btn_cancel", true)[0]).PerformClick();
        }
        dlg.ShowDialog();
        return dlg.result_str;
    }

    [Fact]
    public void waitMsg_gives_run_result_exception_text_or_cancel()
    {
        Assert.Equal("upgrade Finished", wait(new proc { run = () => "upgrade Finished" }, false));
        // An exception thrown by run_process becomes the result text.
        Assert.Equal("connect failed", wait(new proc { run = () => { throw new Exception("connect failed"); } }, false));
        // A null result reads back as an empty string.
        Assert.Equal("", wait(new proc { run = () => null }, false));

        proc slow = new proc();
        slow.run = () => { while (!slow.stopped) Thread.Sleep(10); return "late Finished"; };
        String r = wait(slow, true);
        Assert.True(slow.stopped);
        // IndexOf returns -1 when "Finished" is absent and 0 when it leads, so only text before
        // "Finished" fails.
        Assert.True(r.IndexOf("Finished") <= 0);
    }

    [Fact]
    public void ip_input_accepts_only_whole_addresses()
    {
        ip_input ip = new ip_input();
        Control box = ip.Controls[0];
        // Leading zeros are dropped: 001 becomes 1.
        box.Text = "192.168.001.20";
        Assert.Equal("192.168.1.20", ip.get_ip_str());
        // Each of these must give "": empty, three parts, an empty part, over 255, a letter, a
        // negative.
        foreach (String bad in new String[] { "", "192.168.1", "192.168..20", "1.2.3.256", "1.2.3.a", "1.2.3.-4" })
        {
            box.Text = bad;
            Assert.Equal("", ip.get_ip_str());
        }
    }
}
