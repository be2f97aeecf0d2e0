/*
 * Reuses PaymentRequest20 unchanged, Amount attribute included, under the same root.
 */
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot(nameof(PaymentRequest))]
    public class PaymentRequest30 : PaymentRequest20
    {
    }
}
