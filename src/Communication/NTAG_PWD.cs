namespace TELID200_Configuration_Tool.Communication
{
    public struct NTAG_PWD
    {
        public const uint PWD_Read = 0x63608761;
        public const uint PWD_Write = 0xB9527DD3;
    }
    /// <summary>
    /// Bit masks selecting which password a SET_PASSWORD call targets.
    /// </summary>
    public struct NTAG_PWD_identifier
    {
        public const byte READ = 0x01;
        public const byte WRITE = 0x02;
        public const byte PRIVACY_MODE = 0x04;
        public const byte Destroy = 0x08;
        public const byte EAS_AFI = 0x10;
        /// <summary>
        /// Area 1 read and write use bits 6 and 7.
        /// </summary>
        public const byte Read_Area1 = 0x40;
        public const byte Write_Area1 = 0x80;
    }
}
