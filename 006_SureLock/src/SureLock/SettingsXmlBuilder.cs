/*
 * Turns settings into small indented UTF-8 XML strings with no XML declaration, and sends a text
 * payload over a pipe. Both builders write a root element and its child elements through an
 * XmlWriter into a MemoryStream, flush it, then decode the stream's bytes back into a string.
 * Element names and the pipe target come from StringTable.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml;

internal sealed class SettingsXmlBuilder
{
    public static void SendPayload(string payload)
    {
        PipeMessageSender sender = new PipeMessageSender();
        // Each call creates a new sender and passes the number 1000 as the third argument.
        sender.SendPipeMessage(payload, StringTable.rq(-586880384), 1000);
    }

    public static string BuildFlagsXml(bool firstFlag, bool secondFlag)
    {
        System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
        settings.Encoding = Encoding.UTF8;
        settings.Indent = true;
        settings.OmitXmlDeclaration = true;
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, settings);
        writer.WriteStartDocument();
        writer.WriteStartElement(StringTable.rq(-586880337));
        // bool.ToString gives "True" or "False", and ToLower turns these into "true" or "false",
        // the lowercase form XML uses for booleans.
        writer.WriteElementString(StringTable.rq(-586880327), firstFlag.ToString().ToLower());
        writer.WriteElementString(StringTable.rq(-586880313), secondFlag.ToString().ToLower());
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flushing before reading the stream makes sure buffered output is included in the bytes.
        writer.Flush();
        // The array allocated here is replaced by the one ToArray returns on the next line.
        byte[] bytes = new byte[stream.Length];
        bytes = stream.ToArray();
        string result = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        bytes = null;
        stream.Flush();
        stream.Close();
        return result;
    }

    public static string BuildExePathsXml(ObservableCollection<SureLockWin8.Model.ApplicationSettingsModel> applications)
    {
        XmlWriter writer; System.IO.MemoryStream stream; XmlWriterSettings settings; byte[] bytes; int index; string result;
        // An empty collection returns a fixed string from the table instead of building an XML
        // document.
        if (applications.Count == 0)
        {
            result = StringTable.rq(-586880295);
        }
        else
        {
            settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            stream = new System.IO.MemoryStream();
            writer = XmlWriter.Create(stream, settings);
            writer.WriteStartDocument();
            writer.WriteStartElement(StringTable.rq(-586880276));
            // Writes one child element per application, in collection order, so duplicate paths
            // appear more than once.
            for (index = 0; index < applications.Count; index++)
            {
                writer.WriteElementString(StringTable.rq(-586880262), applications[index].ExePath);
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            bytes = new byte[stream.Length];
            bytes = stream.ToArray();
            result = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            bytes = null;
            stream.Flush();
            stream.Close();
        }
        return result;
    }

}
