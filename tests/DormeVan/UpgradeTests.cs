using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DormeVan;
using myLibrary.yTool;
using Xunit;

namespace DormeVanTests
{
    [Collection("device")]
    public class UpgradeTests
    {
        static string file(string dir, string name, int size, byte type)
        {
            byte[] b = new byte[size];
            // Seeding with the size makes each file's content the same on every run.
            new Random(size).NextBytes(b);
            // The first three bytes form the header that check_brivevia_upg_file is asserted to
            // accept.
            b[0] = 0x55; b[1] = 0xAA; b[2] = type;
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, b);
            return path;
        }

        [Fact]
        public void upgrade_sends_the_file_by_tftp()
        {
            string src = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dv_upg_src")).FullName;
            string dst = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dv_upg_dst")).FullName;
            using (Dv.device("--tftp-dir", dst))
            {
                string result;
                Device_Settings ds = Dv.read(out result);
                // 2048 is two whole 1024-byte blocks: the end is an empty block.
                foreach (int size in new[] { 2048, 3000 })
                {
                    string f = file(src, "fw" + size + ".aff", size, 0x1E);
                    string type = "";
                    Assert.True(myGeneral.check_brivevia_upg_file(f, ref type));
                    upgrade_frm upg = new upgrade_frm(ref ds);
                    upg.upgrade_filename = f;
                    Assert.Contains("Transmit file Finished", upg.run_process());
                    // A whole-file compare catches a lost or extra final block as well as corrupt
                    // data.
                    Assert.Equal(File.ReadAllBytes(f), File.ReadAllBytes(Path.Combine(dst, Path.GetFileName(f))));
                }
            }
            // The check Upgrade runs before anything is sent.
            string bad = Path.Combine(src, "bad.aff");
            // The first two bytes are not 0x55 0xAA, so both checks must reject the file.
            File.WriteAllBytes(bad, new byte[] { 0x12, 0x34, 0x1E, 0, 0, 0, 0, 0 });
            string t = "";
            Assert.False(myGeneral.check_brivevia_upg_file(bad, ref t) || myGeneral.check_brivevia_file_type(bad, 2));
        }

        /// <summary>udp_tftp: an abort while block 1 waits for its ACK stops the transfer with -3.</summary>
        [Fact]
        public async Task tftp_abort_while_a_block_waits_for_its_ack_returns_aborted()
        {
            string f = file(Path.GetTempPath(), "dv_abort.aff", 3000, 0x1E);
            // The peer stands in for the device's TFTP server on port 69. It answers by hand so
            // the test can hold back the ACK.
            using (UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 69)))
            {
                udp_tftp tftp = new udp_tftp((t, a) => { }, 1);
                tftp.remote_ip = "127.0.0.1";
                tftp.filename = f;
                Task<int> write = Task.Run(() => tftp.write_file());
                IPEndPoint from = null;
                byte[] wrq = peer.Receive(ref from);
                // The OACK repeats the options that follow the name and the mode.
                int opts = Array.IndexOf(wrq, (byte)0, Array.IndexOf(wrq, (byte)0, 2) + 1) + 1;
                byte[] oack = new byte[] { 0, 6 }.Concat(wrq.Skip(opts)).ToArray();
                peer.Send(oack, oack.Length, from);
                // DATA (opcode 3) block 1 shows the OACK was taken. The peer never ACKs it, so the
                // sender is now waiting.
                Assert.Equal(new byte[] { 0, 3, 0, 1 }, peer.Receive(ref from).Take(4));
                tftp.abort();
                Assert.Equal(-3, await write);
            }
        }

        [Fact]
        public void log_save_writes_every_record_and_reset_restores()
        {
            string log = Path.Combine(Path.GetTempPath(), "dv_device.log");
            // Any earlier file is removed so a stale log cannot satisfy the checks below.
            File.Delete(log);
            using (Dv.device("--model", "RIO-2010-A", "--log-count", "3"))
            {
                string result;
                Device_Settings ds = Dv.read(out result, null, "RIO-2010-A");
                log_file_process save = new log_file_process(ref ds);
                save.filename = log;
                save.cmd_type = 0;
                Assert.Equal("Save log Finished", save.run_process());
                Assert.False(save.run_status);
                string[] lines = File.ReadAllLines(log);
                // The first line holds the record count and must equal --log-count.
                Assert.Equal("log sum:3", lines[0]);
                for (int i = 1; i <= 3; i++)
                    Assert.Contains("power on #" + i, string.Join("\n", lines));

                exec_config proc = new exec_config(ref ds);
                proc.set_dev_settings("txt_dn", "DEV2");
                proc.cmd_mode = 0;
                Assert.Contains("Finished", proc.run_process());

                enter_command reset = new enter_command();
                reset.rip = "127.0.0.1";
                reset.rport = 6000;
                reset.mac = "00-11-22-33-44-55";
                reset.cmd_set = 1;
                reset.model_name = "RIO-2010-A";
                Assert.Equal("Reset default settings Finished", reset.run_process());
                Assert.Equal("DEV1", Dv.read(out result, null, "RIO-2010-A").Device_Name);
            }
        }

        /// <summary>Clear All Log (Dlg_log_file): the device holds no record afterwards.</summary>
        [Fact]
        public void log_clear_empties_the_device_log()
        {
            string log = Path.Combine(Path.GetTempPath(), "dv_device_cleared.log");
            File.Delete(log);
            using (Dv.device("--model", "RIO-2010-A", "--log-count", "3"))
            {
                string result;
                Device_Settings ds = Dv.read(out result, null, "RIO-2010-A");
                log_file_process clear = new log_file_process(ref ds);
                clear.cmd_type = 1;
                Assert.Equal("Clear log Finished", clear.run_process());
                log_file_process save = new log_file_process(ref ds);
                save.filename = log;
                Assert.Equal("Save log Finished", save.run_process());
                // Blank lines are ignored, so after a clear only the count line "log sum:0" may
                // remain.
                Assert.Equal(new[] { "log sum:0" }, File.ReadAllLines(log).Where(l => l != "").ToArray());
            }
        }
    }
}
