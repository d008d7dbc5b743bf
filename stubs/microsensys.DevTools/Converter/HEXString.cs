// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System;
using System.Linq;

namespace microsensys.DevTools.Converter
{
    public static class HEXString
    {
        /// <summary>
        /// Upper-case hex pairs joined by the separator: { 0x01, 0xAB } and " " give "01 AB".
        /// </summary>
        public static string FromByteArray(byte[] bytes, string separator)
        {
            return string.Join(separator, bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Reads the text as a hex number: "31" gives 0x31. Text that is not hex throws.
        /// </summary>
        public static byte ToByte(string text)
        {
            return Convert.ToByte(text, 16);
        }
    }
}
