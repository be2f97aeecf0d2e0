/*
 * Kinds of identifier that a request or response may carry; each member is written in XML under
 * its own name.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Request
{
    public enum IdentifierType
    {
        [XmlEnum("WorkstationId")]
        WorkstationId = 0,

        [XmlEnum("CustomerCode")]
        CustomerCode = 1,

        [XmlEnum("OrderId")]
        OrderId = 2,
    }
}
