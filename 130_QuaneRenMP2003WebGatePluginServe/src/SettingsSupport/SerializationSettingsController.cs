/*
 * Turns settings of type T into an XML string and back with one XmlSerializer built per
 * controller, leaving storage of the string to subclasses through the base controller.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using QuaneRen.MP2003.WebGate.Settings;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.SettingsSupport
{
	public abstract class SerializationSettingsController<T>: CommonSettingsController<T>
	{
        private XmlSerializer serializer = new XmlSerializer(typeof(T));

        public SerializationSettingsController(ISettingsConsumer<T> eSettingsConsumer)
            : base(eSettingsConsumer)
        {
        }

        protected override string SerializeSettings(T settingsToSerialize)
        {
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, settingsToSerialize);
                return writer.ToString();
            }
        }

        protected override T DeserializeSettings(string settingsString)
        {
            using (StringReader reader = new StringReader(settingsString))
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // The reader throws on any DTD, and the null resolver keeps it from loading
                // external resources while parsing.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                readerSettings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(reader, readerSettings))
                {
                    // XmlSerializer throws if the XML does not match the shape of T.
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
        }
	}
}
