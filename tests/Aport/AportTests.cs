using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Aport212PrdTool;
using Xunit;
using static Fields;

namespace AportTests
{
    /// <summary>
    /// A pty pair (socat) as the serial cable of the jig: the tool opens Host, the serial device
    /// stand-in (stubs/serial_device/serial_device.py) the other end. Needs LD_PRELOAD of
    /// stubs/serial/ptyioctl.so in the test process for SerialPort.Open.
    /// </summary>
    public sealed class SerialJig : IDisposable
    {
        public readonly string Dir, Host, Dev;
        readonly Process socat;
        Process board;

        public SerialJig()
        {
            Dir = Path.Combine(Path.GetTempPath(), "aport_jig_" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(Dir);
            Host = Path.Combine(Dir, "host");
            Dev = Path.Combine(Dir, "dev");
            socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + Host + " pty,raw,echo=0,link=" + Dev) { UseShellExecute = false });
            for (int i = 0; i < 50 && !File.Exists(Dev); i++)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Starts the device stand-in on Dev in place of the one before, saving what it receives
        /// in save_dir; its eeprom holds the eeprom file, or erased bytes.
        /// </summary>
        public void Device(string save_dir, string eeprom = null)
        {
            string args = "\"" + Path.Combine(DeviceStub.Root, "stubs", "serial_device", "serial_device.py")
                + "\" --port " + Dev + " --save-dir " + save_dir + (eeprom != null ? " --eeprom " + eeprom : "");
            StopBoard();
            board = Process.Start(new ProcessStartInfo("python3", args) { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("ready", board.StandardOutput.ReadLine());
        }

        public string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Dir, Guid.NewGuid().ToString("N"))).FullName;
        }

        void StopBoard()
        {
            try { if (board != null && !board.HasExited) { board.Kill(); board.WaitForExit(5000); } } catch (InvalidOperationException) { }
        }

