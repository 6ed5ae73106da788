/*
 * Loads and saves the tool's loader settings as a text file of one-line sections, each starting
 * with a bracketed tag such as "[Device Loader]:" and followed by comma-separated values. get_cfg
 * passes read_callback to the txt_read helper, and read_callback sorts each string it receives by
 * its tag. Loader lines go through parse_mode_class into cpu_loader or device_loader, while port,
 * test and command lines are appended to ArrayLists. save_cfg builds lines from the same fields,
 * using set_mode_class as the reverse of parse_mode_class. Enum values are held as plain ints, and
 * errors are rethrown with the method name prefixed to the message.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using myLibrary.yFiles;

namespace Aport212PrdTool
{
    /// <summary>
    /// Public fields are filled in place by get_cfg and written out by save_cfg; a new instance
    /// holds only the constructor defaults until get_cfg runs.
    /// </summary>
    public class App_Settings
    {
        /// <summary>
        /// Held as int in loader_mode: CPU_LD is 0 and DEVICE_LD is 1.
        /// </summary>
        public enum LD_MODE_TYPE : int
        {
            CPU_LD = 0, DEVICE_LD,
        };
        /// <summary>
        /// Held in mode_class.itface, but written to the file as the words "Serial" or "Ethernet"
        /// rather than as these numbers.
        /// </summary>
        public enum LD_IF_TYPE : int
        {
            IF_SERIAL = 0, IF_ETHERNET,
        };
        /// <summary>
        /// Held in mode_class.prg_mac and saved as the digits 0, 1 and 2, matching these numeric
        /// values.
        /// </summary>
        public enum PMAC_TYPE : int
        {
            NONE = 0, BARCODE, AUTO_INC,
        };
        //===================================================================
        public class mode_class
        {
            private int _itface;
            private string _file_dir;
            private int _prg_mac;// program mac
            /// <summary>
            /// Filled from the items= value split on '+', in file order; parse_mode_class appends
            /// to it without clearing it first.
            /// </summary>
            public ArrayList itemlist = new ArrayList();
            public int itface
            {
                get { return _itface; }
                set
                {
                    _itface = value;
                }
            }
            public string file_dir
            {
                get
                {
                    return _file_dir;
                }
                set
                {
                    _file_dir = value;
                }
            }
            public int prg_mac
            {
                get
                {
                    return _prg_mac;
                }
                set
                {
                    _prg_mac = value;
                }
            }
        };
        /// <summary>
        /// The IP and MAC are kept as the raw text after ip= and mac=, with no format check.
        /// </summary>
        public class dev_net
        {
            private string _ip_str;
            private string _mac_str;
            public string ip_str
            {
                get
                {
                    return _ip_str;
                }
                set
                {
                    _ip_str = value;
                }
            }
            public string mac_str
            {
                get
                {
                    return _mac_str;
                }
                set
                {
                    _mac_str = value;
                }
            }

        }
        //=============================
        private int _loader_mode;
        /// <summary>
        /// Holds an LD_MODE_TYPE as int; the setter accepts any int without a range check.
        /// </summary>
        public int loader_mode
        {
            get
            {
                return _loader_mode;
            }
            set
            {
                _loader_mode = value;
            }
        }

        //=========================
        private string _cfg_filename = "app_cfg.txt";
        public mode_class cpu_loader = new mode_class();
        public mode_class device_loader = new mode_class();
        public dev_net device_net = new dev_net();
        /// <summary>
        /// Each non-empty comma piece of a [Host COM] line is appended here as a string.
        /// </summary>
        public ArrayList host_COM_list = new ArrayList();
        public ArrayList factoryTestItemlist = new ArrayList();
        public ArrayList cmdItemlist = new ArrayList();
        
        /// <summary>
        /// These defaults stay in effect for any section the file lacks: CPU loader mode, serial
        /// interface, no MAC programming, and null directories and network strings.
        /// </summary>
        public App_Settings()
        {
            _loader_mode = (int)(LD_MODE_TYPE.CPU_LD);

            cpu_loader.itface = (int)(LD_IF_TYPE.IF_SERIAL);
            cpu_loader.file_dir = null;
            cpu_loader.prg_mac = (int)(PMAC_TYPE.NONE);

            device_loader.itface = (int)(LD_IF_TYPE.IF_SERIAL);
            device_loader.file_dir = null;
            device_loader.prg_mac = (int)(PMAC_TYPE.NONE);

            device_net.ip_str = null;
            device_net.mac_str = null;
        }
        /// <summary>
        /// Keys must begin each comma piece with no leading space, because matching uses IndexOf ==
        /// 0; unknown keys are skipped. An unknown interface value leaves itface as it was, while
        /// any pmac value other than 1 or 2 resets prg_mac to NONE. For example,
        /// "interface=Ethernet,items=a+b,pmac=2" sets IF_ETHERNET, appends "a" and "b", and sets
        /// AUTO_INC.
        /// </summary>
        private void parse_mode_class(string[] val_list, ref mode_class mode)
        {
            try
            {
                for (int index = 0; index < val_list.Length; index++)
                {
                    if (val_list[index].IndexOf("interface=") == 0)
                    {
                        if (val_list[index].Substring(10).Equals("Serial"))
                        {
                            mode.itface = (int)(LD_IF_TYPE.IF_SERIAL);
                        }
                        else if (val_list[index].Substring(10).Equals("Ethernet"))
                        {
                            mode.itface = (int)(LD_IF_TYPE.IF_ETHERNET);
                        }
                        else
                        {
                        }
                    }
                    else if (val_list[index].IndexOf("items=") == 0)
                    {
                        // The offset 6 is the length of "items=", so only the '+'-joined list
                        // remains.
                        string val = val_list[index].Substring(6);
                        string[] str_list = val.Split('+');
                        if (str_list.Length > 0)
                        {
                            for (int i = 0; i < str_list.Length; i++)
                            {
                                mode.itemlist.Add(str_list[i]);
                            }
                        }
                    }
                    else if(val_list[index].IndexOf("pmac=")==0){
                        if (val_list[index].Substring(5).Equals("1"))
                        {
                            mode.prg_mac = (int)PMAC_TYPE.BARCODE;
                        }
                        else if (val_list[index].Substring(5).Equals("2"))
                        {
                            mode.prg_mac = (int)PMAC_TYPE.AUTO_INC;
                        }
                        else
                        {
                            mode.prg_mac = (int)PMAC_TYPE.NONE;
                        }
                    }
                    else if(val_list[index].IndexOf("filedir=")==0){
                        // The line was already split on commas, so a directory path containing a
                        // comma keeps only the text before its first comma.
                        mode.file_dir = val_list[index].Substring(8);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is kept, so a nested failure reads like
                // "App_Settings:get_cfg:read_callback:parse_mode_class:..." and the inner stack
                // trace is not carried along.
                throw new Exception("parse_mode_class:" + e.Message);
            }
        }
        

        /// <summary>
        /// Each tag is matched at position 0, and the Substring offset equals the tag length (for
        /// example 14 for "[Loader Mode]:"). A tag with leading spaces or different case falls
        /// through to the ignore branch. Returns true whenever no exception is thrown.
        /// </summary>
        private bool read_callback(string str)
        {
            try
            {
                if (str.IndexOf("#") == 0)
                {
                    //comment
                    return (true);
                }
                if (str.IndexOf("[Loader Mode]:") == 0)
                {
                    // A mode name that matches neither text leaves loader_mode unchanged.
                    if (str.Substring(14).Equals("Device Loader"))
                    {
                        _loader_mode = (int)LD_MODE_TYPE.DEVICE_LD;
                    }
                    else if (str.Substring(14).Equals("CPU Boot Loader"))
                    {
                        _loader_mode = (int)LD_MODE_TYPE.CPU_LD;
                    }
                    else
                    {
                        //ignore
                    }
                }
                else if (str.IndexOf("[CPU Boot Loader]:") == 0)
                {
                    string val_str = str.Substring(18);
                    string[] val_list = val_str.Split(',');
                    if (val_list.Length > 0)
                    {
                        parse_mode_class(val_list, ref cpu_loader);
                    }
                }
                else if (str.IndexOf("[Device Loader]:") == 0)
                {
                    string val_str = str.Substring(16);
                    string[] val_list = val_str.Split(',');
                    if (val_list.Length > 0)
                    {
                        parse_mode_class(val_list, ref device_loader);
                    }

                }
                else if (str.IndexOf("[Device Net]:") == 0)
                {
                    string val_str = str.Substring(13);
                    string[] val_list = val_str.Split(',');
                    if (val_list.Length > 0)
                    {
                        for (int index = 0; index < val_list.Length; index++)
                        {
                            // Skips the empty pieces left by doubled or trailing commas, such as
                            // the middle piece of "ip=x,,mac=y".
                            if (val_list[index].Length > 0)
                            {
                                if (val_list[index].IndexOf("ip=") == 0)
                                {
                                    device_net.ip_str = val_list[index].Substring(3);
                                }
                                else if (val_list[index].IndexOf("mac=") == 0)
                                {
                                    device_net.mac_str = val_list[index].Substring(4);
                                }
                                else
                                {
                                    //ignore
                                }
                            }
                        }
                    }


                }
                else if (str.IndexOf("[Host COM]:") == 0)
                {
                    string val_str = str.Substring(11);
                    string[] val_list = val_str.Split(',');
                    if (val_list.Length > 0)
                    {
                        for (int index = 0; index < val_list.Length; index++)
                        {
                            if (val_list[index].Length > 0)
                            {
                                host_COM_list.Add(val_list[index]);
                            }
                        }
                    }
                }
                else if (str.IndexOf("[Factory Test]:") == 0)
                {
                    string val_str = str.Substring(15);
                    string[] val_list = val_str.Split(',');
                    if (val_list.Length > 0)
                    {
                        for (int index = 0; index < val_list.Length; index++)
                        {
                            if (val_list[index].Length > 0)
                            {
                                factoryTestItemlist.Add(val_list[index]);
                            }
                        }
                    }
                }
                else if (str.IndexOf("[Command]:") == 0)
                {
                    string val_str = str.Substring(10);
                    string[] val_list = val_str.Split(',');
                    if (val_list.Length > 0)
                    {
                        for (int index = 0; index < val_list.Length; index++)
                        {
                            if (val_list[index].Length > 0)
                            {
                                cmdItemlist.Add(val_list[index]);
                            }
                        }
                    }
                }
                else
                {
                    //ignore
                }
                return (true);
            }
            catch (Exception e)
            {
                throw new Exception("read_callback:" + e.Message);
            }
        }
        /// <summary>
        /// Returns 0 on success and reports failure only by exception; the finally block closes the
        /// reader even when read_callback throws.
        /// </summary>
        public int get_cfg()
        {
            txt_read txt_reader = null;
            try
            {
                // Only these two lists are cleared. host_COM_list and both loaders' itemlist keep
                // their earlier entries, so each later get_cfg call appends the file's values to
                // them again.
                this.factoryTestItemlist.Clear();
                this.cmdItemlist.Clear();
                // Read as UTF-8, the encoding save_cfg writes, so a non-ASCII folder name
                // survives a save and reload.
                txt_reader = new txt_read(this._cfg_filename, "UTF-8");
                txt_reader.read_line(read_callback);
                return (0);
            }
            catch (Exception e)
            {
                throw new Exception("App_Settings:get_cfg:" + e.Message);
            }
            finally
            {
                if (txt_reader != null)
                    txt_reader.close();
            }
        }
        /// <summary>
        /// Builds the value part that parse_mode_class reads back. For example, IF_ETHERNET, items
        /// a and b, AUTO_INC and file_dir "D:\img" give
        /// "interface=Ethernet,items=a+b,pmac=2,filedir=D:\img". Any itface other than IF_ETHERNET
        /// is written as Serial, and a null file_dir leaves filedir= empty because string
        /// concatenation treats null as empty.
        /// </summary>
        private string set_mode_class(mode_class mode)
        {
            try
            {
                string str;
                str = "interface=";
                str += (mode.itface == (int)LD_IF_TYPE.IF_ETHERNET) ? "Ethernet" : "Serial";
                str += ",items=";
                for (int index = 0; index < mode.itemlist.Count; index++)
                {
                    str += mode.itemlist[index].ToString();
                    if (index != mode.itemlist.Count - 1)
                    {
                        str += "+";
                    }
                }
                str +=",pmac=";
                if(mode.prg_mac == (int)PMAC_TYPE.BARCODE){
                    str += "1";
                }
                else if (mode.prg_mac == (int)PMAC_TYPE.AUTO_INC)
                {
                    str += "2";
                }
                else
                {
                    str += "0";
                }
                str += ",filedir=" + mode.file_dir;
                return (str);
            }
            catch (Exception e)
            {
                // The prefix names save_mode_class rather than this method, so failures here show
                // under that name inside save_cfg's message.
                throw new Exception("save_mode_class:" + e.Message);
            }
        }
        public int save_cfg()
        {
            txt_write txt_writer = null;
            string str = null;

            try
            {
                // Overwrites the file (append is false) with the loader mode, the device loader,
                // the host ports, the factory tests and the commands; CPU loader and device net
                // lines already in the file are lost on save.
                txt_writer = new txt_write(this._cfg_filename,false,"UTF-8");
                // The mode text is fixed, so a reload sets loader_mode to DEVICE_LD regardless of
                // what loader_mode held when saving.
                str = "[Loader Mode]:Device Loader";
                txt_writer.write_line(str);

                str = "[Device Loader]:";
                str += set_mode_class(device_loader);
                txt_writer.write_line(str);

                str = "[Host COM]:";
                // Ports are joined by commas with none after the last one, the form that
                // read_callback splits apart again; an empty list writes the bare tag.
                for (int index = 0; index < host_COM_list.Count; index++)
                {
                    str += host_COM_list[index].ToString();
                    if (index != host_COM_list.Count - 1)
                    {
                        str += ",";
                    }
                }
                txt_writer.write_line(str);

                // Joined like the host ports, e.g. "[Factory Test]:uart232,eeprom".
                txt_writer.write_line("[Factory Test]:" + string.Join(",", factoryTestItemlist.ToArray()));
                txt_writer.write_line("[Command]:" + string.Join(",", cmdItemlist.ToArray()));
                // Flushes before returning 0, and the finally block then closes the writer, also
                // after a failed write.
                txt_writer.flush();
                return (0);
            }
            catch (Exception e)
            {
                throw new Exception("App_Settings:save_cfg:" + e.Message);
            }
            finally
            {
                if (txt_writer != null)
                    txt_writer.close();

            }

        }
    }
}
