using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// Базовый класс для всех ответов
    /// Описано в документации
    /// </summary>
    public abstract class BaseResponse
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        protected BaseResponse()
        {
            // Every response is sent as version 1.0.0 unless a caller changes it.
            VersionMajor = 1;
            VersionMinor = 0;
            VersionRevision = 0;
        }

        /// <summary>
        /// Основная версия сообщения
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

        /// <summary>
        /// Основной код состояния
        /// </summary>
        [XmlElement("StatusCode")]
        public int StatusCode { get; set; }

        /// <summary>
        /// Детальный код состояния выполнения
        /// </summary>
        [XmlElement("StatusDetailCode")]
        public int StatusDetailCode { get; set; }

        /// <summary>
        /// Основной код состояния в виде перечисления
        /// </summary>
        [XmlIgnore]
        public StatusCode StatusCodeEnum
        {
            // The cast does not check range. An integer not named in StatusCode gives an unnamed
            // enum value, not an error. Both views share one stored int, so they always agree.
            get { return (StatusCode)StatusCode; }
            set { StatusCode = (int)value; }
        }
    }
}
