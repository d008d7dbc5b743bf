/*
 * One-letter product codes for TELID models, and description strings for several of them.
 */
namespace TELID200_Configuration_Tool.HelperFunctions
{
    public class TELIDProductCodes
    {
        /// <summary>
        /// Each model has its own letter, and no two codes share a value.
        /// </summary>
        public const string TELID_200m = "A";
        public const string TELID_21Xm = "B";
        public const string TELID_243m = "E";
        public const string TELID_26Xm = "G";
        public const string TELID_25Xm = "H";
        public const string TELID_29Xm = "J";
    }

    public class TELID_Info_Strings
    {
         /// <summary>
         /// Plain descriptive text; TELID_211_m differs from TELID_21x_m only by adding high
         /// precision temperature.
         /// </summary>
         public const string TELID200m = "Sensor transponder with RFID / NFC contactless communication interface";
         public const string TELID_21x_m = "Passive temperature sensor transponder, support UID and data storage.";
         public const string TELID_211_m = "Passive temperature sensor transponder, support UID, data storage and high precision temperature.";
         public const string TELID_24x_m = "Passive preassure sensor transponder, support UID, data storage.";
         public const string TELID_290_m = "Multi-Sensor transponder supporting measurement of temperature, relative humidity and env. pressure";
    }
}
