/*
 * Request to confirm a purchase, serialized as ConfirmPurchaseRequest with the inherited
 * PurchaseID attribute. IConfirmPurchaseRequest30 offers write-only setters that forward to the
 * inherited fields, matching the cancel request member for member.
 */
using System;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Request;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    [XmlRoot("ConfirmPurchaseRequest")]
    public class ConfirmPurchaseRequest30 : CompletePurchaseRequest30, IConfirmPurchaseRequest30
    {
        int IConfirmPurchaseRequest30.ElementId { set => ElementId = value; }
        DateTime IConfirmPurchaseRequest30.OperationDate { set => OperationDate = value; }
        string IConfirmPurchaseRequest30.OperationId { set => OperationId = value; }
        string IConfirmPurchaseRequest30.DeviceLogicalId { set => DeviceLogicalId = value; }
        string IConfirmPurchaseRequest30.PurchaseId { set => PurchaseId = value; }
    }
}
