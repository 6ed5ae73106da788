/*
 * Holds one device's whole configuration as mutable state: identity and versions, network
 * addresses, command, console and web port settings, two UART ports each with a TCP client and a
 * 32-slot Modbus TCP slave table, analog and thermocouple channels, MQTT, pairing, NTP and
 * blmix_app settings, and the alarm tables. clear() is the one routine that allocates every array
 * element and sets the defaults. Both constructors call it first, and any code that reads an
 * element depends on that. The copy constructor then overwrites those fresh objects value by value
 * from another instance. For each port it hands the slave table to copy_mbm_tslv_tbl, which blanks
 * the table with clear_mbm_tbl and then asks the port's mbm_tslv_count how many leading entries to
 * copy. Most setters store whatever they are given. Four integer setters (ip_cfg and three
 * enables) accept only 0 or 1.
 */
using System;

namespace DormeVan
{
    public class Device_Settings
    {
        /// <summary>
        /// These values are stored as plain int in _type_class, so their order fixes the stored
        /// numbers: MB_GATEWAY is 0, MB_IO is 1, and so on up to MQTT_BLUEMIX at 5.
        /// </summary>
        public enum CLASS_TYPE { MB_GATEWAY, MB_IO, USER_PRG, MB_TCP, MQTT_RM, MQTT_BLUEMIX };
        /// <summary>
        /// SENALARM_MAX is the only member and sets the length of alarm_sensor_list. The other
        /// alarm and I/O arrays use literal sizes instead.
        /// </summary>
        public enum MYDEFINE { SENALARM_MAX = 6 };
        /// <summary>
        /// This is kept as int rather than CLASS_TYPE, and the type_class setter stores any
        /// integer, so a value outside the enum range can be held and copied.
        /// </summary>
        private int _type_class = (int)CLASS_TYPE.MB_GATEWAY;
        /// <summary>
        /// This is written only by the OrgIP setter and by clear(). Nothing else in this class
        /// reads it.
        /// </summary>
        private string _OrgIP = "";
        private string _OrgCmdPort = "";

        /** system setting **/
        private string _Device_Name = "";
        private string _Model_Name = "";
        private string _Location = "";
        /// <summary>
        /// _frm_version and _ap_version are plain text. This class stores and copies them without
        /// any parsing or comparison.
        /// </summary>
        private string _frm_version = "";
        private string _ap_version = "";
        /// <summary>
        /// null, not an empty string, marks "no password given". clear() restores null.
        /// </summary>
        private string _NewPassword = null;
        /// <summary>
        /// Like _NewPassword, this starts as null and clear() puts null back, so code that reads
        /// OrgPassword must handle null as well as text.
        /// </summary>
        private string _OrgPassword = null;
        /// <summary>
        /// A '+'-separated list of operating mode numbers, reset by clear() to this same value.
        /// </summary>
        private string _support_opmode = "0+1+2+3+4+5";
        /** Net setting **/
        private int _ip_cfg;
        /// <summary>
        /// The address fields here are strings with no format check. The IP, Netmask, Gateway, MAC
        /// and DNS setters store any value, null included.
        /// </summary>
        private string _IP = "";
        private string _Netmask = "";
        private string _Gateway = "";
        private string _MAC = "";
        private bool _dns_support;
        private string _DNS_Pri = "";
        private string _DNS_Sec = "";
        /// <summary>
        /// This starts at 1, matching what clear() writes, and the CommandPortEn setter only ever
        /// lets 0 or 1 in.
        /// </summary>
        private int _Cmd_en = 1;
        private string _CmdPort = "";
        /// <summary>
        /// The CommandSet setter stores any integer, and no range is enforced anywhere in this
        /// class.
        /// </summary>
        private int _CmdSet;
        /// <summary>
        /// The idle and alive timeouts for every port are kept as text exactly as given. This class
        /// never turns them into numbers.
        /// </summary>
        private string _Cmd_idle_tmout = "";
        private string _Cmd_alive_tmout = "";

        private int _Cns_en;
        private string _CnsPort = "";
        private string _Cns_idle_tmout = "";
        private string _Cns_alive_tmout = "";
        private string _Cns_dbg_msg_opt = "";

        private int _Web_en;
        private string _WebPort = "";
        private string _Web_idle_tmout = "";
        private string _Web_alive_tmout = "";
        private string _Dhcp_ldrn_tmout = "";
        private int _Dhcp_ctu_dsc_en;

        /// <summary>
        /// These three flags are public fields, not properties, so callers set them directly with
        /// no checks. clear() sets all three to false.
        /// </summary>
        public bool include_web;
        public bool include_opmode;
        public bool include_filter_ip;
        /// <summary>
        /// The four support flags are plain booleans behind properties. Both clear() and the copy
        /// constructor handle all four.
        /// </summary>
        private bool _supportUserWeb;
        private bool _supportUserPrg;
        private bool _supportMQTT;
        private bool _supportNTP;
        /// <summary>
        /// Array sizes here fix the limits used throughout: 3 IP filters, 2 UARTs, 8 analog and 8
        /// thermocouple channels, 6 sensor alarms, and 16 each for DI, AI and TC alarms.
        /// </summary>
        public filter_ip_class[] ft_ip = new filter_ip_class[3];
        /// <summary>
        /// Once clear() creates each element, the element brings its own client object and a
        /// 32-slot mbm_tslv array from the field initializers in uart_settings_class.
        /// </summary>
        public uart_settings_class[] uart_cfg = new uart_settings_class[2];
        /// <summary>
        /// spt_hw, mqtt_app, mqtt_rm, blmix_app and ntp_app are created once here and never
        /// replaced. clear() and the copy constructor only overwrite their fields, so a reference a
        /// caller holds stays attached to this instance. Array elements behave differently, because
        /// clear() replaces them.
        /// </summary>
        public support_hw_class spt_hw = new support_hw_class();
        /// <summary>
        /// io_tc_unit is a public int with no range check. It is reset to 0 and copied along with
        /// the hardware counts.
        /// </summary>
        public int io_tc_unit = 0;
        /// <summary>
        /// Each array has eight slots, but the copy constructor transfers only as many as
        /// spt_hw.analog_input and spt_hw.tc_input report.
        /// </summary>
        public hwio_ai_class[] io_ai = new hwio_ai_class[8];
        public hwio_tc_class[] io_tc = new hwio_tc_class[8];
        /// <summary>
        /// There is no initializer, so this is null until clear() runs. Both constructors call
        /// clear(), which leaves the string "80" here.
        /// </summary>
        private string _ai_delay;
        public mqtt_app_class mqtt_app = new mqtt_app_class();
        public mqtt_rm_class mqtt_rm = new mqtt_rm_class();
        public bluemix_class blmix_app = new bluemix_class();

        /// <summary>
        /// The length comes from SENALARM_MAX, which gives 6 slots. The loops over this array use
        /// Length, so changing that enum value resizes the array and every loop with it.
        /// </summary>
        public alarm_sensor_class[] alarm_sensor_list = new alarm_sensor_class[(int)MYDEFINE.SENALARM_MAX];
        /// <summary>
        /// The matching *_max counters below are separate numbers. Nothing in this class checks
        /// them against these lengths.
        /// </summary>
        public alarm_di_class[] alarm_di_list = new alarm_di_class[16];
        public alarm_ai_class[] alarm_ai_list = new alarm_ai_class[16];
        public alarm_tc_class[] alarm_tc_list = new alarm_tc_class[16];

