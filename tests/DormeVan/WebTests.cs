using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DormeVan;
using myLibrary.yForms;
using Xunit;
using static Fields;

namespace DormeVanTests
{
    /// <summary>
    /// Form_cvt_web's two jobs, Convert and Upload, pressed in the window as a user does; the
    /// result box is closed as it appears and its text kept.
    /// </summary>
    [Collection("device")]
    public class WebTests
    {
        /// <summary>
        /// Addresses in the image are device addresses. Image offset = address - web_base + 1024;
        /// for example, 0x10010 is offset 1040.
        /// </summary>
        const int web_base = 0x10000;

        /// <summary>Fills the window's fields, presses the button and returns the message shown.</summary>
        static string press(string button, string src, string out_file, string upload)
        {
            // The form writes its paths into app_cfg.txt. Any existing file is kept and written
            // back in finally.
            string cfg = File.Exists("app_cfg.txt") ? File.ReadAllText("app_cfg.txt") : null;
            Form_cvt_web form = new Form_cvt_web(null);
            try
            {
                form.app_cfg = new App_Settings();
                form.dev_info = new Device_Info { IP = "127.0.0.1", MAC = "00-11-22-33-44-55", CommandPort = 6000, CommandSet = 1, WebBase = web_base };
                form.Show();
                field<TextBox>(form, "txtBox_src").Text = src;
                field<TextBox>(form, "txtBox_out").Text = out_file;
                field<TextBox>(form, "txtBox_upload").Text = upload;
                Form_myMsg box = field<Form_myMsg>(form, "myMsgBox");
                string shown = null;
                // The result box is modal. Closing it as soon as it is shown keeps PerformClick
                // from blocking, and its text is read before the close.
                box.Shown += (s, e) => { shown = field<TextBox>(box, "txtBox_msg").Text; box.Close(); };
                field<Button>(form, button).PerformClick();
                // The three paths are kept in app_cfg.txt.
                App_Settings saved = new App_Settings();
                saved.get_cfg();
                Assert.Equal(new[] { src, out_file, upload }, new[] { saved.src_dir, saved.output_file, saved.load_file });
                return shown;
            }
            finally
            {
                form.Close();
                // When no app_cfg.txt existed before, the one the form wrote is left in place.
                if (cfg != null) File.WriteAllText("app_cfg.txt", cfg);
            }
        }

        static int be32(byte[] b, long o)
        {
            // Big-endian 32-bit read: bytes 00 01 00 10 give 0x10010.
            return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];
        }

        [Fact]
        public void convert_packs_every_file_with_index_name_and_http_header()
        {
            // A fresh GUID keeps runs and leftover folders apart.
            string dir = Path.Combine(Path.GetTempPath(), "dv_web_" + Guid.NewGuid().ToString("N"));
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>
            {
                { "/index.htm", Encoding.ASCII.GetBytes("<html>home</html>") },
                { "/style.css", Encoding.ASCII.GetBytes("body { color: red; }") },
                { "/logo.png", new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0xFF } },
                { "/sub/page.html", Encoding.ASCII.GetBytes("<p>sub page</p>") },
                { "/raw.plain", Encoding.ASCII.GetBytes("no header here") },
            };
            Dictionary<string, string> types = new Dictionary<string, string>
            {
                { "/index.htm", "text/html" }, { "/style.css", "text/css" }, { "/logo.png", "image/png" }, { "/sub/page.html", "text/html" },
            };
            foreach (KeyValuePair<string, byte[]> f in files)
            {
                // This creates sub/ for /sub/page.html. The dictionary keys start with '/', so
                // they append straight onto dir.
                Directory.CreateDirectory(Path.GetDirectoryName(dir + f.Key));
                File.WriteAllBytes(dir + f.Key, f.Value);
            }
            string img = dir + ".aff";

            Assert.Equal("Convert Finished", press("btn_convert", dir, img, ""));

            byte[] b = File.ReadAllBytes(img);
            Assert.Equal(new byte[] { 0x55, 0xAA, 0xF2 }, b.Take(3));
            // AA 55 ends the first 1024-byte block. The index records start right after it, at
            // offset 1024.
            Assert.Equal(new byte[] { 0xAA, 0x55 }, b.Skip(1022).Take(2));
            // Latin-1 maps each byte to one char, so binary bodies survive and string lengths
            // equal byte counts.
            Encoding latin = Encoding.GetEncoding("ISO-8859-1");
            List<string> names = new List<string>();
            long rec = 1024;                            // image offset of an index record
            while (true)
            {
                // Each record is four big-endian words, 16 bytes in all: next record, name
                // address, body address and body length.
                int next = be32(b, rec), data = be32(b, rec + 4), body = be32(b, rec + 8), len = be32(b, rec + 12);
                // The name directly follows its record. A record at offset 1024 has its name at
                // web_base + 16.
                Assert.Equal(web_base + rec - 1024 + 16, data);
                int d = data - web_base + 1024;
                string name = latin.GetString(b, d, Array.IndexOf(b, (byte)0, d) - d);
                // The body follows the name's terminating zero. For "/index.htm" (10 chars) at
                // 0x10010, the body is at 0x1001B.
                Assert.Equal(data + name.Length + 1, body);
                string content = latin.GetString(b, body - web_base + 1024, len);
                string expect = latin.GetString(files[name]);
                // Files with no type in the table are stored as they are. All others carry an HTTP
                // header in front of the bytes.
                if (name.EndsWith(".plain"))
                {
                    Assert.Equal(expect, content);
                }
                else
                {
                    Assert.StartsWith("HTTP/1.1 200 OK\r\n", content);
                    Assert.Contains("Content-type: " + types[name] + "\r\n", content);
                    // Content-Length counts only the file's bytes, not the header.
                    Assert.EndsWith("Content-Length: " + expect.Length + "\r\nconnection: Keep-Alive\r\n\r\n" + expect, content);
                }
                names.Add(name);
                if (next == 0)
                {
                    // The last record has next == 0, and its body ends exactly at the end of the
                    // image.
                    Assert.Equal(b.Length, body + len - web_base + 1024);
                    break;
                }
                // Records are packed: the next record begins right after this body.
                Assert.Equal(body + len, next);
                rec = next - web_base + 1024;
            }
            // The order of the records is not fixed, so both name lists are sorted before
            // comparing.
            Assert.Equal(files.Keys.OrderBy(n => n), names.OrderBy(n => n));
        }

        /// <summary>A source folder with a non-ASCII name loads back from app_cfg.txt as typed.</summary>
        [Fact]
        public void convert_keeps_a_non_ascii_source_folder()
        {
            // The é makes the path non-ASCII. press() checks that it reads back from app_cfg.txt
            // unchanged.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dv_w\u00e9b_" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "index.htm"), "<html>home</html>");
            Assert.Equal("Convert Finished", press("btn_convert", dir, dir + ".aff", ""));
        }

        [Fact]
        public void upload_sends_the_image_to_the_device()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dv_tftp_" + Guid.NewGuid().ToString("N"))).FullName;
            string img = Path.Combine(Path.GetTempPath(), "dv_up_" + Guid.NewGuid().ToString("N") + ".aff");
            byte[] data = new byte[3000];
            new Random(1).NextBytes(data);
            // This is the same header the converter writes, so the upload's file check accepts it.
            data[0] = 0x55; data[1] = 0xAA; data[2] = 0xF2;
            File.WriteAllBytes(img, data);

            using (new DeviceStub("--tftp-dir", dir))
            {
                Assert.Contains("Finished", press("btn_upload", "", "", img));
            }
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(dir, Path.GetFileName(img))));
        }
    }
}
