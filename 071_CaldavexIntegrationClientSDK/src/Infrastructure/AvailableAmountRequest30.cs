/*
 * Adapts the shared AvailableAmountRequest to IAvailableAmountRequest30 and is serialized under
 * the AvailableAmountRequest root element. Callers fill the request through write-only setters
 * that forward to the inherited fields.
 */
using Caldavex.Integration.ClientSDK.Request;
using System;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot(nameof(AvailableAmountRequest))]
    public class AvailableAmountRequest30 : AvailableAmountRequest, IAvailableAmountRequest30
    {
        int IAvailableAmountRequest30.ElementId { set { ElementId = value; } }
        DateTime IAvailableAmountRequest30.OperationDate { set { OperationDate = value; } }
        string IAvailableAmountRequest30.OperationId { set { OperationId = value; } }
        string IAvailableAmountRequest30.DeviceLogicalId { set { DeviceLogicalId = value; } }
        string IAvailableAmountRequest30.Cashier { set { Cashier = value; } }
        string IAvailableAmountRequest30.PurchaseId { set { PurchaseId = value; } }
        /// <summary>
        /// Cheque, Card and Identifier are created on first access and then kept, so the caller
        /// fills them in place. Once created they are no longer null.
        /// </summary>
        ClientSDK.Cheque.IRequestCheque IAvailableAmountRequest30.Cheque => Cheque ?? (Cheque = new RequestChequeInfo());
        ClientSDK.Card.IRequestCard IAvailableAmountRequest30.Card => Card ?? (Card = new RequestCardInfo());
        ClientSDK.Identifier.IRequestIdentifier IAvailableAmountRequest30.Identifier => Identifier ?? (Identifier = new RequestIdentifier());
    }
}