        public string[] SensorIDList = new string[3];
        public int alarm_sensor_max = 0;
        public int alarm_di_max = 0;
        /// <summary>
        /// Both arrays hold eight ints. clear() zeroes them and the copy constructor copies them
        /// element by element.
        /// </summary>
        public int[] do_power_on_value = new int[8];
        public int[] do_bm_value = new int[8];
        /// <summary>
        /// do_sum starts at 8, and neither clear() nor the copy constructor touches it, so a copy
        /// always starts with 8 whatever the source holds.
        /// </summary>
        public int do_sum = 8;
        public int alarm_ai_max = 0;
        public int alarm_tc_max = 0;
        public ntp_class ntp_app = new ntp_class();

        /// <summary>
        /// Every array element and nested field is usable only after clear() runs.
        /// </summary>
        public Device_Settings()
        {
            // By the time this runs, the field initializers have created the arrays, but their
            // element slots are still null until clear() fills them.
            clear();
        }

        /// <summary>
        /// Builds an independent copy field by field, including the nested objects and arrays.
        /// Nothing is shared with info, because clear() gives this instance its own element objects
        /// first.
        /// </summary>
        public Device_Settings(Device_Settings info)
        {
            // clear() must run first. It allocates every array element and nested object that the
            // copies below write into. Fields not copied here keep their clear() defaults: OrgIP,
            // OrgCmdPort and the include_* flags come out empty or false.
            clear();
            // Scalar settings are taken from info one by one. Some lines read info's properties
            // and others its private fields, which C# allows within the same class. Either way,
            // this instance's fields are assigned directly, so none of its setter checks run.
            _type_class = info.type_class;
            _Device_Name = info.Device_Name;
            _Model_Name = info.Model_Name;
            _Location = info._Location;
            _frm_version = info.frm_version;
            _ap_version = info.ap_version;
            // Passwords are copied as they are, so a null in info stays null here.
            _NewPassword = info.NewPassword;
            _OrgPassword = info.OrgPassword;
            _support_opmode = info.support_opmode;
            _ip_cfg = info.ip_cfg;
            _IP = info.IP;
            _Netmask = info.Netmask;
            _Gateway = info.Gateway;
            _MAC = info.MAC;
            _dns_support = info.dns_support;
            _DNS_Pri = info.DNS_Pri;
            _DNS_Sec = info.DNS_Sec;
            _Cmd_en = info._Cmd_en;
            _CmdPort = info._CmdPort;
            _CmdSet = info._CmdSet;
            _Cmd_idle_tmout = info._Cmd_idle_tmout;
            _Cmd_alive_tmout = info._Cmd_alive_tmout;
            _Cns_en = info._Cns_en;
            _CnsPort = info._CnsPort;
            _Cns_idle_tmout = info._Cns_idle_tmout;
            _Cns_alive_tmout = info._Cns_alive_tmout;
            _Cns_dbg_msg_opt = info._Cns_dbg_msg_opt;
            _Web_en = info._Web_en;
            _WebPort = info._WebPort;
            _Web_idle_tmout = info._Web_idle_tmout;
            _Web_alive_tmout = info._Web_alive_tmout;
            _Dhcp_ldrn_tmout = info._Dhcp_ldrn_tmout;
            _Dhcp_ctu_dsc_en = info._Dhcp_ctu_dsc_en;
            
            _supportUserWeb = info._supportUserWeb;
            _supportUserPrg = info._supportUserPrg;
            
            _supportMQTT = info._supportMQTT;
            _supportNTP = info._supportNTP;
            
            // One counter is reused across all the loops below, and each loop sets it back to 0
            // first.
            int i;
            // Both arrays have three entries, so index i is valid on both sides.
            for(i=0; i<ft_ip.Length; i++)
            {
                // Strings are immutable in .NET, so sharing the reference with info means a later
                // change on either instance cannot show up in the other.
                ft_ip[i].ip = info.ft_ip[i].ip;
                ft_ip[i].netmask = info.ft_ip[i].netmask;
            }

            // Each port's values are written into the object clear() just made, so no port object
            // is shared with info.
            for (i = 0; i < uart_cfg.Length; i++)
            {
                uart_cfg[i].mode = info.uart_cfg[i].mode;
                uart_cfg[i].baudrate = info.uart_cfg[i].baudrate;
                uart_cfg[i].parity = info.uart_cfg[i].parity;
                uart_cfg[i].databits = info.uart_cfg[i].databits;
                uart_cfg[i].stopbits = info.uart_cfg[i].stopbits;
                uart_cfg[i].flowctl = info.uart_cfg[i].flowctl;
                uart_cfg[i].opmode = info.uart_cfg[i].opmode;
                uart_cfg[i].dpcfg = info.uart_cfg[i].dpcfg;
                uart_cfg[i].ListenPort = info.uart_cfg[i].ListenPort;
                uart_cfg[i].MBSPort = info.uart_cfg[i].MBSPort;
                uart_cfg[i].IdleTm = info.uart_cfg[i].IdleTm;
                uart_cfg[i].AliveTm = info.uart_cfg[i].AliveTm;
                uart_cfg[i].DP_Ms = info.uart_cfg[i].DP_Ms;
                uart_cfg[i].DP_Fl = info.uart_cfg[i].DP_Fl;
                uart_cfg[i].DP_Dc = info.uart_cfg[i].DP_Dc;
                uart_cfg[i].MBS_Uid_Min = info.uart_cfg[i].MBS_Uid_Min;
                uart_cfg[i].MBS_Uid_Max = info.uart_cfg[i].MBS_Uid_Max;
                uart_cfg[i].MBS_Uid_Ofs = info.uart_cfg[i].MBS_Uid_Ofs;
                uart_cfg[i].MB_TCP_Excp = info.uart_cfg[i].MB_TCP_Excp;
                uart_cfg[i].MB_Serial_Excp = info.uart_cfg[i].MB_Serial_Excp;
                uart_cfg[i].MBS_Resp_Tm = info.uart_cfg[i].MBS_Resp_Tm;
                // The client object itself is not reassigned. Only its three values move over, so
                // this port keeps its own client.
                uart_cfg[i].client.rip = info.uart_cfg[i].client.rip;
                uart_cfg[i].client.rport = info.uart_cfg[i].client.rport;
                // clear() does not set connectWhen, so without this line the copy would keep the 0
                // that a new client object starts with.
                uart_cfg[i].client.connectWhen = info.uart_cfg[i].client.connectWhen;
                uart_cfg[i].mb_address = info.uart_cfg[i].mb_address;
                // Called after clear(), so this port's table already has allocated empty entries
                // for the copy to fill.
                copy_mbm_tslv_tbl(info, i);
            }                    
            
            // The hardware counts must be copied before the I/O loops below, because those loops
            // are bounded by them.
            spt_hw.analog_input = info.spt_hw.analog_input;
            spt_hw.digital_output = info.spt_hw.digital_output;
            spt_hw.tc_input = info.spt_hw.tc_input;
            spt_hw.digital_input = info.spt_hw.digital_input;
            io_tc_unit = info.io_tc_unit;

            // Only the channels the copied hardware counts report are copied. The rest keep
            // clear() defaults: enable 0 for analog inputs, sample_rate 12 for thermocouples. The
            // array length caps the loop even if a count is larger than 8.
            for (i = 0; (i < spt_hw.analog_input) && (i < io_ai.Length); i++)
            {
                io_ai[i].enable = info.io_ai[i].enable;
                io_ai[i].polar = info.io_ai[i].polar;
                io_ai[i].range = info.io_ai[i].range;
            }
            for (i = 0; (i < spt_hw.tc_input) && (i < io_tc.Length); i++)
            {
                io_tc[i].enable = info.io_tc[i].enable;
                io_tc[i].sample_rate = info.io_tc[i].sample_rate;
            }
            // This copy goes through the property, so a null in info would replace the "80" that
            // clear() set.
            ai_delay = info.ai_delay;
            
            // If a field is added to mqtt_app_class or one of the other nested classes, it must
            // also be added here and in clear(). Otherwise copies keep the default.
            mqtt_app.enable = info.mqtt_app.enable;
            mqtt_app.rip = info.mqtt_app.rip;
            mqtt_app.rport = info.mqtt_app.rport;
            mqtt_app.ping_timeout_sec = info.mqtt_app.ping_timeout_sec;
            mqtt_app.report_interval_sec = info.mqtt_app.report_interval_sec;
            mqtt_app.alive_timeout_sec = info.mqtt_app.alive_timeout_sec;

            mqtt_rm.pair_status = info.mqtt_rm.pair_status;
            mqtt_rm.local_key = info.mqtt_rm.local_key;
            mqtt_rm.remote_key = info.mqtt_rm.remote_key;
            mqtt_rm.local_topic = info.mqtt_rm.local_topic;
            mqtt_rm.remote_topic = info.mqtt_rm.remote_topic;
            mqtt_rm.remote_mac = info.mqtt_rm.remote_mac;

            ntp_app.enable = info.ntp_app.enable;
            ntp_app.server = info.ntp_app.server;
            ntp_app.sync_time = info.ntp_app.sync_time;
            ntp_app.timezone = info.ntp_app.timezone;

            blmix_app.org = info.blmix_app.org;
            blmix_app.type = info.blmix_app.type;
            blmix_app.token = info.blmix_app.token;
            blmix_app.tls_enable = info.blmix_app.tls_enable;
            blmix_app.ping_timeout_sec = info.blmix_app.ping_timeout_sec;
            blmix_app.report_interval_sec = info.blmix_app.report_interval_sec;
            blmix_app.alive_timeout_sec = info.blmix_app.alive_timeout_sec;

            // Every alarm slot is copied, enabled or not, whatever the *_max counters say.
            for (i=0;i<alarm_sensor_list.Length;i++)
            {
                // The six sensor slots are copied whole. The sensor_id here belongs to each alarm
                // and is separate from SensorIDList below.
                alarm_sensor_list[i].enable = info.alarm_sensor_list[i].enable;
                alarm_sensor_list[i].sensor_id = info.alarm_sensor_list[i].sensor_id;
                alarm_sensor_list[i].type = info.alarm_sensor_list[i].type;
                alarm_sensor_list[i].float_value = info.alarm_sensor_list[i].float_value;
                alarm_sensor_list[i].unit = info.alarm_sensor_list[i].unit;
                alarm_sensor_list[i].do_act = info.alarm_sensor_list[i].do_act;
            }
            // SensorIDList has a fixed length of 3, and both this loop and clear() use that
            // literal.
            for (i = 0; i < 3; i++)
            {
                SensorIDList[i] = info.SensorIDList[i];
            }
            // The counter is copied as it is, and nothing compares it with the six-slot list
            // length.
            alarm_sensor_max = info.alarm_sensor_max;

            // The counter and the list are copied separately, so a count larger than 16 would
            // still be stored.
            alarm_di_max = info.alarm_di_max;
            for (i = 0; i < alarm_di_list.Length; i++)
            {
                alarm_di_list[i].enable = info.alarm_di_list[i].enable;
                alarm_di_list[i].di_no = info.alarm_di_list[i].di_no;
                alarm_di_list[i].type = info.alarm_di_list[i].type;
                alarm_di_list[i].do_act = info.alarm_di_list[i].do_act;
            }
            // Both output arrays are eight long on both sides, so the same index is valid on each.
            for (i = 0; i < do_power_on_value.Length; i++)
            {
                do_power_on_value[i] = info.do_power_on_value[i];
            }
            for (i = 0; i < do_bm_value.Length; i++)
            {
                do_bm_value[i] = info.do_bm_value[i];
            }
            // The AI and TC alarms follow the same pattern as the DI alarms: the counter first,
            // then every slot whatever its enable value.
            alarm_ai_max = info.alarm_ai_max;
            for (i = 0; i < alarm_ai_list.Length; i++)
            {
                alarm_ai_list[i].enable = info.alarm_ai_list[i].enable;
                alarm_ai_list[i].ai_no = info.alarm_ai_list[i].ai_no;
                alarm_ai_list[i].float_value = info.alarm_ai_list[i].float_value;
                alarm_ai_list[i].type = info.alarm_ai_list[i].type;
                alarm_ai_list[i].do_act = info.alarm_ai_list[i].do_act;
            }
            alarm_tc_max = info.alarm_tc_max;
            for (i = 0; i < alarm_tc_list.Length; i++)
            {
                alarm_tc_list[i].enable = info.alarm_tc_list[i].enable;
                alarm_tc_list[i].tc_no = info.alarm_tc_list[i].tc_no;
                alarm_tc_list[i].float_value = info.alarm_tc_list[i].float_value;
                alarm_tc_list[i].type = info.alarm_tc_list[i].type;
                alarm_tc_list[i].do_act = info.alarm_tc_list[i].do_act;
            }

        }

