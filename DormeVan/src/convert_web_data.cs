/*
 * Packs a web folder into one binary image: a 1024-byte header block, then one record per file
 * holding a 16-byte index, the file's relative name and the HTTP response a server would send for
 * that file. run_process recreates out_file and writes the header. make_body gathers the files
 * under src_dir, and convert_file appends one record for each. Each index links to the next
 * record, so fsIdx carries addresses from the base across calls, and the last link is zero.
 * Progress and step text go to prg_value and msg for get_process and get_process_msg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text;
using System.IO;

using myLibrary.yTool;
using myLibrary.yForms;

namespace DormeVan
{
    class convert_web_data : Interface_ThreadProcess
    {
        bool _run_flag = true;
        bool _run_status = false;
        StringBuilder msg = new StringBuilder("");
        int prg_value = 0, prg_max = 100, prg_step = 0;
        ArrayList file_list = new ArrayList();

        /// <summary>
        /// Counts the bytes written after the header (16 index bytes plus the record, per file) and
        /// is checked against the size limit.
        /// </summary>
        long totalLen = 0;
        /// <summary>
        /// The open output image, shared by make_header and convert_file; run_process opens and
        /// closes it.
        /// </summary>
        FileStream fs_anf = null;
        /// <summary>
        /// Device address of the next record, carried from one convert_file call to the next.
        /// </summary>
        long fsIdx = 0;

        String _src_dir;
        public String src_dir
        {
            get { return _src_dir; }
            set { _src_dir = value; }
        }
        String _out_file;
        public String out_file
        {
            get { return _out_file; }
            set { _out_file = value; }
        }
        /// <summary>
        /// Address of the first record; zero selects BASE_ADDR.
        /// </summary>
        int _web_base;
        public int web_base
        {
            get { return _web_base; }
            set { _web_base = value; }
        }

        /// <summary>
        /// HEADER is the size of the header block. BASE_ADDR is the default start address and,
        /// times 40, the size limit on the records (6,553,600 bytes).
        /// </summary>
        public enum LEN_MAX
        {
            HEADER = 1024,
            BASE_ADDR = 0x28000         // 163840
        };

        /// <summary>
        /// Starts from the first 1024 bytes of myLibrary.galnoNo.dll in the working directory when
        /// that file exists; otherwise, and past the end of a shorter file, the bytes stay zero. It
        /// then stamps 55 AA F2 at the start and AA 55 at the end. fs_anf must already be open.
        /// </summary>
        private int make_header()
        {
            FileStream fs = null;

            try
            {
                msg.Append("make header");

                String libFile = "myLibrary.galnoNo.dll";

                totalLen = 0;
                byte[] bHeader = new byte[(int)LEN_MAX.HEADER];

                if (File.Exists(libFile) == true)
                {
                    fs = File.OpenRead(libFile);
                    fs.Read(bHeader, 0, (int)LEN_MAX.HEADER);
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }

                bHeader[0] = 0x55;
                bHeader[1] = 0xAA;
                bHeader[2] = 0xF2;
                bHeader[(int)LEN_MAX.HEADER - 2] = 0xAA;
                bHeader[(int)LEN_MAX.HEADER - 1] = 0x55;

                fs_anf.Write(bHeader, 0, bHeader.Length);

                return 0;
            }
            catch (System.Exception ex)
            {
                throw new Exception("convert_web_data:make_header:" + ex.Message);
            }
            finally
            {
                try { if (fs != null) fs.Close(); }
                catch { }
                try { if (fs != null) fs.Dispose(); }
                catch { }
            }
        }

        /// <summary>
        /// Adds files to file_list in the order GetFileSystemInfos returns them, descending into
        /// each subfolder where it appears; this list order fixes the order of the records in the
        /// image.
        /// </summary>
        private int get_filenames(String path)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                FileSystemInfo[] fsDir = dir.GetFileSystemInfos();
                for (int i = 0; i < fsDir.Length; i++)
                {
                    // Recurses into subdirectories. Only files with the Archive attribute are
                    // collected, so files without that flag are left out of the image. Unix file
                    // systems (Mono) have no Archive flag, so there every file is collected.
                    if ((fsDir[i].Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        get_filenames(fsDir[i].FullName);
                    }
                    else if ((fsDir[i].Attributes & FileAttributes.Archive) == FileAttributes.Archive
                        || Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        file_list.Add(fsDir[i].FullName);
                    }
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new Exception("get_filenames:" + ex.Message);
            }
        }

        /// <summary>
        /// Appends the record for the file at file_idx in file_list and moves fsIdx past it. The
        /// record is the index (a 4-byte link to the next record, then the name address, body
        /// address and body length, all big-endian), then the name with a NUL, then the body: an
        /// HTTP header followed by the file's bytes. Returns -1 if the file no longer exists, -6
        /// once the running total passes the limit, else 0.
        /// </summary>
        int convert_file(String filefullname, int file_idx)
        {
            FileStream fs_in = null;
            long pos = 0, body_pos = 0;
            byte[] idx_buf = new byte[32];

            try
            {
                if (File.Exists(filefullname) == false)
                {
                    return -1;
                }

                // The name starts one character before the end of _src_dir, so a src_dir ending in
                // a separator leaves a leading slash: with src_dir "C:\web\" the file
                // "C:\web\a\index.htm" becomes "/a/index.htm".
                String relativeFileName =
                    filefullname.Substring(_src_dir.Length - 1).Replace("\\", "/");

                msg.Remove(0, msg.Length);

                msg.Append("convert:" + relativeFileName);

                // Step past the 16-byte index, so fsIdx now holds the address of the name.
                fsIdx += 16;
                fs_in = File.OpenRead(filefullname);
                // The 513 spare bytes must hold the name, its NUL and the HTTP header text; the
                // file's bytes follow them.
                byte[] buf = new byte[513 + fs_in.Length];

                myConvert.ascii_str2byte(relativeFileName, ref buf, 0, relativeFileName.Length);
                pos = relativeFileName.Length;
                buf[pos++] = 0x00;
                // The body starts just after the NUL; this offset becomes the body address and the
                // base of the length.
                body_pos = pos;

                System.Text.StringBuilder sb = new System.Text.StringBuilder("HTTP/1.1 200 OK\r\n");
                sb.Append("Last-Modified: "); // Wed, 26 Jul 2006 11:59:35 GMT
                // Last-Modified is the time of conversion, not of the file. The round trip through
                // file time yields a UTC value, which format 'R' writes in RFC 1123 form.
                DateTime now = DateTime.FromFileTimeUtc(DateTime.Now.ToFileTimeUtc());
                sb.Append(now.GetDateTimeFormats('R')[0]);
                sb.Append("\r\nAccept-Ranges: bytes\r\n");

                String fileType;
                int no_http_header = 0;
                int dot_pos = relativeFileName.LastIndexOf('.');
                if (dot_pos == -1)
                {
                    fileType = "";
                }
                else
                {
                    fileType = relativeFileName.Substring(dot_pos + 1);
                }

                sb.Append("Content-type: ");
                // Extensions are compared case-sensitively, so "JPG" falls to
                // application/octet-stream. Any extension containing "htm", such as "html", is
                // served as text/html. A ".plain" file gets no HTTP header, and its body is the
                // file's bytes alone.
                if (fileType.IndexOf("htm") >= 0)
                {
                    sb.Append("text/html\r\n");
                }
                else if (fileType.Equals("gif") == true)
                {
                    sb.Append("image/gif\r\n");
                }
                else if (fileType.Equals("png") == true)
                {
                    sb.Append("image/png\r\n");
                }
                else if (fileType.Equals("jpg") == true)
                {
                    sb.Append("image/jpeg\r\n");
                }
                else if (fileType.Equals("css") == true)
                {
                    sb.Append("text/css\r\n");
                }
                else if (fileType.Equals("js") == true)
                {
                    sb.Append("application/javascript\r\n");
                }
                else if (fileType.Equals("plain") == true)
                {
                    no_http_header = 1;
                }
                else
                {
                    sb.Append("application/octet-stream\r\n");
                }

                sb.Append("Content-Length: ");
                sb.Append(Convert.ToString(fs_in.Length) + "\r\n");
                sb.Append("connection: Keep-Alive\r\n\r\n");

                if (no_http_header != 1)
                {
                    myConvert.ascii_str2byteL(sb.ToString(), ref buf, pos, sb.Length);
                    pos += sb.Length;
                }

                fs_in.Read(buf, (int)pos, (int)fs_in.Length);
                pos += fs_in.Length;
                fs_in.Close();
                fs_in.Dispose();
                fs_in = null;

                // Bytes 4 to 15 of the index. Example with base 0x28000 and a first file
                // "/index.htm" of 100 bytes with an H-byte header: the name is at 0x28010, the
                // body at 0x2801B (10 characters plus the NUL), and the length is H + 100.
                int i = 4;
                idx_buf[i++] = (Byte)((fsIdx >> 24) & 0xFF);
                idx_buf[i++] = (Byte)((fsIdx >> 16) & 0xFF);
                idx_buf[i++] = (Byte)((fsIdx >> 8) & 0xFF);
                idx_buf[i++] = (Byte)(fsIdx & 0xFF);

                idx_buf[i++] = (Byte)(((fsIdx + body_pos) >> 24) & 0xFF);
                idx_buf[i++] = (Byte)(((fsIdx + body_pos) >> 16) & 0xFF);
                idx_buf[i++] = (Byte)(((fsIdx + body_pos) >> 8) & 0xFF);
                idx_buf[i++] = (Byte)((fsIdx + body_pos) & 0xFF);

                idx_buf[i++] = (Byte)(((pos - body_pos) >> 24) & 0xFF);
                idx_buf[i++] = (Byte)(((pos - body_pos) >> 16) & 0xFF);
                idx_buf[i++] = (Byte)(((pos - body_pos) >> 8) & 0xFF);
                idx_buf[i++] = (Byte)((pos - body_pos) & 0xFF);

                // fsIdx now points where the next record's index will start, which is the address
                // the link in bytes 0 to 3 stores.
                fsIdx += pos;

                // The last file's link is zero, which ends the chain.
                if (file_idx < (file_list.Count - 1))
                {
                    idx_buf[0] = (Byte)((fsIdx >> 24) & 0xFF);
                    idx_buf[1] = (Byte)((fsIdx >> 16) & 0xFF);
                    idx_buf[2] = (Byte)((fsIdx >> 8) & 0xFF);
                    idx_buf[3] = (Byte)(fsIdx & 0xFF);
                }
                else
                {
                    idx_buf[0] = 0;
                    idx_buf[1] = 0;
                    idx_buf[2] = 0;
                    idx_buf[3] = 0;
                }

                fs_anf.Write(idx_buf, 0, i);
                fs_anf.Write(buf, 0, (int)pos);

                // The check comes after the write, so the record that crosses the limit is already
                // in the image when -6 is returned.
                totalLen += (16 + pos);
                if (totalLen > (long)LEN_MAX.BASE_ADDR * 40)
                {
                    msg.Append("file is too large: " + Convert.ToString(totalLen));
                    return -6;
                }

                return 0;
            }
            catch (System.Exception ex)
            {
                throw new Exception("convert_file:" + ex.Message);
            }
            finally
            {
                try { if (fs_in != null) fs_in.Close(); }
                catch { }
                try { if (fs_in != null) fs_in.Dispose(); }
                catch { }
            }
        }

        /// <summary>
        /// Collects the file list, sets the start address, then converts the files in list order.
        /// The first nonzero result from convert_file stops the loop and makes this method return
        /// -1.
        /// </summary>
        private int make_body()
        {
            try
            {
                get_filenames(_src_dir);

                // An empty folder gives no step and an image of the header alone. The steps add up
                // to at most 90 of the 100 progress units.
                prg_step = (file_list.Count > 0) ? 90 / file_list.Count : 0;
                if (_web_base == 0)
                    fsIdx = (long)LEN_MAX.BASE_ADDR;
                else
                    fsIdx = _web_base;

                for (int i = 0; i < file_list.Count; i++)
                {
                    if (convert_file(file_list[i].ToString(), i) != 0)
                    {
                        return -1;
                    }

                    prg_value += prg_step;
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new Exception("convert_web_data:make_body:" + ex.Message);
            }
        }

        /// <summary>
        /// Reports progress as prg_value out of get_process_max; only make_body advances it.
        /// </summary>
        public int get_process()
        {
            try
            {
                return prg_value;
            }
            catch (System.Exception ex)
            {
                throw new Exception("convert_web_data:get_process:" + ex.Message);
            }
        }

        public int get_process_max()
        {
            return prg_max;
        }

        public String get_process_msg()
        {
            try
            {
                return msg.ToString();
            }
            catch (System.Exception ex)
            {
                throw new Exception("convert_web_data:get_process_msg:" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes any existing out_file and creates a new one, then writes the header and the
        /// records. A step that returns an error code becomes a status string. An exception from
        /// any step is rethrown with this method's name in front. The finally block closes fs_anf
        /// on every exit, early returns included, and clears run_status.
        /// </summary>
        public String run_process()
        {
            try
            {
                int ret = -1;

                _run_status = true;

                if (File.Exists(_out_file))
                {
                    File.Delete(_out_file);
                }

                fs_anf = File.Create(_out_file);
                ret = make_header();
                if (ret != 0)
                {
                    _run_status = false;
                    return "make header failed:" + ret;
                }
                ret = make_body();
                if (ret != 0)
                {
                    _run_status = false;
                    return "make body failed:" + ret;
                }
                fs_anf.Close();
                fs_anf.Dispose();
                fs_anf = null;

                return "Convert Finished";
            }
            catch (System.Exception ex)
            {
                throw new Exception("convert_web_data:run_process:" + ex.Message);
            }
            finally
            {
                try
                {
                    _run_status = false;
                    if (fs_anf != null)
                    {
                        fs_anf.Close();
                    }
                }
                catch { }
                try
                {
                    if (fs_anf != null)
                    {
                        fs_anf.Dispose();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// True only while run_process is running.
        /// </summary>
        public bool run_status
        {
            get
            {
                return _run_status;
            }
        }

        public void stop_process()
        {
            try
            {
                _run_flag = false;
            }
            catch (System.Exception ex)
            {
                throw new Exception("convert_web_data:stop_process:" + ex.Message);
            }
        }
    }
}
