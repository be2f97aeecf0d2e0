/*
 * Abstract base that adds a PurchaseID attribute to MessageRequest for the confirm and cancel
 * purchase requests.
 */
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public abstract class CompletePurchaseRequest30 : MessageRequest, IMessageWithPurchase
    {
        [XmlAttribute(AttributeName = "PurchaseID")]
        public string PurchaseId { get; set; }
    }
}
