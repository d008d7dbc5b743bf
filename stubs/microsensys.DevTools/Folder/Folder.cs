// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System.IO;

namespace microsensys.DevTools.Folder
{
    public static class Folder
    {
        public static bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Creates the folder and any of its parents that are missing.
        /// </summary>
        public static void Create(string path)
        {
            Directory.CreateDirectory(path);
        }
    }
}
