/*
 * Converts message objects to XML text and back through a caller-supplied XmlSerializer, always
 * passing through UTF-8 bytes from XmlMessageEncoding. Serialization writes no namespace
 * declarations and, by default, no XML declaration or indentation. Deserialization also stores the
 * input text on any message that implements IMessageXmlText.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public static class XmlMessageSerializationHelper
    {
        public static string Serialize(XmlSerializer serializer, object messageObject, bool xmlDeclaration = false, bool newLinesIndentNeeded = false)
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding its
            // default xsi and xsd declarations to the root element.
            namespaces.Add(string.Empty, string.Empty);

            // Replace normalizes line breaks inside written text, and CheckCharacters makes
            // writing fail on characters that XML does not allow.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings
            {
                CheckCharacters = true,
                NewLineHandling = NewLineHandling.Replace,
                Encoding = XmlMessageEncoding.Current,
                OmitXmlDeclaration = !xmlDeclaration,
                Indent = newLinesIndentNeeded,
                IndentChars = "\t"
            };

            using (MemoryStream ms = new MemoryStream())
            using (XmlWriter xmlWriter = XmlWriter.Create(ms, xmlWriterSettings))
            {
                serializer.Serialize(xmlWriter, messageObject, namespaces);
                return XmlMessageEncoding.GetString(ms.ToArray());
            }
        }

        public static object Deserialize(XmlSerializer serializer, string xmlMessage)
        {
            using (MemoryStream ms = new MemoryStream(XmlMessageEncoding.GetBytes(xmlMessage)))
            {
                ms.Position = 0;
                object messageObject = serializer.Deserialize(ms);
                if (messageObject is IMessageXmlText messageWithXmlText)
                {
                    // The exact input string is stored, not a re-serialized form, so XmlText
                    // matches the received text character for character.
                    messageWithXmlText.XmlText = xmlMessage;
                }
                return messageObject;
            }
        }
    }
}
