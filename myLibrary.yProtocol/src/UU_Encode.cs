/*
 * Turns up to 512 bytes into uuencoded text lines followed by a decimal byte-sum line, in the form
 * write_ram sends. encode_512 cuts the input into 45-byte chunks. process_line gives each chunk a
 * length character and encodes it three bytes at a time through process_bytes. The returned list
 * holds the lines in order, with the sum line last.
 */
using System;
using System.Text;
using System.Collections;

namespace myLibrary.yProtocol
{
    public class UU_Encode
    {
        /// <summary>
        /// Packs up to three bytes big-endian into 24 bits and emits four 6-bit groups, most
        /// significant first, each plus 32 and with zero mapped to '`'. Example: 41 42 43 gives
        /// groups 16, 20, 9 and 3, which become "04)#".
        /// </summary>
        byte[] process_bytes(byte[] en_bytes)
        {
            try
            {
                int tempval = 0;
                byte tempbyte;
                byte[] temp = new byte[4];
                int i;

                for (i = 0; i < en_bytes.Length; i++)
                {
                    tempval += (en_bytes[i] << (16 - i * 8));
                }

                for (i = 3; i >= 0; i--)
                {
                    tempbyte = (byte)(tempval & 0x3F);
                    tempval >>= 6;
                    if (tempbyte == 0)
                        temp[i] = (byte)'`';
                    else
                        temp[i] = (byte)(tempbyte + 32);
                }

                return temp;
            }
            catch (Exception ex)
            {
                throw new Exception("process_bytes:" + ex.Message);
            }
        }

        byte[] process_line(byte[] en_45, byte d_len)
        {
            try
            {
                // 62 bytes fit the longest line: one length character, 15 groups of four for 45
                // bytes, and '\r'.
                byte[] temp_bytes = new byte[62];
                byte[] b3_bytes = new byte[3];
                byte[] temp;

                int cnt = 0;
                int i = 0;

                if (d_len == 0)
                {
                    temp_bytes[cnt++] = (byte)'`';
                }
                else
                {
                    temp_bytes[cnt++] = (byte)(d_len + 32);
                }

                // Steps three bytes at a time even when d_len is not a multiple of three, so the
                // last group reads the zero padding that encode_512 places after the data. 8 bytes
                // give 3 groups and a 14-byte line.
                while (i < d_len && cnt < temp_bytes.Length)
                {
                    b3_bytes[0] = en_45[i++];
                    b3_bytes[1] = en_45[i++];
                    b3_bytes[2] = en_45[i++];

                    temp = process_bytes(b3_bytes);
                    if (temp != null)
                    {
                        for (int j = 0; j < temp.Length; j++)
                        {
                            temp_bytes[cnt++] = temp[j];
                        }
                    }
                }

                temp_bytes[cnt++] = (byte)'\r';

                byte[] uu_bytes = new byte[cnt];
                for (int j = 0; j < cnt; j++)
                {
                    uu_bytes[j] = temp_bytes[j];
                }
                return uu_bytes;
            }
            catch (Exception ex)
            {
                throw new Exception("process_line:" + ex.Message);
            }
        }

        public ArrayList encode_512(byte[] endata, int enlen)
        {
            try
            {
                ArrayList temp_uubytes_list = new ArrayList();

                //uuencode512
                int ist_count = 0;
                int check_val = 0;

                int len_45 = 45;
                int j;

                byte[] bytes_45 = new byte[45];
                byte[] uu_bytes;
                byte temp_d_len;
                int i;
                // Twelve 45-byte lines hold 540 bytes, so a 512-byte block becomes 11 full lines
                // and one 17-byte line.
                for (i = 0; i < 12 && ist_count < enlen; i++)
                {
                    j = 0;
                    while (j < len_45 && ist_count < enlen)
                    {
                        bytes_45[j] = endata[ist_count++];
                        // The plain sum of the raw bytes as an int, later sent in decimal; 512
                        // bytes of 0xFF give 130560.
                        check_val += bytes_45[j];
                        j++;
                    }

                    temp_d_len = (byte)j;

                    while (j < len_45)
                    {
                        bytes_45[j] = 0;
                        j++;
                    }

                    uu_bytes = process_line(bytes_45, temp_d_len);

                    if (uu_bytes != null)
                    {
                        temp_uubytes_list.Add(uu_bytes);
                    }

                    // A short line ends the block. With enlen 0 no data line is made, and only
                    // "0\r\n" is returned.
                    if (temp_d_len < len_45)
                    {
                        break;
                    }

                }

                string temp_chk_val = check_val.ToString() + "\r\n";

                uu_bytes = Encoding.Default.GetBytes(temp_chk_val);
                temp_uubytes_list.Add(uu_bytes);

                return temp_uubytes_list;
            }
            catch (Exception ex)
            {
                throw new Exception("UU_Encode:" + ex.Message);
            }
        }
    }
}
