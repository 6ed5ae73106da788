/*
 * Hands out MAC addresses one at a time from a range kept in storedMAC.txt, whose first valid line
 * is the next address and whose later line is the last one. get_storeMAC loads and checks that
 * range against a fixed allowed range and enables assignment only when it passes. Each assign_mac
 * call, made under the shared lock, returns the current address, advances it and rewrites the
 * file, so a restart continues after the last address handed out. check_recover_mac tests whether
 * an address lies in the part already handed out.
 */
using System;
using myLibrary.yTool;
using myLibrary.yFiles;

namespace Aport212PrdTool
{
    public class manager_mac
    {
        private string _curr_str;
        public string curr_str { get { return _curr_str; } set { _curr_str = value; } }
        private string _end_str;
        public string end_str { get { return _end_str; } set { _end_str = value; } }
        private int _curr_int;
        public int curr_int { get { return _curr_int; } set { _curr_int = value; } }
        private int _end_int;
        public int end_int { get { return _end_int; } set { _end_int = value; } }
        private bool _prg_mac;
        public bool prg_mac { get { return _prg_mac; } }

        /// <summary>
        /// Only the first nine characters (the first three fields) and the last three fields of
        /// these bounds are compared.
        /// </summary>
        private string _define_start_str = "00:13:48:00:00:00";
        private string _define_end_str = "00:13:48:FF:FF:FF";
        private int _def_start_int;
        private int _def_end_int;
        private string _cfg_filename = "storedMAC.txt";

        public manager_mac()
        {
            _curr_str = null;
            _end_str = null;
            _curr_int = 0;
            _end_int = 0;
        }

        /// <summary>
        /// Returns 0 when the stored range is usable and enables assign_mac. Otherwise it returns
        /// -1 for a missing or invalid line or a first-three-fields mismatch between the two lines,
        /// -2 when the range is not inside the fixed bounds, and -3 when the current address is
        /// already past the end.
        /// </summary>
        public int get_storeMAC()
        {
            txt_read cfg_file = null;
            try
            {
                cfg_file = new txt_read(_cfg_filename, "UTF-8");
                cfg_file.read_line(new txt_read.callback(read_callback));
                if (_curr_str == null || _end_str == null)
                {
                    return -1;
                }
                // Substring(0, 9) is "XX:XX:XX:", the first three bytes.
                if (_curr_str.Substring(0, 9).Equals(_end_str.Substring(0, 9)) == false)
                {
                    _curr_str = null;
                    return -1;
                }
                // Substring(9) keeps the last three fields, so "AA:BB:CC:01:02:03" gives
                // "01:02:03". Only that part is compared as a number.
                _def_start_int = myConvert.mac_str2int(_define_start_str.Substring(9), ":");
                _def_end_int = myConvert.mac_str2int(_define_end_str.Substring(9), ":");
                _curr_int = myConvert.mac_str2int(_curr_str.Substring(9), ":");
                _end_int = myConvert.mac_str2int(_end_str.Substring(9), ":");
                if (_define_start_str.Substring(0, 9).Equals(_curr_str.Substring(0, 9)) == false
                    || _def_start_int > _curr_int || _def_end_int < _end_int)
                {
                    _curr_str = null;
                    return -2;
                }
                else if (_curr_int > _end_int)
                {
                    _curr_str = null;
                    return -3;
                }
                _prg_mac = true;
                return 0;
            }
            catch (Exception e)
            {
                throw new Exception("get_storeMAC:" + e.Message);
            }
            finally
            {
                if (cfg_file != null)
                {
                    cfg_file.close();
                }
            }
        }

        /// <summary>
        /// Called by txt_read with each line. A line ending is stripped when present, and a line
        /// that fails the MAC check clears the current address and returns false. The first valid
        /// line becomes the current address and every later one the end, so with three valid lines
        /// the third is the end.
        /// </summary>
        private bool read_callback(string str)
        {
            try
            {
                if (str.IndexOf("\r\n") > 0)
                {
                    str = str.Substring(0, str.Length - 2);
                }
                if (myGeneral.check_mac_str(str, ":") == false)
                {
                    _curr_str = null;
                    return false;
                }
                if (_curr_str == null)
                {
                    _curr_str = str;
                }
                else
                {
                    _end_str = str;
                }
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("read_callback:" + e.Message);
            }
        }

        /// <summary>
        /// Example: with current ...:00:10 and end ...:00:11, the first call returns ...:00:10 and
        /// the second returns ...:00:11. After that the counter exceeds the end and every call
        /// returns null.
        /// </summary>
        public string assign_mac()
        {
            string ret_str;
            lock (Form_Main.lockMACObj)
            {
                try
                {
                    if (_prg_mac == false)
                    {
                        return null;
                    }
                    if (_curr_int > _end_int)
                    {
                        return null;
                    }
                    ret_str = _curr_str;
                    _curr_int++;
                    // Rewrites _curr_str from index 9 with the incremented value, keeping the
                    // first three fields. The file is then saved before the old address is
                    // returned.
                    myConvert.mac_int2str(ref _curr_str, 9, _curr_int, ':');
                    set_storeMAC();
                    return ret_str;
                }
                catch (Exception e)
                {
                    throw new Exception("assign_mac:" + e.Message);
                }
            }
        }
        /// <summary>
        /// Overwrites the file with the two lines current and end, the same layout read_callback
        /// expects.
        /// </summary>
        public void set_storeMAC()
        {
            txt_write cfg_file = null;
            try
            {
                cfg_file = new txt_write(_cfg_filename, false, "ASCII");
                cfg_file.write_line(_curr_str);
                cfg_file.write_line(_end_str);
                cfg_file.flush();
            }
            catch (Exception e)
            {
                throw new Exception("set_storeMAC:" + e.Message);
            }
            finally
            {
                if (cfg_file != null)
                {
                    cfg_file.close();
                }
            }
        }
        /// <summary>
        /// True only for an address with the allowed prefix whose last three fields lie from the
        /// fixed start up to, but not including, the current address, that is one already assigned.
        /// _def_start_int is set only by get_storeMAC.
        /// </summary>
        public bool check_recover_mac(string rmac)
        {
            try
            {
                if (_define_start_str.Substring(0, 9).Equals(rmac.Substring(0, 9)) == false)
                {
                    return false;
                }
                int rint = myConvert.mac_str2int(rmac.Substring(9), ":");
                if (rint >= _def_start_int && rint < _curr_int)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                throw new Exception("check_recover_mac:" + e.Message);
            }
        }
    }
}
