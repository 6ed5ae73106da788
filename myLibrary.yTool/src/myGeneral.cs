/*
 * Static checks and system helpers: IP, MAC and hex-text format checks, file and directory
 * existence tests, byte-pattern searches, and recognition of upgrade, EEPROM and key files by
 * their bytes. It also does range-checked number parsing and route or ARP table edits run through
 * cmd.exe. check_brivevia_upg_file loads a whole file and calls search_string_in_bytes, which
 * decodes the found text with myConvert.byte2str. The route and ARP methods pass every argument
 * through is_safe_shell_arg before building a command line for exec_shell. Most methods rethrow
 * caught exceptions with a method-name prefix, while check_ip and check_mac_str turn exceptions
 * into a failure result.
 */
using System;
using System.Net;
using Microsoft.Win32;
using System.Diagnostics;
using System.Text;

namespace myLibrary.yTool
{
	/// <summary>
	/// myGeneral 的摘要描述。
	/// </summary>
	public class myGeneral
	{
		#region 系統檢查能力
		[Obsolete("此功能已經由 Windows.Forms.IPAddressControl 所取代")]
		public static int check_ip(string s)
		{
			if(s.Length <= 0)
				return -1;

			try
			{
				string[] split_s;
				int i;
						
				split_s = s.Split('.');
				if(split_s.Length != 4)
					return -1;

				for(i=0; i<4; i++)
				{
					int tmp;
					tmp = System.Convert.ToInt32(split_s[i]);
				
					if(tmp < 0 || tmp > 255)
						return -1;
				}

				return 0;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// 檢查輸入的字串內容是正確的 mac 字串
		/// </summary>
		/// <param name="s"></param>
		/// <param name="split_str"></param>
		/// <returns></returns>
		[Obsolete("此功能不再使用")]
		public static bool check_mac_str(string s, string split_str)
		{
			// Passes when splitting by split_str, with empty pieces dropped, leaves six pieces
			// made only of hex digits. Piece length is not checked, so "0:1:2:3:4:5" passes; null
			// s is caught and gives false.
			try
			{
				string[] split_s;
				int i;
						
				split_s = s.Split(new string[1] {split_str}, StringSplitOptions.RemoveEmptyEntries);
				if(split_s.Length != 6)
					return false;

				for(i=0; i<split_s.Length; i++)
				{
					if(is_digital(split_s[i], 16) == false)
						return false;
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 檢查是不是一個合法的檔名
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static bool check_filename(string s)
		{
			// True only for a file that exists; an empty string gives false.
			try
			{
				if(s.Length <= 0)
					return false;

				if(System.IO.File.Exists(s))
					return true;
				else
					return false;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("check_filename:" + e.Message);
			}
		}

		/// <summary>
		/// 檢查輸出的檔名是否合法
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static bool check_output_filename(string s)
		{
			// An existing path counts as writable without being opened. Otherwise the file is
			// created, closed and deleted, and any failure in that sequence returns false. fs is
			// set to null after its own Close and Dispose, so the finally block only handles a
			// stream left open by an exception.
			System.IO.FileStream fs = null;
	
			try
			{
				if(s.Length <= 0)
					return false;

				if(System.IO.File.Exists(s))
				{
					return true;
				}
				else
				{
					try
					{
						fs = System.IO.File.Create(s);
						fs.Close();	fs.Dispose();	fs = null;
						System.IO.File.Delete(s);
						return true;
					}
					catch(System.Exception)
					{
						return false;
					}
				}
			}
			catch(System.Exception e)
			{
				throw new System.Exception("check_output_filename:" + e.Message);
			}
			finally
			{
				try{ if(fs != null)	fs.Close(); } catch{}
				try{ if(fs != null) fs.Dispose(); } catch{}
			}
		}

		/// <summary>
		/// 尋找特定字串包括後面指定字元後的字串
		/// </summary>
		/// <param name="s"></param>
		/// <param name="search_byte"></param>
		/// <param name="byte_len"></param>
		/// <param name="end_byte"></param>
		/// <param name="full_str"></param>
		/// <returns></returns>
		public static bool search_string_in_bytes(string s, byte[] search_byte, long byte_len, byte end_byte, ref string full_str)
		{
			// Finds the first match of s (platform default encoding) in the first byte_len bytes.
			// It then gathers at most 63 following bytes up to end_byte and sets full_str to s
			// plus that tail, without end_byte. It returns false, leaving full_str unchanged, when
			// s is empty, not found, or not followed by end_byte in range.
			try
			{
				byte[] s_byte = System.Text.Encoding.Default.GetBytes(s);
				if(s_byte.Length <= 0)
					return false;

				long i = 0;
				int j = 0;

				//search 'FWM 4.07'
				for(i = 0, j = 0; i < byte_len && j < s_byte.Length; i++)
				{
					if(search_byte[i] == s_byte[j])
					{
						j++;
					}
					else
					{
						// On a mismatch, i steps back by j and the loop's i++ restarts one byte
						// after the start of the failed partial match. Searching "aab" in "aaab"
						// therefore still finds it at index 1.
						if(j > 0) { i -= j; j = 0; }
					}
				}
	
				byte[] return_byte;

				//search 'end of upg'
				if(j == s_byte.Length)
				{
					// i now points just past the match. With s "FMW V" and the bytes "FMW V1.2"
					// followed by end_byte, full_str becomes "FMW V1.2". byte2str drops zero bytes
					// in the tail and returns null for an empty tail, so full_str is then just s.
					return_byte = new Byte[64];
					for(j = 0; i < byte_len && j < (return_byte.Length - 1); i++,j++)
					{
						return_byte[j] = search_byte[i];
						if(return_byte[j] == end_byte)
						{
							return_byte[j+1] = 0;
							full_str = s + myConvert.byte2str(return_byte, 0, j);
							return true;
						}
					}
				}
	
				return false;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("search_string_in_bytes:" + e.Message);
			}
		}

		/// <summary>
		/// 在 search_byte 中搜尋 dest_byte 的連續內容
		/// </summary>
		/// <param name="dest_byte"></param>
		/// <param name="dest_len"></param>
		/// <param name="search_byte"></param>
		/// <param name="byte_len"></param>
		/// <returns></returns>
		public static bool search_bytes_in_bytes(byte[] dest_byte, int dest_len, byte[] search_byte, int byte_len)
		{
			try
			{
				// Uses the same restart scan as search_string_in_bytes over the first byte_len
				// bytes. It returns true once dest_len consecutive bytes of dest_byte are matched,
				// so dest_len 0 is true at once and dest_len above byte_len is false at once.
				if(dest_len > byte_len)
				{
					return false;
				}
				int i = 0;
				int j = 0;

				for(j = 0; j < byte_len && i < dest_len; j++)
				{
					if(search_byte[j] == dest_byte[i])
					{
						i++;
					}
					else
					{
						if(i > 0) { j -= i; i = 0; }
					}
				}
				
				if(i == dest_len)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception e)
			{
				throw new System.Exception("search_bytes_in_bytes:" + e.Message);
			}
		}

		/// <summary>
		/// 檢查是不是合法的 Brivevia 升級檔名
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static bool check_brivevia_upg_file(string s, ref string ver_str)
		{
			// Accepts an existing file that starts with 0x55, 0xAA and whose third byte is one of
			// six type codes, and sets ver_str for it. For 0xF1 and 0xF3 it holds found version
			// text, and for 0xF4 both loader and firmware versions. It holds fixed labels for 0x1F
			// (fourth byte 0x80 or 0x81), 0x1E and 0xF2.
			System.IO.FileInfo fi = null;
			System.IO.FileStream fs = null;
			string fwm_ver = null;
			string sl_ver = null;
			
			try
			{
				if(!check_filename(s))
					return false;
		
				fi = new System.IO.FileInfo(s);
				fs = fi.OpenRead();

				byte[] file_byte = new byte[fi.Length];
				// One Read call is made; if it returns fewer bytes than the file length, the
				// method returns false.
				long read_len = fs.Read(file_byte, 0, file_byte.Length);
				
				//check file verify length
				if(read_len != file_byte.Length)
					return false;
		
				//check upg file header
				if((file_byte[0] != 0x55) || (file_byte[1] != 0xAA))
					return false;

				//判斷檔案類型
				if(file_byte[2] == 0xF1)
				{
					// "FMW V" is searched first and "KNL V" only if that fails. Both tails end at
					// byte 0x23, while "Serial Loader V" ends at a zero byte.
					if(search_string_in_bytes("FMW V", file_byte, file_byte.Length, 0x23, ref ver_str))
					{
						return true;
					}
					else
					{
						/* only for application upgrade */
						return search_string_in_bytes("KNL V", file_byte, file_byte.Length, 0x23, ref ver_str);
					}
				}
				else if(file_byte[2] == 0xf3)
				{
					return search_string_in_bytes("Serial Loader V", file_byte, file_byte.Length, 0, ref ver_str);
				}
				else if(file_byte[2] == 0xf4)
				{
					// ver_str changes only when both versions are found: loader text, CRLF,
					// firmware text, CRLF, "Merge file".
					sl_ver = "";
					fwm_ver = "";

					if(!search_string_in_bytes("Serial Loader V", file_byte, file_byte.Length, 0, ref sl_ver))
						return false;
					if(!search_string_in_bytes("FMW V", file_byte, file_byte.Length, 0x23, ref fwm_ver))
						return false;

					ver_str = sl_ver + "\r\n" + fwm_ver + "\r\nMerge file";
					return true;
				}
				else if(file_byte[2] == 0x1f)
				{
					if(file_byte[3] == 0x81)
					{
						ver_str = "User EEPROM file";
						return true;
					}
					else
					{
						if(file_byte[3] == 0x80)
						{
							ver_str = "Factory EEPROM file";
							return true;
						}
						else	
						{
							return false;
						}
					}
				}
				else if(file_byte[2] == 0x1e)
				{
					ver_str = "User Settings file";
					return true;
				}
				else if(file_byte[2] == 0xf2)
				{
					ver_str = "User Web file";
					return true;
				}
				else
					return false;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("check_brivevia_upg_file:" + e.Message);
			}
			finally
			{
				if(fs != null) fs.Close();
			}
		}

		public static bool check_brivevia_file_type(string name, int type)
		{
			// Reads only the first four bytes and needs a file longer than four bytes with header
			// 0x55, 0xAA. type 0 needs 0x1F then 0x80, and type 1 needs 0x1F then 0x81. Types 2, 3
			// and 4 need third byte 0xF1, 0xF3 and 0xF4. Any other type returns false.
			System.IO.FileInfo fi = null;
			System.IO.FileStream fs = null;
			
			try
			{
				if(!check_filename(name))
					return false;
		
				fi = new System.IO.FileInfo(name);
				if(fi.Length <= 4)
					return false;
			
				fs = fi.OpenRead();
				byte[] file_byte = new byte[4];
				long read_len = fs.Read(file_byte, 0, file_byte.Length);
				
				//check file verify length
				if(read_len != file_byte.Length)
					return false;
		
				//check upg file header
				if((file_byte[0] != 0x55) || (file_byte[1] != 0xAA))
					return false;

				//判斷檔案類型
				if(file_byte[2] == 0x1f)
				{
					if((type == 0) && (file_byte[3] == 0x80))
					{
						return true;
					}
					else if(type == 1 && file_byte[3] == 0x81)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					if((type == 2) &&(file_byte[2] == 0xf1))
					{
						return true;
					}
					else if((type == 3) &&(file_byte[2] == 0xf3))
					{
						return true;
					}
					else if((type == 4) &&(file_byte[2] == 0xf4))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch(System.Exception e)
			{
				throw new System.Exception("check_brivevia_file_type:" + e.Message);
			}
			finally
			{
				if(fs != null) fs.Close();
			}
		}

		/// <summary>
		/// 檢查檔案是否是真正的升級金鑰
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static bool check_rd_key(string s)
		{
			// Passes only for a file of exactly key_len bytes whose bytes are, in order, the ASCII
			// characters compared below.
			System.IO.FileInfo fi = null;
			System.IO.FileStream fs = null;
			int key_len = 6;

			try
			{
				if(!check_filename(s))
					return false;
		
				fi = new System.IO.FileInfo(s);
				if(fi.Length != key_len)
					return false;
			
				fs = fi.OpenRead();
				byte[] file_byte = new byte[key_len];
				long read_len = fs.Read(file_byte, 0, file_byte.Length);
				
				//check file verify length
				if(read_len != file_byte.Length)
					return false;
		
				if(file_byte[0] != (byte)('8')) return false;
				if(file_byte[1] != (byte)('1')) return false;
				if(file_byte[2] != (byte)('7')) return false;
				if(file_byte[3] != (byte)('8')) return false;
				if(file_byte[4] != (byte)('1')) return false;
				if(file_byte[5] != (byte)('7')) return false;

				return true;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("check_rd_key:" + e.Message);
			}
			finally
			{
				if(fs != null) fs.Close();
			}
		}

		/// <summary>
		/// 檢查是不是一個合法的資料夾檔名
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static bool check_directory(string s)
		{
			// True only for a directory that exists; an empty string gives false.
			try
			{
				if(s.Length <= 0)
					return false;

				if(System.IO.Directory.Exists(s))
					return true;
				else
					return false;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("check_directory:" + e.Message);
			}
		}

		/// <summary>
		/// 檢查兩個 byte 陣列的內容
		/// </summary>
		/// <param name="byte_array_0"></param>
		/// <param name="byte_array_1"></param>
		/// <param name="len"></param>
		/// <returns></returns>
		public static bool check_byte_equals(byte[] byte_array_0, byte[] byte_array_1, int len)
		{
			// Compares only the first len bytes. A null array or one shorter than len gives false,
			// and len 0 or below gives true.
			int i;

			try
			{
				if(byte_array_0 == null|| byte_array_1 == null)
					return false;
				if(byte_array_0.Length < len)
					return false;
				if(byte_array_1.Length < len)
					return false;

				for(i=0; i<len; i++)
				{
					if(byte_array_0[i] != byte_array_1[i])
						return false;
				}

				return true;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("check_byte_equals:" + e.Message);
			}
		}
		#endregion
		

		#region 使用者輸入功能
		/// <summary>
		/// 檢查是不是十進位或十六進位數字
		/// </summary>
		/// <param name="input_str"></param>
		/// <param name="digi_base"></param>
		/// <returns></returns>
		public static bool is_digital(string input_str, int digi_base)
		{
			// Tests the platform-default-encoded bytes. For base 16 it accepts '0'-'9', 'a'-'f'
			// and 'A'-'F', and for any other base only '0'-'9'. Signs, spaces, "0x" and empty or
			// null input all give false.
			if(input_str == null || input_str.Length == 0)
			{
				return false;
			}
			try
			{
				byte[] str_byte = System.Text.Encoding.Default.GetBytes(input_str);
				int i=0;

				for(i=0; i<str_byte.Length; i++)
				{
					if(str_byte[i] >= 0x30 && str_byte[i] <= 0x39)
					{
						continue;
					}
					else
					{
						if(digi_base == 16)
						{
							if(str_byte[i] >= 0x61 && str_byte[i] <= 0x66)
							{
								continue;
							}
							else if(str_byte[i] >= 0x41 && str_byte[i] <= 0x46)
							{
								continue;
							}
						}
						return false;
					}
				}

				return true;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("is_digital:" + e.Message);
			}
		}

		/// <summary>
		/// 檢查輸入的字串是不是一個合法的數字，並且有沒有在一個範圍中
		/// </summary>
		/// <param name="input_str"></param>
		/// <param name="digi_base"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		public static bool digital_input(string input_str, int digi_base, int min, int max)
		{
			// After is_digital, the text is parsed as a 64-bit value in digi_base and checked
			// against the inclusive range min..max. With base 16 and range 0..255, "FF" (255)
			// passes and "100" (256) fails. Text too large for a long throws.
			try
			{
				if(is_digital(input_str, digi_base) == false)
				{
					return false;
				}

				long ret = (digi_base == 16) ? System.Convert.ToInt64(input_str, 16) : System.Convert.ToInt64(input_str);
				if(ret < min || ret > max)
				{
					return false;
				}

				return true;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("digital_input:" + e.Message);
			}
		}
		#endregion	

		#region 系統指令及檔名功能
		public static IPAddress[] get_system_ip()
		{
			try
			{
				// Resolves the local host name through DNS; the list can hold IPv4 and IPv6
				// addresses, and a failed lookup throws.
				String hostname = Dns.GetHostName();
				IPHostEntry ipinfo = Dns.GetHostEntry(hostname);
				return ipinfo.AddressList;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("get_system_ip:" + e.Message);
			}
		}
		#endregion

		#region 系統網路功能
		/// <summary>
		/// 
		/// </summary>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public static int exec_shell(string cmd)
		{
			try
			{
				string output;

				// Feeds cmd, then "exit", to cmd.exe's standard input; the exit line ends the
				// shell so both ReadToEnd calls can return. Both outputs go to the console. The
				// result is -1 if standard error received anything and 0 otherwise, regardless of
				// the process exit code.
				Process p = new Process();
				
				//設定要啟動的應用程式
				p.StartInfo.FileName = @"cmd.exe";
				//是否使用作業系統shell啟動
				p.StartInfo.UseShellExecute = false;
				//接受來自呼叫程式的輸入資訊
				p.StartInfo.RedirectStandardInput = true;
				//由呼叫程式獲取輸出資訊
				p.StartInfo.RedirectStandardOutput = true;
				//重新導向標準錯誤輸出
				p.StartInfo.RedirectStandardError = true;
				//設定不顯示視窗
				p.StartInfo.CreateNoWindow = true;

				p.Start();
				p.StandardInput.WriteLine(cmd);
				p.StandardInput.WriteLine(@"exit");

				output = p.StandardOutput.ReadToEnd();
				Console.WriteLine(@"exec:" + output);
				output = p.StandardError.ReadToEnd();
				p.Close();
				Console.WriteLine(@"err len:" + output.Length);
				if(output.Length > 0)
				{
					Console.WriteLine(@"err:" + output);
					return -1;
				}
				return 0;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("exec_shell:" + e.Message);
			}
		}

		/// <summary>
		/// 檢查參數中沒有命令列的特殊字元
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
		private static bool is_safe_shell_arg(string arg)
		{
			// Returns false for text containing cmd.exe characters for chaining, piping,
			// redirection, escaping, variable expansion or quoting, or line breaks that would
			// start another command on the shell's input. A null argument passes and adds nothing
			// to the command string.
			if(arg == null)
				return true;

			return arg.IndexOfAny(new char[] {'&', '|', '<', '>', '^', '%', '"', '\r', '\n'}) < 0;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="dest_addr"></param>
		/// <param name="if_addr"></param>
		public static void add_route(string dest_addr, string if_addr)
		{
			try
			{
				// A rejected argument returns quietly without running anything, and the exec_shell
				// result is not used.
				if(!is_safe_shell_arg(dest_addr) || !is_safe_shell_arg(if_addr))
					return;

				exec_shell(@"route add " + dest_addr + " " + if_addr);
			}
			catch(System.Exception e)
			{
				throw new System.Exception("add_route:" + e.Message);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="dest_addr"></param>
		public static void delete_route(string dest_addr)
		{
			try
			{
				if(!is_safe_shell_arg(dest_addr))
					return;

				exec_shell(@"route delete " + dest_addr);
			}
			catch(System.Exception e)
			{
				throw new System.Exception("delete_route:" + e.Message);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="dest_addr"></param>
		/// <param name="mac_addr"></param>
		/// <param name="if_addr"></param>
		public static int add_arp(string dest_addr, string mac_addr, string if_addr)
		{
			try
			{
				if(!is_safe_shell_arg(dest_addr) || !is_safe_shell_arg(mac_addr) || !is_safe_shell_arg(if_addr))
					return -1;

				// When if_addr is null the interface part is left off. The result is exec_shell's
				// 0 or -1, or -1 for a rejected argument.
				string cmd = "arp -s " + dest_addr + " " + mac_addr;
				if(if_addr != null)
				{
					cmd = cmd + " " + if_addr;
				}

				return exec_shell(cmd);
			}
			catch(System.Exception e)
			{
				throw new System.Exception("add_arp:" + e.Message);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="dest_addr"></param>
		public static void delete_arp(string dest_addr)
		{
			try
			{
				if(!is_safe_shell_arg(dest_addr))
					return;

				exec_shell(@"arp -d " + dest_addr);
			}
			catch(System.Exception e)
			{
				throw new System.Exception("delete_arp:" + e.Message);
			}
		}
		#endregion

		#region 檔案系統功能
		public static int byte_memcpy(ref byte[] dest_buf, byte[] src_buf, int len)
		{
			try
			{
				// Copies src_buf[0..len) into the start of dest_buf and returns len; an array
				// shorter than len throws.
				for(int i=0; i<len; i++)
				{
					dest_buf[i] = src_buf[i];
				}

				return len;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("byte_memcpy:" + e.Message);
			}
		}
		#endregion

		#region 特殊輸入格式檢查
		/// <summary>
		/// 檢查 hex_str 是不是為正確的輸入格式
		/// </summary>
		/// <param name="hex_str"></param>
		/// <returns></returns>
		public static bool check_hex_string_input(string hex_str)
		{
			try
			{
				// Empty lines, such as the one between '\r' and '\n' of "\r\n" or after a trailing
				// line break, are dropped. Doubled spaces fail is_digital, so such input returns false.
				string[] hex_line = hex_str.Split(new char[2] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
				// Runs the same line and token checks as myConvert.text_hex_string2byte_array
				// without converting anything. "0A1B 2C\r\nFF" passes, while "0A 1" fails on the
				// odd-length token.
				int i, j;

				if(hex_line.Length == 0)
					return false;

				for(i=0; i<hex_line.Length; i++)
				{
					string[] split_line = hex_line[i].Split(new char[] {' '});
					
					if(split_line.Length == 0)
						return false;

					for(j=0; j<split_line.Length; j++)
					{
						//check is digital string
						if(is_digital(split_line[j], 16) == false)
						{
							return false;
						}

						//check split string's length
						if(((split_line[j]).Length % 2) != 0)
						{
							return false;
						}
					}
				}

				return true;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("check_hex_string_input:" + e.Message);
			}
		}
		#endregion
	}
}
