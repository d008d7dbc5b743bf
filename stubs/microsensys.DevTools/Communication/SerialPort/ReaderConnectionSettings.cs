// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System.IO;
using microsensys.DevTools.Folder;

namespace microsensys.DevTools.Communication.SerialPort
{
    /// <summary>
    /// How the reader is attached, kept as XML in the folder of SpecialFolders. Port types of this
    /// stand-in: 5 TCP, 6 UDP, 7 PCAN; any other, such as the default 4, is a local port.
    /// </summary>
    public class ReaderConnectionSettings
    {
        private const int TcpPort = 5, UdpPort = 6, PCanPort = 7;

        private static string SettingsPath
        {
            get { return Path.Combine(SpecialFolders.MicrosensysDocuments, "ReaderConnectionSettings.xml"); }
        }

        public int InterfaceType { get; set; }
        public int PortType { get; set; }
        public int ProtocolType { get; set; }

        public bool IsTcpReader
        {
            get { return PortType == TcpPort; }
        }

        public bool IsUdpReader
        {
            get { return PortType == UdpPort; }
        }

        public bool IsPCanReader
        {
            get { return PortType == PCanPort; }
        }

        public static bool ExistReaderConnectionSettings()
        {
            return File.Exists(SettingsPath);
        }

        /// <summary>
        /// The saved settings, or null and the error text when they cannot be read.
        /// </summary>
        public static ReaderConnectionSettings Load(out string error)
        {
            ReaderConnectionSettings settings;
            Serializer.XML.LoadFromXML(SettingsPath, out settings, out error);
            return settings;
        }
    }
}