        public void Dispose()
        {
            StopBoard();
            try { socat.Kill(); socat.WaitForExit(5000); } catch (InvalidOperationException) { }
            Directory.Delete(Dir, true);
        }
    }

    [Collection("device")]
    public class AportTests : IClassFixture<SerialJig>
    {
        readonly SerialJig jig;
        public AportTests(SerialJig jig) { this.jig = jig; }

        /// <summary>
        /// A serial job on the jig's host port in the given loader mode, with the images of img,
        /// the uart232 and eeprom tests and the rtc command.
        /// </summary>
        App_Settings Cfg(App_Settings.LD_MODE_TYPE mode, string img, App_Settings.PMAC_TYPE pmac, params string[] items)
        {
            App_Settings cfg = new App_Settings();
            cfg.loader_mode = (int)mode;
            App_Settings.mode_class m = mode == App_Settings.LD_MODE_TYPE.CPU_LD ? cfg.cpu_loader : cfg.device_loader;
            m.itemlist.AddRange(items);
            m.prg_mac = (int)pmac;
            m.file_dir = img + "/";
            cfg.host_COM_list.Add(jig.Host);
            cfg.factoryTestItemlist.Add("uart232");
            cfg.factoryTestItemlist.Add("eeprom");
            cfg.cmdItemlist.Add("rtc");
            return cfg;
        }

        /// <summary>
        /// Sets up storedMAC.txt (the tool reads it from the working folder) and an image folder
        /// with an eeprom and a firmware image for a Device Loader job.
        /// </summary>
        App_Settings DeviceJob(string img, byte[] eeprom, App_Settings.PMAC_TYPE pmac)
        {
            File.WriteAllText("storedMAC.txt", "00:13:48:00:00:2A\n00:13:48:00:00:2F\n");
            Form_Main.mac_mgr = new manager_mac();
            Assert.Equal(0, Form_Main.mac_mgr.get_storeMAC());
            File.WriteAllBytes(Path.Combine(img, "A212_factory_eedata.bin"), eeprom);
            File.WriteAllBytes(Path.Combine(img, "A212_fwf.bin"), Image(2100, 0x55, 0xAA, 0xF1));
            return Cfg(App_Settings.LD_MODE_TYPE.DEVICE_LD, img, pmac, "eeprom", "firmware");
        }

        /// <summary>Runs one factorywork to its end.</summary>
        static factorywork Work(App_Settings cfg)
        {
            factorywork fw = new factorywork(cfg, 0);
            fw.start();
            for (int i = 0; i < 600 && !fw.stop_flag; i++)
                Thread.Sleep(100);
            return fw;
        }

        static byte[] Image(int len, params byte[] head)
        {
            byte[] b = new byte[len];
            for (int i = 0; i < len; i++)
                b[i] = (byte)(i * 7 + 3);
            head.CopyTo(b, 0);
            return b;
        }

        /// <summary>Two boards in a row on one jig port, each with the next MAC of the store.</summary>
        [Fact]
        public void Production_run_programs_eeprom_with_next_mac_and_firmware()
        {
            string img = jig.NewDir(), save = jig.NewDir();
            byte[] eeprom = Image(300, 0x55, 0xAA, 0x1F, 0x80);
            App_Settings cfg = DeviceJob(img, eeprom, App_Settings.PMAC_TYPE.AUTO_INC);

            jig.Device(save);
            for (int run = 0; run < 2; run++)
            {
                factorywork fw = Work(cfg);
                byte mac = (byte)(0x2A + run);
                Assert.True(fw.status_arg.run_stat == (int)manager_thread.RUN_TYPE.FINISHED, fw.log_str);
                Assert.Equal("00:13:48:00:00:" + mac.ToString("X2") + " OK", fw.status_arg.curr_doing);
                // XMODEM pads the last packet with zeros.
                byte[] got = File.ReadAllBytes(Path.Combine(save, "xmodem_" + (2 * run + 1) + ".bin"));
                new byte[] { 0x00, 0x13, 0x48, 0x00, 0x00, mac }.CopyTo(eeprom, 4);
                Assert.Equal(eeprom, got.Take(eeprom.Length).ToArray());
                Assert.All(got.Skip(eeprom.Length), b => Assert.Equal(0, b));
                got = File.ReadAllBytes(Path.Combine(save, "xmodem_" + (2 * run + 2) + ".bin"));
                Assert.Equal(File.ReadAllBytes(Path.Combine(img, "A212_fwf.bin")), got.Take(2100).ToArray());
            }
            Assert.StartsWith("00:13:48:00:00:2C", File.ReadAllText("storedMAC.txt"));
        }

        /// <summary>
        /// An eeprom image without the eeprom header is not taken as one: the board keeps its
        /// erased eeprom, and its eeprom test fails the run with the device's reason.
        /// </summary>
        [Fact]
        public void Device_error_reply_fails_the_run_with_its_reason()
        {
            string img = jig.NewDir(), save = jig.NewDir();
            App_Settings cfg = DeviceJob(img, Image(200, 0x55, 0xAA, 0x1F, 0x00), App_Settings.PMAC_TYPE.AUTO_INC);
            jig.Device(save);
            factorywork fw = Work(cfg);

            Assert.Equal((int)manager_thread.RUN_TYPE.FAILED, fw.status_arg.run_stat);
            Assert.Equal("Test:eeprom Failed:-1", fw.status_arg.curr_doing);
            Assert.Contains("E:test=eeprom no eeprom header", fw.log_str);
        }

        /// <summary>
        /// CPU Boot Loader mode, two boards in a row: LPC1768_Boot writes the loader, then the
        /// merge image, into flash (with the vector check word in bytes 28..31 and the last block
        /// padded with FF); the MAC is the one the board's eeprom holds.
        /// </summary>
        [Fact]
        public void Cpu_boot_loader_run_writes_flash_then_tests_and_commands()
        {
            string img = jig.NewDir(), save = jig.NewDir(), eeprom = Path.Combine(img, "board_eeprom.bin");
            File.WriteAllBytes(eeprom, Image(256, 0x55, 0xAA, 0x1F, 0x81, 0x00, 0x13, 0x48, 0x12, 0x34, 0x56));
            byte[][] files = { Image(700), Image(1300, 9) };
            File.WriteAllBytes(Path.Combine(img, "A212_ldb.bin"), files[0]);
            File.WriteAllBytes(Path.Combine(img, "A212_mgb.bin"), files[1]);
            App_Settings cfg = Cfg(App_Settings.LD_MODE_TYPE.CPU_LD, img, App_Settings.PMAC_TYPE.NONE, "loader", "merge");

            jig.Device(save, eeprom);
            for (int run = 0; run < 2; run++)
            {
                factorywork fw = Work(cfg);
                Assert.True(fw.status_arg.run_stat == (int)manager_thread.RUN_TYPE.FINISHED, fw.log_str);
                Assert.Equal("00:13:48:12:34:56 OK", fw.status_arg.curr_doing);
                for (int k = 0; k < 2; k++)
                {
                    byte[] flash = File.ReadAllBytes(Path.Combine(save, "isp_" + (2 * run + k + 1) + ".bin"));
                    uint sum = 0;
                    for (int w = 0; w < 32; w += 4)
                        sum += BitConverter.ToUInt32(flash, w);
                    Assert.Equal(0u, sum);
                    Assert.Equal(files[k].Take(28).Concat(files[k].Skip(32)), flash.Take(28).Concat(flash.Skip(32).Take(files[k].Length - 32)));
                    Assert.Equal((files[k].Length + 511) / 512 * 512, flash.Length);
                    Assert.All(flash.Skip(files[k].Length), b => Assert.Equal(0xFF, b));
                }
            }
        }

        /// <summary>
        /// Barcode MAC (pmac 1) through manager_thread: it asks for the MAC in Dlg_MAC_Input, which
        /// refuses an invalid one, and the worker patches the typed MAC into the eeprom image.
        /// </summary>
        [Fact]
        public void Barcode_mac_is_asked_and_patched_into_the_eeprom()
        {
            string img = jig.NewDir(), save = jig.NewDir();
            byte[] eeprom = Image(300, 0x55, 0xAA, 0x1F, 0x80);
            manager_thread.status_class last = null;
            manager_thread mgr = new manager_thread((t, a) => { if (t == Form_Main.UI_TYPE.GRID_UPDATE) last = (manager_thread.status_class)a; });
            mgr.app_cfg = DeviceJob(img, eeprom, App_Settings.PMAC_TYPE.BARCODE);

            jig.Device(save);
            mgr.mthread_start();
            Dlg_MAC_Input dlg = null;
            for (int i = 0; i < 200 && dlg == null; i++)
            {
                Thread.Sleep(100);
                dlg = Application.OpenForms.OfType<Dlg_MAC_Input>().FirstOrDefault();
            }
            Assert.NotNull(dlg);
            // The dialog runs modally on the manager's thread: it is typed into there.
            Func<string, DialogResult> type = mac => (DialogResult)dlg.Invoke(new Func<DialogResult>(() =>
            {
                field<TextBox>(dlg, "txtBox_mac").Text = mac;
                field<Button>(dlg, "btn_ok").PerformClick();
                return dlg.DialogResult;
            }));
            Assert.Equal(DialogResult.None, type("00:13:48:AB:CD"));
            Assert.Equal(DialogResult.None, type("00:13:48:ZZ:CD:EF"));
            Assert.Equal(DialogResult.OK, type("00:13:48:ab:cd:ef"));
            for (int i = 0; i < 600 && mgr.run_flag; i++)
                Thread.Sleep(100);
            Assert.True(last.run_stat == (int)manager_thread.RUN_TYPE.FINISHED, mgr.get_thread_log(0));
            Assert.Equal("00:13:48:AB:CD:EF OK", last.curr_doing);
            Assert.Equal(new byte[] { 0x00, 0x13, 0x48, 0xAB, 0xCD, 0xEF }, File.ReadAllBytes(Path.Combine(save, "xmodem_1.bin")).Skip(4).Take(6));
        }

        /// <summary>A cancelled MAC dialog ends that port's run as failed.</summary>
        [Fact]
        public void Barcode_mac_cancelled_fails_the_run()
        {
            string img = jig.NewDir(), save = jig.NewDir();
            manager_thread.status_class last = null;
            manager_thread mgr = new manager_thread((t, a) => { if (t == Form_Main.UI_TYPE.GRID_UPDATE) last = (manager_thread.status_class)a; });
            mgr.app_cfg = DeviceJob(img, Image(300, 0x55, 0xAA, 0x1F, 0x80), App_Settings.PMAC_TYPE.BARCODE);

            jig.Device(save);
            mgr.mthread_start();
            Dlg_MAC_Input dlg = null;
            for (int i = 0; i < 200 && dlg == null; i++)
            {
                Thread.Sleep(100);
                dlg = Application.OpenForms.OfType<Dlg_MAC_Input>().FirstOrDefault();
            }
            Assert.NotNull(dlg);
            dlg.Invoke(new Action(() => field<Button>(dlg, "btn_cancel").PerformClick()));
            for (int i = 0; i < 100 && mgr.run_flag; i++)
                Thread.Sleep(100);
            Assert.False(mgr.run_flag, mgr.get_thread_log(0));
            Assert.Equal((int)manager_thread.RUN_TYPE.FAILED, last.run_stat);
            Assert.Equal("get assign mac failed", last.curr_doing);
        }

        /// <summary>
        /// Form_Main's start-up worker changes the window only through the UI thread: nothing
        /// moves before that thread runs its messages, then the run button reads Start.
        /// </summary>
        [Fact]
        public void Start_up_changes_the_window_only_on_the_ui_thread()
        {
            string kept = File.Exists("app_cfg.txt") ? File.ReadAllText("app_cfg.txt") : null;
            File.WriteAllText("app_cfg.txt", "[Loader Mode]:Device Loader\n[Host COM]:/dev/ttyS8\n");
            File.WriteAllText("storedMAC.txt", "00:13:48:00:00:2A\n00:13:48:00:00:2F\n");
            Form_Main.mac_mgr = new manager_mac();
            try
            {
                using (Form_Main form = new Form_Main())
                {
                    Button run = field<Button>(form, "btn_run");
                    Thread.Sleep(1000);
                    Assert.Equal("Stop", run.Text);
                    for (int i = 0; i < 200 && run.Text != "Start"; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                    Assert.Equal("Start", run.Text);
                }
            }
            finally
            {
                if (kept != null) File.WriteAllText("app_cfg.txt", kept);
            }
        }

        /// <summary>
        /// Settings: Dlg_Config shows app_cfg.txt, a port is deleted, items and barcode MAC are
        /// ticked, and OK writes a file that get_cfg reads back with those choices.
        /// </summary>
        [Fact]
        public void Settings_ok_saves_what_get_cfg_reads_back()
        {
            string img = jig.NewDir();
            string kept = File.Exists("app_cfg.txt") ? File.ReadAllText("app_cfg.txt") : null;
            DeviceJob(img, Image(300, 0x55, 0xAA, 0x1F, 0x80), App_Settings.PMAC_TYPE.NONE);
            File.WriteAllText("app_cfg.txt", "[Loader Mode]:Device Loader\n[Device Loader]:interface=Serial,items=firmware,pmac=0,filedir="
                + img + "/\n[Host COM]:/dev/ttyS8,/dev/ttyS9\n");
            try
            {
                App_Settings cfg = new App_Settings();
                cfg.get_cfg();
                Dlg_Config dlg = new Dlg_Config(ref cfg);
                dlg.Show();
                DataGridView ports = field<DataGridView>(dlg, "dataGridView_comlist");
                for (int i = 0; i < 50 && ports.Rows.Count < 2; i++)
                    Application.DoEvents();
                ports.Rows[0].Cells[0].Value = true;
                field<Button>(dlg, "btn_del").PerformClick();
                field<CheckBox>(dlg, "chkBox_eeprom").Checked = true;
                field<CheckBox>(dlg, "chkBox_pMac").Checked = true;
                field<RadioButton>(dlg, "rBtn_barcode").Checked = true;
                field<Button>(dlg, "btn_ok").PerformClick();
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
                dlg.Close();

                App_Settings back = new App_Settings();
                back.get_cfg();
                Assert.Equal(new object[] { "/dev/ttyS9" }, back.host_COM_list.ToArray());
                Assert.Equal(new object[] { "eeprom", "firmware" }, back.device_loader.itemlist.ToArray());
                Assert.Equal((int)App_Settings.PMAC_TYPE.BARCODE, back.device_loader.prg_mac);
            }
            finally
            {
                if (kept != null) File.WriteAllText("app_cfg.txt", kept);
            }
        }

        /// <summary>
        /// save_cfg keeps an Ethernet interface, a folder with non-ASCII characters, the factory
        /// tests and the commands for the next get_cfg.
        /// </summary>
        [Fact]
        public void Save_cfg_keeps_interface_folder_tests_and_commands()
        {
            string kept = File.Exists("app_cfg.txt") ? File.ReadAllText("app_cfg.txt") : null;
            try
            {
                App_Settings cfg = new App_Settings();
                cfg.device_loader.itface = (int)App_Settings.LD_IF_TYPE.IF_ETHERNET;
                cfg.device_loader.itemlist.Add("firmware");
                cfg.device_loader.file_dir = "/tmp/bilder_ä/";
                cfg.host_COM_list.Add("/dev/ttyS8");
                cfg.factoryTestItemlist.Add("uart232");
                cfg.cmdItemlist.Add("rtc");
                cfg.save_cfg();

                App_Settings back = new App_Settings();
                back.get_cfg();
                Assert.Equal((int)App_Settings.LD_IF_TYPE.IF_ETHERNET, back.device_loader.itface);
                Assert.Equal("/tmp/bilder_ä/", back.device_loader.file_dir);
                Assert.Equal(new object[] { "uart232" }, back.factoryTestItemlist.ToArray());
                Assert.Equal(new object[] { "rtc" }, back.cmdItemlist.ToArray());
            }
            finally
            {
                if (kept != null) File.WriteAllText("app_cfg.txt", kept);
            }
        }

        [Fact]
        public void Mac_range_is_handed_out_in_order_and_refused_past_its_end()
        {
            File.WriteAllText("storedMAC.txt", "00:13:48:00:00:FE\n00:13:48:00:00:FF\n");
            Form_Main.mac_mgr = new manager_mac();
            Assert.Equal(0, Form_Main.mac_mgr.get_storeMAC());

            Assert.Equal("00:13:48:00:00:FE", Form_Main.mac_mgr.assign_mac());
            Assert.Equal("00:13:48:00:00:FF", Form_Main.mac_mgr.assign_mac());
            Assert.Null(Form_Main.mac_mgr.assign_mac());
            Assert.Equal(-3, new manager_mac().get_storeMAC());
            Assert.StartsWith("00:13:48:00:01:00", File.ReadAllText("storedMAC.txt"));
        }

        [Fact]
        public void Mac_range_with_a_foreign_prefix_is_refused()
        {
            File.WriteAllText("storedMAC.txt", "00:11:22:00:00:01\n00:11:22:00:00:05\n");
            manager_mac mgr = new manager_mac();
            Assert.Equal(-2, mgr.get_storeMAC());
            Assert.Null(mgr.assign_mac());
        }
    }
}
