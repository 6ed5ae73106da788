/*
 * Reads, writes and controls a network device over TCP, using a line-based text protocol. Commands
 * start with "L:" to log in, "G:" to get or "S:" to set, replies start with "A:", and every line
 * ends in CR LF. Each public operation runs the same path: connect_device opens the socket,
 * login_set_1 runs when a password is set, the command-specific exchange follows, and cmd_exit
 * closes the socket and removes the route and ARP entry again. A get splits each reply into
 * name=value pairs in parse_resp, and set_dev_settings routes each pair by its name prefix to one
 * set_*_settings helper that writes into the shared Device_Settings object d_set. save_cmd_set_1
 * runs the other way and builds "S:" lines from d_set. Progress, status text and the last error
 * are kept in fields for a caller to poll, and abort can stop an operation from outside it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using myLibrary.yTool;
using myLibrary.yProtocol;
using myLibrary.galnoNo;

namespace DormeVan
{
	/// <summary>
	/// Every operation shares socket_fd, d_set, resp_str and the progress fields, so one instance
	/// carries one conversation at a time. abort is the only member meant to act on a conversation
	/// that is already running.
	/// </summary>
	class tcp_cmd
	{
		/// <summary>
		/// Socket helper. The constructor sets its blocking mode and timeouts once, and
		/// connect_device sets the remote endpoint on it before each connect.
		/// </summary>
		private tcp_proc tcp_func;
        /// <summary>
        /// Every parsed setting is written into this object and every saved setting is read from
        /// it. It stays null until get_input_dev_set_str, get_settings, save_settings or cfm_bm_cmd
        /// assigns it, and every operation reads OrgPassword from it.
        /// </summary>
        private Device_Settings d_set;

        /// <summary>
        /// Used to add the static ARP entry for remote_ip before connecting. connect_device refuses
        /// to start while it still holds its initial empty value.
        /// </summary>
        private string _dev_mac = "";
        public string dev_mac
        {
            get { return _dev_mac; }
            set
            {
                // Rejecting null and empty here means the empty check in connect_device can only
                // trip when the property was never assigned.
                if (value == null || value.Length == 0)
                    throw new System.ArgumentException("invalid device mac", "");
                _dev_mac = value;
            }
        }

        /// <summary>
        /// Target address for the socket, the ARP entry and the host route. connect_device refuses
        /// to start while it is still empty.
        /// </summary>
        private string _remote_ip = "";
        public string remote_ip
        {
            get { return _remote_ip; }
            set
            {
                if (value == null || value.Length == 0)
                    throw new System.ArgumentException("invalid remote ip", "");
                _remote_ip = value;
            }
        }

        /// <summary>
        /// The setter accepts the whole range 0 to 65535, including 0.
        /// </summary>
        private int _remote_port = 5001;
        public int remote_port
        {
            get { return _remote_port; }
            set
            {
                if (value < 0 || value > 65535)
                    throw new System.ArgumentException("invalid remote port", "");
                _remote_port = value;
            }
        }

        /// <summary>
        /// Selects the protocol variant. Every operation only handles value 1, and any other value
        /// makes it return -12 with "Command set not supported".
        /// </summary>
        private int _cmd_set = 1;
        public int cmd_set
        {
            get { return _cmd_set; }
            set
            {
                if (value < 0 || value > 65535)
                    throw new System.ArgumentException("invalid command set", "");
                _cmd_set = value;
            }
        }

        /// <summary>
        /// Set on each failure path, together with a negative return code. connect_device clears it
        /// at the start of every operation, so it only describes the most recent one.
        /// </summary>
        private string _error_msg = "";
        public string error_msg
        {
            get { return _error_msg; }
        }

        /// <summary>
        /// Opened by connect_device and closed by cmd_exit or abort. get_log_data uses it as it
        /// stands and does not open one itself.
        /// </summary>
        private Socket socket_fd;
        private string dbg_str;
        /// <summary>
        /// Text of the last reply gathered by send_cmd_set_1. get_cnn_list, get_log_sum and
        /// get_log_data copy it to their caller when the command succeeds.
        /// </summary>
        private string resp_str = "";

		/// <summary>
		/// Every operation sets this to true at its start, and abort sets it to false. It is read
		/// only right after connect_device returns and inside connect_device's retry loop over
		/// local addresses.
		/// </summary>
		private bool _run_flag = true;

        /// <summary>
        /// Upper end of the progress scale. Each operation sets it to 100, and cmd_exit or a failed
        /// connect moves _prg_value up to it.
        /// </summary>
        private int _prg_max;
        public int prg_max
        {
            get { return _prg_max; }
            set { _prg_max = value; }
        }

        /// <summary>
        /// Progress steps: operations set 10 before connecting and 30 after. login and get steps
        /// set 40, each get request adds 2, and each connect retry through another local address
        /// adds 20.
        /// </summary>
        private int _prg_value;
        public int prg_value
        {
            get { return _prg_value; }
            set { _prg_value = value; }
        }

        /// <summary>
        /// Short text for the stage an operation has reached, such as "Connect to device..." or
        /// "Save device settings...". Only this class writes it.
        /// </summary>
        private string _status_str = "";
        public string status_str
        {
            get { return _status_str; }
        }

        /// <summary>
        /// Keeps ds as d_set for operations that take no settings argument: reboot_device,
        /// reset_default, discnn_device, get_cnn_list, get_log_sum, set_log_clear and
        /// enter_upgrade_mode. All of them read d_set.OrgPassword, so one of the assigning calls
        /// must come first.
        /// </summary>
        public void get_input_dev_set_str(ref Device_Settings ds)
        {
            d_set = ds;
        }

        /// <summary>
        /// Timeouts are set once, here, on the helper. The receive timeout bounds each recv in the
        /// login and get exchanges, and each recv inside send_cmd_set_1's one-second loop.
        /// </summary>
        public tcp_cmd()
		{
			tcp_func = new tcp_proc();
			// Blocking mode lets each send and recv pair run in step with the device.
			// connect_device sets it to true again before every connect.
			tcp_func.blocking = true;
			tcp_func.ReceiveTimeout = 3000;
			tcp_func.SendTimeout = 1000;
		}

        /// <summary>
        /// Parses one alarm entry. The name carries the kind and the index, and the value carries
        /// fields joined by '_'. For example, name "alm_di_2" with value "1_3_0_2_1" stores enable
        /// 1, di_no 3, type 0 and do_act "DO#2 HIGH". An index at or above the kind's maximum, a
        /// wrong field count or an unknown kind leaves d_set unchanged and still returns 0.
        /// </summary>
        int set_alarm_settings(string name, string value)
        {
            /*
             *      alm_sen_n
             *      alm_di_n
             *      alm_ai_n
             *      alm_tc_n
             */
            int i, j, k, l;
            string[] tok_arr;

            try
            {
                tok_arr = null;
                // Split once before branching, and each branch then checks the field count it
                // needs.
                tok_arr = value.Split('_');

                if(name.IndexOf("alm_sen_") == 0)
                {
                    // "alm_sen_" is 8 characters long, so Substring(8) of "alm_sen_12" gives "12".
                    // A part that is not numeric makes ToInt16 throw, and the catch below wraps
                    // the exception.
                    i = Convert.ToInt16(name.Substring(8));
                    // alarm_sensor_max comes from an "alm_sensor_max" pair handled by
                    // set_u8_settings. Until such a pair has been parsed, the limit is whatever
                    // d_set started with.
                    if (i >= d_set.alarm_sensor_max)
                        return 0;

                    Console.WriteLine("sen idx:" + i + ", len:" + tok_arr.Length);
                    // Seven fields in this order: enable, sensor id, float text, unit, type,
                    // action, relay.
                    if (tok_arr.Length != 7)
                        return 0;

                    j = 0;
                    // enable, unit and type are read as hex. sensor_id and float_value are kept as
                    // the text received, so save_cmd_set_1 sends them back unchanged.
                    d_set.alarm_sensor_list[i].enable = Convert.ToInt16(tok_arr[j++], 16);
                    d_set.alarm_sensor_list[i].sensor_id = tok_arr[j++];
                    d_set.alarm_sensor_list[i].float_value = tok_arr[j++];
                    d_set.alarm_sensor_list[i].unit = Convert.ToInt16(tok_arr[j++], 16);
                    d_set.alarm_sensor_list[i].type = Convert.ToInt16(tok_arr[j++], 16);
                    // Action code: 0 means no output action, 1 maps to LOW, and any other value
                    // maps to HIGH.
                    k = Convert.ToInt16(tok_arr[j++], 16);  // action enable
                    // The relay number arrives zero-based and is shown one-based, so "0" becomes
                    // "DO#1". save_cmd_set_1 subtracts the 1 again when it writes the entry back.
                    l = Convert.ToInt16(tok_arr[j++], 16) + 1;  // relay num

                    // The do_act text built here is the form save_cmd_set_1 parses: it checks for
                    // "NONE", looks for "LOW", and reads the character after "DO#".
                    if(k == 0)
                    {
                        d_set.alarm_sensor_list[i].do_act = "NONE";
                    }
                    else
                    {
                        d_set.alarm_sensor_list[i].do_act = "DO#" + l + " ";
                        if (k == 1)
                            d_set.alarm_sensor_list[i].do_act += "LOW";
                        else
                            d_set.alarm_sensor_list[i].do_act += "HIGH";
                    }

                    Console.WriteLine("[" + i + "]:en" + d_set.alarm_sensor_list[i].enable
                        + ",id:" + d_set.alarm_sensor_list[i].sensor_id
                        + ",float:" + d_set.alarm_sensor_list[i].float_value
                        + ",unit:" + d_set.alarm_sensor_list[i].unit
                        + ",type:" + d_set.alarm_sensor_list[i].type
                        + ",do:" + d_set.alarm_sensor_list[i].do_act);
                }
                else if (name.IndexOf("alm_di_") == 0)
                {
                    // "alm_di_" is 7 characters long, so Substring(7) of "alm_di_4" gives 4.
                    i = Convert.ToInt16(name.Substring(7));
                    if (i >= d_set.alarm_di_max)
                        return 0;

                    // Five fields: enable, input number, type, action, relay. Unlike sensor
                    // entries, there is no id, float value or unit.
                    if (tok_arr.Length != 5)
                        return 0;

                    j = 0;
                    d_set.alarm_di_list[i].enable = Convert.ToInt16(tok_arr[j++], 16);
                    // The input number is read as decimal, while the fields around it are read as
                    // hex.
                    d_set.alarm_di_list[i].di_no = Convert.ToInt16(tok_arr[j++], 10);
                    d_set.alarm_di_list[i].type = Convert.ToInt16(tok_arr[j++], 16);
                    k = Convert.ToInt16(tok_arr[j++], 16);  // action enable
                    l = Convert.ToInt16(tok_arr[j++], 16) + 1;  // relay num

                    if (k == 0)
                    {
                        d_set.alarm_di_list[i].do_act = "NONE";
                    }
                    else
                    {
                        d_set.alarm_di_list[i].do_act = "DO#" + l + " ";
                        if (k == 1)
                            d_set.alarm_di_list[i].do_act += "LOW";
                        else
                            d_set.alarm_di_list[i].do_act += "HIGH";
                    }

                    Console.WriteLine("[" + i + "]:en" + d_set.alarm_di_list[i].enable
                        + ",id:" + d_set.alarm_di_list[i].di_no
                        + ",type:" + d_set.alarm_di_list[i].type
                        + ",do:" + d_set.alarm_di_list[i].do_act);
                }
                else if (name.IndexOf("alm_ai_") == 0)
                {
                    // Same index scheme as the digital-input branch, with a 7-character prefix.
                    i = Convert.ToInt16(name.Substring(7));
                    if (i >= d_set.alarm_ai_max)
                        return 0;

                    Console.WriteLine("ai idx:" + i + ", len:" + tok_arr.Length);
                    // Six fields: enable, channel number in decimal, float text, type, action,
                    // relay.
                    if (tok_arr.Length != 6)
                        return 0;

                    j = 0;
                    d_set.alarm_ai_list[i].enable = Convert.ToInt16(tok_arr[j++], 16);
                    d_set.alarm_ai_list[i].ai_no = Convert.ToInt16(tok_arr[j++], 10);
                    d_set.alarm_ai_list[i].float_value = tok_arr[j++];
                    d_set.alarm_ai_list[i].type = Convert.ToInt16(tok_arr[j++], 16);
                    k = Convert.ToInt16(tok_arr[j++], 16);  // action enable
                    l = Convert.ToInt16(tok_arr[j++], 16) + 1;  // relay num

                    if (k == 0)
                    {
                        d_set.alarm_ai_list[i].do_act = "NONE";
                    }
                    else
                    {
                        d_set.alarm_ai_list[i].do_act = "DO#" + l + " ";
                        if (k == 1)
                            d_set.alarm_ai_list[i].do_act += "LOW";
                        else
                            d_set.alarm_ai_list[i].do_act += "HIGH";
                    }

                    Console.WriteLine("[" + i + "]:en" + d_set.alarm_ai_list[i].enable
                        + ",float:" + d_set.alarm_ai_list[i].float_value
                        + ",type:" + d_set.alarm_ai_list[i].type
                        + ",do:" + d_set.alarm_ai_list[i].do_act);
                }
                else if (name.IndexOf("alm_tc_") == 0)
                {
                    // Thermocouple entries use the same six-field layout as analog entries.
                    i = Convert.ToInt16(name.Substring(7));
                    if (i >= d_set.alarm_tc_max)
                        return 0;

                    Console.WriteLine("tc idx:" + i + ", len:" + tok_arr.Length);
                    if (tok_arr.Length != 6)
                        return 0;

                    j = 0;
                    d_set.alarm_tc_list[i].enable = Convert.ToInt16(tok_arr[j++], 16);
                    d_set.alarm_tc_list[i].tc_no = Convert.ToInt16(tok_arr[j++], 10);
                    d_set.alarm_tc_list[i].float_value = tok_arr[j++];
                    d_set.alarm_tc_list[i].type = Convert.ToInt16(tok_arr[j++], 16);
                    k = Convert.ToInt16(tok_arr[j++], 16);  // action enable
                    l = Convert.ToInt16(tok_arr[j++], 16) + 1;  // relay num

                    if (k == 0)
                    {
                        d_set.alarm_tc_list[i].do_act = "NONE";
                    }
                    else
                    {
                        d_set.alarm_tc_list[i].do_act = "DO#" + l + " ";
                        if (k == 1)
                            d_set.alarm_tc_list[i].do_act += "LOW";
                        else
                            d_set.alarm_tc_list[i].do_act += "HIGH";
                    }

                    Console.WriteLine("[" + i + "]:en" + d_set.alarm_tc_list[i].enable
                        + ",float:" + d_set.alarm_tc_list[i].float_value
                        + ",type:" + d_set.alarm_tc_list[i].type
                        + ",do:" + d_set.alarm_tc_list[i].do_act);
                }
            }
            catch (Exception e)
            {
                // Only the message is carried into the new exception, so the original type and
                // stack trace are dropped. Nesting gives messages such as
                // "parse_resp:set_dev_settings:set_alarm_settings:" followed by the original text.
                throw new System.Exception("set_alarm_settings:" + e.Message);
            }
            return 0;
        }
        

        /// <summary>
        /// Handles every "txt_" pair. Fields with a length limit return -1 and set _error_msg when
        /// the value is too long. Unknown txt_ names are ignored and return 0.
        /// </summary>
        int set_txt_settings(string name, string value)
        {
            int i;
            string[] tok_arr;
            
            try
            {
                // The value is logged as "***" for txt_bmtoken and for any name containing "_key".
                // Every other value is logged as received.
                if (name.Equals("txt_bmtoken") || name.IndexOf("_key") >= 0)
                    Console.WriteLine("name:" + name + ",value:***");
                else
                    Console.WriteLine("name:" + name + ",value:" + value);

                if (name.Equals("txt_fwver"))
                {
                    // TrimEnd removes every trailing '#', so "1.02##" is stored as "1.02".
                    d_set.frm_version = value.TrimEnd('#');
                }
                else if(name.Equals("txt_apver"))
                {
                    d_set.ap_version = value.TrimEnd('#');
                }
                else if(name.Equals("txt_dn"))
                {
                    // The limit counts string characters. A rejected value makes this call return
                    // -1, but parse_resp still applies the other pairs of the same reply.
                    if (value.Length > 15)
                    {
                        _error_msg = "Device name: 15 bytes most";
                        return -1;
                    }
                    d_set.Device_Name = value;
                }
                else if (name.Equals("txt_bmvp"))
                {
                    // One decimal digit per digital output, read in order. For example, "0110"
                    // with do_sum 4 stores 0, 1, 1, 0. A value shorter than do_sum makes Substring
                    // throw. do_sum comes from an "hw_do" pair.
                    for (i=0; i<d_set.do_sum; i++)
                    {
                        d_set.do_bm_value[i] = Convert.ToInt16(value.Substring(i, 1));
                    }
                }
                else if (name.Equals("txt_mn"))
                {
                    // Unlike the device name, an over-long model name or location is dropped
                    // silently and no error is reported.
                    if (value.Length <= 10)
                    {
                        d_set.Model_Name = value;
                    }
                }
                else if (name.Equals("txt_location"))
                {
                    if (value.Length <= 10)
                    {
                        d_set.Location = value;
                    }
                }
                else if (name.Equals("txt_spt_op"))
                {
                    d_set.support_opmode = value;
                    Console.WriteLine("opmode:" + d_set.support_opmode);
                    // The checks run in order and stop at the first match. "6+7+8+9" yields MB_IO,
                    // because that check comes before the one for "9". "6" yields MB_TCP only
                    // because it contains neither "6+7+8" nor "9". A value that matches nothing
                    // leaves type_class as it was.
                    if (value.IndexOf("0+1+2") >= 0)
                    {
                        d_set.type_class = (int)Device_Settings.CLASS_TYPE.MB_GATEWAY;
                    }
                    else if (value.IndexOf("6+7+8") >= 0)
                    {
                        d_set.type_class = (int)Device_Settings.CLASS_TYPE.MB_IO;
                    }
                    else if (value.IndexOf("9") >= 0)
                    {
                        d_set.type_class = (int)Device_Settings.CLASS_TYPE.USER_PRG;
                    }
                    else if(value.Equals("6"))
                    {
                        d_set.type_class = (int)Device_Settings.CLASS_TYPE.MB_TCP;
                    }
                    else if(value.Equals("a"))
                    {
                        d_set.type_class = (int)Device_Settings.CLASS_TYPE.MQTT_RM;
                    }
                    else if(value.Equals("b"))
                    {
                        d_set.type_class = (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX;
                        Console.WriteLine("MQTT_BLUEMIX");
                    }
                }
                else if (name.Equals("txt_spt_mqtt"))
                {
                    // These flags are only ever set to true here, so a "0" leaves an earlier true
                    // in place. get_cmd_set_1 checks them after its all_app and all_opt requests.
                    if(value.Equals("1"))
                    {
                        d_set.supportMQTT = true;
                    }
                }
                else if (name.Equals("txt_spt_ntp"))
                {
                    if (value.Equals("1"))
                    {
                        d_set.supportNTP = true;
                    }
                }
                else if (name.Equals("txt_mqtt_rm_local_key"))
                {
                    // The MQTT remote-master key, topic and MAC fields share a 32-character limit.
                    // A longer value returns -1, and the stored value is left as it was.
                    if(value.Length > 32)
                    {
                        _error_msg = "Local key: 32 bytes most";
                        return -1;
                    }
                    d_set.mqtt_rm.local_key = value;
                }
                else if (name.Equals("txt_mqtt_rm_local_topic"))
                {
                    if (value.Length > 32)
                    {
                        _error_msg = "local topic: 32 bytes most";
                        return -1;
                    }
                    d_set.mqtt_rm.local_topic = value;
                }
                else if (name.Equals("txt_mqtt_rm_remote_key"))
                {
                    if (value.Length > 32)
                    {
                        _error_msg = "Remote key: 32 bytes most";
                        return -1;
                    }
                    d_set.mqtt_rm.remote_key = value;
                }
                else if (name.Equals("txt_mqtt_rm_remote_topic"))
                {
                    if (value.Length > 32)
                    {
                        _error_msg = "Remote topic: 32 bytes most";
                        return -1;
                    }
                    d_set.mqtt_rm.remote_topic = value;
                }
                else if (name.Equals("txt_mqtt_rm_mac"))
                {
                    if (value.Length > 32)
                    {
                        _error_msg = "Remote mac: 32 bytes most";
                        return -1;
                    }
                    d_set.mqtt_rm.remote_mac = value;
                }
                else if (name.Equals("txt_ntp_srv"))
                {
                    // The NTP server name allows up to 64 characters, the longest limit in this
                    // method.
                    if(value.Length > 64)
                    {
                        _error_msg = "NTP Server: 64 bytes most";
                        return -1;
                    }
                    d_set.ntp_app.server = value;
                }
                else if (name.Equals("txt_bmorg"))
                {
                    if(value.Length > 7)
                    {
                        _error_msg = "iot org: 7 bytes most";
                        return -1;
                    }
                    d_set.blmix_app.org = value;
                }
                else if (name.Equals("txt_bmtype"))
                {
                    if(value.Length > 15)
                    {
                        _error_msg = "iot device type: 15 bytes most";
                        return -1;
                    }
                    d_set.blmix_app.type = value;
                }
                else if (name.Equals("txt_bmtoken"))
                {
                    if(value.Length > 23)
                    {
                        _error_msg = "iot device token: 23 bytes most";
                        return -1;
                    }
                    d_set.blmix_app.token = value;
                }
                else if (name.Equals("txt_senid"))
                {
                    // A value of "0" first clears the first three sensor IDs. The split below
                    // still runs, so index 0 then receives "0".
                    if(value.Equals("0"))
                    {
                        for (i = 0; i < 3; i++)
                            d_set.SensorIDList[i] = "";
                    }

                    tok_arr = null;
                    tok_arr = value.Split('_');
                    // Empty pieces leave their slot unchanged. For example, "a__c" sets slot 0 to
                    // "a" and slot 2 to "c" and keeps slot 1 as it was. Pieces beyond the length
                    // of SensorIDList are ignored.
                    for (i = 0; i < tok_arr.Length && i < d_set.SensorIDList.Length; i++)
                    {
                        if (tok_arr[i].Length > 0)
                        {
                            d_set.SensorIDList[i] = tok_arr[i];
                            Console.WriteLine("sensor[" + i + "]:" + d_set.SensorIDList[i]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("set_txt_settings:" + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Each "ip_" value must pass check_ip before its name is looked at. This includes filter
        /// netmasks and Modbus slave addresses, and a nonzero result returns -1 with "Invalid IP
        /// Address".
        /// </summary>
        int set_ip_settings(string name, string value)
        {
            int i, j;
            
            try
            {
                if (myGeneral.check_ip(value) != 0)
                {
                    _error_msg = "Invalid IP Address";
                    return -1;
                }

                if (name.Equals("ip_ip"))
                {
                    d_set.IP = value;
                    Console.WriteLine("d_set.IP:" + d_set.IP);
                }
                else if (name.Equals("ip_nm"))
                {
                    d_set.Netmask = value;
                }
                else if (name.Equals("ip_gw"))
                {
                    d_set.Gateway = value;
                }
                else if (name.Equals("ip_dns_pri"))
                {
                    d_set.DNS_Pri = value;
                    // dns_support is set only when a primary DNS value arrives. save_cmd_set_1
                    // sends the DNS pairs only while this flag is true.
                    d_set.dns_support = true;
                }
                else if (name.Equals("ip_dns_sec"))
                {
                    d_set.DNS_Sec = value;
                }
                else if (name.Equals("ip_mqtt"))
                {
                    d_set.mqtt_app.rip = value;
                }
                else if(name.IndexOf("ip_ft_") >= 0)
                {
                    // Any ip_ft_ name sets the flag, even when no index matches. The early return
                    // means filter names never reach the per-UART loop below.
                    d_set.include_filter_ip = true;
                    for (i = 0; i < d_set.ft_ip.Length; i++)
                    {
                        if(name.Equals("ip_ft_ip" + i))
                        {
                            d_set.ft_ip[i].ip = value;
                            break;
                        }
                        else if(name.Equals("ip_ft_nm" + i))
                        {
                            d_set.ft_ip[i].netmask = value;
                            break;
                        }
                    }
                    return 0;
                }

                // Per-UART names are numbered from 1: "ip_u1rip" is UART 1's client remote
                // address, and "ip_u1m<j>" is slave table entry j of UART 1.
                for (i=0; i<d_set.uart_cfg.Length; i++)
                {
                    if (name.Equals("ip_u" + (i + 1) + "rip"))
                    {
                        d_set.uart_cfg[i].client.rip = value;
                        break;
                    }
                    if (name.IndexOf("ip_u" + (i + 1) + "m") == 0)
                    {
                        // "ip_u1m" is 6 characters long, so "ip_u2m17" gives entry 17. This offset
                        // holds only for single-digit UART numbers.
                        j = (Convert.ToInt16(name.Substring(6)));
                        if (j < 0 || j >= d_set.uart_cfg[i].mbm_tslv.Length)
                            break;
                        // Entry 0 clears the UART's whole slave table before it is stored. Entries
                        // must therefore arrive in index order starting at 0, as in the all_mb
                        // replies. An entry 0 that arrived after other entries would wipe them.
                        if (j == 0)
                            d_set.clear_mbm_tbl(i);
                        if (value.Equals("0.0.0.0"))
                            break;
                        d_set.uart_cfg[i].mbm_tslv[j].slv_ip = value;
                        break;
                    }
                }       // end of for (i=0; i<d_set.uart_cfg.Length; i++)
            }
            catch (Exception e)
            {
                throw new System.Exception("set_ip_settings:" + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Handles "cmb_", "db_", "sb_" and "ck_" pairs. The value must be decimal digits. A digit
        /// string larger than Int16 makes ToInt16 throw, and the catch wraps it instead of
        /// returning -1.
        /// </summary>
        int set_cmb_settings(string name, string value)
        {
            int i;
            
            try
            {
                if (!myGeneral.is_digital(value, 10))
                {
                    _error_msg = "Invalid input";
                    return -1;
                }

                // The parsed value is stored in each global setting below. i is reused later as
                // the loop counter.
                i = Convert.ToInt16(value);
                if (name.Equals("cmb_ipcfg"))
                {
                    d_set.ip_cfg = i;
                }
                else if (name.Equals("cmb_tcns_en"))
                {
                    d_set.ConsolePortEn = i;
                }
                else if (name.Equals("cmb_ntp_en"))
                {
                    d_set.ntp_app.enable = i;
                }
                else if (name.Equals("cmb_tcmd_en"))
                {
                    d_set.CommandPortEn = i;
                }
                else if (name.Equals("cmb_bmtls_en"))
                {
                    d_set.blmix_app.tls_enable = i;
                }
                else if (name.Equals("cmb_web_en"))
                {
                    d_set.WebPortEn = i;
                    // include_web records that the device reported its web enable setting.
                    d_set.include_web = true;
                }
                else if (name.Equals("cmb_dhcp_ctu_dsc_en"))
                {
                    d_set.DhcpCtuDscEn = i;
                }
                else if(name.Equals("cmb_mqtt_en"))
                {
                    d_set.mqtt_app.enable = i;
                }
                else if (name.Equals("cmb_ntp_hh"))
                {
                    // The NTP hour and time zone return early. For the other global names, the
                    // per-UART loop below runs and finds no match.
                    d_set.ntp_app.sync_time = i;
                    return 0;
                }
                else if (name.Equals("cmb_timezone"))
                {
                    d_set.ntp_app.timezone = i;
                    return 0;
                }

                // Names are built only for UARTs 1 and 2, while the other helpers loop over
                // uart_cfg.Length.
                for (i=0;i<2;i++)
                {
                    if(name.Equals("cmb_u" + (i+1) + "op"))
                    {
                        // value is converted again because i now holds the loop index, not the
                        // parsed number.
                        d_set.uart_cfg[i].opmode = Convert.ToInt16(value);
                        d_set.include_opmode = true;
                        break;
                    }
                    if (name.Equals("cmb_u" + (i+1) + "if"))
                    {
                        d_set.uart_cfg[i].mode = Convert.ToInt16(value);
                        break;
                    }
                    if (name.Equals("cmb_u" + (i+1) + "pt"))
                    {
                        d_set.uart_cfg[i].parity = Convert.ToInt16(value);
                        break;
                    }
                    if (name.Equals("cmb_u" + (i+1) + "fc"))
                    {
                        d_set.uart_cfg[i].flowctl = Convert.ToInt16(value);
                        break;
                    }
                    if (name.Equals("cmb_u" + (i+1) + "tccw"))
                    {
                        d_set.uart_cfg[i].client.connectWhen = Convert.ToInt16(value);
                        break;
                    }
                    if (name.Equals("cmb_u" + (i+1) + "mep"))
                    {
                        d_set.uart_cfg[i].MB_TCP_Excp=Convert.ToInt16(value);
                        break;
                    }
                    if (name.Equals("cmb_u" + (i+1) + "msep"))
                    {
                        d_set.uart_cfg[i].MB_Serial_Excp=Convert.ToInt16(value);
                        break;
                    }
                    // The "db_", "sb_" and "ck_" names reach this method because set_dev_settings
                    // routes those prefixes here together with "cmb_".
                    if (name.Equals("db_u" + (i+1)))
                    {
                        d_set.uart_cfg[i].databits=Convert.ToInt16(value);
                        break;
                    }
                    if (name.Equals("sb_u" + (i+1)))
                    {
                        d_set.uart_cfg[i].stopbits=Convert.ToInt16(value);
                        break;
                    }
                    if (name.Equals("ck_u" + (i+1) + "dpcfg"))
                    {
                        d_set.uart_cfg[i].dpcfg=Convert.ToInt16(value);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("set_cmb_settings:" + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Accepts a hex string of 2 or 4 digits, that is one or two bytes. For example, "0d" and
        /// "0d0a" are accepted, while "0d0" returns -1. An accepted value whose name matches no
        /// UART falls through to the final -1, and _error_msg is left unchanged.
        /// </summary>
        int set_dc_settings(string name, string value)
        {
            int i;
            
            try
            {
                if (!myGeneral.is_digital(value, 16))
                {
                    _error_msg = "Invalid hex code";
                    return -1;
                }

                if (value.Length == 2 || value.Length == 4)
                {
                    for (i=0;i<d_set.uart_cfg.Length;i++)
                    {
                        if (name.Equals("dc_u" + (i + 1) + "dp"))
                        {
                            d_set.uart_cfg[i].DP_Dc = value;
                            return 0;
                        }
                    }
                }
                else
                {
                    _error_msg = "Two hex code most";
                    return -1;
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("set_dc_settings:" + e.Message);
            }
            return -1;
        }

        /// <summary>
        /// Handles port, baud rate, timeout and length pairs. They are checked as decimal but
        /// stored as the original text. Per-UART names are tried first, and only when none matches
        /// are the global names checked.
        /// </summary>
        int set_pt_settings(string name, string value)
        {
            int i, j;
            
            try
            {
                if (!myGeneral.is_digital(value, 10))
                {
                    _error_msg = "Invalid input";
                    return -1;
                }

                for (i=0;i<d_set.uart_cfg.Length;i++)
                {
                    // "br_u1" and "br_u1m" are told apart by exact comparison, so the order of
                    // these two checks does not matter.
                    if (name.Equals("br_u" + (i+1)))
                    {
                        d_set.uart_cfg[i].baudrate = value;
                        return 0;
                    }
                    if(name.Equals("br_u" + (i+1) + "m"))
                    {
                        d_set.uart_cfg[i].MBS_Resp_Tm=value;
                        return 0;
                    }
                    if(name.Equals("pt_u" + (i+1) + "lp"))
                    {
                        d_set.uart_cfg[i].ListenPort=value;
                        return 0;
                    }
                    if(name.Equals("pt_u" + (i+1) + "rp"))
                    {
                        d_set.uart_cfg[i].client.rport=value;
                        return 0;
                    }
                    if(name.Equals("pt_u" + (i+1) + "mslp"))
                    {
                        d_set.uart_cfg[i].MBSPort=value;
                        return 0;
                    }
                    // This prefix test also matches "pt_u1mslp". That name is caught by the exact
                    // check above first. If the order were reversed, Substring(6) would give "slp"
                    // and ToInt16 would throw.
                    if (name.IndexOf("pt_u" + (i+1) + "m") == 0)
                    {
                        // "pt_u1m12" gives index 12. An index outside the slave table is ignored
                        // and the method still returns 0.
                        j = (Convert.ToInt16(name.Substring(6)));
                        if (j >= 0 && j < d_set.uart_cfg[i].mbm_tslv.Length)
                            d_set.uart_cfg[i].mbm_tslv[j].slv_rport = value;
                        return 0;
                    }
                    if(name.Equals("tm_u" + (i+1) + "idle"))
                    {
                        d_set.uart_cfg[i].IdleTm=value;
                        return 0;
                    }
                    if(name.Equals("tm_u" + (i+1) + "alv"))
                    {
                        d_set.uart_cfg[i].AliveTm=value;
                        return 0;
                    }
                    if(name.Equals("tm_u" + (i+1) + "dpms"))
                    {
                        d_set.uart_cfg[i].DP_Ms=value;
                        return 0;
                    }
                    if(name.Equals("fl_u" + (i+1) + "dp"))
                    {
                        d_set.uart_cfg[i].DP_Fl=value;
                        return 0;
                    }
                }

                // Names with no match in this chain are ignored and return 0.
                if (name.Equals("pt_cmd"))
                {
                    d_set.CommandPort=value;
                }
                else if (name.Equals("pt_web"))
                {
                    d_set.WebPort=value;
                }
                else if(name.Equals("pt_tcns"))
                {
                    d_set.ConsolePort=value;
                }
                else if(name.Equals("pt_mqtt"))
                {
                    d_set.mqtt_app.rport=value;
                }
                else if (name.Equals("pt_db_msg"))
                {
                    d_set.ConsoleMsgOpt = value;
                }
                else if(name.Equals("pt_aidelay"))
                {
                    d_set.ai_delay=value;
                }
                else if (name.Equals("tm_tcmd_idle"))
                {
                    d_set.CommandPortIdleTmout=value;
                }
                else if (name.Equals("tm_tcmd_alv"))
                {
                    d_set.CommandPortAliveTmout=value;
                }
                else if (name.Equals("tm_tcns_idle"))
                {
                    d_set.ConsolePortIdleTmout=value;
                }
                else if (name.Equals("tm_tcns_alv"))
                {
                    d_set.ConsolePortAliveTmout=value;
                }
                else if (name.Equals("tm_web_idle"))
                {
                    d_set.WebPortIdleTmout=value;
                }
                else if (name.Equals("tm_web_alv"))
                {
                    d_set.WebPortAliveTmout=value;
                }
                else if (name.Equals("tm_dhcp_ldrn"))
                {
                    d_set.DhcpLdrnTmout=value;
                }
                else if(name.Equals("tm_mqtt_alive"))
                {
                    d_set.mqtt_app.alive_timeout_sec=value;
                }
                else if (name.Equals("tm_mqtt_rpt"))
                {
                    d_set.mqtt_app.report_interval_sec = value;
                }
                else if (name.Equals("tm_bm_alive"))
                {
                    d_set.blmix_app.alive_timeout_sec = value;
                }
                else if (name.Equals("tm_bm_rpt"))
                {
                    d_set.blmix_app.report_interval_sec = value;
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("set_pt_settings:" + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Handles one-byte values: "u8_" and "hw_" pairs and the four alarm maximums. The value
        /// must be decimal digits in the range 0 to 255, and values are logged unmasked.
        /// </summary>
        int set_u8_settings(string name, string value)
        {
            int i;
            int j, k;
            
            try
            {
                Console.WriteLine("name:" + name + ",value:" + value);

                if (!myGeneral.is_digital(value, 10))
                {
                    _error_msg = "Invalid input";
                    return -1;
                }

                // "300" parses and is then rejected with -1, while "99999" overflows Int16 and
                // throws, which the catch turns into an exception.
                i = Convert.ToInt16(value);
                if (i < 0 || i > 255)
                {
                    _error_msg = "Invalid input";
                    return -1;
                }

                if (name.Equals("hw_ai"))
                {
                    d_set.spt_hw.analog_input = i;
                    return 0;
                }
                if (name.Equals("hw_do"))
                {
                    d_set.spt_hw.digital_output = i;
                    // do_sum bounds the loops for txt_bmvp, u8_povp and u8_pov_, and
                    // save_cmd_set_1 uses it for MB_IO. An hw_do pair must therefore be parsed
                    // before those pairs.
                    d_set.do_sum = i;       // original flow used to set up rx_data_len dynamic
                    return 0;
                }
                if (name.Equals("hw_di"))
                {
                    d_set.spt_hw.digital_input = i;
                    return 0;
                }
                if (name.Equals("hw_tc"))
                {
                    d_set.spt_hw.tc_input = i;
                    return 0;
                }
                if (name.Equals("alm_sensor_max"))
                {
                    d_set.alarm_sensor_max = i;
                    return 0;
                }
                if (name.Equals("alm_di_max"))
                {
                    d_set.alarm_di_max = i;
                    return 0;
                }
                if (name.Equals("alm_ai_max"))
                {
                    d_set.alarm_ai_max = i;
                    return 0;
                }
                if (name.Equals("alm_tc_max"))
                {
                    d_set.alarm_tc_max = i;
                    return 0;
                }
                if (name.Equals("u8_mb_addr"))
                {
                    // The Modbus address is stored as the received text, not as the parsed number.
                    d_set.uart_cfg[0].mb_address = value;
                    return 0;
                }
                if (name.Equals("u8_povp"))
                {
                    // Unpacks a bitmask, with bit j going to output j. For example, 5 with do_sum
                    // 3 stores 1, 0, 1. save_cmd_set_1 packs the mask again with a shift of i for
                    // each output.
                    for (j=0;j<d_set.do_sum;j++)
                    {
                        d_set.do_power_on_value[j] = (byte)(i & 0x01);
                        Console.WriteLine("power_on_value:" + j + ":" + d_set.do_power_on_value[j]);
                        i >>= 1;
                    }
                    return 0;
                }
                if (name.Equals("u8_mqtt_ping"))
                {
                    d_set.mqtt_app.ping_timeout_sec=value;
                    return 0;
                }
                if(name.Equals("u8_mqtt_rm_stat"))
                {
                    // Any value other than "1" is stored as "not yet".
                    if (value.Equals("1"))
                        d_set.mqtt_rm.pair_status = "paired";
                    else
                        d_set.mqtt_rm.pair_status = "not yet";
                    return 0;
                }
                // Sets one output's power-on value, with the index taken from the name. The whole
                // 0 to 255 value is stored, not a single bit.
                if(name.IndexOf("u8_pov_") >= 0)
                {
                    for(j=0;j<d_set.do_sum;j++)
                    {
                        if (name.Equals("u8_pov_" + j))
                        {
                            d_set.do_power_on_value[j] = (byte)i;
                        }
                    }
                    return 0;
                }


                // Modbus pairs for UARTs 1 and 2. "u8_u1mmids" is 10 characters long, so
                // "u8_u1mmids7" gives slave entry 7. That matches the names cmd_mb_tbl builds. The
                // msids, mside and msido names are matched exactly.
                for (j=0; j<2; j++)
                {
                    if (name.IndexOf("u8_u" + (j+1) + "mmids") >= 0)
                    {
                        k = Convert.ToInt16(name.Substring(10));
                        if (k >= 0 && k < d_set.uart_cfg[j].mbm_tslv.Length)
                            d_set.uart_cfg[j].mbm_tslv[k].slv_uid_min = value;
                        return 0;
                    }
                    else if (name.IndexOf("u8_u" + (j+1) + "mmide") >= 0)
                    {
                        k = Convert.ToInt16(name.Substring(10));
                        if (k >= 0 && k < d_set.uart_cfg[j].mbm_tslv.Length)
                            d_set.uart_cfg[j].mbm_tslv[k].slv_uid_max = value;
                        return 0;
                    }
                    else if (name.Equals("u8_u" + (j+1) + "msids"))
                    {
                        d_set.uart_cfg[j].MBS_Uid_Min = value;
                        return 0;
                    }
                    else if (name.Equals("u8_u" + (j+1) + "mside"))
                    {
                        d_set.uart_cfg[j].MBS_Uid_Max = value;
                        return 0;
                    }
                    else if (name.Equals("u8_u" + (j+1) + "msido"))
                    {
                        d_set.uart_cfg[j].MBS_Uid_Ofs = value;
                        return 0;
                    }
                }       // end of for loop
            }
            catch (Exception e)
            {
                throw new System.Exception("set_u8_settings:" + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Handles analog-input pairs. ToUInt16 allows values up to 65535, and larger values throw.
        /// </summary>
        int set_ai_settings(string name, string value)
        {
            int i;
            int j;
            int t;
            
            try
            {
                Console.WriteLine("name:" + name + ",value:" + value);

                if (!myGeneral.is_digital(value, 10))
                {
                    _error_msg = "Invalid input";
                    return -1;
                }

                t = Convert.ToUInt16(value);
                // ai_pl and ai_en are bitmasks with one bit per channel, up to
                // spt_hw.analog_input. For example, ai_en "5" with 4 channels gives enable 1, 0,
                // 1, 0.
                if (name.Equals("ai_pl"))
                {
                    i = d_set.spt_hw.analog_input;
                    for (j=0;j<i;j++)
                    {
                        d_set.io_ai[j].polar = t & 0x01;
                        t >>= 1;
                    }
                    return 0;
                }
                else if (name.Equals("ai_en"))
                {
                    i = d_set.spt_hw.analog_input;
                    for (j=0;j<i;j++)
                    {
                        d_set.io_ai[j].enable = t & 0x01;
                        t >>= 1;
                    }
                    return 0;
                }
                else
                {
                    // Per-channel names carry the channel number at the end. A name is tested for
                    // ai_en_ only when it does not contain ai_range_ for that channel.
                    for (j=0; j<d_set.spt_hw.analog_input && j<d_set.io_ai.Length; j++)
                    {
                        if (name.IndexOf("ai_range_" + j) >= 0)
                        {
                            d_set.io_ai[j].range = t;
                        }
                        else
                        {
                            if (name.IndexOf("ai_en_" + j) >= 0)
                            {
                                d_set.io_ai[j].enable = t;
                            }
                        }
                    }       // end of for loop
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("set_ai_settings:" + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Thermocouple pairs, parsed the same way as analog inputs: digits only, converted with
        /// ToUInt16.
        /// </summary>
        int set_tc_settings(string name, string value)
        {
            int i;
            int j;
            int t;
            try
            {

                if (!myGeneral.is_digital(value, 10))
                {
                    _error_msg = "Invalid input";
                    return -1;
                }

                t = Convert.ToUInt16(value);
                // Bit j of tc_en goes to channel j, for spt_hw.tc_input channels. save_cmd_set_1
                // rebuilds the mask in the same bit order.
                if (name.Equals("tc_en"))
                {
                    i = d_set.spt_hw.tc_input;
                    for (j = 0; j < i; j++)
                    {
                        d_set.io_tc[j].enable = t & 0x01;
                        t >>= 1;
                    }
                    return 0;
                }
                else if (name.Equals("tc_unit"))
                {
                    // The unit is stored as the whole number, not as a bit.
                    d_set.io_tc_unit = t;
                    return 0;
                }
                else
                {
                    for (j = 0; j < d_set.spt_hw.tc_input && j < d_set.io_tc.Length; j++)
                    {
                        if (name.IndexOf("tc_srate_" + j) >= 0)
                        {
                            d_set.io_tc[j].sample_rate = t;
                        }
                    }       // end of for loop
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("set_tc_settings:" + e.Message);
            }
            return 0;
        }

        /*------------------------------------------
         * Function: set the specified setting to the device settings
         * Parameter:
         *      name(I): setting name
         *      value(I): setting value
         * Return: 0: success
         *          <0: failed
         * ------------------------------------------*/
        public int set_dev_settings(string name, string value)
		{
            // The order of the checks matters. The four alarm maximum names must be routed to
            // set_u8_settings before the general "alm_" test at the end. Otherwise
            // "alm_sensor_max" would reach set_alarm_settings, match no kind and be dropped.
            try
            {
                if (name.IndexOf("txt_") == 0)
                {
                    return set_txt_settings(name, value);
                }
                else if (name.IndexOf("cmb_") == 0 || name.IndexOf("db_") == 0 ||
                    name.IndexOf("sb_") == 0 || name.IndexOf("ck_") == 0)
                {
                    return set_cmb_settings(name, value);
                }
                else if (name.IndexOf("ip_") == 0)
                {
                    return set_ip_settings(name, value);
                }
                else if (name.IndexOf("br_") == 0 || name.IndexOf("pt_") == 0 ||
                    name.IndexOf("tm_") == 0 || name.IndexOf("fl_") == 0)
                {
                    return set_pt_settings(name, value);
                }
                else if (name.IndexOf("u8_") == 0 || name.IndexOf("hw_") == 0 ||
                    name.IndexOf("alm_sensor_max") == 0 || name.IndexOf("alm_di_max") == 0 ||
                    name.IndexOf("alm_ai_max") == 0 || name.IndexOf("alm_tc_max") == 0)
                {
                    return set_u8_settings(name, value);
                }
                else if (name.IndexOf("dc_") == 0)
                {
                    return set_dc_settings(name, value);
                }
                else if (name.IndexOf("ai_") == 0)
                {
                    return set_ai_settings(name, value);
                }
                else if (name.IndexOf("tc_") == 0)
                {
                    return set_tc_settings(name, value);
                }
                else if(name.IndexOf("uweb") == 0)
                {
                    // Any value other than "1" clears the flag, so every uweb pair fully decides
                    // it.
                    if (value.Equals("1"))
                        d_set.supportUserWeb = true;
                    else
                        d_set.supportUserWeb = false;
                    return 0;
                }
                else if(name.IndexOf("uprg") == 0)
                {
                    if (value.Equals("1"))
                        d_set.supportUserPrg = true;
                    else
                        d_set.supportUserPrg = false;
                    return 0;
                }
                else if(name.IndexOf("alm_") == 0)
                {
                    return set_alarm_settings(name, value);
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("set_dev_settings:" + e.Message);
            }
			// Names with no known prefix return 0, so settings this class does not know never fail
			// a get.
			return 0;
		}

        /* return: 0: success
         *          <0: failed
         */
        public int parse_resp(byte[] resp_buf, int len)
        {
            // Splits a reply on '&' and applies each name=value pair in order. ret keeps the last
            // nonzero setter result while parsing continues. A txt_bmtoken value may itself
            // contain '&', so pieces without '=' that follow it are joined back onto it. For
            // example, "txt_bmtoken=x&y&txt_bmtype=t" applies "x&y" and then "t". A piece of the
            // token that contains '=' is parsed as a new pair.
            int i;
            int ret = 0;
            string name = null;
            string value = null;
            string bmt_token = "";

            string resp_text;

            string[] tok_arr;
            int eq_pos;
            int res;

            // skip 'A:' and '\r\n', start from [2]

            try
            {
                // With len counting the whole reply, start 2 and length len - 4 keep only the
                // body. For example, "A:a=1\r\n" has 7 bytes and yields "a=1".
                resp_text = myConvert.byte2str(resp_buf, 2, len - 4);

                tok_arr = resp_text.Split('&');
                if (tok_arr.Length <= 0)
                {
                    _error_msg = "response: " + resp_text;
                    return -10;
                }

                for (i = 0; i < tok_arr.Length; i++)
                {
                    // Empty pieces come from "&&" or from a trailing '&' and are skipped.
                    if (tok_arr[i] == "" || tok_arr[i] == null)
                        continue;

                    eq_pos = tok_arr[i].IndexOf("=");
                    // A piece without '=' that follows no pending token ends parsing with -11.
                    // Pairs earlier in the reply have already been written to d_set.
                    if (eq_pos == -1)
                    {
                        // blue mix token
                        if (bmt_token.Length > 0)
                            bmt_token = bmt_token + "&" + tok_arr[i];
                        else
                            return -11;
                        continue;
                    }

                    // The pending token is applied before the next pair, so settings take effect
                    // in the order the pairs arrived.
                    if (bmt_token.Length > 0)
                    {
                        res = set_dev_settings("txt_bmtoken", bmt_token);
                        if (res != 0)
                            ret = res;
                        bmt_token = "";
                    }

                    name = tok_arr[i].Substring(0, eq_pos);

                    // eq_pos comes from IndexOf on the same string, so it is always less than
                    // Length and value is set every time. "a=" gives an empty value.
                    if (eq_pos < tok_arr[i].Length)
                        value = tok_arr[i].Substring(eq_pos + 1);

                    // The token is held back rather than applied at once, because the pieces that
                    // follow may still belong to it.
                    if (name.Equals("txt_bmtoken"))
                    {
                        bmt_token = value;
                    }
                    else
                    {
                        res = set_dev_settings(name, value);
                        if (res != 0)
                            ret = res;
                    }
                }

                // a token that ends the response is applied here
                if (bmt_token.Length > 0)
                {
                    // A token at the very end of the reply has no later pair to trigger the flush,
                    // so it is applied here.
                    res = set_dev_settings("txt_bmtoken", bmt_token);
                    if (res != 0)
                        ret = res;
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("parse_resp:" + e.Message);
            }

            // 0, or the last nonzero code returned by a setter (-1 for rejected values).
            return ret;
        }

        // encipher the password with the TEA algorithm
        string passwd_encipher(string org_passwd)
        {
            // Turns up to 8 password characters into bytes, enciphers the block and returns the 8
            // result bytes as base-16 text for the "L:" line.
            byte[] sz_passwd = new byte[8];
            byte[] sz_wbuf = new byte[8];
            int n;

            n = myConvert.ascii_str2byte(org_passwd, ref sz_passwd, 0, 8);
            // Bytes past n are set to zero. For example, a 3-character password enciphers as those
            // 3 bytes followed by 5 zero bytes.
            for (int i = n; i < 8; i++)
                sz_passwd[i] = 0;

            se_encipher(sz_passwd, ref sz_wbuf);

            return myConvert.digital2str(sz_wbuf, 0, 8, 16, '\0', 1);
        }

        /// <summary>
        /// Sends "L:" followed by the enciphered password and reads one reply. It returns 0 only
        /// when the reply is exactly "A:LoginOK\r\n". A reply of 2 bytes or fewer returns -5, and
        /// any other text returns -6 with that text in _error_msg. Every caller calls this only
        /// when OrgPassword is not null.
        /// </summary>
        int login_set_1()
        {
            string cmd = null;
            byte[] send_buf = null;
            byte[] recv_buf = new byte[1024];

            try
            {
                cmd = "L:";
                if (d_set.OrgPassword != null)
                    cmd += passwd_encipher(d_set.OrgPassword);
                cmd += "\r\n";

                // convert string to byte array
                send_buf = System.Text.Encoding.Default.GetBytes(cmd);
                if (send_buf == null)
                {
                    return -4;
                }

                tcp_func.send(socket_fd, send_buf, send_buf.Length);
                _status_str = "Login to device...";

                int n = tcp_func.recv(socket_fd, recv_buf, 1024);
                if (n <= 2)
                {
                    return -5;
                }

                // The whole received text must match exactly, so a reply with extra bytes, or one
                // that arrives over two recv calls, counts as a failed login.
                if (myConvert.byte2str(recv_buf, 0, n).Equals("A:LoginOK\r\n"))
                    return 0;

                _error_msg = myConvert.byte2str(recv_buf, 0, n);
                return -6;
            }
            catch (Exception e)
            {
                throw new System.Exception("login_set_1:" + e.Message);
            }
        }

        /// <summary>
        /// Reads the configuration with a fixed series of "G:" requests. Each reply starting with
        /// "A:" goes through parse_resp into d_set. Any other reply is only copied to _error_msg,
        /// and the series continues. Any reply of 2 bytes or fewer, or a failing parse, stops it at
        /// once.
        /// </summary>
        public int get_cmd_set_1()
        {
            int n;
            string[] cmd_arr = new string[2];
            byte[] send_buf = null;
            byte[] recv_buf = new byte[1024];

            try
            {
                if (d_set.OrgPassword != null)
                {
                    n = login_set_1();
                    if (n != 0)
                        return n;
                }

                // dpcfg is zeroed before reading, so a UART whose ck_uNdpcfg the device does not
                // report ends up 0 rather than keeping an earlier value.
                for (n = 0; n < d_set.uart_cfg.Length; n++)
                    d_set.uart_cfg[n].dpcfg = 0;

                _prg_value = 40;
                _status_str = "Get device settings...";
                // The check uses whatever Model_Name holds when the call starts, because no txt_mn
                // pair has been parsed yet in this read. For that single model, seven all_mb
                // requests (0 to 6) fetch the Modbus slave blocks.
                if (d_set.Model_Name.Equals("Aport-212"))
                {
                    for (n = 0; n < 7; n++)
                    {
                        cmd_arr[0] = "G:all_mb" + n + "=\r\n";

                        // convert string to byte array
                        send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                        if (send_buf == null)
                        {
                            return -7;
                        }

                        tcp_func.send(socket_fd, send_buf, send_buf.Length);

                        int rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                        if (rlen <= 2)
                        {
                            return -8;
                        }

                        // Only the first two bytes are checked before the whole buffer is handed
                        // to parse_resp.
                        if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                        {
                            // Get configurations
                            int ret = parse_resp(recv_buf, rlen);
                            if (ret < 0)
                                return ret;
                            if (ret == 2)   // need login
                                break;
                        }
                        else
                        {
                            _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                        }

                        _prg_value += 2;
                    }       // end of for loop
                }

                // These two requests are sent for every device. The requests after them are gated
                // on d_set fields that only parse_resp fills, so they depend on the replies read
                // so far or on values left in d_set from before.
                cmd_arr[0] = "G:all_app=\r\n";
                cmd_arr[1] = "G:all_opt=\r\n";
                for (n = 0; n < cmd_arr.Length; n++)
                {
                    // convert string to byte array
                    send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[n]);
                    if (send_buf == null)
                    {
                        return -7;
                    }

                    tcp_func.send(socket_fd, send_buf, send_buf.Length);

                    int rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    if (rlen <= 2)
                    {
                        return -8;
                    }

                    if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                    {
                        // Get configurations
                        int ret = parse_resp(recv_buf, rlen);
                        if (ret != 0)
                            return ret;
                    }
                    else
                    {
                        _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                    }

                    _prg_value += 2;
                }       // end of for

                // The analog-input block is requested only when hw_ai reported at least one
                // channel.
                if (d_set.spt_hw.analog_input > 0)
                {
                    cmd_arr[0] = "G:all_ai=\r\n";
                    // convert string to byte array
                    send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                    if (send_buf == null)
                    {
                        return -7;
                    }

                    tcp_func.send(socket_fd, send_buf, send_buf.Length);

                    int rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    if (rlen <= 2)
                    {
                        return -8;
                    }

                    if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                    {
                        // Get configurations
                        int ret = parse_resp(recv_buf, rlen);
                        if (ret < 0)
                            return ret;
                    }
                    else
                    {
                        _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                    }
                    _prg_value += 2;
                }       // end of if (d_set.spt_hw.analog_input > 0)

                if (d_set.spt_hw.tc_input > 0)
                {
                    cmd_arr[0] = "G:all_tc=\r\n";
                    // convert string to byte array
                    send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                    if (send_buf == null)
                    {
                        return -7;
                    }

                    tcp_func.send(socket_fd, send_buf, send_buf.Length);

                    int rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    if (rlen <= 2)
                    {
                        return -8;
                    }

                    if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                    {
                        // Get configurations
                        int ret = parse_resp(recv_buf, rlen);
                        if (ret < 0)
                            return ret;
                    }
                    else
                    {
                        _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                    }
                    _prg_value += 2;
                }       // end of if (d_set.spt_hw.tc_input > 0)

                // The MQTT block depends on the supportMQTT flag, which only a "txt_spt_mqtt=1"
                // pair sets to true.
                if(d_set.supportMQTT)
                {
                    cmd_arr[0] = "G:all_mqtt=\r\n";
                    // convert string to byte array
                    send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                    if (send_buf == null)
                    {
                        return -7;
                    }

                    tcp_func.send(socket_fd, send_buf, send_buf.Length);

                    int rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    if (rlen <= 2)
                    {
                        return -8;
                    }

                    if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                    {
                        // Get configurations
                        int ret = parse_resp(recv_buf, rlen);
                        if (ret < 0)
                            return ret;
                    }
                    else
                    {
                        _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                    }
                    _prg_value += 2;
                }       // end of get MQTT setting

                // type_class comes from txt_spt_op, where the value "a" selects MQTT_RM.
                if(d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_RM)
                {
                    cmd_arr[0] = "G:all_mqtt_rm=\r\n";
                    // convert string to byte array
                    send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                    if (send_buf == null)
                    {
                        return -7;
                    }

                    tcp_func.send(socket_fd, send_buf, send_buf.Length);

                    int rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    if (rlen <= 2)
                    {
                        return -8;
                    }

                    if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                    {
                        // Get configurations
                        int ret = parse_resp(recv_buf, rlen);
                        if (ret < 0)
                            return ret;
                    }
                    else
                    {
                        _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                    }
                    _prg_value += 2;
                }       // end of get MQTT remote master setting

                // For the MQTT_BLUEMIX class, the reads run in this order: the bmix block,
                // all_alarm, then each alarm entry. The entry loops use the alarm_*_max counts as
                // they stand after the all_alarm reply.
                if(d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
                {
                    // BLUEMIX
                    // G:all_bmix=
                    cmd_arr[0] = "G:all_bmix=\r\n";
                    // convert string to byte array
                    send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                    if (send_buf == null)
                    {
                        return -7;
                    }

                    tcp_func.send(socket_fd, send_buf, send_buf.Length);

                    int rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    if (rlen <= 2)
                    {
                        return -8;
                    }

                    if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                    {
                        // Get configurations
                        int ret = parse_resp(recv_buf, rlen);
                        if (ret < 0)
                            return ret;
                    }
                    else
                    {
                        _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                    }
                    _prg_value += 2;
                    
                    // G:all_alarm=
                    cmd_arr[0] = "G:all_alarm=\r\n";
                    // convert string to byte array
                    send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                    if (send_buf == null)
                    {
                        return -7;
                    }

                    tcp_func.send(socket_fd, send_buf, send_buf.Length);

                    rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    if (rlen <= 2)
                    {
                        return -8;
                    }

                    if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                    {
                        // Get configurations
                        int ret = parse_resp(recv_buf, rlen);
                        if (ret < 0)
                            return ret;
                    }
                    else
                    {
                        _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                    }
                    _prg_value += 2;

                    // G:alm_sen_0=
                    for (n = 0; n < d_set.alarm_sensor_max; n++)
                    {
                        cmd_arr[0] = "G:alm_sen_" + n + "=\r\n";
                        send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                        if (send_buf == null)
                        {
                            return -7;
                        }

                        tcp_func.send(socket_fd, send_buf, send_buf.Length);

                        rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                        if (rlen <= 2)
                        {
                            return -8;
                        }

                        if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                        {
                            // Get configurations
                            int ret = parse_resp(recv_buf, rlen);
                            if (ret < 0)
                                return ret;
                        }
                        else
                        {
                            _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                        }
                        _prg_value += 2;
                    }   // end of for loop

                    // G:alm_di_0=
                    for (n = 0; n < d_set.alarm_di_max; n++)
                    {
                        cmd_arr[0] = "G:alm_di_" + n + "=\r\n";
                        send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                        if (send_buf == null)
                        {
                            return -7;
                        }

                        tcp_func.send(socket_fd, send_buf, send_buf.Length);

                        rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                        if (rlen <= 2)
                        {
                            return -8;
                        }

                        if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                        {
                            // Get configurations
                            int ret = parse_resp(recv_buf, rlen);
                            if (ret < 0)
                                return ret;
                        }
                        else
                        {
                            _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                        }
                        _prg_value += 2;
                        
                    }   // end of for loop

                    // G:alm_ai_0=
                    for (n = 0; n < d_set.alarm_ai_max; n++)
                    {
                        cmd_arr[0] = "G:alm_ai_" + n + "=\r\n";
                        send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                        if (send_buf == null)
                        {
                            return -7;
                        }

                        tcp_func.send(socket_fd, send_buf, send_buf.Length);

                        rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                        if (rlen <= 2)
                        {
                            return -8;
                        }

                        if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                        {
                            // Get configurations
                            int ret = parse_resp(recv_buf, rlen);
                            if (ret < 0)
                                return ret;
                        }
                        else
                        {
                            _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                        }
                        _prg_value += 2;
                    }   // end of for loop

                    // G:alm_tc_0=
                    for (n = 0; n < d_set.alarm_tc_max; n++)
                    {
                        cmd_arr[0] = "G:alm_tc_" + n + "=\r\n";
                        send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                        if (send_buf == null)
                        {
                            return -7;
                        }

                        tcp_func.send(socket_fd, send_buf, send_buf.Length);

                        rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                        if (rlen <= 2)
                        {
                            return -8;
                        }

                        if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                        {
                            // Get configurations
                            int ret = parse_resp(recv_buf, rlen);
                            if (ret < 0)
                                return ret;
                        }
                        else
                        {
                            _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                        }
                        _prg_value += 2;
                    }   // end of for loop
                }   // end of get alarm settings

                // NTP settings are read only when a "txt_spt_ntp=1" pair has been parsed.
                if(d_set.supportNTP)
                {
                    cmd_arr[0] = "G:all_ntp=\r\n";
                    send_buf = System.Text.Encoding.Default.GetBytes(cmd_arr[0]);
                    if (send_buf == null)
                    {
                        return -7;
                    }

                    tcp_func.send(socket_fd, send_buf, send_buf.Length);

                    int rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    if (rlen <= 2)
                    {
                        return -8;
                    }

                    if (recv_buf[0] == 'A' && recv_buf[1] == ':')
                    {
                        // Get configurations
                        int ret = parse_resp(recv_buf, rlen);
                        if (ret < 0)
                            return ret;
                    }
                    else
                    {
                        _error_msg = myConvert.byte2str(recv_buf, 0, rlen);
                    }
                    _prg_value += 2;
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("get_cmd_set_1:" + e.Message);
            }

            // Returns 0 even when some replies did not start with "A:". Those replies are left
            // only in _error_msg.
            return 0;
        }

        // Function:    connect to device specified by IP address
        // return:  0 success
        //          <0 failed
        int connect_device()
        {
            // Replaces the ARP entry for remote_ip with a static one for dev_mac and connects. If
            // that fails, it tries again once through each local IPv4 address, adding a host route
            // and an ARP entry bound to that address. It returns at the first successful connect,
            // and stops early when abort clears _run_flag.
            int i;
            IPAddress[] local_bind_ip;

            _error_msg = "";
            _status_str = "Connect to device...";

            // Both values start empty and their setters reject empty input, so this catches only
            // properties that were never assigned.
            if (_remote_ip.Equals("") || _dev_mac.Equals(""))
            {
                _error_msg = "Invalid parameter:\r\nrip:" + _remote_ip + ", mac:" + _dev_mac;
                return -1;
            }

            tcp_func.remote_ip = _remote_ip;
            tcp_func.remote_port = _remote_port;
            tcp_func.blocking = true;           // block mode

            // Any route for the remote address is deleted before the first connect, so the first
            // try uses no host route.
            myGeneral.delete_route(_remote_ip);

            try
            {
                myGeneral.delete_arp(_remote_ip);
                myGeneral.add_arp(_remote_ip, dev_mac, null);

                // Connect to remote
                socket_fd = tcp_func.connect(true);
                _status_str = "Connect OK";
                return 0;       // connected!
            }
            catch (Exception e1)
            {
                // IPv6 addresses are skipped. Each IPv4 attempt adds 20 to progress, so with three
                // addresses a call entered at 10 moves through 30, 50 and 70.
                local_bind_ip = myGeneral.get_system_ip();
                for (i = 0; i < local_bind_ip.Length && _run_flag; i++)
                {
                    try
                    {
                        if (local_bind_ip[i].AddressFamily == AddressFamily.InterNetworkV6)
                            continue;

                        _status_str = "bind:" + local_bind_ip[i].ToString();
                        _prg_value += 20;

                        myGeneral.add_route(_remote_ip, local_bind_ip[i].ToString());
                        myGeneral.delete_arp(_remote_ip);
                        myGeneral.add_arp(_remote_ip, dev_mac,
                            local_bind_ip[i].ToString());

                        // Connect to remote
                        socket_fd = tcp_func.connect(true);
                        _status_str = "Connect OK";
                        return 0;       // connected!
                    }
                    catch (Exception)
                    {
                        // The log shows the first connect's exception (e1), not the one from this
                        // attempt. The route and ARP entry are removed before the next address is
                        // tried.
                        Console.WriteLine("exp1:" + e1.Message);
                        myGeneral.delete_route(_remote_ip);
                        myGeneral.delete_arp(_remote_ip);
                    }
                }       // end of for loop
            }   // end of catch (Exception e1)

            // Progress is moved to its maximum on failure as well, so a polling caller sees the
            // operation end.
            _error_msg = "Connect Failed";
            _prg_value = _prg_max;
            return -1;
        }

        /// <summary>
        /// Closes the socket and deletes the host route and ARP entry that connect_device added.
        /// Every operation calls it on its way out, except get_log_sum and set_log_clear on
        /// success, which leave the connection open for get_log_data.
        /// </summary>
        public void cmd_exit()
        {
            // ignore ECONRESET error
            // remove ip route
            try
            {
                tcp_func.close(socket_fd);

                // delete route
                myGeneral.delete_route(_remote_ip);

                // delete the arp information of the AP address
                myGeneral.delete_arp(_remote_ip);
                _prg_value = _prg_max;
            }
            catch (Exception e)
            {
                throw new System.Exception("cmd_exit:" + e.Message);
            }
        }

        // Function: get settings from device by using specified command set
        // Input:   d_settings(input) - device settings to fill from device
        // Return:  0: success
        //          <0: failed
        //          -2: connect failed
        //          -12: command set not supported
        //          -13: user abort
        public int get_settings(ref Device_Settings d_settings)
        {
            // Runs connect, abort check, read through get_cmd_set_1, then close. d_set is replaced
            // by d_settings only for command set 1, and get_cmd_set_1 then writes into it. A
            // failed connect returns -2 without calling cmd_exit.
            int ret = -13;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                // This is the only abort check between connecting and sending commands. An abort
                // after this point reaches the exchange only through the closed socket.
                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        d_set = d_settings;

                        ret = get_cmd_set_1();
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                // Reached on every result of the switch, including error codes from get_cmd_set_1,
                // so the socket, route and ARP entry are always released before returning.
                cmd_exit();
            }
            catch (Exception e)
            {
                // The exception path also releases the connection before rethrowing. If cmd_exit
                // throws here, its exception replaces the original one.
                cmd_exit();
                throw new System.Exception("tcp_cmd:get_settings:" + e.Message);
            }
            return ret;
        }

        // Function: reboot the specified device
        // Return:  0: success
        //          <0: failed
        //          -12: command set not supported
        public int reboot_device()
        {
            // Sends "S:reboot=1" after an optional login. It reads d_set.OrgPassword, so d_set
            // must already be assigned, for example through get_input_dev_set_str. The result of
            // send_cmd_set_1 is returned as it is.
            int ret = -1;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        if (d_set.OrgPassword != null)
                        {
                            ret = login_set_1();
                            if (ret != 0)
                                break;      // the connection is closed after the switch
                        }

                        // send command "S:reboot=1\r\n"
                        ret = send_cmd_set_1("S:reboot=1\r\n");
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                cmd_exit();
            }
            catch (Exception e)
            {
                cmd_exit();
                throw new System.Exception("tcp_cmd:reboot_device:" + e.Message);
            }
            return ret;
        }


        // Function: Reset the specified device to default
        // Return:  0: success
        //          <0: failed
        //          -12: command set not supported
        public int reset_default()
        {
            // Follows the same path as reboot_device but sends "S:save=2&reboot=1". The return
            // codes are also the same: -2 when connect fails, -13 on abort, -12 for an unknown
            // command set.
            int ret = -1;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        if (d_set.OrgPassword != null)
                        {
                            ret = login_set_1();
                            if (ret != 0)
                                break;      // the connection is closed after the switch
                        }

                        // send command "S:save=2&reboot=1\r\n"
                        ret = send_cmd_set_1("S:save=2&reboot=1\r\n");
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                cmd_exit();
            }
            catch (Exception e)
            {
                cmd_exit();
                throw new System.Exception("tcp_cmd:reboot_device:" + e.Message);
            }
            return ret;
        }


        // Function: send the listed commands to the device
        // Input:   cmd_list(I) - commands to send
        // Return:  0: success
        //          <0: failed
        //          -12: command set not supported
        public int discnn_device(ArrayList cmd_list)
        {
            // Sends every command in cmd_list over one connection and login. Each entry is sent as
            // it is, so it must already carry its prefix and trailing CR LF. An empty or null list
            // returns -1 before connecting.
            int ret = -1;

            try
            {
                if (cmd_list == null || cmd_list.Count == 0)
                    return -1;

                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        if (d_set.OrgPassword != null)
                        {
                            ret = login_set_1();
                            if (ret != 0)
                                break;      // the connection is closed after the switch
                        }

                        // loop to send commands; a failed one keeps the result failed
                        ret = 0;
                        // A failing command does not stop the loop: the rest are still sent, and
                        // the result stays -1. An entry that is not a string throws on the cast.
                        for (int i = 0; i < cmd_list.Count; i++)
                        {
                            if (send_cmd_set_1((string)cmd_list[i]) != 0)
                                ret = -1;
                        }   // end of for
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                cmd_exit();
            }
            catch (Exception e)
            {
                cmd_exit();
                throw new System.Exception("tcp_cmd:reboot_device:" + e.Message);
            }
            return ret;
        }

        // Function: retrieve the connection list
        // Input:   resp_str_output(output) - response string of the device
        // Return:  0: success
        //          <0: failed
        //          -12: command set not supported
        public int get_cnn_list(ref string resp_str_output)
        {
            // Sends "S:dbgt_tcnn=0" and, on success, copies the gathered reply into
            // resp_str_output. On failure the output is left unchanged.
            int ret = -1;
            string cmd_str;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        if (d_set.OrgPassword != null)
                        {
                            ret = login_set_1();
                            if (ret != 0)
                                break;      // the connection is closed after the switch
                        }

                        // send command "S:dbgt_tcnn=0\r\n"
                        cmd_str = "S:dbgt_tcnn=0\r\n";
                        ret = send_cmd_set_1(cmd_str);
                        if (ret == 0)
                            resp_str_output = resp_str;
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                cmd_exit();
            }
            catch (Exception e)
            {
                cmd_exit();
                throw new System.Exception("tcp_cmd:reboot_device:" + e.Message);
            }
            return ret;
        }

        // Function: get log entries sum, the connection stays open on success
        // Input:   resp_str_output(output) - response str
        // Return:  0: success
        //          <0: failed
        //          -12: command set not supported
        public int get_log_sum(ref string resp_str_output)
        {
            // The connection is closed only when the command fails. On success the caller reads
            // entries with get_log_data over the same socket and then calls cmd_exit.
            int ret = -1;
            string cmd_str;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        if (d_set.OrgPassword != null)
                        {
                            ret = login_set_1();
                            if (ret != 0)
                                break;      // the connection is closed after the switch
                        }

                        // send command "G:log_sum=0\r\n"
                        cmd_str = "G:log_sum=0\r\n";
                        ret = send_cmd_set_1(cmd_str);
                        if (ret == 0)
                            resp_str_output = resp_str;
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                // On success the socket, route and ARP entry stay in place for get_log_data.
                if (ret != 0)
                    cmd_exit();
            }
            catch (Exception e)
            {
                // Unlike most operations, this catch does not call cmd_exit, so an exception here
                // leaves the connection open.
                throw new System.Exception("tcp_cmd:get_log_sum:" + e.Message);
            }
            return ret;
        }

        // Function: retrieve a log entry over the open connection
        // Input:   no(I) - the log entry number
        //          resp_str_output(output) - response string of the device
        // Return:  0: success
        //          -1: failed
        public int get_log_data(int no, ref string resp_str_output)
        {
            // Uses the connection left open by get_log_sum or set_log_clear and does not connect
            // or log in. no is written in decimal, so entry 5 sends "G:log_data_5=\r\n".
            int ret = -1;
            string cmd_str;

            try
            {
                // send command "G:log_data_0=\r\n"
                cmd_str = "G:log_data_" + no + "=\r\n";
                ret = send_cmd_set_1(cmd_str);
                if (ret == 0)
                    resp_str_output = resp_str;

                return ret;
            }
            catch (Exception e)
            {
                throw new System.Exception("tcp_cmd:get_log_data:" + e.Message);
            }
        }

        // Function: clear the log, the connection stays open on success
        // return:  0: success
        //          <0: failed
        //          -12: command set not supported
        public int set_log_clear()
        {
            // Sends "S:log_clear=0" and, on success, keeps the connection open in the same way as
            // get_log_sum.
            int ret = -1;
            string cmd_str;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        if (d_set.OrgPassword != null)
                        {
                            ret = login_set_1();
                            if (ret != 0)
                                break;      // the connection is closed after the switch
                        }

                        // send command "S:log_clear=0\r\n"
                        cmd_str = "S:log_clear=0\r\n";
                        ret = send_cmd_set_1(cmd_str);
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                if (ret != 0)
                    cmd_exit();
            }
            catch (Exception e)
            {
                throw new System.Exception("tcp_cmd:set_log_clear:" + e.Message);
            }
            return ret;
        }

        // Function: enter upgrade mode
        // Return:  0: success
        //          <0: failed
        public int enter_upgrade_mode()
        {
            // Sends "S:reboot=2" after an optional login. It then closes the connection whatever
            // the result.
            int ret = -1;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                // Before changing enter upgrade mode, must confirm the connection
                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        if (d_set.OrgPassword != null)
                        {
                            ret = login_set_1();
                            if (ret != 0)
                                break;      // the connection is closed after the switch
                        }

                        // send command "S:reboot=2\r\n"
                        ret = send_cmd_set_1("S:reboot=2\r\n");
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                cmd_exit();
            }
            catch (Exception e)
            {
                cmd_exit();
                throw new System.Exception("tcp_cmd:enter_upgrade_mode:" + e.Message);
            }
            return ret;
        }

        // Function: comfirm bit mask of dest value
        // Return:  0: success
        //          <0: failed
        public int cfm_bm_cmd(Device_Settings dev_settings)
        {
            // Assigns dev_settings to d_set and lets cfm_cmd_set_1 log in and send the output
            // value string. It takes the same connect, abort check and close path as
            // save_settings.
            int ret = -13;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        d_set = dev_settings;

                        ret = cfm_cmd_set_1();
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                cmd_exit();
            }
            catch (Exception e)
            {
                cmd_exit();
                throw new System.Exception("tcp_cmd:save_settings:" + e.Message);
            }
            return ret;
        }


        // Function: put device settings to device by using specified command set
        // Input:   dev_settings(input) - device settings to save
        // Return:  0: success
        //          <0: failed
        //          -12: command set not supported
        public int save_settings(Device_Settings dev_settings)
        {
            // Assigns dev_settings to d_set, then save_cmd_set_1 logs in and sends every "S:"
            // line. The connection is closed afterwards whatever the result.
            int ret = -13;

            try
            {
                _prg_max = 100;
                _run_flag = true;

                _prg_value = 10;
                if (connect_device() != 0)
                    return -2;

                _prg_value = 30;

                ret = -13;      // user abort

                if (!_run_flag)
                {
                    _error_msg = "User abort";
                    cmd_exit();
                    return ret;
                }

                switch (_cmd_set)
                {
                    case 1:
                        d_set = dev_settings;

                        ret = save_cmd_set_1();
                        break;
                    default:
                        ret = -12;  // command set not supported
                        _error_msg = "Command set not supported";
                        break;
                }
                cmd_exit();
            }
            catch (Exception e)
            {
                cmd_exit();
                throw new System.Exception("tcp_cmd:save_settings:" + e.Message);
            }
            return ret;
        }

        // Function: send command, one time per command
        int send_cmd_set_1(string cmd_str)
        {
            // Sends one command, then collects reply chunks into a 2048-byte buffer until the text
            // contains "A:" or a failure marker. The one-second limit is checked only between recv
            // calls, and each recv can block up to ReceiveTimeout, so a call can take longer. If
            // the second runs out without "A:" or a failure marker, the loop ends and the method
            // returns 0.
            try
            {
                byte[] send_buf = null;
                byte[] recv_buf = new byte[1024];
                byte[] resp_buf = new byte[2048];

                int count, rlen;
                int resp_ofs = 0;

                // convert string to byte array
                send_buf = System.Text.Encoding.Default.GetBytes(cmd_str);
                if (send_buf == null)
                {
                    _error_msg = "GetBytes Failed\r\n" + resp_str;
                    return -1;
                }

                tcp_func.send(socket_fd, send_buf, send_buf.Length);

                // Wait a bit for response
                long tmr_sta = DateTime.Now.Ticks;
                // DateTime ticks are 100 ns each, so 10,000,000 ticks are one second.
                while (DateTime.Now.Ticks - tmr_sta < 10000000)     // timeout = 1 sec.
                {
                    rlen = tcp_func.recv(socket_fd, recv_buf, 1024);
                    Console.WriteLine("len:" + rlen);
                    // A recv of 2 bytes or fewer returns -1 at once, even when earlier chunks of
                    // this reply were already gathered. At this point resp_str may still hold the
                    // previous command's reply.
                    if (rlen <= 2)
                    {
                        _error_msg = "Wrong Response\r\n" + resp_str;
                        return -1;
                    }

                    for (count = 0; count < rlen; count++)
                    {
                        // Bytes beyond 2048 are dropped, and the text is cut there.
                        if (resp_ofs >= resp_buf.Length)
                            break;

                        resp_buf[resp_ofs++] = recv_buf[count];
                    }   // end of for

                    if (resp_ofs < resp_buf.Length)
                        resp_buf[resp_ofs] = 0;
                    resp_str = myConvert.byte2str(resp_buf, 0, resp_ofs);

                    // The markers are matched anywhere in the text gathered so far, including
                    // inside values the device echoes back.
                    if (resp_str.IndexOf("NeedLogin") >= 0 ||
                        resp_str.IndexOf("E:") >= 0 ||
                        resp_str.IndexOf("fail") >= 0 ||
                        resp_str.IndexOf("Fail") >= 0)
                    {
                        _error_msg = "Failed Response\r\n" + resp_str;
                        return -1;
                    }

                    // command response is successful in which case 'resp_str' starts from "A:"
                    if (resp_str.IndexOf("A:") >= 0)
                    {
                        break;
                    }
                }       // end of while

                return 0;
            }
            catch (Exception e)
            {
                throw new System.Exception("send_cmd_set_1:" + e.Message);
            }
        }

        /// <summary>
        /// Builds the body of one "S:" line for block idx of the Modbus slave tables. The blocks
        /// are 0 for entries 0 to 4, 1 for 5 to 9, and so on up to 6 for entries 30 and 31; any
        /// other idx acts as 0. Only UARTs in opmode 2 or 3 contribute. An empty string means no
        /// UART has entries in that block.
        /// </summary>
        string cmd_mb_tbl(int idx)
        {
            int i, j;
            string cmd_str;
            int start, end;

            try
            {
                cmd_str = "";

                switch (idx)
                {
                    case 1:
                        start = 5;
                        end = 10;
                        break;
                    case 2:
                        start = 10;
                        end = 15;
                        break;
                    case 3:
                        start = 15;
                        end = 20;
                        break;
                    case 4:
                        start = 20;
                        end = 25;
                        break;
                    case 5:
                        start = 25;
                        end = 30;
                        break;
                    case 6:
                        start = 30;
                        end = 32;
                        break;
                    default:
                        start = 0;
                        end = 5;
                        break;
                }


                for (i = 0; i < d_set.uart_cfg.Length; i++)
                {
                    if (d_set.uart_cfg[i].opmode == 2 ||
                        d_set.uart_cfg[i].opmode == 3)
                    {
                        // A UART with no slave entries adds nothing to any block.
                        if (d_set.uart_cfg[i].mbm_tslv_count <= 0)
                            continue;
                        for (j = start; j < end; j++)
                        {
                            // mbm_tslv_count sets where the entries stop. With a count of 7, block
                            // 1 writes only entries 5 and 6.
                            if (j >= d_set.uart_cfg[i].mbm_tslv_count)
                                break;

                            // Each entry adds four pairs, each ending in '&', for example
                            // "ip_u1m10=...&". These are the names set_ip_settings,
                            // set_pt_settings and set_u8_settings parse, using character offsets
                            // 6, 6 and 10.
                            cmd_str += "ip_u" + (i + 1) + "m" + j + "=" + d_set.uart_cfg[i].mbm_tslv[j].slv_ip + "&";
                            cmd_str += "pt_u" + (i + 1) + "m" + j + "=" + d_set.uart_cfg[i].mbm_tslv[j].slv_rport + "&";
                            cmd_str += "u8_u" + (i + 1) + "mmids" + j + "=" + d_set.uart_cfg[i].mbm_tslv[j].slv_uid_min + "&";
                            cmd_str += "u8_u" + (i + 1) + "mmide" + j + "=" + d_set.uart_cfg[i].mbm_tslv[j].slv_uid_max + "&";
                        }   // end of inner for
                    }   // end of if
                }   // end of outer for

                return cmd_str;
            }
            catch (Exception e)
            {
                throw new System.Exception("cmd_mb_tbl:" + e.Message);
            }
        }

        /// <summary>
        /// Writes all of d_set to the device as a series of "S:" lines, in this order: identity,
        /// network and UART settings, then service ports, then Modbus tables, I/O, MQTT, the
        /// class-specific blocks, alarms and NTP. The last line carries save=1&amp;reboot=1. Any
        /// failing line returns -1 at once, so lines already sent stay sent but the final save and
        /// reboot line is not.
        /// </summary>
        public int save_cmd_set_1()
        {
            string cmd_str = null;
            string tbl_str = null;
            int pp1 = 0;

            try
            {
                if (d_set.OrgPassword != null)
                {
                    if (login_set_1() != 0)
                        return -1;
                }

                _prg_value = 40;
                _status_str = "Save device settings...";

                cmd_str = "S:txt_dn=" + d_set.Device_Name;

                // ip configuration
                cmd_str += "&cmb_ipcfg=" + d_set.ip_cfg;     // 0: static, 1: DHCP
                // Address, netmask, gateway and DNS are sent only for ip_cfg 0. For any other
                // value, only cmb_ipcfg is sent.
                if (d_set.ip_cfg == 0)
                {
                    cmd_str += "&ip_ip=" + d_set.IP;
                    cmd_str += "&ip_nm=" + d_set.Netmask;
                    cmd_str += "&ip_gw=" + d_set.Gateway;

                    if (d_set.dns_support)
                    {
                        cmd_str += "&ip_dns_pri=" + d_set.DNS_Pri;
                        // A null secondary DNS is sent as an empty ip_dns_sec= rather than leaving
                        // the pair out.
                        if (d_set.DNS_Sec != null)
                            cmd_str += "&ip_dns_sec=" + d_set.DNS_Sec;
                        else
                            cmd_str += "&ip_dns_sec=";
                    }
                }

                // For MB_GATEWAY, every UART sends its serial settings. Extra pairs depend on
                // opmode: 0 or 1 sends Modbus slave port and IDs, 2 or 3 sends the serial
                // exception flag, 4 sends the listen port, and 5 sends client address and port.
                // Any other opmode adds nothing more.
                if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MB_GATEWAY)
                {
                    // uart configuration
                    for (int i = 0; i < d_set.uart_cfg.Length; i++)
                    {
                        cmd_str += "&cmb_u" + (i + 1) + "if=" + d_set.uart_cfg[i].mode;
                        cmd_str += "&br_u" + (i + 1) + "=" + d_set.uart_cfg[i].baudrate;
                        cmd_str += "&cmb_u" + (i + 1) + "pt=" + d_set.uart_cfg[i].parity;
                        cmd_str += "&db_u" + (i + 1) + "=" + d_set.uart_cfg[i].databits;
                        cmd_str += "&sb_u" + (i + 1) + "=" + d_set.uart_cfg[i].stopbits;
                        cmd_str += "&cmb_u" + (i + 1) + "fc=" + d_set.uart_cfg[i].flowctl;
                        cmd_str += "&cmb_u" + (i + 1) + "op=" + d_set.uart_cfg[i].opmode;
                        cmd_str += "&tm_u" + (i + 1) + "dpms=" + d_set.uart_cfg[i].DP_Ms;
                        cmd_str += "&fl_u" + (i + 1) + "dp=" + d_set.uart_cfg[i].DP_Fl;
                        cmd_str += "&dc_u" + (i + 1) + "dp=" + d_set.uart_cfg[i].DP_Dc;
                        cmd_str += "&ck_u" + (i + 1) + "dpcfg=" + d_set.uart_cfg[i].dpcfg;
                        cmd_str += "&tm_u" + (i + 1) + "idle=" + d_set.uart_cfg[i].IdleTm;

                        // Operation Mode
                        if (d_set.uart_cfg[i].opmode == 0 ||
                            d_set.uart_cfg[i].opmode == 1)
                        {
                            cmd_str += "&pt_u" + (i + 1) + "mslp=" + d_set.uart_cfg[i].MBSPort;
                            cmd_str += "&br_u" + (i + 1) + "m=" + d_set.uart_cfg[i].MBS_Resp_Tm;
                            cmd_str += "&cmb_u" + (i + 1) + "mep=" + d_set.uart_cfg[i].MB_TCP_Excp;
                            cmd_str += "&u8_u" + (i + 1) + "msids=" + d_set.uart_cfg[i].MBS_Uid_Min;
                            cmd_str += "&u8_u" + (i + 1) + "mside=" + d_set.uart_cfg[i].MBS_Uid_Max;
                            cmd_str += "&u8_u" + (i + 1) + "msido=" + d_set.uart_cfg[i].MBS_Uid_Ofs;
                        }
                        else if (d_set.uart_cfg[i].opmode == 2 ||
                            d_set.uart_cfg[i].opmode == 3)
                        {
                            cmd_str += "&cmb_u" + (i + 1) + "msep=" + d_set.uart_cfg[i].MB_Serial_Excp;
                        }
                        else if (d_set.uart_cfg[i].opmode == 4)
                        {
                            cmd_str += "&pt_u" + (i + 1) + "lp=" + d_set.uart_cfg[i].ListenPort;
                        }
                        else if (d_set.uart_cfg[i].opmode == 5)
                        {
                            cmd_str += "&ip_u" + (i + 1) + "rip=" + d_set.uart_cfg[i].client.rip;
                            cmd_str += "&cmb_u" + (i + 1) + "tccw=" + d_set.uart_cfg[i].client.connectWhen;
                            cmd_str += "&pt_u" + (i + 1) + "rp=" + d_set.uart_cfg[i].client.rport;
                        }
                    }   // end of for loop
                }   // end of if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MB_GATEWAY)
                else if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_RM)
                {
                    // Remote Master
                    // uart configuration
                    for (int i = 0; i < d_set.uart_cfg.Length; i++)
                    {
                        cmd_str += "&cmb_u" + (i + 1) + "if=" + d_set.uart_cfg[i].mode;
                        cmd_str += "&br_u" + (i + 1) + "=" + d_set.uart_cfg[i].baudrate;
                        cmd_str += "&cmb_u" + (i + 1) + "pt=" + d_set.uart_cfg[i].parity;
                        cmd_str += "&db_u" + (i + 1) + "=" + d_set.uart_cfg[i].databits;
                        cmd_str += "&sb_u" + (i + 1) + "=" + d_set.uart_cfg[i].stopbits;
                        cmd_str += "&cmb_u" + (i + 1) + "fc=" + d_set.uart_cfg[i].flowctl;
                        cmd_str += "&tm_u" + (i + 1) + "dpms=" + d_set.uart_cfg[i].DP_Ms;
                        cmd_str += "&fl_u" + (i + 1) + "dp=" + d_set.uart_cfg[i].DP_Fl;
                        cmd_str += "&dc_u" + (i + 1) + "dp=" + d_set.uart_cfg[i].DP_Dc;
                        cmd_str += "&ck_u" + (i + 1) + "dpcfg=" + d_set.uart_cfg[i].dpcfg;
                    }
                }   // end of if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_RM)
                else if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MB_IO)
                {
                    // MB_IO devices only configure UART 1. Opmode 7 or 8 sends the serial settings
                    // and Modbus address, and opmode 6 sends only the slave port.
                    cmd_str += "&cmb_u" + (1) + "op=" + d_set.uart_cfg[0].opmode;
                    if (d_set.uart_cfg[0].opmode == 7 ||
                        d_set.uart_cfg[0].opmode == 8)
                    {
                        cmd_str += "&br_u" + (1) + "=" + d_set.uart_cfg[0].baudrate;
                        cmd_str += "&cmb_u" + (1) + "pt=" + d_set.uart_cfg[0].parity;
                        cmd_str += "&db_u" + (1) + "=" + d_set.uart_cfg[0].databits;
                        cmd_str += "&sb_u" + (1) + "=" + d_set.uart_cfg[0].stopbits;
                        cmd_str += "&cmb_u" + (1) + "fc=" + d_set.uart_cfg[0].flowctl;
                        cmd_str += "&u8_mb_addr=" + d_set.uart_cfg[0].mb_address;
                    }
                    else if (d_set.uart_cfg[0].opmode == 6)
                    {
                        cmd_str += "&pt_u" + (1) + "mslp=" + d_set.uart_cfg[0].MBSPort;
                    }

                    // Packs power-on values into a mask with output i at bit i. For example, 1, 0,
                    // 1 gives 1 + 0 + 4 = 5, which set_u8_settings unpacks the same way.
                    for (int i = 0; i < d_set.do_sum; i++)
                    {
                        pp1 = pp1 + (d_set.do_power_on_value[i] << i);
                    }
                    cmd_str += "&u8_povp=" + pp1;
                }   // end of if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MB_IO)
                else if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MB_TCP)
                {
                    cmd_str += "&pt_u" + (1) + "mslp=" + d_set.uart_cfg[0].MBSPort;
                }   // end of if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MB_TCP)
                // End of the first line. Its return code alone decides whether the save continues.
                cmd_str += "\r\n";

                if (send_cmd_set_1(cmd_str) != 0)
                    return -1;

                // Web & CMD parameters
                cmd_str = "S:cmb_web_en=" + d_set.WebPortEn;
                if (d_set.WebPortEn == 1)
                {
                    cmd_str += "&pt_web=" + d_set.WebPort;
                    // The MQTT_BLUEMIX class leaves out only the web idle timeout. The alive
                    // timeout is still sent.
                    if(d_set.type_class != (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
                        cmd_str += "&tm_web_idle=" + d_set.WebPortIdleTmout;
                    cmd_str += "&tm_web_alv=" + d_set.WebPortAliveTmout;
                }

                cmd_str += "&cmb_tcmd_en=" + d_set.CommandPortEn;
                if (d_set.CommandPortEn == 1)
                {
                    cmd_str += "&pt_cmd=" + d_set.CommandPort;
                    cmd_str += "&tm_tcmd_idle=" + d_set.CommandPortIdleTmout;
                    cmd_str += "&tm_tcmd_alv=" + d_set.CommandPortAliveTmout;
                }

                if (d_set.type_class != (int)Device_Settings.CLASS_TYPE.USER_PRG)
                {
                    if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
                    {
                        cmd_str += "&pt_db_msg=" + d_set.ConsoleMsgOpt;
                    }
                    else
                    {
                        cmd_str += "&cmb_tcns_en=" + d_set.ConsolePortEn;
                        // The msg option is sent when bit 0 or bit 2 of ConsolePortEn is set, and
                        // the port settings when the value is 2 or more. For example, 5 sends
                        // both, 1 sends only the msg option, and 2 sends only the port settings.
                        if ((d_set.ConsolePortEn & 0x01) == 1 ||
                            (d_set.ConsolePortEn & 0x04) == 4)
                        {
                            cmd_str += "&pt_db_msg=" + d_set.ConsoleMsgOpt;
                        }

                        if (d_set.ConsolePortEn >= 2)
                        {
                            cmd_str += "&pt_tcns=" + d_set.ConsolePort;
                            cmd_str += "&tm_tcns_idle=" + d_set.ConsolePortIdleTmout;
                            cmd_str += "&tm_tcns_alv=" + d_set.ConsolePortAliveTmout;
                        }
                    }
                }
                else
                {
                    cmd_str += "&pt_db_msg=" + d_set.ConsoleMsgOpt;
                }

                // Every filter slot is sent, including slots that were never filled.
                for (int i = 0; i < d_set.ft_ip.Length; i++)
                {
                    cmd_str += "&ip_ft_ip" + i + "=" + d_set.ft_ip[i].ip;
                    cmd_str += "&ip_ft_nm" + i + "=" + d_set.ft_ip[i].netmask;
                }

                if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MB_GATEWAY)
                {
                    for (int i = 0; i < d_set.uart_cfg.Length; i++)
                    {
                        cmd_str += "&tm_u" + (i + 1) + "alv=" + d_set.uart_cfg[i].AliveTm;
                    }
                }
                cmd_str += "&tm_dhcp_ldrn=" + d_set.DhcpLdrnTmout;
                cmd_str += "&cmb_dhcp_ctu_dsc_en=" + d_set.DhcpCtuDscEn;
                cmd_str += "\r\n";

                if (send_cmd_set_1(cmd_str) != 0)
                    return -1;

                // Blocks cover growing entry ranges, so once one block is empty for every UART,
                // every later block is empty as well. Stopping at the first empty block therefore
                // loses nothing.
                if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MB_GATEWAY)
                {
                    // MODBUS table
                    // ip_ux_n: u=1~2, n=0~31
                    // up to 7 cmds, one cmd = 5 slave table
                    for (int i = 0; i < 7; i++)
                    {
                        cmd_str = "S:";
                        tbl_str = cmd_mb_tbl(i);
                        if (tbl_str == "")
                            break;
                        cmd_str = cmd_str + tbl_str + "\r\n";

                        if (send_cmd_set_1(cmd_str) != 0)
                            return -1;
                    }   // end of for loop
                }

                // IO module settings - Analog Input
                if (d_set.spt_hw.analog_input > 0)
                {
                    // The channel masks use the bit order that set_ai_settings reads. For example,
                    // enable 1, 1, 0 gives ai_en=3.
                    int en_mask = 0;
                    int pl_mask = 0;

                    // The first range pair follows "S:" with a leading '&', which leaves an empty
                    // first piece when the line is split on '&'.
                    cmd_str = "S:";
                    for (int i = 0; i < d_set.spt_hw.analog_input && i < d_set.io_ai.Length; i++)
                    {
                        en_mask = en_mask + (d_set.io_ai[i].enable << i);
                        pl_mask = pl_mask + (d_set.io_ai[i].polar << i);

                        cmd_str = cmd_str + "&ai_range_" + i + "=" + d_set.io_ai[i].range;
                    }

                    // input ch enable/disable
                    cmd_str = cmd_str + "&ai_en=" + en_mask;
                    // input polar/unipolar
                    cmd_str = cmd_str + "&ai_pl=" + pl_mask;

                    cmd_str += "\r\n";

                    if (send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }   // end of if (d_set.spt_hw.analog_input > 0)

                // IO module settings - Temperature
                if (d_set.spt_hw.tc_input > 0)
                {
                    int en_mask = 0;

                    cmd_str = "S:";
                    for (int i = 0; i < d_set.spt_hw.tc_input && i < d_set.io_tc.Length; i++)
                    {
                        en_mask = en_mask + (d_set.io_tc[i].enable << i);

                        cmd_str = cmd_str + "&tc_srate_" + i + "=" + d_set.io_tc[i].sample_rate;
                    }

                    // input ch enable/disable
                    cmd_str = cmd_str + "&tc_en=" + en_mask;
                    // unit
                    cmd_str = cmd_str + "&tc_unit=" + d_set.io_tc_unit;

                    cmd_str += "\r\n";

                    if (send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }   // end of if (d_set.spt_hw.tc_input > 0)

                if (d_set.spt_hw.digital_output > 0)
                {
                    int povp_mask = 0;
                    cmd_str = "S:";
                    // Same mask as the MB_IO u8_povp above, bounded here by spt_hw.digital_output
                    // rather than do_sum. hw_do sets both values.
                    for (int i = 0; i < d_set.spt_hw.digital_output; i++)
                    {
                        povp_mask = povp_mask + (d_set.do_power_on_value[i] << i);
                    }
                    cmd_str = cmd_str + "&u8_povp=" + povp_mask;

                    if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
                    {
                        // One digit per output, joined without separators. For example, 0, 1, 1
                        // gives "011", which set_txt_settings splits back one character at a time.
                        cmd_str += "&txt_bmvp=";
                        for (int i=0;i<d_set.spt_hw.digital_output;i++)
                            cmd_str = cmd_str + d_set.do_bm_value[i];
                    }   

                    cmd_str += "\r\n";
                    if (send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }

                if (d_set.supportMQTT)
                {
                    cmd_str = "S:";
                    cmd_str = cmd_str + "ip_mqtt=" + d_set.mqtt_app.rip;
                    cmd_str = cmd_str + "&pt_mqtt=" + d_set.mqtt_app.rport;
                    cmd_str = cmd_str + "&cmb_mqtt_en=" + d_set.mqtt_app.enable;
                    cmd_str = cmd_str + "&u8_mqtt_ping=" + d_set.mqtt_app.ping_timeout_sec;
                    cmd_str = cmd_str + "&tm_mqtt_alive=" + d_set.mqtt_app.alive_timeout_sec;
                    cmd_str = cmd_str + "&tm_mqtt_rpt=" + d_set.mqtt_app.report_interval_sec;

                    cmd_str += "\r\n";
                    if(send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }

                if(d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_RM)
                {
                    cmd_str = "S:";
                    cmd_str = cmd_str + "txt_mqtt_rm_local_key=" + d_set.mqtt_rm.local_key;
                    cmd_str = cmd_str + "&txt_mqtt_rm_local_topic=" + d_set.mqtt_rm.local_topic;
                    cmd_str = cmd_str + "&txt_mqtt_rm_remote_key=" + d_set.mqtt_rm.remote_key;
                    cmd_str = cmd_str + "&txt_mqtt_rm_remote_topic=" + d_set.mqtt_rm.remote_topic;
                    cmd_str = cmd_str + "&txt_mqtt_rm_mac=" + d_set.mqtt_rm.remote_mac;
                    cmd_str = cmd_str + "&txt_location=" + d_set.Location;

                    cmd_str += "\r\n";
                    if(send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }

                // For the MQTT_BLUEMIX class, the org, type and token line is sent first, then one
                // line for each sensor entry and each digital-input alarm entry.
                if(d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
                {
                    cmd_str = "S:";
                    cmd_str = cmd_str + "txt_bmorg=" + d_set.blmix_app.org;
                    cmd_str = cmd_str + "&txt_bmtype=" + d_set.blmix_app.type;
                    cmd_str = cmd_str + "&txt_bmtoken=" + d_set.blmix_app.token;
                    cmd_str = cmd_str + "&tm_bm_alive=" + d_set.blmix_app.alive_timeout_sec;
                    cmd_str = cmd_str + "&tm_bm_rpt=" + d_set.blmix_app.report_interval_sec;

                    cmd_str += "\r\n";
                    if(send_cmd_set_1(cmd_str) != 0)
                        return -1;

                    // save alarm settings
                    for(int i=0; i<d_set.alarm_sensor_max; i++)
                    {
                        // Rebuilds the seven-field string that set_alarm_settings parses. The
                        // placeholder "--Select ID--" is replaced by a fixed all-zero ID.
                        cmd_str = "S:alm_sen_" + i + "=";
                        cmd_str = cmd_str + d_set.alarm_sensor_list[i].enable.ToString() + "_";
                        if (d_set.alarm_sensor_list[i].sensor_id.Equals("--Select ID--"))
                            cmd_str += "0000000000000000_";
                        else
                            cmd_str = cmd_str + d_set.alarm_sensor_list[i].sensor_id + "_";
                        cmd_str = cmd_str + d_set.alarm_sensor_list[i].float_value + "_";
                        cmd_str = cmd_str + d_set.alarm_sensor_list[i].unit.ToString() + "_";
                        cmd_str = cmd_str + d_set.alarm_sensor_list[i].type.ToString() + "_";
                        if(d_set.alarm_sensor_list[i].do_act.Equals("NONE"))
                        {
                            cmd_str += "0_0";
                        }
                        else
                        {
                            // In "DO#2 LOW", "LOW" starts at index 5, so the action is 1. Any text
                            // without LOW after the start is sent as action 2.
                            if(d_set.alarm_sensor_list[i].do_act.IndexOf("LOW") > 0)
                                cmd_str += "1_";
                            else
                                cmd_str += "2_";
                            // Only the one character after "DO#" is read. "DO#2 HIGH" sends relay
                            // 1, and a value below 1 returns -1 without setting _error_msg. pp1 is
                            // reused here as a scratch value.
                            pp1 = Convert.ToInt16(d_set.alarm_sensor_list[i].do_act.Substring(3, 1));
                            if (pp1 >= 1)
                                cmd_str += pp1 - 1;
                            else
                                return -1;
                        }

                        cmd_str += "\r\n";
                        if(send_cmd_set_1(cmd_str) != 0)
                            return -1;
                    }

                    for(int i=0; i<d_set.alarm_di_max; i++)
                    {
                        cmd_str = "S:alm_di_" + i + "=";
                        cmd_str = cmd_str + d_set.alarm_di_list[i].enable.ToString() + "_";
                        cmd_str += d_set.alarm_di_list[i].di_no + "_";
                        cmd_str = cmd_str + d_set.alarm_di_list[i].type.ToString() + "_";
                        if(d_set.alarm_di_list[i].do_act.Equals("NONE"))
                        {
                            cmd_str += "0_0";
                        }
                        else
                        {
                            if(d_set.alarm_di_list[i].do_act.IndexOf("LOW") > 0)
                                cmd_str += "1_";
                            else
                                cmd_str += "2_";
                            pp1 = Convert.ToInt16(d_set.alarm_di_list[i].do_act.Substring(3, 1));
                            if (pp1 >= 1)
                                cmd_str += pp1 - 1;
                            else
                                return -1;
                        }

                        cmd_str += "\r\n";
                        if(send_cmd_set_1(cmd_str) != 0)
                            return -1;
                    }
                }

                // Analog and thermocouple alarm entries are sent for every type class, one line
                // per entry, up to the current alarm_ai_max and alarm_tc_max.
                for(int i=0; i<d_set.alarm_ai_max; i++)
                {
                    cmd_str = "S:alm_ai_" + i + "=";
                    cmd_str = cmd_str + d_set.alarm_ai_list[i].enable.ToString() + "_";
                    cmd_str += d_set.alarm_ai_list[i].ai_no + "_";
                    cmd_str = cmd_str + d_set.alarm_ai_list[i].float_value + "_";
                    cmd_str = cmd_str + d_set.alarm_ai_list[i].type.ToString() + "_";
                    if(d_set.alarm_ai_list[i].do_act.Equals("NONE"))
                    {
                        cmd_str += "0_0";
                    }
                    else
                    {
                        if(d_set.alarm_ai_list[i].do_act.IndexOf("LOW") > 0)
                            cmd_str += "1_";
                        else
                            cmd_str += "2_";
                        pp1 = Convert.ToInt16(d_set.alarm_ai_list[i].do_act.Substring(3, 1));
                        if (pp1 >= 1)
                            cmd_str += pp1 - 1;
                        else
                            return -1;
                    }

                    cmd_str += "\r\n";
                    if(send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }

                for(int i=0; i<d_set.alarm_tc_max; i++)
                {
                    cmd_str = "S:alm_tc_" + i + "=";
                    cmd_str = cmd_str + d_set.alarm_tc_list[i].enable.ToString() + "_";
                    cmd_str += d_set.alarm_tc_list[i].tc_no + "_";
                    cmd_str = cmd_str + d_set.alarm_tc_list[i].float_value + "_";
                    cmd_str = cmd_str + d_set.alarm_tc_list[i].type.ToString() + "_";
                    if(d_set.alarm_tc_list[i].do_act.Equals("NONE"))
                    {
                        cmd_str += "0_0";
                    }
                    else
                    {
                        if(d_set.alarm_tc_list[i].do_act.IndexOf("LOW") > 0)
                            cmd_str += "1_";
                        else
                            cmd_str += "2_";
                        pp1 = Convert.ToInt16(d_set.alarm_tc_list[i].do_act.Substring(3, 1));
                        if (pp1 >= 1)
                            cmd_str += pp1 - 1;
                        else
                            return -1;
                    }

                    cmd_str += "\r\n";
                    if(send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }

                // NTP pairs are sent only when a txt_spt_ntp pair reported support.
                if(d_set.supportNTP)
                {
                    cmd_str = "S:";
                    cmd_str += "cmb_ntp_en=" + d_set.ntp_app.enable;
                    cmd_str += "&txt_ntp_srv=" + d_set.ntp_app.server;
                    cmd_str += "&cmb_ntp_hh=" + d_set.ntp_app.sync_time;
                    cmd_str += "&cmb_timezone=" + d_set.ntp_app.timezone;
                    cmd_str += "\r\n";
                    if(send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }
                
                // This line comes last so that save=1&reboot=1 follows every other setting. It
                // carries txt_pw when NewPassword is set.
                cmd_str = "S:";
                if (d_set.NewPassword != null)
                    cmd_str = cmd_str + "txt_pw=" + d_set.NewPassword + "&";

                cmd_str += "save=1&reboot=1\r\n";
                if (send_cmd_set_1(cmd_str) != 0)
                    return -1;
            }
            catch (Exception e)
            {
                throw new System.Exception("save_cmd_set_1:" + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Logs in when a password is set, then sends one "S:" line when the device has digital
        /// outputs. For MQTT_BLUEMIX that line carries the output value string, and for any other
        /// class it is "S:" with nothing after it.
        /// </summary>
        public int cfm_cmd_set_1()
        {
            string cmd_str = null;

            try
            {
                if (d_set.OrgPassword != null)
                {
                    if (login_set_1() != 0)
                        return -1;
                }

                _prg_value = 10;
                _status_str = "Comfirm device settings...";

                if (d_set.spt_hw.digital_output > 0)
                {
                    cmd_str = "S:";
                    if (d_set.type_class == (int)Device_Settings.CLASS_TYPE.MQTT_BLUEMIX)
                    {
                        cmd_str += "&txt_bmvp=";
                        for (int i = 0; i < d_set.spt_hw.digital_output; i++)
                            cmd_str = cmd_str + d_set.do_bm_value[i];
                    }

                    cmd_str += "\r\n";
                    if (send_cmd_set_1(cmd_str) != 0)
                        return -1;
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("cfm_cmd_set_1:" + e.Message);
            }
            return 0;
        }

        /// <summary>
        /// Only connect_device's retry loop and the check right after connecting read the flag. An
        /// exchange that is already running sees the abort only through the closed socket.
        /// </summary>
        public void abort()
        {
            _run_flag = false;
            tcp_func.close(socket_fd);
        }


		/// <summary>
		/// Enciphers the two 32-bit words in v with the four key words in k and writes the result
		/// to w. Each round updates y from z using key word sum &amp; 3, adds delta to sum, then
		/// updates z from y using key word (sum &gt;&gt; 11) &amp; 3. In C#, + binds tighter than
		/// shifts and shifts bind tighter than ^, so z &lt;&lt; 4 ^ z &gt;&gt; 5 means (z &lt;&lt;
		/// 4) ^ (z &gt;&gt; 5).
		/// </summary>
		private void encipher(UInt32[] v, ref UInt32[] w, UInt32[] k)
		{
			// n-- > 0 tests before decrementing, so the loop runs exactly 32 times. The UInt32
			// sums wrap modulo 2^32 in C#'s default unchecked context.
			UInt32 y = v[0], z = v[1], sum = 0, delta = 0x9e3779b9, n = 32;

			while (n-- > 0)
			{
				y = y + ((z << 4 ^ z >> 5) + z ^ sum + k[sum & 3]);
				sum = sum + delta;
				z = z + ((y << 4 ^ y >> 5) + y ^ sum + k[sum >> 11 & 3]);
			}
			// w is filled element by element. The ref modifier is not needed for that, since the
			// array is changed in place.
			w[0] = y;
			w[1] = z;
		}

		//---------------------------------------------------------------------------
		// TEA 32 rounds
		private void se_encipher(byte[] passwd, ref byte[] wbuf)
		{
			// Packs the 8 password bytes into two big-endian words, enciphers them, and unpacks
			// the result into wbuf in the same byte order. For example, bytes 01 02 03 04 become
			// v[0] = 0x01020304.
			UInt32[] v = new UInt32[2];
			UInt32[] w = new UInt32[2];
			UInt32[] k = new UInt32[4];

			v[0] = (UInt32) (passwd[3] + ((UInt32)passwd[2] << 8) + ((UInt32)passwd[1] << 16) + ((UInt32)passwd[0] << 24));
			v[1] = (UInt32) (passwd[7] + ((UInt32)passwd[6] << 8) + ((UInt32)passwd[5] << 16) + ((UInt32)passwd[4] << 24));
			k[0] = 0x00000000;
			k[1] = 0x00000000;
			k[2] = 0x00000000;
			k[3] = 0x00000000;
			encipher(v, ref w, k);
			// Most significant byte first, mirroring how v was packed, so wbuf[0] holds the top
			// byte of w[0].
			wbuf[0] = (byte)(w[0] >> 24);
			wbuf[1] = (byte)(w[0] >> 16);
			wbuf[2] = (byte)(w[0] >> 8);
			wbuf[3] = (byte)(w[0] & 0xff);
			wbuf[4] = (byte)(w[1] >> 24);
			wbuf[5] = (byte)(w[1] >> 16);
			wbuf[6] = (byte)(w[1] >> 8);
			wbuf[7] = (byte)(w[1] & 0xff);
		}
	}
}
