/*
 * Start block addresses on the tag for NDEF, custom and calibration data, the synch block and the
 * profile configuration.
 */
namespace TELID200_Configuration_Tool.Communication
{
    public class InfoAddress
    {
        public const byte Start_NDEFData_Block = 0x04;
        public const byte Start_CustomData_Block = 0x40;
        public const byte Start_Calibration_Block = 0xab;
        public const byte Ntag_SynchBlock = 0x38;
        /// <summary>
        /// An int, because 0x100 does not fit in a byte.
        /// </summary>
        public const int Start_ProfileConfig_Block = 0x100;
    }
}
