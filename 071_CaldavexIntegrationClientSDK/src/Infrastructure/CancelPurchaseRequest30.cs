/*
 * Request to cancel a purchase, serialized as CancelPurchaseRequest with the PurchaseID attribute
 * from CompletePurchaseRequest30. ICancelPurchaseRequest30 exposes only setters that forward to
 * the inherited fields, so callers fill the request without reading it back.
 */
using Caldavex.Integration.ClientSDK.Request;
using System;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    [XmlRoot("CancelPurchaseRequest")]
    public class CancelPurchaseRequest30 : CompletePurchaseRequest30, ICancelPurchaseRequest30
    {
        int ICancelPurchaseRequest30.ElementId { set => ElementId = value; }
        DateTime ICancelPurchaseRequest30.OperationDate { set => OperationDate = value; }
        string ICancelPurchaseRequest30.OperationId { set => OperationId = value; }
        string ICancelPurchaseRequest30.DeviceLogicalId { set => DeviceLogicalId = value; }
        string ICancelPurchaseRequest30.PurchaseId { set => PurchaseId = value; }
    }
}
