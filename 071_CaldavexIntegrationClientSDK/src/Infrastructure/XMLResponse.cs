/*
 * Base for XML protocol responses that carry ErrorCode and ErrorMessage as child elements rather
 * than attributes, as MessageResponse does. The version string passes through to
 * XmlProtocolMessage.
 */
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public abstract class XMLResponse : XmlProtocolMessage
    {
        #region Constructor

        protected XMLResponse(string version)
            : base(version) { }

        #endregion

        /// <summary>
        /// Код ошибки. Элемент присутствует, только если ответ является сообщением об ошибке.
        /// </summary>
        [XmlElement("ErrorCode")]
        public int ErrorCodeFacade
        {
            get => (int)ErrorCode;
            // Any integer is cast to ErrorCode without checking that a matching member exists.
            set => ErrorCode = (ErrorCode)value;
        }

        [XmlIgnore]
        public ErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Сообщение об ошибке. Элемент присутствует, только если ответ является сообщением об ошибке.
        /// </summary>
        [XmlElement]
        public string ErrorMessage { get; set; }
    }
}
