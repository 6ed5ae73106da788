using System;

namespace Aport212PrdTool
{
    /// <summary>
    /// One download channel to one device, used by factorywork: transfer the item files, then the
    /// device commands. Packet indexes in change_bytes count from 1 (the first packet of the file).
    /// </summary>
    public interface Interface_Download
    {
        int init_interface();

        int transmit(string file_name, string file_type);

        void change_bytes(byte[] cbyte, int pkg_offset, long pkg_idx, int len);

        /// <summary>
        /// Returns the device MAC as "XX:XX:XX:XX:XX:XX", or null on failure.
        /// </summary>
        string jump2firmware(int wait_type);

        int factory_test(string item_name);

        string get_dev_mac();

        int cmd_set_rtc();

        /// <summary>
        /// Safe to call twice and from another thread.
        /// </summary>
        int stop();

        void ready_led_flash(int type);
    }
}
