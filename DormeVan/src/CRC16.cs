/*
 * Computes a 16-bit CRC one byte at a time from a 256-entry table, using the reflected polynomial
 * 0xA001 and start value 0xFFFF, and can append it to a buffer low byte first. A matcher mode
 * watches a byte stream and latches a flag when two consecutive bytes equal, low byte first, the
 * CRC of all bytes before them since the last matcher_reset. Both modes share the running register
 * value, so do not mix matcher calls with addCRC or update on one instance.
 */
namespace DormeVan
{
    class CRC16
    {
        /// <summary>
        /// Each entry is the register left after shifting byte i through eight steps starting from
        /// zero. Every new instance refills the static table with the same values.
        /// </summary>
        public CRC16()
        {
            for (int i = 0; i < 256; i++)
            {
                int k = 0;
                int crc = i;
                for (int j = 0; j < 8; j++)
                {
                    if (((crc ^ k) & 0x0001) == 1)
                        k = (k >> 1) ^ 0xA001;
                    else
                        k = k >> 1;
                    crc >>= 1;
                }
                CRCTable[i] = k;
            }
        }

        private static int[] CRCTable = new int[256];
        
        private int matched;

        private bool isMatched_flag = false;
        public bool isMatched()
        {
            return isMatched_flag;
        }

        byte crcLo1;
        byte crcHi1;
        byte crcLo2;
        byte crcHi2;
        bool isFirstByte = true;


        int value = 0xffff;

        public void reset()
        {
            value = 0xffff;
        }
        public byte getLoByte()
        {
            return (byte)(value & 0xff);
        }

        public byte getHiByte()
        {
            return (byte)((value >> 8) & 0xff);
        }

        public void update(byte aByte)
        {
            // Shifts the register right by eight as unsigned and XORs in the entry picked by the
            // low register byte XOR the input, so the value stays within 16 bits.
            value = ((int)((uint)value >> 8)) ^ CRCTable[((value ^ aByte) & 0xff)];
        }

        public void update(byte[] buf, int len)
        {
            for (int i = 0; i < len; i++)
            {
                update(buf[i]);
            }
        }

        /// <summary>
        /// buf needs two spare bytes past len; for example, len 6 writes indices 6 and 7 and
        /// returns 8.
        /// </summary>
        public int addCRC(ref byte[] buf, int len)
        {
            reset();
            update(buf, len);
            buf[len] = getLoByte();
            buf[len + 1] = getHiByte();
            return len + 2;
        }

        /// <summary>
        /// The first byte after a reset is always taken as data, so a frame needs at least one
        /// payload byte. crcLo1/crcHi1 hold the CRC expected next, and matched records whether its
        /// low byte has already arrived.
        /// </summary>
        public void matcher_update(byte data)
        {
            if (isFirstByte == true)
            {
                update(data);
                crcLo1 = getLoByte();
                crcHi1 = getHiByte();
                isFirstByte = false;
                return;
            }
            byte crcLo0 = getLoByte();
            byte crcHi0 = getHiByte();
            update(data);
            crcLo2 = getLoByte();
            crcHi2 = getHiByte();
            if (matched == 0 && data == crcLo1)
            {
                matched = 1;
            }
            else if (matched == 1 && data == crcHi1)
            {
                // Stays set until matcher_reset.
                isMatched_flag = true;
            }
            else
            {
                // No match, so the current byte may start the CRC of the bytes before it;
                // otherwise the CRC that includes the current byte becomes the new candidate.
                if (data == crcLo0) matched = 1;
                else matched = 0;
                crcLo1 = (matched == 1) ? crcLo0 : crcLo2;
                crcHi1 = (matched == 1) ? crcHi0 : crcHi2;
            }   
        }

        public void matcher_reset()
        {
            reset();
            isFirstByte = true;
            matched = 0;
            isMatched_flag = false;
        }
        
    }
}
