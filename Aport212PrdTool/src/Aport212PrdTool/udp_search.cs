/*
 * Looks for a device on the network by its MAC address over UDP. udp_search_by_mac first sends a
 * probe from an unbound socket to the given address. It then repeats the probe from each non-IPv6
 * local address, bound to port 2000. Each probe goes to port 5000, and parse_resp pulls a MAC out
 * of each reply for comparison. terminal() sets a shared stop flag that the send and receive loops
 * check, and the search holds Form_Main.lockSearchObj, so only one search runs at a time among
 * callers that share that lock.
 */
using System;
using System.Net.Sockets;
using System.Net;
using Aport212PrdTool;

namespace Aport212PrdTool
{
    /// <summary>
    /// Per-call state: the log callback and the stop flag are reset by each search.
    /// </summary>
    public class udp_search
    {
        private bool _stop_flag;
        public delegate void report_log(string msg);
        report_log rpt_log;

        public udp_search()
        {
            _stop_flag = false;
        }

        /// <summary>
        /// Returns 0 when a reply carries dev_mac and -1 otherwise. A null or empty address returns
        /// -1 before anything is sent or logged. Errors from socket setup, such as a failed bind,
        /// are rethrown with a prefix.
        /// </summary>
        public int udp_search_by_mac(String ip_str, String dev_mac, report_log rlog)
        {
            lock (Form_Main.lockSearchObj)
            {
                try
                {
                    IPAddress[] ip_add;
                    int cnt;

                    if ((ip_str == null) || ip_str.Equals(""))
                    {
                        return -1;
                    }

                    rpt_log = rlog;
                    _stop_flag = false;
                    rpt_log("\r\nTry broadcast:" + dev_mac + "\r\n");

                    if (udp_cmd_proc(ip_str, null, dev_mac) == 0)
                    {
                        return 0;
                    }

                    if (_stop_flag)
                    {
                        return -1;
                    }

                    ip_add = myLibrary.yTool.myGeneral.get_system_ip();

                    for (cnt = 0; cnt < ip_add.Length; cnt++)
                    {
                        // The probe socket is IPv4, so IPv6 local addresses are not used for
                        // binding.
                        if (ip_add[cnt].AddressFamily != AddressFamily.InterNetworkV6)
                        {
                            if (udp_cmd_proc(ip_str, ip_add[cnt], dev_mac) == 0)
                            {
                                return 0;
                            }

                            if (_stop_flag)
                            {
                                break;
                            }
                        }
                    }

                    return -1;
                }
                catch (Exception ex)
                {
                    throw new Exception("udp_search_by_ip:" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Requests that a running search stop; a receive already waiting can still take up to its
        /// 1000 ms timeout before the flag is seen.
        /// </summary>
        public void terminal()
        {
            _stop_flag = true;
        }

        /// <summary>
        /// Sends the probe up to three times. After each send it reads replies until a receive
        /// fails, normally on the 1000 ms timeout, and then resends, so a silent address costs
        /// about three seconds. Returns 0 on an exact string match with dev_mac and -1 otherwise.
        /// </summary>
        int udp_cmd_proc(string remote_ip, IPAddress sys_ip, string dev_mac)
        {
            EndPoint Remote = null;
            byte[] resp = new byte[1024];
            int resp_len;
            string mac;

            Remote = new IPEndPoint(IPAddress.Any, 0);
            Socket UDPsocket = null;

            try
            {
                UDPsocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Broadcast must be enabled on the socket before sending to the limited broadcast
                // address.
                if (remote_ip.Equals("255.255.255.255"))
                {
                    UDPsocket.EnableBroadcast = true;
                }
                else
                {
                    UDPsocket.EnableBroadcast = false;
                }

                if (sys_ip != null)
                {
                    // Binding to a chosen local address makes the probe leave through that
                    // interface; port 2000 is fixed, so the bind fails if that port is in use.
                    IPEndPoint SrcIPEndPoint = new IPEndPoint(sys_ip, 2000);

                    UDPsocket.Bind(SrcIPEndPoint);
                    rpt_log("bind:" + SrcIPEndPoint.Address.ToString() + "\r\n");
                }
                UDPsocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);

                IPEndPoint dest_ep = new IPEndPoint(IPAddress.Parse(remote_ip), 5000);
                byte[] cmd = { 0x55, 0x01, 0xAA };

                for (int idx = 0; idx < 3; idx++)
                {
                    UDPsocket.SendTo(cmd, dest_ep);

                    while (_stop_flag == false)
                    {
                        try
                        {
                            resp_len = UDPsocket.ReceiveFrom(resp, ref Remote);
                            rpt_log("udp recv len: " + resp_len + "\r\n");

                            mac = parse_resp(resp, resp_len, (IPEndPoint)Remote);

                            rpt_log("found: " + mac + "\r\n");

                            if (dev_mac.Equals(mac))
                            {
                                UDPsocket.Close();
                                
                                return 0;
                            }

                        }
                        catch
                        {
                            // A timeout or any other receive error ends this attempt, and the
                            // outer loop sends the next probe.
                            resp_len = 0;
                            break;
                        }

                        if (_stop_flag)
                        {
                            UDPsocket.Close();
                            return -1;
                        }
                    }
                }

                UDPsocket.Close();
                return -1;
            }
            catch (Exception ex)
            {
                if (UDPsocket != null)
                {
                    UDPsocket.Close();
                }
                throw new Exception("udp_cmd_proc:" + ex.Message);
            }
        }

        /// <summary>
        /// Parses a reply framed by 0xAA at the start and 0x55 at the end into type, length and
        /// value records from index 1, returning the first 6-byte value of type 0x01 as a MAC
        /// string, or null. For example, AA 01 06 m0..m5 55 has length 10: the type is at 1, the
        /// length at 2, 2+6=8 is below 10, and the bytes at 3..8 are returned.
        /// </summary>
        String parse_resp(byte[] resp, int resp_len, IPEndPoint ripep)
        {
            const int APORT_ID = 0x01;
            int tmp_idx;
            int tmp_len;
            bool flag_loop;
            try
            {
                if ((resp[0] != 0xAA) || (resp[resp_len - 1] != 0x55))
                {
                    rpt_log("parse:!=aa\r\n");
                    return null;
                }

                tmp_idx = 1;
                flag_loop = true;
                while ((tmp_idx < resp_len) && (flag_loop != false))
                {
                    byte tmp_b = resp[tmp_idx];

                    if (tmp_b == APORT_ID)
                    {
                        tmp_idx++;
                        if (tmp_idx >= resp_len)
                        {
                            flag_loop = false;
                            break;
                        }

                        tmp_len = resp[tmp_idx];
                        // A record whose value would reach or pass the last byte, the 0x55
                        // trailer, ends parsing with null.
                        if ((tmp_idx + tmp_len) >= resp_len)
                        {
                            flag_loop = false;
                            break;
                        }
                        tmp_idx++;

                        if (tmp_len == 6)//MAC length=6
                        {
                            return myLibrary.yTool.myConvert.digital2str(resp, tmp_idx, tmp_len, 16,':',0x00);
                        }
                        else
                        {
                            tmp_idx += tmp_len;
                        }
                       
                    }
                    else //data
                    {
                        tmp_idx++;
                        if (tmp_idx >= resp_len)
                        {
                            flag_loop = false;
                            break;
                        }
                        tmp_len = resp[tmp_idx];
                        if ((tmp_idx + tmp_len) >= resp_len)
                        {
                            flag_loop = false;
                            break;
                        }
                        // Skips the length byte and the value so the index lands on the next
                        // record's type byte, e.g. a length of 1 at index 2 moves the index to 4.
                        tmp_idx += (tmp_len + 1);
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new Exception("parse_resp:" + ex.Message);
            }
        }
    }
}
