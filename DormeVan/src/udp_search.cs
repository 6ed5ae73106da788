using System;
using System.Net;
using System.Net.Sockets;
using myLibrary.yTool;

namespace DormeVan
{
    class udp_search
    {
        public delegate void show_dbg_msg(int type, object argv);
        private show_dbg_msg show_dbg_msg_callback;

        private bool _stop_flag;
        string dbg_str;
        /// <summary>
        /// One Device_Info serves every reply: it is cleared before each parse, and the callback
        /// receives this same object each time, so a receiver that keeps the reference sees later
        /// replies written into it.
        /// </summary>
        Device_Info dev_info = new Device_Info();
        public udp_search(show_dbg_msg showCallback)
        {
            show_dbg_msg_callback = showCallback;
            _stop_flag = false;
        }
        /// <summary>
        /// Returns 0 without sending when ip_str is null or empty. Otherwise it runs the unbound
        /// pass, then the per-address passes, and stops early once terminal has been called. An
        /// exception from any pass ends the search and is rethrown.
        /// </summary>
        public int udp_search_by_ip(string ip_str)
        {
            try
            {
                if (ip_str == null || ip_str.Equals(""))
                    return 0;

                show_dbg_msg_callback((int)Form_Search.UI_TYPE.SCH_DBG_WND, "Search...\r\n");

                _stop_flag = false;

                // With sys_ip null the socket stays unbound, so the system picks the outgoing
                // interface.
                udp_cmd_proc(ip_str, null);
                
                if (_stop_flag)
                    return 0;

                IPAddress[] ipAddr = myGeneral.get_system_ip();
                for (int i = 0; i < ipAddr.Length; i++)
                {
                    // Sockets here are IPv4 only, so IPv6 addresses are skipped.
                    if (ipAddr[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                        continue;

                    // A broadcast target gets no route change; for a unicast target, the route for
                    // ip_str is deleted and added again through this local address before the
                    // query.
                    if (ip_str.Equals("255.255.255.255") == false)
                    {
                        myGeneral.delete_route(ip_str);
                        myGeneral.add_route(ip_str, ipAddr[i].ToString());
                    }

                    udp_cmd_proc(ip_str, ipAddr[i]);

                    if (_stop_flag)
                        break;
                    
                }

                show_dbg_msg_callback((int)Form_Search.UI_TYPE.SCH_DBG_WND, "Search end\r\n");

                return 0;
            }
            catch (Exception ex)
            {
                // Route cleanup is best effort: its own failure is ignored, so the original
                // exception still reaches the caller.
                try
                {
                    if (ip_str.Equals("255.255.255.255") == false)
                        myGeneral.delete_route(ip_str);
                }
                catch { }
                throw ex;
            }
        }

        /// <summary>
        /// Only sets the flag. A receive already waiting ends at its 1-second timeout or at the
        /// next reply before the flag is seen, so stopping can take about a second.
        /// </summary>
        public void terminal()
        {
            _stop_flag = true;
        }

        /// <summary>
        /// Sends the query twice and listens after each send. For broadcast it keeps receiving and
        /// reports every valid reply until a receive times out or fails. For unicast it stops
        /// listening after the first valid reply. A device that answers both sends is reported once
        /// per reply. Returns 0 when no exception escapes.
        /// </summary>
        private int udp_cmd_proc(string remote_ip, IPAddress sys_ip)
        {
            int resp_len;
            byte[] resp = new byte[1024];
            EndPoint ripep = new IPEndPoint(IPAddress.Any, 0);
            Socket udp_client = null;
            try
            {
                udp_client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

                if (remote_ip.Equals("255.255.255.255"))
                    udp_client.EnableBroadcast = true;
                else
                    udp_client.EnableBroadcast = false;


                if (sys_ip != null)
                {
                    dbg_str = "Bind:" + sys_ip.ToString() + "\r\n";
                    show_dbg_msg_callback((int)Form_Search.UI_TYPE.SCH_DBG_WND, dbg_str);
                    // Binding to port 2000 on this address makes it the source of the query, so
                    // replies come back to that address; if that port is already taken there, Bind
                    // throws and the search ends with that error.
                    IPEndPoint bind_ep = new IPEndPoint(sys_ip, 2000);
                    udp_client.Bind(bind_ep);
                }

                // Each ReceiveFrom waits at most 1000 ms; the timeout throws and ends listening
                // for the current send.
                udp_client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
                IPEndPoint remote_ep = new IPEndPoint(IPAddress.Parse(remote_ip), 5000);

                byte[] cmd = new byte[3]{ 0x55, 0x01, 0xAA};

                for (int i = 0; i < 2; i++)
                {
                    udp_client.SendTo(cmd, remote_ep);
                    while (_stop_flag == false)
                    {
                        try
                        {
                            // ripep receives the sender's address, which parse_resp uses as the
                            // device IP unless the reply carries its own.
                            resp_len = udp_client.ReceiveFrom(resp, ref ripep);
                            dev_info.clear();
                            if (parse_resp(resp, resp_len, (IPEndPoint)ripep) == true)
                            {
                                show_dbg_msg_callback((int)Form_Search.UI_TYPE.ADD_LIST, dev_info);
                                // EnableBroadcast was set from the target above, so here it tells
                                // whether the target was unicast.
                                if (udp_client.EnableBroadcast == false)
                                    break;

                            }
                        }
                        catch
                        {
                            resp_len = 0;
                            break;
                        }

                    }
                    // Checked after each send, so a stop also skips the second send.
                    if (_stop_flag == true)
                    {
                        udp_client.Close();
                        return 0;
                    }
                }
                udp_client.Close();
                return 0;
            }
            catch (Exception ex)
            {
                // A failed bind, address or send closes the socket before the error goes on.
                if (udp_client != null)
                    udp_client.Close();
                throw ex;
            }
        }

        /// <summary>
        /// Reply layout: 0xAA, then fields of type byte, length byte and value, ending with 0x55. A
        /// field is read only if its length fits within the received bytes; otherwise parsing
        /// stops, and fields already read stay in dev_info. A field whose length differs from the
        /// expected size is stepped over without being stored. Returns true only when dev_info.MAC
        /// is non-empty; within this method, only a type 1 field of length 6 assigns MAC.
        /// </summary>
        private bool parse_resp(byte[] resp, int resp_len, IPEndPoint ripep)
        {
            int i, len;
            bool go_flag;
            // Rejects an empty reply or one that lacks the 0xAA first byte or the 0x55 last byte.
            if (resp_len == 0 || resp[0] != 0xAA || resp[resp_len - 1] != 0x55)
                return false;
            // The IP defaults to the sender's address; a type 2 field of length 4 overrides it.
            dev_info.IP = ripep.Address.ToString();
            i = 1;
            go_flag = true;
            while (i < resp_len && go_flag != false)
            {
                switch (resp[i])
                {
                    case 0x1: //MAC
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        // Example: a length byte at index 2 with value 6 in a 12-byte reply
                        // passes, since 2 + 6 = 8 < 12; the value occupies bytes 3 to 8 and the
                        // next type byte is at 9.
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 6)
                        {
                            dev_info.MAC = myConvert.digital2str(resp, i, len, 16, '-', 0);
                        }
                        i += len;
                        break;

                    case 0x2: //IP
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 4)
                        {
                            dev_info.IP = myConvert.digital2str(resp, i, len, 10, '.', 0);
                        }
                        i += len;
                        break;

                    case 0x3://netmask
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 4)
                        {
                            dev_info.Netmask = myConvert.digital2str(resp, i, len, 10, '.', 0);
                        }
                        i += len;
                        break;
                    case 0x4://gateway

                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 4)
                        {
                            dev_info.Gateway = myConvert.digital2str(resp, i, len, 10, '.', 0);
                        }
                        i += len;
                        break;
                    
                    case 0x6:

                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;

                        // Model and device names take len bytes as given, with no expected size.
                        dev_info.Model_Name = myConvert.byte2str(resp, i, len);
                        i += len;
                        break;
                    case 0x7:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;

                        dev_info.Device_Name = myConvert.byte2str(resp, i, len);
                        i += len;
                        break;
                    case 0x8:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 1)
                        {
                            // Only a value of 1 sets the flag; any other single byte clears it.
                            if (resp[i] == 1)
                                dev_info.PasswordFlag = true;
                            else
                                dev_info.PasswordFlag = false;
                        }
                        i += len;
                        break;

