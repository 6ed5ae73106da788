/*
 * Provides a class that satisfies the Interface_Download contract. Every member shown, from
 * init_interface through ready_led_flash, throws NotImplementedException. Code that picks this
 * type instead of a working implementation therefore fails on its first call, whether that call is
 * for setup, transfer, test, MAC, RTC or LED.
 */
using System;

namespace Aport212PrdTool
{
    internal class net_download : Interface_Download
    {
        #region Interface_Download 成员

        public int init_interface()
        {
            throw new NotImplementedException();
        }

        public int transmit(string file_name, string file_type)
        {
            throw new NotImplementedException();
        }

        public void change_bytes(byte[] cbyte, int pkg_offset, long pkg_idx, int len)
        {
            throw new NotImplementedException();
        }

        public string jump2firmware(int wait_type)
        {
            throw new NotImplementedException();
        }

        public int factory_test(string item_name)
        {
            throw new NotImplementedException();
        }

        public string get_dev_mac()
        {
            throw new NotImplementedException();
        }

        public int cmd_set_rtc()
        {
            throw new NotImplementedException();
        }

        public int stop()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Interface_Download 成员


        /// <summary>
        /// ready_led_flash sits in a second region under the same interface label. Like the members
        /// above it, it throws as soon as it is called.
        /// </summary>
        public void ready_led_flash(int type)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
