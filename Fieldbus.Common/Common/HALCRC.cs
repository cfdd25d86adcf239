namespace Fieldbus.Common.Common
{
    /// <summary>
    /// Checksums of the device frame: CRC-8 of the header and CRC-32 of the data.
    /// </summary>
    public static class HALCRC
    {
        /// <summary>
        /// CRC-8, polynomial 0x07, initial value 0, no reflection, no final XOR.
        /// </summary>
        public static byte CalculateCRC8(byte[] data)
        {
            byte crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// CRC-32/MPEG-2: polynomial 0x04C11DB7, initial value 0xFFFFFFFF, no reflection, no final XOR.
        /// </summary>
        public static uint Calculate(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= (uint)b << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
                }
            }
            return crc;
        }
    }
}