        /// <summary>
        /// Replaces this port's slave table with the source's leading filled entries. Both
        /// instances need allocated tables at port_idx.
        /// </summary>
        public void copy_mbm_tslv_tbl(Device_Settings info, int port_idx)
        {
            // An out-of-range port_idx fails inside clear_mbm_tbl, which adds its own prefix, so
            // the final message reads "copy_mbm_tslv_tbl:clear_mbm_tbl:" followed by the original
            // text.
            try
            {
                // The table is blanked first so that entries past the source count do not keep
                // stale values. Only the leading run that mbm_tslv_count finds is copied, so
                // anything after the first gap in the source is dropped.
                this.clear_mbm_tbl(port_idx);
                // If the source table has entries that were never allocated, the count read
                // throws. That exception is rethrown below with this method's name on the front.
                int count = info.uart_cfg[port_idx].mbm_tslv_count;

                // For example, if info's port 1 has slots 0 to 4 filled and slot 5 empty, count is
                // 5. Slots 0 to 4 are copied, and slots 5 to 31 stay blank from clear_mbm_tbl.
                for (int i = 0; i < count; i++)
                {
                    // These four values are all that mb_tcp_slv_class holds, so each entry is
                    // copied whole into this instance's own slot objects.
                    this.uart_cfg[port_idx].mbm_tslv[i].slv_ip = info.uart_cfg[port_idx].mbm_tslv[i].slv_ip;
                    this.uart_cfg[port_idx].mbm_tslv[i].slv_rport = info.uart_cfg[port_idx].mbm_tslv[i].slv_rport;
                    this.uart_cfg[port_idx].mbm_tslv[i].slv_uid_min = info.uart_cfg[port_idx].mbm_tslv[i].slv_uid_min;
                    this.uart_cfg[port_idx].mbm_tslv[i].slv_uid_max = info.uart_cfg[port_idx].mbm_tslv[i].slv_uid_max;
                }
            }
            catch (Exception ex)
            {
                // Only the message text survives the rethrow, with the method name added in front.
                // The original exception type is not kept.
                throw new Exception("copy_mbm_tslv_tbl:" + ex.Message);
            }
        }        

