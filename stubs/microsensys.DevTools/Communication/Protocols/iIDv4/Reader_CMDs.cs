// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
namespace microsensys.DevTools.Communication.Protocols.iIDv4
{
    /// <summary>
    /// Command codes of the reader's own (v4) frames, as the stand-in reader reads them.
    /// </summary>
    public static class Reader_CMDs
    {
        public const byte GetHardwareInformation = 0x01;
        public const byte StopScript = 0x02;
        /// <summary>
        /// Data 30 00 switches the field off.
        /// </summary>
        public const byte GetSetRFState = 0x03;
        internal const byte GetReaderID = 0x04;
    }

    public static class StdParams
    {
        public const byte GET_byte = 0x20;
    }
}
