/*
 * Holds seven text settings (source dir, output file, upload file, device IP, console port, COM
 * port, log file) and stores them as tagged lines in app_cfg.txt. get_cfg opens the file as UTF-8
 * and passes each line to read_callback. read_callback matches the line's leading tag and stores
 * the rest of the line in the matching field. save_cfg rewrites the file with one line per field
 * in the same tag format, so a saved value is read back under the same tag. Errors in either
 * direction are rethrown with the method name added to the front of the message.
 */
using System;
using System.Windows.Forms;
using System.IO;
using myLibrary.yFiles;


namespace DormeVan
{
    public class App_Settings
    {
        /// <summary>
        /// Every setting starts as an empty string and keeps that value if the file has no line for
        /// it; the setters store whatever they are given without checking it.
        /// </summary>
        private String _src_dir = "";
        public String src_dir
        {
            get
            {
                return _src_dir;
            }
            set
            {
                _src_dir = value;
            }
        }
        private String _output_file = "";
        public String output_file
        {
            get
            {
                return _output_file;
            }
            set
            {
                _output_file = value;
            }
        }
        private String _load_file = "";
        public String load_file
        {
            get
            {
                return _load_file;
            }
            set
            {
                _load_file = value;
            }
        }
        private String _device_ip = "";
        public String device_ip
        {
            get
            {
                return _device_ip;
            }
            set
            {
                _device_ip = value;
            }
        }

        private String _log_file = "";
        public String log_file
        {
            get
            {
                return _log_file;
            }
            set
            {
                _log_file = value;
            }
        }
        private String _console_port = "";
        public String console_port
        {
            get
            {
                return _console_port;
            }
            set
            {
                _console_port = value;
            }
        }
        private String _com_port = "";
        public String com_port
        {
            get
            {
                return _com_port;
            }
            set
            {
                _com_port = value;
            }
        }

        /// <summary>
        /// Handles one line. Lines starting with '#' and lines with no known tag are skipped, and
        /// when a tag appears twice the last value wins. The value is everything after the first
        /// colon, which is always the one closing the tag, so '[Source Dir]:C:\src' gives 'C:\src'.
        /// Spaces after the colon are kept.
        /// </summary>
        private Boolean read_callback(String str)
        {
            try
            {
                if (str.IndexOf("#") == 0) { return true; }
                if (str.IndexOf("[Source Dir]:") == 0)
                {
                    _src_dir = str.Substring(str.IndexOf(":") + 1);
                }
                else if (str.IndexOf("[Output File]:") == 0)
                {
                    _output_file = str.Substring(str.IndexOf(":") + 1);
                }
                else if (str.IndexOf("[Upload File]:") == 0)
                {
                    _load_file = str.Substring(str.IndexOf(":") + 1);
                }
                else if (str.IndexOf("[Deivce IP]:") == 0)
                {
                    _device_ip = str.Substring(str.IndexOf(":") + 1);
                }
                else if (str.IndexOf("[Console Port]:") == 0)
                {
                    _console_port = str.Substring(str.IndexOf(":") + 1);
                }
                else if (str.IndexOf("[COM Port]:") == 0)
                {
                    _com_port = str.Substring(str.IndexOf(":") + 1);
                }
                else if (str.IndexOf("[Log File]:") == 0)
                {
                    _log_file = str.Substring(str.IndexOf(":") + 1);
                }
                return true;
            }
            catch(Exception ex)
            {
                throw new Exception("read_callback:" + ex.Message);
            }
        }

        /// <summary>
        /// A bare file name with no directory part, shared by get_cfg and save_cfg so both read and
        /// write the same file.
        /// </summary>
        private String _cfg_filename = "app_cfg.txt";
        /// <summary>
        /// Returns 0 on success. Any error from the reader or the callback comes out as an
        /// exception with 'App_Settings:get_cfg:' added to the front, and the finally block closes
        /// the reader whether or not reading finished.
        /// </summary>
        public Int32 get_cfg()
        {
            txt_read txt_reader = null;
            try
            {
                txt_reader = new txt_read(_cfg_filename, "UTF-8");
                txt_reader.read_line(new txt_read.callback(this.read_callback));
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("App_Settings:get_cfg:" + ex.Message);
            }
            finally
            {
                if (txt_reader != null) { txt_reader.close(); }
            }
        }

        public Int32 save_cfg()
        {
            txt_write txt_writer = null;
            String content_str = null;
            try
            {
                // Writes the tags in exactly the spelling read_callback matches, including
                // '[Deivce IP]:'. Changing a tag on only one side would make that value quietly
                // stay empty on the next load.
                txt_writer = new txt_write(_cfg_filename, false, "UTF-8");
                content_str = "[Source Dir]:" + _src_dir;
                txt_writer.write_line(content_str);
                content_str = "[Output File]:" + _output_file;
                txt_writer.write_line(content_str);
                content_str = "[Upload File]:" + _load_file;
                txt_writer.write_line(content_str);
                content_str = "[Deivce IP]:" + _device_ip;
                txt_writer.write_line(content_str);
                content_str = "[Console Port]:" + _console_port;
                txt_writer.write_line(content_str);
                content_str = "[COM Port]:" + _com_port;
                txt_writer.write_line(content_str);
                content_str = "[Log File]:" + _log_file;
                txt_writer.write_line(content_str);
                // Flushed before returning, so every line has been handed to the writer before
                // close runs in the finally block.
                txt_writer.flush();
                return 0;
            }
            catch (Exception ex)
            {
                throw new Exception("App_Settings:save_cfg:" + ex.Message);
            }
            finally
            {
                if (txt_writer != null) { txt_writer.close(); }
            }
        }
    }
}
