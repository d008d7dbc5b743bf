/*
 * Human-readable labels for each step of the reader and tag operations: reading reader info and
 * searching for a tag, reading and writing NDEF messages and configuration profiles, register
 * access, passwords, and the firmware update through SRAM and the bootloader. They are const
 * strings, so code that refers to them gets the text compiled in.
 */
namespace TELID200_Configuration_Tool.Communication
{
    public class CommandNames
    {
        //Transparent read commands
        public const string GET_READER_INFO = "Get Reader Information";
        public const string SET_AUTO_OFF = "Set reader Field Off value";
        public const string STOP_SCRIPT = "STOP Script Command";
        public const string SEARCH_TELID = "TELID Searching";
        public const string START_SEARCH = "Search TELID started";
        public const string GET_NDEF_HEADER = "Get Ndef Header Information";
        public const string GET_NDEF_DATA = "Get Ndef message Data";
        public const string GET_SYNCH_BLOCK = "Get Synch block info";
        public const string NDEF_COMPLETE = "Ndef message read completed";
        public const string GET_CONFIG_PROFILE = "Read Configuration Data";
        public const string GET_CONFIG_COMPLETE = "TELID Config Profile read completed";
        public const string CHECK_PROTECTION_CONFIG = "Check protection register status";
        public const string SELECT = "SELECT";
        public const string GET_RANDOM = "GET_RANDOM";
        public const string SET_PASSWORD_AREA1write = "Set PWD write";
        public const string SET_PASSWORD_AREA1read = "Set PWD read";

        /// <summary>
        /// Labels for writing an NDEF message and for its completion.
        /// </summary>
        public const string SET_NDEF_CONFIG = "NDEFmessage Data write";
        public const string NDEF_WRITE_COMPLETE = "NDEF Message complete";

        /// <summary>
        /// Labels for writing the configuration profile and for its completion.
        /// </summary>
        public const string SET_CONFIG_PROFILE = "Write Configuration Data";
        public const string SET_CONFIG_COMPLETE = "TELID Config profile write complete";

        public const string CHECK_CUSTOM_RECORD = "check Custom Record Format";

        /// <summary>
        /// Labels for reading and writing the tag's configuration register.
        /// </summary>
        public const string READ_REG_CONFIG = "Read Configuration NTAG Register";
        public const string WRITE_REG_CONFIG = "Write Configuration NTAG Register";
        public const string CONFIG_REG_COMPLETE = "";

        /// <summary>
        /// Labels for the firmware-update steps: version read and write, the bootloader start
        /// command and its response, SRAM readiness, data transfer to SRAM and the completion
        /// checks.
        /// </summary>
        public const string READ_RESPONSE_FW_VERSION = "TELID FW Version read information";
        public const string WRITE_REQUEST_FW_VERSION = "write FW Version in EEPROM";
        public const string FW_UPDATE_STARTED = "TELID Update process started";
        public const string WRITE_BL_START = "Write BL_START Command in EEPROM";
        public const string READ_BL_RESPONSE = "Read BL_START Response";
        public const string CHECK_SRAM_READY = "Check SRAM ready";
        public const string WRITE_SRAM_DATA = "Write FW Data to SRAM memory";
        public const string WRITE_FW_COMPLETE = "Checking FW Update complete...";
        public const string CHECK_SRAM_DISABLE = "Check SRAM process success";
        public const string CHECK_BL_FINISH = "Check bootloader process complete";
        public const string FW_UPDATE_COMPLETE = "FW update process complete";

        /// <summary>
        /// Labels for reading the last block and the synch block configuration.
        /// </summary>
        public const string READ_LAST_BLOCK = "Read last block with SYNCH";
        public const string READ_SYNCH_BLOCK = "Read Synch Blcok config";
    }
}
