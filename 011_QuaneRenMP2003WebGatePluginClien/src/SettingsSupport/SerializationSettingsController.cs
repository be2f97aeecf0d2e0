/*
 * Generic base that turns settings of type T into an XML string and back with one XmlSerializer
 * per controller. Subclasses decide where the string is kept by providing SettingsStorage.
 */
using System.Xml.Serialization;
using System.IO;
using QuaneRen.MP2003.WebGate.Settings;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport
{
    /// <summary>
    /// контроллер, использующий механизм сериализации
    /// (с использованием класса <typeref>XmlSerializer</typeref>)
    /// для сохранения и загрузки настроек плагина.
    /// </summary>
    public abstract class SerializationSettingsController<T> : CommonSettingsController<T>
    {
        public SerializationSettingsController(ISettingsConsumer<T> eSettingsConsumer)
            :
            base(eSettingsConsumer)
        {
        }

        protected override string SerializeSettings(T settingsToSerialize)
        {
            using (StringWriter strWriter = new StringWriter())
            {
                // StringWriter reports UTF-16, so the XML declaration in the returned string names
                // utf-16.
                serializer.Serialize(strWriter, settingsToSerialize);
                return strWriter.ToString();
            }
        }

        protected override T DeserializeSettings(string settingsString)
        {
            using (StringReader strReader = new StringReader(settingsString))
            {
                // Malformed or mismatched XML makes XmlSerializer throw InvalidOperationException,
                // which passes on to the caller.
                return (T)serializer.Deserialize(strReader);
            }
        }

        /// <summary>
        /// Field initializers run before the base constructor, so the serializer already exists
        /// even if that constructor calls a serialization method.
        /// </summary>
        private XmlSerializer serializer = new XmlSerializer(typeof(T));
    }
}
