// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System;
using System.IO;
using microsensys.DevTools.Folder;

namespace microsensys.DevTools
{
    /// <summary>
    /// Writes a log file, named after the program and the time it started, in the folder of
    /// SpecialFolders. Every line starts with the time it was written.
    /// </summary>
    public static class Tracer
    {
        private static readonly object sync = new object();
        private static StreamWriter writer;

        public static void Initialize(string name)
        {
            lock (sync)
            {
                Directory.CreateDirectory(SpecialFolders.MicrosensysDocuments);
                string path = Path.Combine(SpecialFolders.MicrosensysDocuments, string.Format("{0}_{1:yyyyMMdd_HHmmss}.log", name, DateTime.Now));
                writer = new StreamWriter(path, true) { AutoFlush = true };
            }
        }

        public static void WriteLine(string text)
        {
            lock (sync)
            {
                if (writer != null)
                    writer.WriteLine("{0:HH:mm:ss.fff} {1}", DateTime.Now, text);
            }
        }

        public static void WriteCMD_Result(byte result, string text)
        {
            WriteLine(string.Format("Result {0}: {1}", result, text));
        }

        public static void Dispose()
        {
            lock (sync)
            {
                if (writer != null)
                    writer.Dispose();
                writer = null;
            }
        }
    }
}
