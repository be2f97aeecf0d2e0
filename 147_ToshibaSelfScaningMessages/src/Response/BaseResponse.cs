/*
 * Shared fields of every service response. Status codes are read from XML as plain integers and
 * exposed again as enums through XmlIgnore wrappers, so only the integer form takes part in
 * serialization.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Response
{
    using System.Xml;

    public abstract class BaseResponse
    {
        [XmlAttribute("VersionMajor")]
        public int VersionMajor { get; set; }

        [XmlAttribute("VersionMinor")]
        public int VersionMinor { get; set; }

        [XmlAttribute("VersionRevision")]
        public int VersionRevision { get; set; }

        /// <summary>
        /// With no attribute this is read from an element named RequestId; LoadReceipt uses it as
        /// the receipt id.
        /// </summary>
        public string RequestId { get; set; }

        [XmlElement("StatusCode")]
        public int StatusCode { get; set; }

        [XmlElement("StatusDetailCode")]
        public int StatusDetailCode { get; set; }

        [XmlIgnore]
        public StatusCode StatusCodeEnum
        {
            // A plain cast, so an integer with no named member still converts, to an unnamed enum
            // value, instead of failing.
            get { return (Messages.Response.StatusCode)StatusCode; }
            set { StatusCode = (int)value; }
        }

        [XmlIgnore]
        public StatusDetailCode StatusDetailCodeEnum
        {
            get { return (Messages.Response.StatusDetailCode)StatusDetailCode; }
            set { StatusDetailCode = (int)value; }
        }

        [XmlElement("Identifier")]
        public string Identifier { get; set; }

        [XmlElement("IdentifierType")]
        public Request.IdentifierType IdentifierType { get; set; }
    }
}
