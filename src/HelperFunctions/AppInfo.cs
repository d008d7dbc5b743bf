/*
 * Provides the application name, the assembly's version string and the local updates folder path.
 */
using microsensys.DevTools.Folder;
using System.Reflection;

namespace TELID200_Configuration_Tool.HelperFunctions
{
    public struct AppInfo
    {
        public const string APP_NAME = "TELID®200 configuration tool";
        public static string GetBuildVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        /// <summary>
        /// Built by plain concatenation, so the path is correct only if MicrosensysDocuments ends
        /// in a separator.
        /// </summary>
        public static string Localfilepath = SpecialFolders.MicrosensysDocuments + @"TELID200 Config Tool\updates";
    }
}
