/*
 * Shared body of the three transaction requests sent to the self-scanning service: the version
 * attributes and the store, workstation and identifier fields. The constructor sets defaults, so a
 * derived request only needs the values for each call filled in before XmlSerializer turns it into
 * request XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Request
{
    using System.Xml;

    public abstract class BaseRequest
    {
        /// <summary>
        /// Every derived request starts as version 1.0.0, identified by workstation, of the
        /// SelfScanning type, and announces one capability, KnownCustomer, marked as not supported.
        /// </summary>
        protected BaseRequest()
        {
            VersionMajor = 1;
            VersionMinor = 0;
            VersionRevision = 0;
            ClientCapabilities = new List<ClientCapabilities>()
                {
                    new ClientCapabilities { Capability = Capability.KnownCustomer, Supported = false },
                };
            IdentifierType = IdentifierType.WorkstationId;
            TransactionType = TransactionType.SelfScanning;
        }

        [XmlAttribute("VersionMajor")]
        public int VersionMajor { get; set; }

        [XmlAttribute("VersionMinor")]
        public int VersionMinor { get; set; }

        [XmlAttribute("VersionRevision")]
        public int VersionRevision { get; set; }

        [XmlElement("RetailStoreId")]
        public string RetailStoreId { get; set; }

        [XmlElement("RetailStoreName")]
        public string RetailStoreName { get; set; }

        [XmlElement("WorkstationId")]
        public string WorkstationId { get; set; }

        [XmlElement("WorkstationName")]
        public string WorkstationName { get; set; }

        [XmlElement("Identifier")]
        public string Identifier { get; set; }

        [XmlElement("IdentifierType")]
        public IdentifierType IdentifierType { get; set; }

        [XmlElement("TransactionType")]
        public TransactionType TransactionType { get; set; }

        /// <summary>
        /// XmlElement on a list writes each entry as its own ClientCapabilities element, with no
        /// wrapping element around them.
        /// </summary>
        [XmlElement("ClientCapabilities")]
        public List<ClientCapabilities> ClientCapabilities { get; set; }
    }
}
