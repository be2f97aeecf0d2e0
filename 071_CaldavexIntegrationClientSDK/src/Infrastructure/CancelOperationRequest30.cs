/*
 * Cancel-operation request that adds the purchase and cancelled-operation identifiers as XML
 * attributes, and lets callers set the element id through the interface.
 */
using Caldavex.Integration.ClientSDK.Request;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("CancelOperationRequest")]
    public class CancelOperationRequest30 : CancelRequest, ICancelOperationRequest30, IMessageWithPurchase
    {
        [XmlAttribute(AttributeName = "PurchaseID")]
        public string PurchaseId { get; set; }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "CancelOperationID")]
        public string CancelOperationId { get; set; }

        int ICancelOperationRequest30.ElementId
        {
            set { this.ElementId = value; }
        }
    }
}