                    case 0xA:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 2)
                        {
                            // Two bytes, high byte first: 0x01, 0xF4 gives 256 + 244 = 500.
                            dev_info.ID = (resp[i] << 8) + resp[i + 1];
                        }
                        i += len;
                        break;
                    case 0xC:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 2)
                        {
                            // Same two-byte, high-byte-first form as the ID field.
                            dev_info.CommandPort = (resp[i] << 8) + resp[i + 1];
                        }
                        i += len;
                        break;
                    case 0xD:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 1)
                        {
                            dev_info.CommandSet = resp[i];
                        } 
                        i += len;
                        break;
                    case 0xE:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 1)
                        {
                            // 0 and 1 map to Disable and Enable; any other value gives Unknown.
                            if (resp[i] == 0)
                                dev_info.CommandEnable = "Disable";
                            else if (resp[i] == 1)
                                dev_info.CommandEnable = "Enable";
                            else
                                dev_info.CommandEnable = "Unknown";
                        }
                        i += len;
                        break;
                    case 0xF:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 1)
                        {
                            if (resp[i] == 1)
                                dev_info.supportUserWeb = true;
                            else
                                dev_info.supportUserWeb = false;
                        }
                        i += len;
                        break;
                    case 0x10:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i++;
                        if (len == 4)
                        {
                            // Four bytes, high byte first: 0x00, 0x00, 0x1F, 0x90 gives 8080.
                            dev_info.WebBase = 0;
                            for (int k = 0; k < 4; k++)
                                dev_info.WebBase += resp[i + k] << ((3 - k) * 8);
                        }
                        i += len;
                        break;
                    // Unknown types are stepped over by their length byte, so known fields after
                    // them are still read: i moves past the length byte and the len value bytes.
                    default:
                        i++;
                        if (i >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        len = resp[i];
                        if (i + len >= resp_len)
                        {
                            go_flag = false;
                            break;
                        }
                        i += len + 1;
                        break;
                }
            }

            if (dev_info.MAC.Equals("") == false)
                return true;
            else
                return false;

        }
    }
}
