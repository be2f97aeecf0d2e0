/*
 * Re-indents an XML string. It parses the text, writes it indented into memory using the SDK's
 * XmlMessageEncoding.Current, and reads it back; malformed input throws from LoadXml.
 */
namespace Caldavex.Integration.ClientSDK
{
    using System.IO;
    using System.Xml;

    internal static class XmlFormatHelper
    {
        public static string FormatXml(string xml)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);

            using (var memoryStream = new MemoryStream())
            using (var xmlTextWriter = new XmlTextWriter(memoryStream, Caldavex.Integration.ClientSDK.Infrastructure.XmlMessageEncoding.Current))
            {
                xmlTextWriter.Formatting = Formatting.Indented;

                xmlDoc.WriteContentTo(xmlTextWriter);
                xmlTextWriter.Flush();
                // Rewinding is needed because the reader starts at the stream's current position,
                // which is at the end after writing.
                memoryStream.Position = 0;

                using (var tr = new StreamReader(memoryStream))
                {
                    return tr.ReadToEnd();
                }
            }
        }
    }
}
