/*
 * User-facing message texts for the tool, held as public static strings.
 */
namespace TELID200_Configuration_Tool.HelperFunctions
{
    public class UIInfoString
    {
        public UIInfoString()
        {
        }

        /// <summary>
        /// The \r\n sequences break the text into separate lines.
        /// </summary>
        public static string RewriteTELIDinfo = "A different TELID® sensor device was found now.\r\nAre you sure to program a different TELID®200 sensor device ?";

        public static string notSupportedReader = "Reader frecuency not supported!!.\r\nPlease check the device. (a Reader HF (13,56Mhz) is needed).\r\nThe application will be closed.";

        public static string BadFormatTELID = "TELID® transponder format invalid!!";
        public static string TELIDnotfound = "TELID® not found";
        public static string ConfigError = "Configuration Data profile read ERROR";
        /// <summary>
        /// ReaderInfo and PortError contain a {0} placeholder and need string.Format with one
        /// argument before display.
        /// </summary>
        public static string ReaderInfo = "Reader connected. ID: {0}";
        public static string NoReader = "No reader connected";
        public static string PortError = "No Reader - {0}";
    }
}
