/*
 * Keeps default serial-port and TCP client settings as string-valued structs, plus a process-wide
 * list of serial port names in use. register_COMport and cancel_COMport both check
 * is_register_COMport first, so register never adds a name already listed.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DormeVan
{
    class publicData
    {
        /// <summary>
        /// Values are text, e.g. "115200", so callers must parse them before opening a port.
        /// </summary>
        public struct COMSettings
        {
            private string _PortName;
            private string _BaudRate;
            private string _DataBits;
            private string _Parity;
            private string _StopBits;
            private string _FlowCtrl;

            /// <summary>
            /// Only the port name comes from the caller; the rest default to 115200 baud, 8 data
            /// bits, no parity, 1 stop bit and no flow control.
            /// </summary>
            public COMSettings(string port_name)
            {
                _PortName = port_name;
                _BaudRate = "115200";
                _DataBits = "8";
                _Parity = "None";
                _StopBits = "1";
                _FlowCtrl = "NONE";
            }
            public string PortName
            {
                get { return _PortName; }
                set { _PortName = value; }
            }
            public string BaudRate
            {
                get { return _BaudRate; }
                set { _BaudRate = value; }
            }
            public string DataBits
            {
                get { return _DataBits; }
                set { _DataBits = value; }
            }
            public string Parity
            {
                get { return _Parity; }
                set { _Parity = value; }
            }
            public string StopBits
            {
                get { return _StopBits; }
                set { _StopBits = value; }
            }
            public string FlowCtrl
            {
                get { return _FlowCtrl; }
                set { _FlowCtrl = value; }
            }
        }

        /// <summary>
        /// The port is held as text such as "4000" and must be parsed before connecting.
        /// </summary>
        public struct TCPClientSettings
        {
            private string _RemoteIP;
            private string _RemotePort;

            public TCPClientSettings(string remote_ip)
            {
                _RemoteIP = "192.168.2.127";
                _RemotePort = "4000";
            }
            public string RemoteIP
            {
                get { return _RemoteIP; }
                set { _RemoteIP = value; }
            }
            public string RemotePort
            {
                get { return _RemotePort; }
                set { _RemotePort = value; }
            }
        }

        /// <summary>
        /// Static, so every caller in the process shares it.
        /// </summary>
        public static ArrayList regUsedCOM = new ArrayList();       // 保存已使用 COM Port 紀錄

        /// <summary>
        /// Registering "COM3" twice returns 0, then -1 with the list unchanged.
        /// </summary>
        public static Int32 register_COMport(String portname)
        {
            if (publicData.is_register_COMport(portname)) return -1;     // 已被使用註冊
            publicData.regUsedCOM.Add(portname);
            return 0;
        }
        /// <summary>
        /// Remove drops the first match, the only one when names enter through register_COMport.
        /// </summary>
        public static Int32 cancel_COMport(String portname)
        {
            if (publicData.is_register_COMport(portname))
            {
                publicData.regUsedCOM.Remove(portname);
                return 0;
            }
            else
            {
                return -1;                  // not find 
            }
        }
        /// <summary>
        /// Uses case-sensitive string equality, so "com3" does not match "COM3".
        /// </summary>
        public static bool is_register_COMport(String portname)
        {
            for (int i = 0; i < publicData.regUsedCOM.Count; i++)
            {
                if (publicData.regUsedCOM[i].Equals(portname)) return true;
            }
            return false;                                                           // not find
        }
    }
}
