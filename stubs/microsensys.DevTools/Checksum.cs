// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System.Collections.Generic;

namespace microsensys.DevTools
{
    /// <summary>
    /// CRC-16 of ISO/IEC 13239, as ISO 15693 uses it: polynomial 0x8408 (reflected), start 0xFFFF,
    /// the result inverted and sent low byte first.
    /// </summary>
    public static class Checksum
    {
        public static byte[] GetCRC16(List<byte> data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                    crc = (ushort)((crc & 0x0001) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1);
            }
            crc = (ushort)~crc;
            return new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8) };
        }

        /// <summary>
        /// The data followed by its two CRC bytes when append is true, else the two CRC bytes alone.
        /// </summary>
        public static byte[] GetCRC16(byte[] data, bool append)
        {
            List<byte> result = new List<byte>(data);
            byte[] crc = GetCRC16(result);
            if (!append)
                return crc;
            result.AddRange(crc);
            return result.ToArray();
        }
    }
}
