/*
 * Static helpers that convert between byte buffers and text: UTF-8 decoding with zero bytes
 * dropped, hex or decimal dumps, hex pairs to bytes, MAC and IPv4 strings to and from packed
 * integers, and lines of hex text into a byte buffer. The MAC and hex-text parsers build on
 * hex_str2byte, Hex_String2ByteArray and myGeneral's is_digital and check_ip. Most bad formats
 * come back as null or -1, while mac_str2int and mac_int2str throw. Caught exceptions are rethrown
 * with a method-name prefix, so nested calls give chained messages such as
 * "mac_str2byte:hex_str2byte:...".
 */
using System;
using System.Text;

namespace myLibrary.yTool
{
	/// <summary>
	/// myConvert 的摘要描述。
	/// </summary>
	public class myConvert
	{
		#region base convert
		/// <summary>
		/// 把 byte 陣列的特定連續位置轉為字串
		/// </summary>
		/// <param name="in_byte"></param>
		/// <param name="offset"></param>
		/// <param name="len"></param>
		/// <returns></returns>
		public static string byte2str(byte[] in_byte, int offset, int len)
		{
			// Copies the len bytes at offset into a compact buffer, skipping every zero byte, and
			// UTF-8 decodes only the j bytes kept, so {0x41,0x00,0x42} gives "AB". It returns null
			// when len is 0 or every byte is zero. A range past the array end throws, rewrapped
			// with "byte2str:".
			Decoder d;
			try
			{
				byte[] trans_byte = new byte[len];
				int j = 0;
				int i = 0;
				for(i=0; i<len; i++)
				{
					if(in_byte[offset + i] != 0)
					{
						trans_byte[j++] = in_byte[offset + i];
					}
				}

				if (j > 0)
				{
					char[] trans_char = new char[j];

					d = Encoding.UTF8.GetDecoder();
					int n = d.GetChars(trans_byte, 0, j, trans_char, 0);
					return new string(trans_char, 0, n);
				}

				return null;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("byte2str:" + e.Message);
			}
		}

		/// <summary>
		/// 將 byte 陣列型態轉成數字串
		/// </summary>
		/// <param name="in_byte"></param>
		/// <param name="offset"></param>
		/// <param name="len"></param>
		/// <param name="digi_base"></param>
		/// <param name="split_char"></param>
		/// <param name="ch_case"></param>
		/// <returns></returns>
		public static string digital2str(byte[] in_byte, int offset, int len, int digi_base, char split_char, byte ch_case)
		{
			// Bytes are formatted one at a time, with split_char between them but not after the
			// last; a split_char of 0 means no separator. For {0x0A,0xFF} with base 16 and ':',
			// ch_case 0 gives "0A:FF" and any other ch_case gives "0a:ff". Any other base leaves
			// format null, which gives decimal "10:255". len 0 returns null, because out_str
			// starts null.
			try
			{
				string out_str = null;
				byte[] trans_byte = new byte[len];
				string format = null;

				if(digi_base == 16)
				{
					if(ch_case == 0)
						format = "X2";
					else
						format = "x2";
				}

				int i;
				for(i=0; i<len; i++)
				{
					trans_byte[i] = in_byte[offset + i];
					out_str += trans_byte[i].ToString(format);
					if ((split_char != 0) && (i != (len-1)))
					{
						out_str = out_str + split_char;
					}
				}

				return out_str;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("digital2str:" + e.Message);
			}
		}

