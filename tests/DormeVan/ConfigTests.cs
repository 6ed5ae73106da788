using DormeVan;
using Xunit;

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
    }
}
