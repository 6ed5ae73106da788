using System;

namespace DormeVan
{
    /// <summary>
    /// One device as udp_search parses it from a search reply. Text fields are "" until a reply sets
    /// them, never null.
    /// </summary>
    public class Device_Info
    {
        public string IP = "";
        public string MAC = "";
        public string Netmask = "";
        public string Gateway = "";
        public string Model_Name = "";
        public string Device_Name = "";
        public bool PasswordFlag;
        public int ID;
        public int CommandPort;
        public int CommandSet;
        public string CommandEnable = "";
        public bool supportUserWeb;
        public int WebBase;

        public void clear()
        {
            IP = "";
            MAC = "";
            Netmask = "";
            Gateway = "";
            Model_Name = "";
            Device_Name = "";
            PasswordFlag = false;
            ID = 0;
            CommandPort = 0;
            CommandSet = 0;
            CommandEnable = "";
            supportUserWeb = false;
            WebBase = 0;
        }

        /// <summary>
        /// udp_search reuses one object for every reply, so the list keeps a copy.
        /// </summary>
        public Device_Info copy()
        {
            return (Device_Info)this.MemberwiseClone();
        }
    }
}
