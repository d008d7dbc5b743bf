// Stands in for the reader library (microsensys.DevTools), which is not part of this repository.
using System;
using System.IO;
using System.Xml.Serialization;

namespace microsensys.DevTools.Serializer
{
    public static class XML
    {
        /// <summary>
        /// Reads an object that XmlSerializer wrote. False, and the default value, when the file is
        /// missing or cannot be read as a T.
        /// </summary>
        public static bool LoadFromXML<T>(string path, out T value)
        {
            string error;
            return LoadFromXML(path, out value, out error);
        }

        internal static bool LoadFromXML<T>(string path, out T value, out string error)
        {
            value = default(T);
            try
            {
                using (FileStream stream = File.OpenRead(path))
                    value = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }
    }
}
