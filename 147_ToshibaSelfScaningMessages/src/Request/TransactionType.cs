/*
 * Transaction kinds a request can name, serialized as the member name.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Request
{
    public enum TransactionType
    {
        [XmlEnum("SelfScanning")]
        SelfScanning = 0,

        [XmlEnum("OrderPicking")]
        OrderPicking = 1,
    }
}
