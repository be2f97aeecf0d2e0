/*
 * Holds the transaction number and authorization code that authorization responses add to
 * MessageResponse, each as a nullable typed property paired with a string property that the XML
 * serializer maps to an attribute.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    public abstract class AuthOperationResponse : MessageResponse
    {
        /// <summary>
        /// Свойство доступа к TransactionID в сообщении
        /// </summary>
        [XmlIgnore]
        public long? TransactionID { get; set; }
        [XmlAttribute(AttributeName = "TransactionID")]
        public string TransactionIDValue
        {
            get => TransactionID?.ToString(CultureInfo.InvariantCulture);
            // A missing attribute leaves TransactionID null, while text that long.Parse cannot
            // read under the current culture throws during deserialization.
            set => TransactionID = value == null ? (long?)null : long.Parse(value);
        }

        /// <summary>
        /// Свойство доступа к AuthCode в сообщении
        /// </summary>
        [XmlIgnore]
        public int? AuthCode { get; set; }
        [XmlAttribute(AttributeName = "AuthCode")]
        public string AuthCodeValue
        {
            get => AuthCode?.ToString(CultureInfo.InvariantCulture);
            set => AuthCode = value == null ? (int?)null : int.Parse(value);
        }
    }
}
