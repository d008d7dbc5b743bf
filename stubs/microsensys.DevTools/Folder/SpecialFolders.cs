// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System;
using System.IO;

namespace microsensys.DevTools.Folder
{
    public static class SpecialFolders
    {
        /// <summary>
        /// The "microsensys" folder in the user's documents folder, ending in a separator.
        /// </summary>
        public static string MicrosensysDocuments
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "microsensys") + Path.DirectorySeparatorChar; }
        }
    }
}