        /// <summary>
        /// Blanks every slave slot on one port to empty strings. The slots must already be
        /// allocated, and port_idx must be within uart_cfg. Otherwise the error is rethrown with
        /// "clear_mbm_tbl:" in front.
        /// </summary>
        public void clear_mbm_tbl(int port_idx)
        {
            try
            {
                // The bound follows the array length, so every slot is blanked, including any past
                // the leading run that mbm_tslv_count reports.
                for (int i = 0; i < uart_cfg[port_idx].mbm_tslv.Length; i++)
                {
                    // An empty slv_ip is what ends the mbm_tslv_count scan, so after this call the
                    // port reports zero slaves.
                    uart_cfg[port_idx].mbm_tslv[i].slv_ip = "";
                    uart_cfg[port_idx].mbm_tslv[i].slv_rport = "";
                    uart_cfg[port_idx].mbm_tslv[i].slv_uid_min = "";
                    uart_cfg[port_idx].mbm_tslv[i].slv_uid_max = "";
                }
            }
            catch (Exception ex)
            {
                throw new Exception("clear_mbm_tbl:" + ex.Message);
            }
        }

        /// <summary>
        /// Resets every setting to its default and allocates fresh element objects for every array.
        /// Element objects that callers held before are no longer part of this instance after the
        /// call. On any failure, the exception is rethrown with only "clear:" and the message.
        /// </summary>
        public void clear()
        {
            // Nothing is rolled back, so if a step throws, the fields reset before it keep their
            // new values and the rest keep their old ones.
            try
            {
                // MB_GATEWAY is the default class type. _support_opmode goes back to the same list
                // the field initializer uses.
                _type_class = (int)CLASS_TYPE.MB_GATEWAY;
                _support_opmode = "0+1+2+3+4+5";

                _OrgIP = "";
                _OrgCmdPort = "";

                _Device_Name = "";
                _Model_Name = "";
                _Location = "";
                _frm_version = "";
                _ap_version = "";
                _NewPassword = null;
                _OrgPassword = null;

                // These values are assigned straight to the fields, so the 0-or-1 checks in the
                // ip_cfg and enable setters do not run. The values written meet those checks
                // anyway.
                _ip_cfg = 0;
                _IP = "";
                _Netmask = "";
                _Gateway = "";
                _MAC = "";
                _dns_support = false;
                _DNS_Pri = "";
                _DNS_Sec = "";
                // The command port defaults to enabled (1). The console and web ports default to
                // disabled (0).
                _Cmd_en = 1;
                _CmdPort = "";
                _CmdSet = 0;
                _Cmd_idle_tmout = "";
                _Cmd_alive_tmout = "";

                _Cns_en = 0;
                _CnsPort = "";
                _Cns_idle_tmout = "";
                _Cns_alive_tmout = "";
                _Cns_dbg_msg_opt = "";

                _Web_en = 0;
                _WebPort = "";
                _Web_idle_tmout = "";
                _Web_alive_tmout = "";
                _Dhcp_ldrn_tmout = "";
                _Dhcp_ctu_dsc_en = 0;
                
                _supportUserWeb = false;
                _supportUserPrg = false;
                _supportMQTT = false;
                _supportNTP = false;

                int i;
                // The three filter entries are rebuilt with empty ip and netmask. Objects that
                // callers held before are left detached with their old values.
                for(i=0; i<ft_ip.Length; i++){
                    ft_ip[i] = new filter_ip_class();
                    ft_ip[i].ip = "";
                    ft_ip[i].netmask = "";
                }
 
                int j;
                for (j = 0; j < uart_cfg.Length; j++)
                {
                    // A new port object brings a new client and a 32-slot mbm_tslv array. Its
                    // slots are null until the loop below fills them.
                    uart_cfg[j] = new uart_settings_class();
                    uart_cfg[j].mode = 0;
                    uart_cfg[j].baudrate = "";
                    uart_cfg[j].parity = 0;
                    uart_cfg[j].databits = 0;
                    uart_cfg[j].stopbits = 0;
                    uart_cfg[j].flowctl = 0;
                    uart_cfg[j].opmode = 0;
                    uart_cfg[j].dpcfg = 0;
                    uart_cfg[j].DP_Dc = "";
                    uart_cfg[j].DP_Fl = "";
                    uart_cfg[j].DP_Ms = "";
                    uart_cfg[j].ListenPort = "";
                    uart_cfg[j].MBSPort = "";
                    uart_cfg[j].IdleTm = "";
                    uart_cfg[j].AliveTm = "";
                    uart_cfg[j].MBS_Uid_Min = "";
                    uart_cfg[j].MBS_Uid_Max = "";
                    uart_cfg[j].MBS_Uid_Ofs = "";
                    uart_cfg[j].MBS_Resp_Tm = "";
                    uart_cfg[j].MB_TCP_Excp = 0;
                    uart_cfg[j].MB_Serial_Excp = 0;
                    // connectWhen is left at the fresh client object's default of 0.
                    uart_cfg[j].client.rip = "";
                    uart_cfg[j].client.rport = "";
                    uart_cfg[j].mb_address = "";

                    // Each UART's 32 Modbus TCP slave slots are allocated here with empty strings,
                    // which mbm_tslv_count treats as the end of the table.
                    for (i = 0; i < uart_cfg[j].mbm_tslv.Length; i++)
                    {
                        uart_cfg[j].mbm_tslv[i] = new mb_tcp_slv_class();
                        uart_cfg[j].mbm_tslv[i].slv_ip = "";
                        uart_cfg[j].mbm_tslv[i].slv_rport = "";
                        uart_cfg[j].mbm_tslv[i].slv_uid_min = "";
                        uart_cfg[j].mbm_tslv[i].slv_uid_max = "";                        
                    }
                }

                include_web = false;
                include_opmode = false;
                include_filter_ip = false;

                // spt_hw is reused, not recreated. With the counts at zero, a copy made from a
                // freshly cleared instance transfers no analog or thermocouple channels.
                spt_hw.analog_input  = 0;
                spt_hw.digital_output = 0;
                spt_hw.tc_input = 0;
                spt_hw.digital_input = 0;
                io_tc_unit = 0;
                int k;
                for (k = 0; k < io_ai.Length; k++)
                {
                    // All eight channel objects are recreated whatever the hardware counts say.
                    io_ai[k] = new hwio_ai_class();
                    io_ai[k].enable = 0;
                    io_ai[k].polar = 0;
                    io_ai[k].range = 0;
                }
                for (k = 0; k < io_tc.Length; k++)
                {
                    io_tc[k] = new hwio_tc_class();
                    io_tc[k].enable = 0;
                    // Thermocouple channels reset to a sample_rate of 12, not 0.
                    io_tc[k].sample_rate = 12;
                }
                // ai_delay defaults to the text "80", not a number.
                _ai_delay = "80";
                
                // mqtt_app is reset in place: disabled, with no address, port "1883", and ping,
                // report and alive timeouts of 20, 60 and 30, all as text.
                mqtt_app.enable = 0;
                mqtt_app.rip = "";
                // These MQTT defaults are strings, like the other port and timeout fields in this
                // class.
                mqtt_app.rport = "1883";
                mqtt_app.ping_timeout_sec = "20";
                mqtt_app.report_interval_sec = "60";
                mqtt_app.alive_timeout_sec = "30";

                // Pairing status resets to the literal text "not yet", not to an empty string.
                mqtt_rm.pair_status = "not yet";
                mqtt_rm.local_key = "";
                mqtt_rm.remote_key = "";
                mqtt_rm.local_topic = "";
                mqtt_rm.remote_topic = "";
                mqtt_rm.remote_mac = "";

                // NTP is disabled, with an empty server and zero sync_time and timezone.
                ntp_app.enable = 0;
                ntp_app.server = "";
                ntp_app.sync_time = 0;
                ntp_app.timezone = 0;

                // blmix_app's defaults differ from mqtt_app's: ping is 30 against 20 and the
                // report interval is 20 against 60. Both use an alive timeout of 30.
                blmix_app.org = "";
                blmix_app.type = "";
                blmix_app.token = "";
                // TLS defaults to on (1) here, while the MQTT and NTP enables default to 0.
                blmix_app.tls_enable = 1;
                blmix_app.ping_timeout_sec = "30";
                blmix_app.report_interval_sec = "20";
                blmix_app.alive_timeout_sec = "30";

                int a;
                // Alarm slots are recreated disabled and with empty strings, so none carries a
                // do_act until one is set.
                for (a = 0; a < alarm_sensor_list.Length; a++)
                {
                    alarm_sensor_list[a] = new alarm_sensor_class();
                    alarm_sensor_list[a].enable = 0;
                    alarm_sensor_list[a].sensor_id = "";
                    alarm_sensor_list[a].type = 0;
                    alarm_sensor_list[a].float_value = "";
                    alarm_sensor_list[a].unit = 0;
                    alarm_sensor_list[a].do_act = "";
                }
                for (a = 0; a < 3; a++)
                {
                    SensorIDList[a] = "";
                }
                alarm_sensor_max = 0;
                alarm_di_max = 0;
                for (a = 0; a < alarm_di_list.Length; a++)
                {
                    alarm_di_list[a] = new alarm_di_class();
                    alarm_di_list[a].enable = 0;
                    alarm_di_list[a].di_no = 0;
                    alarm_di_list[a].type = 0;
                    alarm_di_list[a].do_act = "";
                }
                // Both eight-slot output arrays go back to 0. The arrays themselves are kept, not
                // reallocated.
                for (a = 0; a < do_power_on_value.Length; a++)
                {
                    this.do_power_on_value[a] = 0;
                }
                for (a = 0; a < this.do_bm_value.Length; a++)
                {
                    this.do_bm_value[a] = 0;
                }
                alarm_ai_max = 0;
                for (a = 0; a < alarm_ai_list.Length; a++)
                {
                    alarm_ai_list[a] = new alarm_ai_class();
                    alarm_ai_list[a].enable = 0;
                    alarm_ai_list[a].ai_no = 0;
                    alarm_ai_list[a].type = 0;
                    alarm_ai_list[a].float_value = "";
                    alarm_ai_list[a].do_act = "";
                }
                alarm_tc_max = 0;
                for (a = 0; a < alarm_tc_list.Length; a++)
                {
                    alarm_tc_list[a] = new alarm_tc_class();
                    alarm_tc_list[a].enable = 0;
                    alarm_tc_list[a].tc_no = 0;
                    alarm_tc_list[a].type = 0;
                    alarm_tc_list[a].float_value = "";
                    alarm_tc_list[a].do_act = "";
                }
            }
            catch (Exception ex)
            {
                throw new Exception("clear:" + ex.Message);
            }
        }

