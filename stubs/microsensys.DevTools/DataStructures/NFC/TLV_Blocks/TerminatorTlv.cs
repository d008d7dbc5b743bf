// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
namespace microsensys.DevTools.DataStructures.NFC.TLV_Blocks
{
    public static class TerminatorTlv
    {
        /// <summary>
        /// The terminator TLV as written after a message: type FE and a zero length byte.
        /// </summary>
        public static byte[] GetAsByteArray()
        {
            return new byte[] { 0xFE, 0x00 };
        }
    }
}
