/*
 * Serializes settings into small indented XML strings and sends text to another process over the
 * "SureLockPipe" named pipe through PipeClient. Each builder writes to a MemoryStream through an
 * XmlWriter, flushes, and decodes the bytes as UTF-8.
 */
using System;
using System.Text;
using System.IO;
using SureLockWin8.Pipe;
using System.Xml;
using System.Collections.ObjectModel;
using SureLockWin8.Model;

namespace SureLockWin8.Common
{
    class Message
    {
        public static void SendMessage(string message)
        {
            PipeClient pipeClient = new PipeClient();
            pipeClient.Send(message, "SureLockPipe", 1000);
        }

        public static string getTaskbarSettingsXml(bool taskManagerValue, bool endTaskValue)
        {
            XmlWriterSettings writerSetting = new XmlWriterSettings();
            writerSetting.Encoding = Encoding.UTF8;
            writerSetting.Indent = true;
            // With the declaration omitted, WriteStartDocument writes no <?xml ...?> line.
            writerSetting.OmitXmlDeclaration = true;
            MemoryStream mem = new MemoryStream();
            XmlWriter writer = XmlWriter.Create(mem, writerSetting);
            writer.WriteStartDocument();

            writer.WriteStartElement("TaskbarSettings");
            // bool.ToString gives "True" or "False"; lowering yields the XML boolean forms, so
            // true and false give <TaskManager>true</TaskManager> and <EndTask>false</EndTask>.
            writer.WriteElementString("TaskManager", taskManagerValue.ToString().ToLower());
            writer.WriteElementString("EndTask", endTaskValue.ToString().ToLower());
            writer.WriteEndElement();
            writer.WriteEndDocument();

            // Flush pushes the writer's buffered output into mem; without it the bytes read next
            // would be incomplete.
            writer.Flush();
            byte[] mybyte = new byte[mem.Length];
            mybyte = mem.ToArray();
            String settings = Encoding.UTF8.GetString(mybyte, 0, mybyte.Length);
            mybyte = null;
            mem.Flush();
            mem.Close();

            return settings;
        }



        public static string getAllowedAppsXml(ObservableCollection<ApplicationSettingsModel> AllowedApplication)
        {
            // An empty collection yields the literal "None" instead of an empty <AllowedApps/>
            // element, so readers must check for that string; a null collection throws here.
            if (AllowedApplication.Count == 0)
                return "None";

            XmlWriterSettings writerSetting = new XmlWriterSettings();
            writerSetting.Encoding = Encoding.UTF8;
            writerSetting.Indent = true;
            writerSetting.OmitXmlDeclaration = true;
            MemoryStream mem = new MemoryStream();
            XmlWriter writer = XmlWriter.Create(mem, writerSetting);
            writer.WriteStartDocument();

            writer.WriteStartElement("AllowedApps");
            for (int i = 0; i < AllowedApplication.Count; i++)
            {
                // One Application element per entry, in collection order, duplicates included.
                writer.WriteElementString("Application", AllowedApplication[i].ExePath);
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();

            writer.Flush();
            byte[] mybyte = new byte[mem.Length];
            mybyte = mem.ToArray();
            String settings = Encoding.UTF8.GetString(mybyte, 0, mybyte.Length);
            mybyte = null;
            mem.Flush();
            mem.Close();

            return settings;
        }
    }
}