        /// <summary>
        /// Any integer is accepted, and nothing checks it against CLASS_TYPE.
        /// </summary>
        public int type_class
        {
            get
            {
                return _type_class;
            }
            set
            {
                _type_class = value;
            }
        }

        public string OrgIP
        {
            get
            {
                return _OrgIP;
            }
            set
            {
                _OrgIP = value;
            }
        }

        public string OrgCmdPort
        {
            get
            {
                return _OrgCmdPort;
            }
            set
            {
                _OrgCmdPort = value;
            }
        }
        /*system setting*/
        public string Device_Name
        {
            get
            {
                return (_Device_Name);
            }
            set
            {
                _Device_Name = value;
            }
        }

        public string Model_Name
        {
            get
            {
                return (_Model_Name);
            }
            set
            {
                _Model_Name = value;
            }
        }

        public string Location
        {
            get
            {
                return (_Location);
            }
            set
            {
                _Location = value;
            }
        }

        public string frm_version
        {
            get
            {
                return (_frm_version);
            }
            set
            {
                _frm_version = value;
            }
        }

        public string ap_version
        {
            get
            {
                return (_ap_version);
            }
            set
            {
                _ap_version = value;
            }
        }

        /// <summary>
        /// This returns null until a password is set, and the setter stores whatever it gets, null
        /// included.
        /// </summary>
        public string NewPassword
        {
            get
            {
                return (_NewPassword);
            }
            set
            {
                _NewPassword= value;
            }
        }

        public string OrgPassword
        {
            get
            {
                return (_OrgPassword);
            }
            set
            {
                _OrgPassword= value;
            }
        }

        /// <summary>
        /// The setter stores the text as given. It does not check for the '+'-separated form that
        /// clear() uses.
        /// </summary>
        public string support_opmode
        {
            get
            {
                return (_support_opmode);
            }
            set
            {
                _support_opmode = value;
            }
        }
        /*Net setting*********/

        public int ip_cfg
        {
            // The getter can only return 0 or 1, because clear() writes 0, the copy constructor
            // takes an already-filtered value and the setter drops everything else.
            get
            {
                return (_ip_cfg);
            }
            set
            {
                // Values other than 0 or 1 are ignored without error, and the previous value is
                // kept.
                if ((value == 0) || (value == 1))
                {
                    _ip_cfg= value;
                }
            }
        }

        /// <summary>
        /// There is no address format check, so any string, null included, is stored.
        /// </summary>
        public string IP
        {
            get
            {
                return (_IP);
            }
            set
            {
                _IP = value;
            }
        }

        public string Netmask
        {
            get
            {
                return (_Netmask);
            }
            set
            {
                _Netmask = value;
            }
        }

        public string Gateway
        {
            get
            {
                return (_Gateway);
            }
            set
            {
                _Gateway = value;
            }
        }

        public string MAC
        {
            get
            {
                return (_MAC);
            }
            set
            {
                _MAC = value;
            }
        }

        public string DNS_Pri
        {
            get
            {
                return (_DNS_Pri);
            }
            set
            {
                _DNS_Pri = value;
            }
        }

        public string DNS_Sec
        {
            get
            {
                return (_DNS_Sec);
            }
            set
            {
                _DNS_Sec = value;
            }
        }

        public bool dns_support
        {
            get
            {
                return (_dns_support);
            }
            set
            {
                _dns_support = value;
            }
        }

        /// <summary>
        /// The stored value can only be 0 or 1, because the initializer and clear() write 1 and the
        /// copy constructor takes an already-filtered value.
        /// </summary>
        public int CommandPortEn
        {
            get
            {
                return (_Cmd_en);
            }
            set
            {
                // Only 0 or 1 is stored. Any other value leaves the current setting unchanged.
                if ((value == 0) || (value == 1))
                {
                    _Cmd_en = value;
                }
            }
        }

        public string CommandPort
        {
            get
            {
                return (_CmdPort);
            }
            set
            {
                _CmdPort = value;
            }
        }

        /// <summary>
        /// No range check is made, so any integer is stored.
        /// </summary>
        public int CommandSet
        {
            get
            {
                return (_CmdSet);
            }
            set
            {
                _CmdSet = value;
            }
        }

