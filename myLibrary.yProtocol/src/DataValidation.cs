/*
 * Computes two standalone integrity checks over a slice of a byte array: an 8-bit additive sum,
 * and a 16-bit CRC written big-endian into a buffer the caller supplies. Any exception, such as a
 * read past the array, is rethrown as a plain Exception that keeps only the original message
 * behind a prefix.
 */
using System;

namespace myLibrary.yProtocol
{
    public class DataValidation
    {
        public static byte Checksum(byte[] in_data, int offset, int in_len)
        {
            try
            {
                byte udata = 0;
                int i = 0;
                for (i = 0; i < in_len; i++)
                {
                    // Byte addition wraps modulo 256, so 0xFF plus 0x02 gives 0x01, and an in_len
                    // of zero returns 0.
                    udata += in_data[i + offset];
                }

                return udata;
            }
            catch (Exception ex)
            {
                throw new Exception("DataValidation:Checksum Exception: " + ex.Message);
            }
        }

        public static void CRC_16(byte[] in_data, int offset, int in_len, ref byte[] result_buf)
        {
            try
            {
                int i, j, length;
                int crc_reg = 0;
                length = in_len;
                j = offset;
                // Each byte is shifted into the top of a register that starts at zero and is
                // processed most significant bit first with polynomial 0x1021. Masking keeps the
                // register at 16 bits, and a zero length leaves 0x0000.
                while (--length >= 0)
                {
                    crc_reg ^= (in_data[j++] << 8);
                    crc_reg &= 0xFFFF;
                    for (i = 0; i < 8; i++)
                    {
                        if ((crc_reg & 0x8000) != 0)
                        {
                            crc_reg = ((crc_reg << 1) ^ 0x1021);
                            crc_reg &= 0xFFFF;
                        }
                        else
                        {
                            crc_reg = (crc_reg << 1);
                            crc_reg &= 0xFFFF;
                        }
                    }
                }
                // The high byte goes to result_buf[0], so result_buf needs at least two elements.
                result_buf[0] = (byte)((crc_reg & 0xFF00) >> 8);
                result_buf[1] = (byte)((crc_reg & 0x00FF));
            }
            catch (Exception ex)
            {
                throw new Exception("DataValidation:CRC-16:" + ex.Message);
            }
        }
    }
}
