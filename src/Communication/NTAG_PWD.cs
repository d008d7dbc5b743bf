/*
 * Holds the tag's read and write passwords, loaded from configuration, and one-byte identifiers
 * that name each password kind.
 */
using System;
using System.Configuration;

namespace TELID200_Configuration_Tool.Communication
{
    /// <summary>
    /// The tag's read and write passwords, hex values from the appSettings of App.config.
    /// </summary>
    public struct NTAG_PWD
    {
        /// <summary>
        /// Parsed as hexadecimal once, when the struct's statics are first used; text that is not
        /// hex makes that first use throw.
        /// </summary>
        public static readonly uint PWD_Read = Convert.ToUInt32(ConfigurationManager.AppSettings["PWD_Read"], 16);
        public static readonly uint PWD_Write = Convert.ToUInt32(ConfigurationManager.AppSettings["PWD_Write"], 16);
    }
    public struct NTAG_PWD_identifier
    {
        /// <summary>
        /// Each identifier is a single distinct bit.
        /// </summary>
        public const byte READ = 0x01;
        public const byte WRITE = 0x02;
        public const byte PRIVACY_MODE = 0x04;
        public const byte Destroy = 0x08;
        public const byte EAS_AFI = 0x10;
        public const byte Read_Area1 = 0x40;
        public const byte Write_Area1 = 0x80;
    }
}
