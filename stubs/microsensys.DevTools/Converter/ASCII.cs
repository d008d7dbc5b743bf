// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System.Text;

namespace microsensys.DevTools.Converter
{
    public static class ASCII
    {
        public static byte[] ToByteArray(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// One character per byte, nothing trimmed: 16 bytes give 16 characters.
        /// </summary>
        public static string FromByteArray(byte[] bytes)
        {
            return Encoding.ASCII.GetString(bytes);
        }
    }
}
