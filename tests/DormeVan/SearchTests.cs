using System;
using System.IO;
using System.Reflection;
using System.Threading;
using DormeVan;
using Xunit;

namespace DormeVanTests
{
    /// <summary>Shared set-up for the DormeVan tests against the device stand-in.</summary>
    static class Dv
    {
        /// <summary>route / arp go through cmd.exe: the stand-in in stubs/ comes first on PATH.</summary>
        public static void init()
        {
            // PATH is checked first so that repeated calls from every test leave a single stubs
            // entry at the front.
            string stubs = Path.Combine(DeviceStub.Root, "stubs");
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(stubs))
                Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
        }

        public static DeviceStub device(params string[] more)
        {
            init();
            // These base arguments must match what read() sends: the same IP, MAC and command port
            // 6000. Extra arguments from the caller are appended after them.
            string[] args = { "--ip", "127.0.0.1", "--mac", "00:11:22:33:44:55", "--name", "DEV1", "--cmd-port", "6000" };
            string[] all = new string[args.Length + more.Length];
            args.CopyTo(all, 0);
            more.CopyTo(all, args.Length);
            return new DeviceStub(all);
        }

        /// <summary>Reads the settings as Configure does; the result text is returned in result.</summary>
        public static Device_Settings read(out string result, string passwd = null, string model = "Aport-212")
        {
            enter_config cfg = new enter_config();
            cfg.rip = "127.0.0.1";
            cfg.rport = 6000;
            cfg.mac = "00-11-22-33-44-55";
            cfg.cmd_set = 1;
            cfg.org_passwd = passwd;
            cfg.model_name = model;
            result = cfg.run_process();
            return cfg.dev_settings;
        }
    }

    [Collection("device")]
    public class SearchTests
    {
        [Fact]
        public void search_by_ip_lists_the_device_once()
        {
            using (Dv.device("--model", "Aport-212", "--password", "pw", "--id", "7", "--web", "1"))
            {
                int replies = 0;
                DeviceList list = new DeviceList((t, a) => { });
                udp_search search = new udp_search((t, a) =>
                {
                    // Only type 6 carries a Device_Info. Other notices from the search are
                    // ignored.
                    if (t != 6)
                        return;
                    Device_Info d = (Device_Info)a;
                    replies++;
                    // add_device_info must accept only the first reply and reject each repeat of
                    // the same device.
                    Assert.Equal(replies == 1, list.add_device_info(ref d));
                });
                search.udp_search_by_ip("127.0.0.1");

                // At least two replies must arrive, or the duplicate path above is never run.
                Assert.True(replies >= 2, "replies: " + replies);
                Assert.Equal(1, list.dev_count);
                Device_Info i = list.get_dev_info(0);
                Assert.Equal("127.0.0.1|00-11-22-33-44-55|Aport-212|DEV1|True|7|6000|1|Enable|True",
                    string.Join("|", i.IP, i.MAC, i.Model_Name, i.Device_Name, i.PasswordFlag, i.ID, i.CommandPort,
                        i.CommandSet, i.CommandEnable, i.supportUserWeb));
            }
        }

        /// <summary>
        /// Progress that the search worker reports after the Devices list is gone returns instead
        /// of calling itself without end.
        /// </summary>
        [Fact]
        public void progress_after_the_list_is_gone_returns()
        {
            Form_Search form = new Form_Search((t, a) => { });
            // Reading Handle creates the window, so Dispose tears down a real handle.
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            form.Dispose();
            MethodInfo update = typeof(Form_Search).GetMethod("generic_update_UI", BindingFlags.NonPublic | BindingFlags.Instance);
            // The call runs on another thread, as the search worker's call would, so it does not
            // come from the UI thread.
            Thread worker = new Thread(() => update.Invoke(form, new object[] { (int)Form_Search.UI_TYPE.PRG_BAR, 0 }));
            worker.Start();
            // A call that never returns shows up here as a failed join after 5 s.
            Assert.True(worker.Join(5000));
        }
    }
}
