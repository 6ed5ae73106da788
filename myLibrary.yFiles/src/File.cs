/*
 * Wraps FileStream, StreamReader and StreamWriter in small helpers for writing, logging, searching
 * in, replacing lines in and reading text files. txt_write keeps one writer open between calls,
 * and log_txt builds on it by reopening the same file in append mode through append_open whenever
 * a write has closed it. txt_search opens the file again on each call and keeps only a byte offset
 * between calls. txt_replace reads a whole source file once and writes the edited lines to a
 * destination path. txt_read passes lines one at a time to a caller's callback until the callback
 * returns false or the file ends.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace myLibrary.yFiles
{
    public class txt_write
    {
        /// <summary>
        /// Protected so that log_txt can test CanWrite, which a FileStream reports as false once it
        /// has been closed.
        /// </summary>
        protected FileStream fs;
        StreamWriter swFromFileStream;
        /// <summary>
        /// When true, each write_line and write_data call is flushed straight to the file. The
        /// constructor sets it to false, so by default text waits in the writer's buffer until
        /// flush or close.
        /// </summary>
        private bool _flush_flag=false;
        public bool flush_flag { get { return _flush_flag; } set { _flush_flag = value; } }

        /// <summary>
        /// The file name and encoding name are kept so that append_open can reopen the same file
        /// with the same encoding after close.
        /// </summary>
        private string file_name;
        private string encoding_str;
        public txt_write(string filename, bool append_flag,string encoding_str)
        {
            try
            {
                // The file is appended to only if it exists and append_flag is true. In every
                // other case FileMode.Create makes a new file or truncates the existing one.
                if (File.Exists(filename) && append_flag != false)
                {
                    fs = new FileStream(filename, FileMode.Append);
                }
                else
                {
                    fs = new FileStream(filename, FileMode.Create);
                }
                swFromFileStream = new StreamWriter(fs, Encoding.GetEncoding(encoding_str));
                _flush_flag = false;
                file_name = filename;
                this.encoding_str = encoding_str;  
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// Null strings are skipped without writing anything, so no empty line is produced for
        /// them.
        /// </summary>
        public void write_line(string str)
        {
            try
            {
                if (str != null)
                {
                    swFromFileStream.WriteLine(str);
                    if (_flush_flag) { swFromFileStream.Flush(); }
                }
            }
            catch (Exception ex) { throw ex; }
        }
        public void write_data(string str)
        {
            try
            {
                if (str != null)
                {
                    swFromFileStream.Write(str);
                    if (_flush_flag) { swFromFileStream.Flush(); }
                }
            }
            catch (Exception ex) { throw ex; }
        }
        public void flush()
        {
            try
            {
                swFromFileStream.Flush();
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// Flushes, then releases the writer and the stream. Each step sits in its own try block
        /// that ignores errors, so the stream is still closed even if the writer fails. The object
        /// can be used again only after append_open.
        /// </summary>
        public void close()
        {
            try
            {
                swFromFileStream.Flush();
                swFromFileStream.Close();
                swFromFileStream.Dispose();
            }
            catch { }
            try
            {
                fs.Close();
                fs.Dispose();
            }
            catch { }
        }
        /// <summary>
        /// Needs the constructor to have stored file_name and encoding_str. It replaces fs and the
        /// writer without closing the old ones, so it is called only after close.
        /// </summary>
        public void append_open()
        {
            try
            {
                fs = new FileStream(file_name, FileMode.Append);
                swFromFileStream = new StreamWriter(fs, Encoding.GetEncoding(encoding_str));
            }
            catch (Exception ex) { throw ex; }
        }
    }
    /// <summary>
    /// Log file that is always UTF-8 and opened through the base constructor.
    /// </summary>
    public class log_txt : txt_write
    {
        public log_txt(string filename, bool append_flag)
            : base(filename, append_flag, "UTF-8")
        {

        }
        public new void write_line(string str)
        {
            try
            {
                if (str != null)
                {
                    // write_data leaves the file closed, so it is opened again for appending.
                    if (!fs.CanWrite) { append_open(); }
                    // Each entry is written as two lines: a bracketed short date and time, then
                    // the text itself. The entry is flushed at once and echoed to the console.
                    base.write_line("[" + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString() + "]");
                    base.write_line(str);
                    flush();
                    Console.WriteLine(str);
                }
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// A plain write of text with no timestamp and no line break. The file is left closed
        /// afterwards, so the next write_line reopens it.
        /// </summary>
        public  void write_data(string str)
        {
            try
            {
                if (str != null)
                {
                    // Closes the stream that the constructor or write_line left open, then opens
                    // the file again in append mode for a single write and closes it after.
                    close();
                    append_open();
                    base.write_data(str);
                    flush();
                    close();
                }

            }
            catch (Exception ex) { throw ex; }
        }
    }
    public class txt_search
    {
        private FileStream fs;
        private StreamReader swReader;
        private string file_name;
        /// <summary>
        /// Byte offset into the file where the next search begins. search and search_return share
        /// it, and a search that finds nothing leaves it unchanged.
        /// </summary>
        private int pos = 0;
        public txt_search(string filename)
        {
            try
            {
                file_name = filename;
            }
            catch (Exception ex) { throw new Exception("txt_search:"+ex.Message); }
        }
        public bool search(string search_str)
        {
            try
            {
                // The file is opened for each call and closed in the finally block, so another
                // reader can keep it open meanwhile; FileShare.Read lets it be read but not
                // written during the call.
                fs = new FileStream(file_name, FileMode.Open, FileAccess.Read, FileShare.Read);
                swReader = new StreamReader(fs);
                // pos counts bytes already passed, so after a match it is set from the bytes of
                // the text that follows the match rather than from IndexOf's char index.
                swReader.BaseStream.Seek(pos, SeekOrigin.Begin);

                string read_all = swReader.ReadToEnd();
                int i = read_all.IndexOf(search_str);
                if (i >= 0)
                {
                    // Moves pos just past the match, so the next call starts after it: a match at
                    // 10 of "abc" in ASCII text from pos 0 leaves pos at 13.
                    pos = (int)fs.Length - swReader.CurrentEncoding.GetByteCount(read_all.Substring(i + search_str.Length));
                    return true;
                }
                else { return false; }
                
            }
            catch (Exception ex) { throw new Exception("txt_search:search:"+ex.Message); }
            finally {
                try
                {
                    if (fs != null) { fs.Close(); fs.Dispose(); }
                    if (swReader != null) { swReader.Close(); swReader.Dispose(); }
                }
                catch { }
            }
        }
        public string search_return(string search_str)
        {
            try
            {
                fs = new FileStream(file_name, FileMode.Open, FileAccess.Read, FileShare.Read);
                swReader = new StreamReader(fs);
                swReader.BaseStream.Seek(pos, SeekOrigin.Begin);
                string read_all = swReader.ReadToEnd();
                int i = read_all.IndexOf(search_str);
                if (i >= 0)
                {
                    pos = (int)fs.Length - swReader.CurrentEncoding.GetByteCount(read_all.Substring(i + search_str.Length));
                    // Returns the rest of the matching line, starting at the match and stopping
                    // before the next line break, or at the end of the file if no break follows.
                    string str = read_all.Substring(i);
                    // Lines are told apart by Environment.NewLine, so a line ending that differs
                    // from the platform's is not treated as the end of the returned text.
                    int j = str.IndexOf(Environment.NewLine);
                    if (j != -1) { return str.Substring(0, j); }
                    return str;
                }
                else { return null; }

            }
            catch (Exception ex) { throw new Exception("txt_search:search:" + ex.Message); }
            finally
            {
                try
                {
                    if (fs != null) { fs.Close(); fs.Dispose(); }
                    if (swReader != null) { swReader.Close(); swReader.Dispose(); }
                }
                catch { }
            }
        }
    }
    public class txt_replace
    {
        private FileStream fs;
        private StreamReader swReader;
        private string dest_file;
        public txt_replace(string srcfilename, string desfilename)
        {
            try
            {
                // The source is opened and read with the BIG5 code page. The destination is
                // written with the same code page, so the text keeps its encoding.
                fs = new FileStream(srcfilename, FileMode.Open, FileAccess.Read, FileShare.Read);
                swReader = new StreamReader(fs, Encoding.GetEncoding("BIG5"));
                dest_file= desfilename;
            }
            catch (Exception ex) { throw new Exception("txt_replace Exception:"+ex.Message); }
        }
        /// <summary>
        /// For each pair, the first line that contains the key is replaced in full by the value,
        /// and later lines with the same key are left as they are. Pairs are applied in the
        /// dictionary's enumeration order, so a later key can match a line that an earlier pair has
        /// already rewritten.
        /// </summary>
        public void replace(Dictionary<string, string> in_dic)
        {
            StreamWriter sw =null;
            try
            {
                string allstr = swReader.ReadToEnd();
                // StringSplitOptions.None keeps empty lines, so blank lines take their place in
                // the output again.
                string[] str_s = allstr.Split(new string[] { Environment.NewLine },StringSplitOptions.None);
                foreach (KeyValuePair<string, string> pair in in_dic)
                {
                    for (int i = 0; i < str_s.Length; i++)
                    {
                        if(str_s[i].IndexOf(pair.Key)>=0)
                        {
                            str_s[i] = pair.Value;
                            break;
                        }
                    }
                }
                // The reader and source stream are released before the destination is created.
                // Because all text has already been read, the destination may be the source file
                // itself. They are also set to null, so a second replace or replace_block call on
                // the same instance fails.
                swReader.Close();
                swReader.Dispose();
                swReader = null;
                fs.Close();
                fs.Dispose();
                fs = null;
                sw = new StreamWriter(dest_file,false, Encoding.GetEncoding("BIG5"));
                for (int i = 0; i < str_s.Length; i++)
                {
                    // WriteLine puts a line break after every element, including the last.
                    sw.WriteLine(str_s[i]);
                }
                sw.Close();
                sw.Dispose();
                sw = null;
            }
            catch (Exception ex) { throw new Exception("replace Exception:" + ex.Message); }
            finally
            {
                try
                {
                    if (fs != null) { fs.Close(); fs.Dispose(); } fs = null;
                    if (swReader != null) { swReader.Close(); swReader.Dispose(); } swReader = null;
                    if (sw != null) { sw.Close(); sw.Dispose(); } sw = null;
                }
                catch { }
            }
        }
        /// <summary>
        /// Lines up to and including the first line exactly equal to tital stay unchanged. After
        /// it, each line exactly equal to a key is replaced by that key's value. The loop stops
        /// once as many replacements as the dictionary has entries have been made. With
        /// {"a=1":"a=2"} and lines "[x]", "a=1", "a=1" under tital "[x]", only the second line
        /// changes. An empty dictionary rewrites the file unchanged.
        /// </summary>
        public void replace_block(string tital, Dictionary<string, string> in_dic)
        {
            StreamWriter sw = null;
            bool start_replace = false;
            try
            {
                string allstr = swReader.ReadToEnd();
                string[] str_s = allstr.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                int size = in_dic.Count;
                Console.WriteLine("tital:"+ tital);
                // Each line is echoed to the console as it is examined, and the loop stops early
                // when size reaches zero.
                for (int i=0;i<str_s.Length &&size>0;i++)
                {
                    Console.WriteLine("list["+i +"]:"+ str_s[i]);
                    if (!start_replace)
                    {
                        if (str_s[i].Equals(tital))
                        {
                            start_replace = true;
                            Console.WriteLine("true");
                        }
                      
                        continue;
                    }
                    string out_str;
                    if (in_dic.TryGetValue(str_s[i],out out_str))
                    {
                        // size counts replacements, not distinct keys, so two lines that match one
                        // key use up two of the dictionary's count.
                        size--;
                        Console.WriteLine("out_str:" + out_str);
                        str_s[i] = out_str;
                    }
                }
                swReader.Close();
                swReader.Dispose();
                swReader = null;
                fs.Close();
                fs.Dispose();
                fs = null;
                sw = new StreamWriter(dest_file, false, Encoding.GetEncoding("BIG5"));
                for (int i = 0; i < str_s.Length; i++)
                {
                    sw.WriteLine(str_s[i]);
                }
                sw.Close();
                sw.Dispose();
                sw = null;
            }
            catch (Exception ex) { throw new Exception("replace_block Exception:" + ex.Message); }
            finally
            {
                try
                {
                    if (fs != null) { fs.Close(); fs.Dispose(); } fs = null;
                    if (swReader != null) { swReader.Close(); swReader.Dispose(); } swReader = null;
                    if (sw != null) { sw.Close(); sw.Dispose(); } sw = null;
                }
                catch { }
            }
        }
        /// <summary>
        /// Only needed when no replace call has already released the source file.
        /// </summary>
        public void close()
        {
            try
            {
                if (fs != null) { fs.Close(); fs.Dispose(); }
                if (swReader != null) { swReader.Close(); swReader.Dispose(); }
            }
            catch { }
        }
    }
    public class txt_read
    {
        /// <summary>
        /// Returning false stops read_line after the current line.
        /// </summary>
        public delegate bool callback(string str);
        private StreamReader swFromFileStream;
        public txt_read(string filename, string encoding_str)
        {
            try
            {
                swFromFileStream = new StreamReader(filename, Encoding.GetEncoding(encoding_str));
            }
            catch (Exception ex) { throw new Exception("txt_read:"+ex.Message); }
        }
        /// <summary>
        /// Returns the number of lines passed to the callback, counting the one that stopped the
        /// loop. If the callback returns false on the third line, the result is 3. The reader stays
        /// open, so a later call continues from the next line.
        /// </summary>
        public int read_line(callback cbk_reader)
        {
            try
            {
                int line = 0;
                string str;
                while((str=swFromFileStream.ReadLine())!=null)
                {
                    line++;
                    if(!cbk_reader(str)) { break;}
                }
                return line;
            }
            catch (Exception ex) { throw new Exception("read_line:" + ex.Message); }
         }
        /// <summary>
        /// Errors while releasing the reader are ignored.
        /// </summary>
        public void close()
        {
            try
            {
                swFromFileStream.Close();
                swFromFileStream.Dispose();
            }
            catch { }
        }
    }
}
