namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// Modbus CRC-16 (polynomial 0xA001 reflected, start value 0xFFFF). Every frame, USB or
    /// RS-485, ends in this CRC, low byte first.
    /// </summary>
    public static class CRC
    {
        /// <summary>
        /// Computes the CRC over every byte but the last two and writes it into them, low byte
        /// first. The caller leaves two zero bytes at the end of the frame for it.
        /// </summary>
        public static void CRC16(ref byte[] frame)
        {
            int crc = CRC16(frame, frame.Length);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
        }

        /// <summary>
        /// Returns the CRC over the first length − 2 bytes of buf. The caller stores the low byte
        /// first.
        /// </summary>
        public static int CRC16(byte[] buf, int length)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < length - 2; i++)
            {
                crc ^= buf[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return crc;
        }

        /// <summary>
        /// True when the last two bytes hold the CRC of the bytes before them, low byte first.
        /// </summary>
        public static bool IsCRC16(byte[] reply)
        {
            if (reply == null || reply.Length < 3)
            {
                return false;
            }
            int crc = CRC16(reply, reply.Length);
            return reply[reply.Length - 2] == (byte)crc && reply[reply.Length - 1] == (byte)(crc >> 8);
        }
    }
}
