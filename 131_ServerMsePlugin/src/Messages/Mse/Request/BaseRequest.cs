using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// Базовый класс для всех запросов
    /// Описано в документации
    /// </summary>
    public abstract class BaseRequest
    {
        /// <summary>
        /// Основная версия сообщения.
        /// </summary>
        [XmlAttribute("VersionMajor")]
        public int VersionMajor { get; set; }

        /// <summary>
        /// Второстепенная версия сообщения
        /// </summary>
        [XmlAttribute("VersionMinor")]
        public int VersionMinor { get; set; }

        /// <summary>
        /// Версия пересмотра сообщения
        /// </summary>
        [XmlAttribute("VersionRevision")]
        public int VersionRevision { get; set; }
    }
}