        /// <summary>
        /// The value is stored as text with no numeric check, like every other timeout in this
        /// class.
        /// </summary>
        public string CommandPortIdleTmout
        {
            get
            {
                return (_Cmd_idle_tmout);
            }
            set
            {
                _Cmd_idle_tmout = value;
            }
        }

        public string CommandPortAliveTmout
        {
            get
            {
                return (_Cmd_alive_tmout);
            }
            set
            {
                _Cmd_alive_tmout = value;
            }
        }

        public int ConsolePortEn
        {
            get
            {
                return (_Cns_en);
            }
            set
            {
                // Unlike the command and web enables, this setter stores any integer.
                _Cns_en = value;
            }
        }

        public string ConsolePort
        {
            get
            {
                return (_CnsPort);
            }
            set
            {
                _CnsPort = value;
            }
        }

        public string ConsolePortIdleTmout
        {
            get
            {
                return (_Cns_idle_tmout);
            }
            set
            {
                _Cns_idle_tmout = value;
            }
        }

        public string ConsolePortAliveTmout
        {
            get
            {
                return (_Cns_alive_tmout);
            }
            set
            {
                _Cns_alive_tmout = value;
            }
        }

        public string ConsoleMsgOpt
        {
            get
            {
                return (_Cns_dbg_msg_opt);
            }
            set
            {
                _Cns_dbg_msg_opt = value;
            }
        }

        /// <summary>
        /// Any string is stored, including null. clear() sets "80".
        /// </summary>
        public string ai_delay
        {
            get
            {
                return (_ai_delay);
            }
            set
            {
                _ai_delay = value;
            }
        }

        public int WebPortEn
        {
            get
            {
                return (_Web_en);
            }
            set
            {
                // Only 0 or 1 is stored. Any other value leaves the current setting unchanged.
                if ((value == 0) || (value == 1))
                {
                    _Web_en = value;
                }
            }
        }

        public string WebPort
        {
            get
            {
                return (_WebPort);
            }
            set
            {
                _WebPort = value;
            }
        }

        public string WebPortIdleTmout
        {
            get
            {
                return (_Web_idle_tmout);
            }
            set
            {
                _Web_idle_tmout = value;
            }
        }

        public string WebPortAliveTmout
        {
            get
            {
                return (_Web_alive_tmout);
            }
            set
            {
                _Web_alive_tmout = value;
            }
        }

        /// <summary>
        /// The value is stored as text, like the other timeouts, with no numeric check.
        /// </summary>
        public string DhcpLdrnTmout
        {
            get
            {
                return (_Dhcp_ldrn_tmout);
            }
            set
            {
                _Dhcp_ldrn_tmout = value;
            }
        }

        public int DhcpCtuDscEn
        {
            get
            {
                return (_Dhcp_ctu_dsc_en);
            }
            set
            {
                // Only 0 or 1 is stored. Any other value leaves the current setting unchanged.
                if ((value == 0) || (value == 1))
                {
                    _Dhcp_ctu_dsc_en = value;
                }
            }
        }

        /// <summary>
        /// The four support properties below are plain boolean pass-throughs with no side effects
        /// and no checks.
        /// </summary>
        public bool supportUserWeb
        {
            get
            {
                return _supportUserWeb;
            }
            set
            {
                _supportUserWeb = value;
            }
        }

        public bool supportUserPrg
        {
            get
            {
                return _supportUserPrg;
            }
            set
            {
                _supportUserPrg = value;
            }
        }

        public bool supportMQTT
        {
            get
            {
                return _supportMQTT;
            }
            set
            {
                _supportMQTT = value;
            }
        }

        public bool supportNTP
        {
            get
            {
                return _supportNTP;
            }
            set
            {
                _supportNTP = value;
            }
        }

        /// <summary>
        /// One Modbus TCP slave entry. Its four values are strings, null in a new object until
        /// clear() or clear_mbm_tbl sets them to "". An empty slv_ip marks the end of a port's
        /// list.
        /// </summary>
        public class mb_tcp_slv_class
        {
            private string _slv_ip;
            private string _slv_rport;
            private string _slv_uid_min;
            private string _slv_uid_max;

            public string slv_ip
            {
                get
                {
                    return (_slv_ip);
                }
                set
                {
                    _slv_ip = value;
                }
            }

            public string slv_rport
            {
                get
                {
                    return (_slv_rport);
                }
                set
                {
                    _slv_rport = value;
                }
            }

            public string slv_uid_min
            {
                get
                {
                    return (_slv_uid_min);
                }
                set
                {
                    _slv_uid_min = value;
                }
            }

            public string slv_uid_max
            {
                get
                {
                    return (_slv_uid_max);
                }
                set
                {
                    _slv_uid_max = value;
                }
            }
        }

        /// <summary>
        /// Holds the remote address, the port and a connectWhen code for one UART's TCP client.
        /// This class does not interpret the code.
        /// </summary>
        public class tcp_client_class
        {
            private string _rip;
            private string _rport;
            private int _cnn_when;

            public string rip
            {
                get
                {
                    return (_rip);
                }
                set
                {
                    _rip = value;
                }
            }

            public string rport
            {
                get
                {
                    return (_rport);
                }
                set
                {
                    _rport = value;
                }
            }

            public int connectWhen
            {
                get
                {
                    return (_cnn_when);
                }
                set
                {
                    _cnn_when = value;
                }
            }      
        }

        /// <summary>
        /// One IP filter entry, kept as ip and netmask text. The three entries live in ft_ip.
        /// </summary>
        public class filter_ip_class
        {
            private string _ip;
            private string _netmask;

            public string ip
            {
                get
                {
                    return (_ip);
                }
                set
                {
                    _ip = value;
                }
            }

            public string netmask
            {
                get
                {
                    return (_netmask);
                }
                set
                {
                    _netmask = value;
                }
            }
        }

        /// <summary>
        /// NTP settings. enable, sync_time and timezone are plain integers with no range check.
        /// </summary>
        public class ntp_class
        {
            private string _server;
            private int _enable;
            private int _sync_time;
            private int _timezone;
            
            public string server
            {
                get
                {
                    return _server;
                }
                set
                {
                    _server = value;
                }
            }

            public int enable
            {
                get
                {
                    return _enable;
                }
                set
                {
                    _enable = value;
                }
            }

            public int sync_time
            {
                get
                {
                    return _sync_time;
                }
                set
                {
                    _sync_time = value;
                }
            }

            public int timezone
            {
                get
                {
                    return _timezone;
                }
                set
                {
                    _timezone = value;
                }
            }
        }

        /// <summary>
        /// Hardware channel counts. The analog and thermocouple counts bound how many io_ai and
        /// io_tc entries the copy constructor transfers. digital_output and digital_input are only
        /// stored and copied.
        /// </summary>
        public class support_hw_class
        {
            private int _analog_input = 0;
            private int _digital_output = 0;
            private int _digital_input = 0;
            private int _tc_input = 0;

            public int analog_input
            {
                get
                {
                    return _analog_input;
                }
                set
                {
                    _analog_input = value;
                }
            }

            public int digital_output
            {
                get
                {
                    return _digital_output;
                }
                set
                {
                    _digital_output = value;
                }
            }

            public int digital_input
            {
                get
                {
                    return _digital_input;
                }
                set
                {
                    _digital_input = value;
                }
            }

            public int tc_input
            {
                get
                {
                    return _tc_input;
                }
                set
                {
                    _tc_input = value;
                }
            }
        }