		/// <summary>
		/// 轉一個 hex str (大寫或小寫)轉成 byte 回傳
		/// </summary>
		/// <param name="hexstr"></param>
		/// <param name="hex_byte"></param>
		/// <returns></returns>
		public static int hex_str2byte(string hexstr, ref byte hex_byte)
		{
			// Takes exactly two characters as one hex byte, writes it to hex_byte and returns 0.
			// Null or wrong-length input returns -1 and leaves hex_byte alone. Non-hex pairs such
			// as "G1" throw from Convert.ToByte instead of returning -1.
			try
			{
				if(hexstr == null || hexstr.Length != 2)
					return -1;

				hex_byte = System.Convert.ToByte(hexstr, 16);

				return 0;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("hex_str2byte:" + e.Message);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="ascii_str"></param>
		/// <param name="byte_buf"></param>
		/// <param name="offset"></param>
		/// <param name="max_len"></param>
		/// <returns></returns>
		public static int ascii_str2byte(string ascii_str, ref byte[] byte_buf, int offset, int max_len)
		{
			// Copies ascii_str, encoded with the platform default encoding, into byte_buf from
			// offset on and returns the byte count. If the encoded length exceeds max_len it
			// returns -1 and writes nothing. max_len does not keep offset plus length inside
			// byte_buf; going past the end throws.
			try
			{
				byte[] trans_byte = System.Text.Encoding.Default.GetBytes(ascii_str);
				if(max_len < trans_byte.Length)
					return -1;

				int i;
				for(i=0; i<trans_byte.Length; i++)
				{
					byte_buf[i + offset] = trans_byte[i];
				}

				return trans_byte.Length;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("ascii_str2byte:" + e.Message);
			}
		}


		/// <summary>
		/// Same copy as ascii_str2byte with a long offset and limit; its exceptions also carry the
		/// "ascii_str2byte:" prefix.
		/// </summary>
		public static long ascii_str2byteL(string ascii_str, ref byte[] byte_buf, long offset, long max_len)
		{
			try
			{
				byte[] trans_byte = System.Text.Encoding.Default.GetBytes(ascii_str);
				if(max_len < trans_byte.Length)
					return -1;

				long i;
				for(i=0; i<trans_byte.Length; i++)
				{
					byte_buf[i + offset] = trans_byte[i];
				}

				return trans_byte.Length;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("ascii_str2byte:" + e.Message);
			}
		}
		#endregion

		#region mac address convert
		/// <summary>
		/// 把一個字串ㄓ MAC ADDRESS(Split ':' or '-') 轉成 byte array
		/// </summary>
		/// <param name="mac_str"></param>
		/// <param name="split"></param>
		/// <returns></returns>
		public static byte[] mac_str2byte(string mac_str, char split)
		{
			// Needs exactly six pieces after splitting on split with empty pieces dropped, each
			// piece two hex digits. For example, "00:1A:2B:3C:4D:5E" gives
			// {0x00,0x1A,0x2B,0x3C,0x4D,0x5E}, and "00::1A:2B:3C:4D:5E" parses too. Null, empty
			// input, a wrong count or a piece of the wrong length return null.
			char[] ct = {split};
			try
			{
				if(mac_str == null || mac_str.Equals(""))
					return null;

				byte[] tmac = new byte[6];	//最後返回的 byte 陣列
				string[] str_array;
				
				str_array = mac_str.Split(ct, StringSplitOptions.RemoveEmptyEntries);
				if(str_array.Length != tmac.Length)
				{
					return null;
				}
				int i;
				for(i=0; i<tmac.Length; i++)
				{
					if(hex_str2byte(str_array[i], ref tmac[i]) != 0)
					{
						return null;
					}
				}
				return tmac;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("mac_str2byte:" + e.Message);
			}
		}

		/// <summary>
		/// 把字串 MAC ADDRESS CODE 轉成 int32 using format "00:00:00" or "00-00-00"
		/// </summary>
		/// <param name="mac_str_tail"></param>
		/// <param name="split_str"></param>
		/// <returns></returns>
		public static int mac_str2int(string mac_str_tail, string split_str)
		{
			// Packs three MAC octets, split by split_str, with the first one highest: "0A:1B:2C"
			// gives 0x0A<<16 + 0x1B<<8 + 0x2C = 0x0A1B2C = 662316. Bad input of any kind throws,
			// prefixed "mac_str2int:".
			int mac_int_tail = 0;
	
			try
			{
				if(mac_str_tail == null || mac_str_tail.Equals(""))
					throw new Exception("argv null");

				byte[] byte_buf = new byte[3];
				string[] str_array = mac_str_tail.Split(new string[1] {split_str}, StringSplitOptions.RemoveEmptyEntries);
				if(str_array.Length != byte_buf.Length)
					throw new System.Exception("Split:" + str_array.Length);

				int i;
				for(i=0; i<byte_buf.Length; i++)
				{
					if(hex_str2byte(str_array[i], ref byte_buf[i]) != 0)
					{
						throw new System.Exception("hex_str2byte failed");
					}
					mac_int_tail += (byte_buf[i]) << ((2-i)*8);
				}
				
				return mac_int_tail;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("mac_str2int:" + e.Message);
			}
		}

		/// <summary>
		/// hex to string
		/// </summary>
		/// <param name="mac_str"></param>
		/// <param name="offset"></param>
		/// <param name="mac_int_tail"></param>
		/// <param name="split"></param>
		public static void mac_int2str(ref string mac_str, int offset, int mac_int_tail, char split)
		{
			// Keeps the first offset characters of mac_str and appends the low three bytes of
			// mac_int_tail as upper-case hex pairs, highest first. A split of 0 leaves out the
			// separators. For example, "00:11:22:33:44:55" with offset 9, tail 0x0A1B2C and ':'
			// becomes "00:11:22:0A:1B:2C". Bits above 24 are dropped by the byte cast.
			try
			{
				if(mac_str == null || mac_str.Equals(""))
					throw new Exception("argv null");

				mac_str = mac_str.Substring(0, offset);

				byte mac_byte;
				int i;
				for(i=0; i<3; i++)
				{
					mac_byte = ((byte)(mac_int_tail >> ((2-i)*8)));
					mac_str += (mac_byte.ToString("X2"));
					if(split != 0 && i < 2)
					{
						mac_str += split;
					}
				}
			}
			catch(System.Exception e)
			{
				throw new System.Exception("mac_int2str:" + e.Message);
			}
		}
		#endregion

		#region ip address convert
		[Obsolete("此功能已經由 Windows.Forms.IPAddressControl 所取代")]
		public static int ip_str2int(string ip_str)
		{
			try
			{
				if(myGeneral.check_ip(ip_str) != 0)
				{
					return -1;
				}

				string[] split_s;
				int i;
				int return_val = 0;
						
				split_s = ip_str.Split('.');
				for(i=0; i<4; i++)
				{
					return_val += (System.Convert.ToInt32(split_s[i])) << (i*8);
				}
				return return_val;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("ip_str2int:" + e.Message);
			}
		}
		#endregion

		#region hex string to  byte array
		public static byte[] Hex_String2ByteArray(string hex)
		{
			try
			{
				// Reads two characters at a time as one byte, so "0aFF" gives {0x0A,0xFF} and ""
				// gives an empty array. An odd length or a non-hex character throws.
				int NumberChars = hex.Length;
				byte[] bytes = new byte[NumberChars / 2];
				for (int i = 0; i < NumberChars; i += 2)
					bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
				return bytes;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("Hex_String2ByteArray:" + e.Message);
			}
		}

		public static byte[] text_hex_string2byte_array(string hex_str, ref int array_len)
		{
			// Fills a fixed 1024-byte buffer from lines of space-separated hex tokens, with l
			// counting the bytes written. A token may hold several bytes, so "0A1B 2C" gives 0x0A,
			// 0x1B, 0x2C. array_len gives the valid length and stays 0 whenever null is returned.
			int i, j, k, l=0;
			byte[] dest_byte = new byte[1024];
			array_len = 0;

			try
			{
				// Empty lines, such as the one between '\r' and '\n' of "\r\n", are dropped.
				string[] hex_line = hex_str.Split(new char[2] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);

				if(hex_line.Length == 0)
					return null;

				for(i=0; i<hex_line.Length; i++)
				{
					// Doubled, leading or trailing spaces leave empty tokens, which is_digital
					// rejects, so such a line makes the call return null.
					string[] split_line = hex_line[i].Split(new char[] {' '});
					
					if(split_line.Length == 0)
						return null;

					for(j=0; j<split_line.Length; j++)
					{
						//check is digital string
						if(myGeneral.is_digital(split_line[j], 16) == false)
						{
							return null;
						}

						//check split string's length
						if(((split_line[j]).Length % 2) != 0)
						{
							return null;
						}
						
						//check byte max length;
						byte [] tmp_byte = Hex_String2ByteArray(split_line[j]);
						for (k = 0; k < tmp_byte.Length; k++)
						{
							dest_byte[l++] = tmp_byte[k];
							// After the 1024th byte the buffer is returned at once with array_len
							// 1024, and the rest of the input is not read.
							if(l >= dest_byte.Length)
							{
								//too large
								array_len = l;
								return dest_byte;
							}
						}
					}
				}

				array_len = l;
				return dest_byte;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("text_hex_string2byte_array:" + e.Message);
			}
		}
		#endregion


		#region private function
		//convert string
		public static byte ascii2byte(byte ascii_byte)
		{
			// Maps an ASCII hex digit to its value: '7' gives 7, and 'c' (99) gives 99 - 97 + 10 =
			// 12. Any other byte is returned unchanged.
			try
			{
				byte return_byte=0;
				return_byte= ascii_byte;

				if((return_byte >='0') && (return_byte <='9'))
				{
					return_byte -= 48;
				}
				else if((return_byte >='a') && (return_byte <='f'))
				{
					return_byte -= 97;
					return_byte +=10;
				}
				else if((return_byte >='A') && (return_byte <='F'))
				{
					return_byte -= 65;
					return_byte +=10;
				}
				return return_byte;
			}
			catch(System.Exception e)
			{
				throw new System.Exception("ascii2byte:" + e.Message);
			}
		}
		#endregion
	}
}
