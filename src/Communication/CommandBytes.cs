/*
 * Command code bytes that each TransparentCMD builder places second in an ISO 15693 request
 * payload, right after the flags byte.
 */
namespace TELID200_Configuration_Tool.Communication
{
    public class CommandBytes
    {
        //transparent command bytes
        public const byte READ_SINGLE_BLOCK = 0x20;
        public const byte WRITE_SINGLE_BLOCK = 0x21;
        public const byte READ_MULTIPLE_BLOCK = 0x23;
        public const byte SELECT = 0x25;
        public const byte READ_EXT_SINGLE_BLOCK = 0x30;
        public const byte WRITE_EXT_SINGLE_BLOCK = 0x31;
        public const byte READ_EXT_MULTIPLE_BLOCK = 0x33;

        /// <summary>
        /// In the builders for these commands, a manufacturer code byte follows the command byte
        /// and comes before any UID.
        /// </summary>
        public const byte GET_RANDOM_NUMBER = 0xb2;
        public const byte SET_PASSWORD = 0xb3;
        public const byte READ_CONFIG_REGISTER = 0xc0;
        public const byte WRTIE_CONFIG_REGISTER = 0xc1;
        public const byte WRITE_SRAM = 0xd3;
    }
}
