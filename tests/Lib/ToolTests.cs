/*
 * xUnit tests for the conversion helpers, input and file checks, a TCP wrapper, and the text and
 * log file classes. Most asserts pair a valid input with a malformed one and check the return
 * value, a null, or an exact Exception. The file tests write into a fresh temp directory and
 * compare the exact bytes or lines that result, so line breaks and trailing newlines are part of
 * each contract.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using myLibrary.galnoNo;
using myLibrary.yFiles;
using myLibrary.yTool;

namespace LibTests
{
    public class ToolTests
    {
        [Fact]
        public void myConvert_mac_and_byte_conversions()
        {
            // Hex groups are read case-insensitively.
            Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0xAB }, myConvert.mac_str2byte("00:11:22:33:44:ab", ':'));
            // Five groups instead of six give null.
            Assert.Null(myConvert.mac_str2byte("00:11:22:33:44", ':'));
            // The groups are joined as hex digits: "12-34-56" becomes 0x123456.
            Assert.Equal(0x123456, myConvert.mac_str2int("12-34-56", "-"));
            Assert.Throws<Exception>(() => myConvert.mac_str2int("12-34-5G", "-"));
            string mac = "00:11:22:99:99:99";
            // "00:11:22:" is nine characters long, so writing from index 9 replaces only the last
            // three groups.
            myConvert.mac_int2str(ref mac, 9, 0x123457, ':');
            Assert.Equal("00:11:22:12:34:57", mac);
            // Base 16 prints each byte as two uppercase digits with the given separator between
            // them.
            Assert.Equal("0A:FF", myConvert.digital2str(new byte[] { 0x0A, 0xFF }, 0, 2, 16, ':', 0));
            // The 0x00 byte leaves no character in the result.
            Assert.Equal("ab", myConvert.byte2str(new byte[] { 0x61, 0x00, 0x62 }, 0, 3));
            // C3 A4 is decoded as one UTF-8 character.
            Assert.Equal("K\u00e4se", myConvert.byte2str(new byte[] { 0x4B, 0xC3, 0xA4, 0x73, 0x65 }, 0, 5));
            byte[] buf = new byte[6];
            // "S:x" is written from offset 2, and its byte count is returned.
            Assert.Equal(3, myConvert.ascii_str2byte("S:x", ref buf, 2, 4));
            Assert.Equal((byte)'S', buf[2]);
            Assert.Equal(-1, myConvert.ascii_str2byte("S:xyz", ref buf, 1, 4));     // 5 bytes do not fit in 4
            Assert.Equal(-1L, myConvert.ascii_str2byteL("S:xyz", ref buf, 1L, 4L));
            int n = 0;
            // Spaces and newlines both separate tokens; n receives the count of parsed bytes.
            Assert.Equal(new byte[] { 0x01, 0x0A, 0xFF }, Util.Sub(myConvert.text_hex_string2byte_array("01 0A\nFF", ref n), 0, 3));
            Assert.Equal(3, n);
            // CRLF line ends and a trailing line end are accepted.
            Assert.Equal(new byte[] { 0x01, 0x0A, 0xFF }, Util.Sub(myConvert.text_hex_string2byte_array("01 0A\r\nFF\r\n", ref n), 0, 3));
            // A non-hex digit makes the whole parse return null.
            Assert.Null(myConvert.text_hex_string2byte_array("01 0G", ref n));
        }

        [Fact]
        public void myGeneral_input_and_file_checks()
        {
            Assert.Equal(0, myGeneral.check_ip("192.168.1.254"));
            Assert.Equal(-1, myGeneral.check_ip("192.168.1.256"));
            // The arguments are the text, the base, and the minimum and maximum allowed values.
            Assert.True(myGeneral.digital_input("502", 10, 1, 65535));
            Assert.False(myGeneral.digital_input("70000", 10, 1, 65535));
            Assert.True(myGeneral.is_digital("1f", 16));
            // A "0x" prefix is not accepted as a digit.
            Assert.False(myGeneral.is_digital("0x1f", 16));
            Assert.True(myGeneral.check_hex_string_input("01 03\n00 0A"));
            Assert.True(myGeneral.check_hex_string_input("01 03\r\n00 0A\r\n"));
            // A single-digit group is rejected; each byte needs two digits.
            Assert.False(myGeneral.check_hex_string_input("01 3"));
            Assert.True(myGeneral.check_mac_str("00-11-22-33-44-55", "-"));
            // A partly repeated prefix ("0" before "0\r\n", "FM" before "FMW V") must still match.
            Assert.True(myGeneral.search_bytes_in_bytes(Encoding.ASCII.GetBytes("0\r\n"), 3, Encoding.ASCII.GetBytes("00\r\n"), 4));
            // The first array is the pattern, and one longer than the data cannot match.
            Assert.False(myGeneral.search_bytes_in_bytes(Encoding.ASCII.GetBytes("OK\r\n"), 4, Encoding.ASCII.GetBytes("0\r\n"), 3));

            string dir = Util.TempDir();
            // A four-byte header, then text where "FM" appears once before "FMW V1.2#".
            var upg = new List<byte> { 0x55, 0xAA, 0xF1, 0x00 };
            upg.AddRange(Encoding.ASCII.GetBytes("..FMFMW V1.2#..."));
            File.WriteAllBytes(dir + "fw.aff", upg.ToArray());
            string ver = "";
            Assert.True(myGeneral.check_brivevia_upg_file(dir + "fw.aff", ref ver));
            // The version is read from "FMW V" up to the '#'.
            Assert.Equal("FMW V1.2", ver);
            // The same file passes type 2 and fails type 3.
            Assert.True(myGeneral.check_brivevia_file_type(dir + "fw.aff", 2));
            Assert.False(myGeneral.check_brivevia_file_type(dir + "fw.aff", 3));
            // A second header byte of 0xAB instead of 0xAA is rejected.
            File.WriteAllBytes(dir + "bad.aff", new byte[] { 0x55, 0xAB, 0xF1, 0, 0 });
            Assert.False(myGeneral.check_brivevia_upg_file(dir + "bad.aff", ref ver));
            Assert.False(myGeneral.check_rd_key(dir + "none.key"));
            // The check succeeds for a path in an existing directory without leaving the file
            // behind.
            Assert.True(myGeneral.check_output_filename(dir + "out.bin"));
            Assert.False(File.Exists(dir + "out.bin"));
            // A missing directory fails the check.
            Assert.False(myGeneral.check_output_filename(dir + "no/such/out.bin"));
        }

        [Fact]
        public void myGeneral_add_arp_refuses_shell_text()
        {
            DormeVanTests.Dv.init();
            // A host argument containing '&' gives -1.
            Assert.Equal(-1, myGeneral.add_arp("10.0.0.1 & echo", "00-11-22-33-44-55", null));   // refused before any shell runs
        }

        [Fact]
        public void tcp_proc_loopback()
        {
            // Listening on port 0 obtains a free port number, which the tcp_proc server then
            // reuses.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var srv = new tcp_proc { listen_port = port, blocking = true };
            srv.listen(1, 1);
            var cli = new tcp_proc { remote_ip = "127.0.0.1", remote_port = port };
            Socket cs = cli.connect(true);
            string ip = "", p = "";
            // The peer address and port are returned as strings through the ref arguments.
            Socket ss = srv.accept(true, ref ip, ref p);
            Assert.Equal("127.0.0.1", ip);
            byte[] buf = new byte[16];
            Assert.Equal(0, cli.recv(cs, buf, buf.Length));          // non-blocking, nothing yet
            Assert.Equal(3, srv.send(ss, new byte[] { 1, 2, 3 }, 3));
            int n = 0;
            // Delivery is polled for up to 100 × 10 ms.
            for (int i = 0; i < 100 && n == 0; i++) { n = cli.recv(cs, buf, buf.Length); Thread.Sleep(10); }
            Assert.Equal(3, n);
            srv.close(ss);
            // After the server closes, recv must report -1 within the same polling window.
            for (int i = 0; i < 100 && n >= 0; i++) { n = cli.recv(cs, buf, buf.Length); Thread.Sleep(10); }
            Assert.Equal(-1, n);
            // Sending on a null socket gives -1.
            Assert.Equal(-1, cli.send(null, buf, 1));
        }

        [Fact]
        public void txt_write_read_search_replace()
        {
            string dir = Util.TempDir(), f = dir + "app_cfg.txt", nl = Environment.NewLine;
            var w = new txt_write(f, false, "ASCII");
            w.write_line("[Deivce IP]:127.0.0.1");
            // write_data adds no line break, so "23" appended next lands on this line.
            w.write_data("[Console Port]:");
            w.close();
            // true opens the file for appending rather than overwriting it.
            w = new txt_write(f, true, "ASCII");
            w.write_line("23");
            w.close();
            Assert.Equal("[Deivce IP]:127.0.0.1" + nl + "[Console Port]:23" + nl, File.ReadAllText(f));

            var lines = new List<string>();
            var r = new txt_read(f, "UTF-8");
            // Returning false from the callback stops reading after the first line, and 1 is
            // returned.
            Assert.Equal(1, r.read_line(s => { lines.Add(s); return false; }));
            r.close();
            Assert.Equal(new[] { "[Deivce IP]:127.0.0.1" }, lines);
            Assert.Throws<Exception>(() => new txt_read(dir + "missing.txt", "UTF-8"));

            var s1 = new txt_search(f);
            Assert.True(s1.search("Port"));
            // The search resumes after the previous match, and the file holds only one "Port".
            Assert.False(s1.search("Port"));
            Assert.Equal("[Console Port]:23", new txt_search(f).search_return("[Console"));
            File.WriteAllText(dir + "u.txt", "\u00e9 x \u00e9 x", new UTF8Encoding(true));
            var s2 = new txt_search(dir + "u.txt");
            // This file starts with a UTF-8 BOM and has multibyte characters, yet each "x" is
            // still found in turn.
            Assert.True(s2.search("x"));
            Assert.True(s2.search("x"));
            Assert.False(s2.search("x"));
            Assert.Equal("x \u00e9 x", new txt_search(dir + "u.txt").search_return("x"));   // last line, no break

            // A line containing the key is replaced whole by the value, and the output ends with
            // an extra line break.
            new txt_replace(f, dir + "b.txt").replace(new Dictionary<string, string> { { "[Console Port]", "[Console Port]:24" } });
            Assert.Equal("[Deivce IP]:127.0.0.1" + nl + "[Console Port]:24" + nl + nl, File.ReadAllText(dir + "b.txt"));
            File.WriteAllText(dir + "c.txt", "a" + nl + "[S]" + nl + "a" + nl);
            // Source and target are the same file, and only lines after the "[S]" header are
            // replaced, so the first "a" stays.
            new txt_replace(dir + "c.txt", dir + "c.txt").replace_block("[S]", new Dictionary<string, string> { { "a", "b" } });
            Assert.Equal("a" + nl + "[S]" + nl + "b" + nl + nl, File.ReadAllText(dir + "c.txt"));
        }

        [Fact]
        public void log_txt_stamps_lines_and_appends_data()
        {
            string f = Util.TempDir() + "run.log";
            var g = new log_txt(f, false);
            g.write_line("started");
            g.close();
            g.write_data("tail");                 // reopens, appends, closes
            string[] l = File.ReadAllText(f).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // write_line puts a bracketed stamp line before its text.
            Assert.StartsWith("[", l[0]);
            Assert.Equal("started", l[1]);
            Assert.Equal("tail", l[2]);
        }

        [Fact]
        public void log_txt_write_data_then_write_line()
        {
            string f = Util.TempDir() + "run.log";
            var g = new log_txt(f, false);
            g.write_data("head");                 // the constructor's stream is still open
            g.write_line("next");                 // write_data has closed the file
            g.close();
            string[] l = File.ReadAllText(f).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // The data written first has no line break, so the stamp follows it on the same line.
            Assert.StartsWith("head[", l[0]);
            Assert.Equal("next", l[1]);
        }
    }
}
