/*
 * One capability flag sent in a request, pairing a Capability value with whether the client
 * supports it; each enum member is written under its own name.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Request
{
    using System.Xml;

    public class ClientCapabilities
    {
        [XmlElement("Capability")]
        public Capability Capability { get; set; }

        public bool Supported { get; set; }
    }

    public enum Capability
    {
        [XmlEnum("KnownCustomer")]
        KnownCustomer = 0,

        [XmlEnum("ApplicationIdentifiers")]
        ApplicationIdentifiers = 1,
    }
}
