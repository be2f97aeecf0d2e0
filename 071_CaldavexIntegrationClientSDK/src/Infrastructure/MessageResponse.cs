/*
 * Base for every server response. It holds the ElementID, ErrorCode, ErrorMessage, DeviceLogicalID
 * and OperationID attributes, plus the raw XML text that XmlMessageSerializationHelper.Deserialize
 * stores after reading. Typed properties are marked XmlIgnore and paired with string or int
 * facades, and those facades are what the serializer actually reads and writes.
 */
using System.Globalization;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public abstract class MessageResponse : IMessageXmlText, ISecuredMessage
    {  
        /// <summary>
        /// Свойство доступа к ElementID в сообщении (если значение отсутствует - null)
        /// </summary>
        /// <value>The id of the elementid attribute.</value>
        [XmlIgnore]
        public int? ElementId { get; set; }
        [XmlAttribute(AttributeName = "ElementID")]
        public string ElementIdValue
        {
            get => ElementId?.ToString(CultureInfo.InvariantCulture);
            // A missing attribute leaves ElementId null, while non-numeric text makes int.Parse
            // fail and deserialization throw.
            set => ElementId = value == null ? (int?)null : int.Parse(value);
        }

        /// <summary>
        /// Свойство доступа к ErrorCode в сообщении
        /// </summary>
        [XmlIgnore]
        public ErrorCode ErrorCode { get; set; }
        [XmlAttribute("ErrorCode")]
        public int ErrorCodeFacade
        {
            get => (int)ErrorCode;
            // The cast accepts any integer, including values that no ErrorCode member names, and
            // keeps them unchanged.
            set => ErrorCode = (ErrorCode)value;
        }

        /// <summary>
        /// Свойство доступа к ErrorMessage в сообщении
        /// </summary>
        [XmlAttribute]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Свойство доступа к DeviceLogicalID в сообщении
        /// </summary>
        [XmlAttribute]
        public string DeviceLogicalID { get; set; }

        /// <summary>
        /// Свойство доступа к OperationID в сообщении
        /// </summary>
        [XmlAttribute]
        public string OperationID { get; set; }

        /// <summary>
        /// Свойство доступа к XmlText сообщения
        /// </summary>
        [XmlIgnore]
        public string XmlText { get; set; }
    }
}
