using System.IO;
using System.Xml.Serialization;

namespace Utility
{
    /// <summary>
    /// Reads and writes a settings object as XML (the settings files of SureLock).
    /// </summary>
    public static class ObjectXMLSerializer<T> where T : class
    {
        /// <summary>
        /// Loads the object from an XML file, converting the names of older versions first.
        /// </summary>
        public static T Load(string path)
        {
            string xml = Utils.BackwardCompatibilitySettings(File.ReadAllText(path));
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Serializes the object to XML; writes it to path too when a path is given.
        /// </summary>
        public static string Save(T obj, string path, SerializedFormat format, bool isVerified)
        {
            string xml;
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                xml = writer.ToString();
            }
            if (!string.IsNullOrEmpty(path))
            {
                File.WriteAllText(path, xml, System.Text.Encoding.Unicode);
            }
            return xml;
        }
    }
}