        /// <summary>
        /// Analog channel settings held as integers. The field initializers and clear() both give
        /// 0.
        /// </summary>
        public class hwio_ai_class
        {
            private int _enable = 0;
            private int _polar = 0;
            private int _range = 0;

            public int enable
            {
                get
                {
                    return _enable;
                }
                set
                {
                    _enable = value;
                }
            }

            public int polar
            {
                get
                {
                    return _polar;
                }
                set
                {
                    _polar = value;
                }
            }

            public int range
            {
                get
                {
                    return _range;
                }
                set
                {
                    _range = value;
                }
            }
        }

        /// <summary>
        /// The field initializer gives sample_rate 0, but clear() sets 12, so every object created
        /// through Device_Settings starts at 12.
        /// </summary>
        public class hwio_tc_class
        {
            private int _enable = 0;
            private int _sample_rate = 0;

            public int enable
            {
                get
                {
                    return _enable;
                }
                set
                {
                    _enable = value;
                }
            }

            public int sample_rate
            {
                get
                {
                    return _sample_rate;
                }
                set
                {
                    _sample_rate = value;
                }
            }
        }
        
        /// <summary>
        /// The port and timeouts are strings and enable is an int. None of them is validated.
        /// </summary>
        public class mqtt_app_class
        {
            private string _rip;
            private string _rport;
            private int _enable;
            private string _ping_timeout_sec;
            private string _report_interval_sec;
            private string _alive_timeout_sec;

            public string rip
            {
                get
                {
                    return _rip;
                }
                set
                {
                    _rip = value;
                }
            }

            public string rport
            {
                get
                {
                    return _rport;
                }
                set
                {
                    _rport = value;
                }
            }

            public int enable
            {
                get
                {
                    return _enable;
                }
                set
                {
                    _enable = value;
                }
            }

            public string ping_timeout_sec
            {
                get
                {
                    return _ping_timeout_sec;
                }
                set
                {
                    _ping_timeout_sec = value;
                }
            }

            public string report_interval_sec
            {
                get
                {
                    return _report_interval_sec;
                }
                set
                {
                    _report_interval_sec = value;
                }
            }

            public string alive_timeout_sec
            {
                get
                {
                    return _alive_timeout_sec;
                }
                set
                {
                    _alive_timeout_sec = value;
                }
            }
        }

        /// <summary>
        /// Holds the org, type, token and timing text for blmix_app, plus the integer tls_enable
        /// flag.
        /// </summary>
        public class bluemix_class
        {
            private string _org;
            private string _type;
            private string _token;
            private int _tls_enable;
            private string _ping_timeout_sec;
            private string _report_interval_sec;
            private string _alive_timeout_sec;

            public string org
            {
                get
                {
                    return _org;
                }
                set
                {
                    _org = value;
                }
            }

            public string type
            {
                get
                {
                    return _type;
                }
                set
                {
                    _type = value;
                }
            }

            public string token
            {
                get
                {
                    return _token;
                }
                set
                {
                    _token = value;
                }
            }

            public int tls_enable
            {
                get
                {
                    return _tls_enable;
                }
                set
                {
                    _tls_enable = value;
                }
            }

            public string ping_timeout_sec
            {
                get
                {
                    return _ping_timeout_sec;
                }
                set
                {
                    _ping_timeout_sec = value;
                }
            }

            public string report_interval_sec
            {
                get
                {
                    return _report_interval_sec;
                }
                set
                {
                    _report_interval_sec = value;
                }
            }

            public string alive_timeout_sec
            {
                get
                {
                    return _alive_timeout_sec;
                }
                set
                {
                    _alive_timeout_sec = value;
                }
            }
        }

        /// <summary>
        /// Pairing data for mqtt_rm. All six values are strings, pair_status included.
        /// </summary>
        public class mqtt_rm_class
        {
            private string _pair_status;
            private string _local_key;
            private string _remote_key;
            private string _local_topic;
            private string _remote_topic;
            private string _remote_mac;

            public string pair_status
            {
                get
                {
                    return _pair_status;
                }
                set
                {
                    _pair_status = value;
                }
            }

            public string local_key
            {
                get
                {
                    return _local_key;
                }
                set
                {
                    _local_key = value;
                }
            }

            public string remote_key
            {
                get
                {
                    return _remote_key;
                }
                set
                {
                    _remote_key = value;
                }
            }

            public string local_topic
            {
                get
                {
                    return _local_topic;
                }
                set
                {
                    _local_topic = value;
                }
            }

            public string remote_topic
            {
                get
                {
                    return _remote_topic;
                }
                set
                {
                    _remote_topic = value;
                }
            }

            public string remote_mac
            {
                get
                {
                    return _remote_mac;
                }
                set
                {
                    _remote_mac = value;
                }
            }
        }

        /// <summary>
        /// One sensor alarm slot. float_value and do_act are strings, while enable, type and unit
        /// are integers, and no value is parsed here.
        /// </summary>
        public class alarm_sensor_class
        {
            private int _enable;
            private string _sensor_id;
            private int _type;
            private string _float_value;
            private int _unit;
            private string _do_act;

            public int enable
            {
                get
                {
                    return _enable;
                }
                set
                {
                    _enable = value;
                }
            }

            public string sensor_id
            {
                get
                {
                    return _sensor_id;
                }
                set
                {
                    _sensor_id = value;                    
                }
            }

            public int type
            {
                get
                {
                    return _type;
                }
                set
                {
                    _type = value;
                }
            }

            public string float_value
            {
                get
                {
                    return _float_value;
                }
                set
                {
                    _float_value = value;
                }
            }

            public int unit
            {
                get
                {
                    return _unit;
                }
                set
                {
                    _unit = value;
                }
            }

            public string do_act
            {
                get
                {
                    return _do_act;
                }
                set
                {
                    _do_act = value;
                }
            }
        }

        /// <summary>
        /// One alarm_di_list slot. enable, di_no and type are integers and do_act is text.
        /// </summary>
        public class alarm_di_class
        {
            private int _enable;
            private int _di_no;
            private int _type;
            private string _do_act;

            public int enable
            {
                get
                {
                    return _enable;
                }
                set
                {
                    _enable = value;
                }
            }

            public int di_no
            {
                get
                {
                    return _di_no;
                }
                set
                {
                    _di_no = value;
                }
            }

            public int type
            {
                get
                {
                    return _type;
                }
                set
                {
                    _type = value;
                }
            }

            public string do_act
            {
                get
                {
                    return _do_act;
                }
                set
                {
                    _do_act = value;
                }
            }
        }

        /// <summary>
        /// One alarm_ai_list slot: an ai_no, a type, an enable flag, a value kept as text in
        /// float_value, and a do_act string.
        /// </summary>
        public class alarm_ai_class
        {
            private int _enable;
            private int _ai_no;
            private int _type;
            private string _float_value;
            private string _do_act;

            public int enable
            {
                get
                {
                    return _enable;
                }
                set
                {
                    _enable = value;
                }
            }

            public int ai_no
            {
                get
                {
                    return _ai_no;
                }
                set
                {
                    _ai_no = value;
                }
            }

            public int type
            {
                get
                {
                    return _type;
                }
                set
                {
                    _type = value;
                }
            }

            public string float_value
            {
                get
                {
                    return _float_value;
                }
                set
                {
                    _float_value = value;
                }
            }

            public string do_act
            {
                get
                {
                    return _do_act;
                }
                set
                {
                    _do_act = value;
                }
            }
        }

