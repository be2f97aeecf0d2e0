using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// Расширенная информация об опции
    /// </summary>
    public class ExtendedInformationOption
    {
        /// <summary>
        /// Информация об опции 
        /// </summary>
        [XmlElement("Option")]
        public Option Option { get; set; }
    }
}
