using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Aport212PrdTool;
using Xunit;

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

        /// <summary>Starts the device stand-in on Dev, saving what it receives in save_dir.</summary>
        public Process Device(string save_dir, string fail = null)
        {
            string args = "\"" + Path.Combine(DeviceStub.Root, "stubs", "serial_device", "serial_device.py")
                + "\" --port " + Dev + " --save-dir " + save_dir + (fail != null ? " --fail " + fail : "");
            Process p = Process.Start(new ProcessStartInfo("python3", args) { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("ready", p.StandardOutput.ReadLine());
            return p;
        }

        public string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Dir, Guid.NewGuid().ToString("N"))).FullName;
        }

        public void Dispose()
        {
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
        /// Sets up storedMAC.txt (the tool reads it from the working folder), an image folder with
        /// an eeprom and a firmware image, and runs one factorywork against a device stand-in.
        /// </summary>
        factorywork Run(string img, byte[] eeprom, byte[] firmware, string fail, string save)
        {
            File.WriteAllText("storedMAC.txt", "00:13:48:00:00:2A\n00:13:48:00:00:2F\n");
            Form_Main.mac_mgr = new manager_mac();
            Assert.Equal(0, Form_Main.mac_mgr.get_storeMAC());
            File.WriteAllBytes(Path.Combine(img, "A212_factory_eedata.bin"), eeprom);
            File.WriteAllBytes(Path.Combine(img, "A212_fwf.bin"), firmware);

            App_Settings cfg = new App_Settings();
            cfg.loader_mode = (int)App_Settings.LD_MODE_TYPE.DEVICE_LD;
            cfg.device_loader.itemlist.Add("eeprom");
            cfg.device_loader.itemlist.Add("firmware");
            cfg.device_loader.prg_mac = (int)App_Settings.PMAC_TYPE.AUTO_INC;
            cfg.device_loader.file_dir = img + "/";
            cfg.host_COM_list.Add(jig.Host);
            cfg.factoryTestItemlist.Add("uart232");
            cfg.factoryTestItemlist.Add("eeprom");
            cfg.cmdItemlist.Add("rtc");

            using (Process dev = jig.Device(save, fail))
            {
                factorywork fw = new factorywork(cfg, 0);
                for (int i = 0; i < 600 && !fw.stop_flag; i++)
                    Thread.Sleep(100);
                dev.Kill();
                return fw;
            }
        }

        static byte[] Image(int len, params byte[] head)
        {
            byte[] b = new byte[len];
            for (int i = 0; i < len; i++)
                b[i] = (byte)(i * 7 + 3);
            head.CopyTo(b, 0);
            return b;
        }

        [Fact]
        public void Production_run_programs_eeprom_with_next_mac_and_firmware()
        {
            string img = jig.NewDir(), save = jig.NewDir();
            byte[] eeprom = Image(300, 0x55, 0xAA, 0x1F, 0x80);
            byte[] firmware = Image(2100, 0x55, 0xAA, 0xF1);

            factorywork fw = Run(img, eeprom, firmware, null, save);

            Assert.True(fw.status_arg.run_stat == (int)manager_thread.RUN_TYPE.FINISHED, fw.log_str);
            Assert.Equal("00:13:48:00:00:2A OK", fw.status_arg.curr_doing);
            // XMODEM pads the last packet with zeros.
            byte[] got = File.ReadAllBytes(Path.Combine(save, "xmodem_1.bin"));
            new byte[] { 0x00, 0x13, 0x48, 0x00, 0x00, 0x2A }.CopyTo(eeprom, 4);
            Assert.Equal(eeprom, got.Take(eeprom.Length).ToArray());
            Assert.All(got.Skip(eeprom.Length), b => Assert.Equal(0, b));
            got = File.ReadAllBytes(Path.Combine(save, "xmodem_2.bin"));
            Assert.Equal(firmware, got.Take(firmware.Length).ToArray());
            Assert.StartsWith("00:13:48:00:00:2B", File.ReadAllText("storedMAC.txt"));
        }

        [Fact]
        public void Device_error_reply_fails_the_run_with_its_reason()
        {
            string img = jig.NewDir(), save = jig.NewDir();
            factorywork fw = Run(img, Image(200, 0x55, 0xAA, 0x1F, 0x80), Image(500, 0x55, 0xAA, 0xF1), "eeprom", save);

            Assert.Equal((int)manager_thread.RUN_TYPE.FAILED, fw.status_arg.run_stat);
            Assert.Equal("Test:eeprom Failed:-1", fw.status_arg.curr_doing);
            Assert.Contains("E:test=eeprom failed", fw.log_str);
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
    }
}