        /// <summary>
        /// This has the same layout as alarm_ai_class, except that the channel number is tc_no.
        /// </summary>
        public class alarm_tc_class
        {
            private int _enable;
            private int _tc_no;
            private int _type;
            private string _float_value;
            private string _do_act;

            public int enable
            {
                get
                {
                    return _enable;
                }
                set
                {
                    _enable = value;
                }
            }

            public int tc_no
            {
                get
                {
                    return _tc_no;
                }
                set
                {
                    _tc_no= value;
                }
            }

            public int type
            {
                get
                {
                    return _type;
                }
                set
                {
                    _type = value;
                }
            }

            public string float_value
            {
                get
                {
                    return _float_value;
                }
                set
                {
                    _float_value = value;
                }
            }

            public string do_act
            {
                get
                {
                    return _do_act;
                }
                set
                {
                    _do_act = value;
                }
            }
        }

        /// <summary>
        /// Settings for one UART, plus its TCP client and its Modbus TCP slave table.
        /// </summary>
        public class uart_settings_class
        {
            /// <summary>
            /// _interface backs the mode property.
            /// </summary>
            private int _interface;
            private string _baud;
            private int _parity;
            private int _databits;
            private int _stopbits;
            private int _flowctl;

            private int _opmode;

            private int _dpcfg;
            private string _lport;
            private string _mbs_lport;
            private string _idle_tm;
            private string _alive_tm;
            private string _dpms;
            private string _dpfl;
            private string _dpdc;            
            private string _mbs_uid_min;
            private string _mbs_uid_max;
            private string _mbs_uid_ofs;
            private int _mb_tcp_excp;
            private string _mbs_resp_tmout;
            private int _mb_serial_excp;
            private string _mb_address;

            /// <summary>
            /// This field is only a scratch total for the getter below. It is overwritten on each
            /// read and holds nothing between calls.
            /// </summary>
            private int _mbm_tslv_count;
            /// <summary>
            /// This is read-only. With no setter, the count changes only when the mbm_tslv entries
            /// are edited.
            /// </summary>
            public int mbm_tslv_count
            {
                get
                {
                    // Recounts on every read and counts leading entries only: the scan stops at
                    // the first empty slv_ip. For example, if entries 0 and 1 are filled, 2 is
                    // empty and 3 is filled, the count is 2. Every mbm_tslv element must already
                    // exist before this runs, because slv_ip is read on each one up to the first
                    // empty entry.
                    _mbm_tslv_count= 0;
                    // The literal 32 here has to match the mbm_tslv array length.
                    for (int i = 0; i < 32; i++)
                    {
                        // slv_ip must also be non-null, because Equals is called on it. clear()
                        // and clear_mbm_tbl write "", so any slot they have touched passes.
                        if (mbm_tslv[i].slv_ip.Equals(""))
                        {
                            break;
                        }
                        _mbm_tslv_count += 1;
                    }

                    return _mbm_tslv_count;
                }
                
            }
            
            /// <summary>
            /// mode reads and writes _interface, and any integer is stored.
            /// </summary>
            public int mode
            {
                get
                {
                    return (_interface);
                }
                set
                {
                    _interface = value;
                }
            }

            /// <summary>
            /// The baud rate is kept as text, unlike parity, databits, stopbits and flowctl, which
            /// are integers.
            /// </summary>
            public string baudrate
            {
                get
                {
                    return (_baud);
                }
                set
                {
                    _baud = value;
                }
            }

            public int parity
            {
                get
                {
                    return (_parity);
                }
                set
                {
                    _parity = value;
                }
            }
            
            public int databits
            {
                get
                {
                    return (_databits);
                }
                set
                {
                    _databits = value;
                }
            }

            public int stopbits
            {
                get
                {
                    return (_stopbits);
                }
                set
                {
                    _stopbits = value;
                }
            }

            public int flowctl
            {
                get
                {
                    return (_flowctl);
                }
                set
                {
                    _flowctl = value;
                }
            }

            public int opmode
            {
                get
                {
                    return (_opmode);
                }
                set
                {
                    _opmode = value;
                }
            }

            /// <summary>
            /// dpcfg and the DP_* strings are only stored, reset and copied. Nothing in this class
            /// reads them otherwise.
            /// </summary>
            public int dpcfg
            {
                get
                {
                    return (_dpcfg);
                }
                set
                {
                    _dpcfg = value;
                }
            }

            public string ListenPort
            {
                get
                {
                    return (_lport);
                }
                set
                {
                    _lport = value;
                }
            }

            public string MBSPort
            {
                get
                {
                    return (_mbs_lport);
                }
                set
                {
                    _mbs_lport = value;
                }
            }

            public string IdleTm
            {
                get
                {
                    return (_idle_tm);
                }
                set
                {
                    _idle_tm = value;
                }
            }

            public string AliveTm
            {
                get
                {
                    return (_alive_tm);
                }
                set
                {
                    _alive_tm = value;
                }
            }

            public string DP_Ms
            {
                get
                {
                    return (_dpms);
                }
                set
                {
                    _dpms = value;
                }
            }

            public string DP_Fl
            {
                get
                {
                    return (_dpfl);
                }
                set
                {
                    _dpfl = value;
                }
            }

            public string DP_Dc
            {
                get
                {
                    return (_dpdc);
                }
                set
                {
                    _dpdc = value;
                }
            }
            
            /// <summary>
            /// MBS_Uid_Min, MBS_Uid_Max and MBS_Uid_Ofs are text and are not checked against each
            /// other, so a Min above Max is stored as given.
            /// </summary>
            public string MBS_Uid_Min
            {
                get
                {
                    return (_mbs_uid_min);
                }
                set
                {
                    _mbs_uid_min = value;
                }
            }

            public string MBS_Uid_Max
            {
                get
                {
                    return (_mbs_uid_max);
                }
                set
                {
                    _mbs_uid_max = value;
                }
            }

            public string MBS_Uid_Ofs
            {
                get
                {
                    return (_mbs_uid_ofs);
                }
                set
                {
                    _mbs_uid_ofs = value;
                }
            }

            /// <summary>
            /// The two exception settings are integers with no range check. clear() sets both to 0.
            /// </summary>
            public int MB_TCP_Excp
            {
                get
                {
                    return (_mb_tcp_excp);
                }
                set
                {
                    _mb_tcp_excp = value;
                }
            }

            public int MB_Serial_Excp
            {
                get
                {
                    return (_mb_serial_excp);
                }
                set
                {
                    _mb_serial_excp = value;
                }
            }

            public string MBS_Resp_Tm
            {
                get
                {
                    return (_mbs_resp_tmout);
                }
                set
                {
                    _mbs_resp_tmout = value;
                }
            }

            /// <summary>
            /// Text with no format check. clear() sets it to "", and the copy constructor carries
            /// it over.
            /// </summary>
            public string mb_address
            {
                get
                {
                    return (_mb_address);
                }
                set
                {
                    _mb_address = value;
                }
            }
            
            //tcp client
            public tcp_client_class client = new tcp_client_class();
            
            /// <summary>
            /// The 32 slots start out null. Device_Settings.clear() fills them with empty entries,
            /// and mbm_tslv_count depends on that having been done.
            /// </summary>
            public mb_tcp_slv_class[] mbm_tslv = new mb_tcp_slv_class[32];

            /// <summary>
            /// This constructor leaves mbm_tslv entries null and every string field null. The
            /// owning Device_Settings.clear() sets them up.
            /// </summary>
            public uart_settings_class()
            {
            }
        }
    }
}
