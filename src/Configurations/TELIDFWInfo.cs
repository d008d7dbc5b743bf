namespace TELID200_Configuration_Tool.Configurations
{
    /// <summary>
    /// Firmware image plus the header values read from its file.
    /// </summary>
    public class TELIDFWInfo
    {
        // TELID200 firmware update information
        //Firmware version in hex string
        //Firmware file version
        public string Description;
        public string ProductName;
        public string PCode;

        /// <summary>
        /// The three bytes that make up the firmware version string.
        /// </summary>
        public byte FwConfig;
        public byte FwIndex;
        public byte FwBuild;
        //binary firmware data
        public string FWData;
        //MD5 sum
        public string MD5;

        public TELIDFWInfo()
        {
            this.Description = "";
            this.ProductName = "";
            this.PCode = "";
            this.FwConfig = 0x00;
            this.FwIndex = 0x00;
            this.FwBuild = 0x00; 
            this.FWData = string.Empty;
            this.MD5 = "";
        }
        //get firmware ersion in sting format
        public string GetFWversionString()
        {
            // Config 1, index 0x0A, build 3 gives "01_0A_03".
            return string.Format("{0:X2}_{1:X2}_{2:X2}", FwConfig,FwIndex,FwBuild);
        }
    }
}
