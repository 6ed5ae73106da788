namespace myLibrary.yProtocol
{
    /// <summary>
    /// Reflected CRC-16 with polynomial 0xA001 and initial value 0xFFFF. The table is static but is
    /// rebuilt by every constructor call.
    /// </summary>
    class CRC16
    {
        static int[] CRCTable = new int[256];

        int value = 0xFFFF;

        bool isFirstByte = true;

        int matched = 0;
        public bool isMatched() { return isMatched_flag; }
        bool isMatched_flag = false;
        byte crcLo1;
        byte crcHi1;
        byte crcLo2;
        byte crcHi2;

        public CRC16()
        {
            for (int i = 0; i < 256; i++)
            {
                int CRC = 0, C = i;
                for (int j = 0; j < 8; j++)
                {
                    if (((CRC ^ C) & 0x0001) == 1)
                    {
                        CRC = (CRC >> 1) ^ 0xA001;
                    }
                    else
                    {
                        CRC >>= 1;
                    }
                    C >>= 1;
                }
                CRCTable[i] = CRC;
            }
        }

        public void reset() { value = 0xFFFF; }

        /// <summary>
        /// Get the low byte of the CRC.
        /// </summary>
        public byte getLoByte() { return (byte)(value & 0xFF); }
        /// <summary>
        /// Get the high byte of the CRC.
        /// </summary>
        public byte getHiByte() { return (byte)((value >> 8) & 0xFF); }

        /// <summary>
        /// Update the CRC with a single byte.
        /// </summary>
        /// <param name="aByte"></param>
        public void update(byte aByte) { value = (value >> 8) ^ CRCTable[(value & 0xFF) ^ (aByte & 0xFF)]; }

        /// <summary>
        /// Update the CRC with an array of bytes.
        /// </summary>
        /// <param name="buf">The array of bytes.</param>
        public void update(byte[] buf, int len)
        {
            for (int i = 0; i < len; ++i)
                update(buf[i]);
        }

        /// <summary>
        /// Wraper around reset, updtate and getLoByte and getHiByte.
        /// This method also appends the CRC to the buffer passed by the caller.
        /// </summary>
        /// <param name="buf">The array of bytes over which to compute the CRC and to which the function will append the CRC.</param>
        /// <returns>The length of the buffer so that the caller does not have to compute it again.</returns>
        public int addCRC(ref byte[] buf, int len)
        {
            // buf needs room for two more bytes after len; the CRC is added low byte first.
            reset();
            update(buf, len);
            buf[len] = getLoByte();
            buf[len + 1] = getHiByte();
            return len + 2;
        }

        /// <summary>
        /// Watches a byte stream for a point where the next two bytes equal the low and then the
        /// high byte of the running CRC of the bytes before them. After a match isMatched stays
        /// true until matcher_reset.
        /// </summary>
        public void matcher_update(byte data)
        {
            //match CRC
            if (isFirstByte)
            {
                update(data);
                crcLo1 = getLoByte();
                crcHi1 = getHiByte();

                isFirstByte = false;

            }
            else
            {
                byte crcLo0 = getLoByte();
                byte crcHi0 = getHiByte();
                update(data);
                crcLo2 = getLoByte();
                crcHi2 = getHiByte();

                //find 1 
                if ((matched == 0) && (data == crcLo1))
                {
                    matched = 1;
                }
                //find 2
                else if ((matched == 1) && (data == crcHi1))
                {
                    isMatched_flag = true;
                }
                else
                {
                    // If there is no match here, the current byte may itself be the start of the
                    // next CRC, so it is checked against the CRC of the bytes before it.
                    matched = (data == crcLo0) ? 1 : 0;
                    crcLo1 = (matched == 1) ? crcLo0 : crcLo2;
                    crcHi1 = (matched == 1) ? crcHi0 : crcHi2;
                }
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
