/*
 * Extends RefundRequest with the refunded purchase ID and additional parameters. Callers fill it
 * through IRefundRequest30, whose setters forward to the inherited fields. Card, Identifier and
 * Cheque are created on first access, and AddParameter appends parameter objects for the caller to
 * fill.
 */
using System.Xml.Serialization;
using System;
using Caldavex.Integration.ClientSDK.Request;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Identifier;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot(nameof(RefundRequest))]
    public class RefundRequest30 : RefundRequest, IRefundRequest30
    {
        [XmlAttribute]
        public string RefundPurchaseID { get; set; }
        /// <summary>
        /// Serialized as a child element; it stays null until AddParameter is first called.
        /// </summary>
        public RequestAdditionalParams Params { get; set; }

        int IRefundRequest30.ElementId { set { ElementId = value; } }
        DateTime IRefundRequest30.OperationDate { set { OperationDate = value; } }
        string IRefundRequest30.OperationId { set { OperationId = value; } }
        string IRefundRequest30.DeviceLogicalId { set { DeviceLogicalId = value; } }
        int IRefundRequest30.RefundTransactionId { set { RefundTransactionID = value; } }
        string IRefundRequest30.PurchaseId { set { PurchaseId = value; } }
        string IRefundRequest30.Cashier { set { Cashier = value; } }
        /// <summary>
        /// Once this getter creates the object it is non-null, so it is written out even if the
        /// caller sets nothing on it.
        /// </summary>
        IRequestCard IRefundRequest30.Card => Card ?? (Card = new RequestCardInfo());
        IRequestIdentifier IRefundRequest30.Identifier => Identifier ?? (Identifier = new RequestIdentifier());
        IRequestCheque IRefundRequest30.Cheque => Cheque ?? (Cheque = new RequestChequeInfo());
        string IRefundRequest30.RefundPurchaseId {set { RefundPurchaseID = value; }}

        IRequestAdditionalParam IRefundRequest30.AddParameter()
        {
            if(Params == null)
            {
                Params = new RequestAdditionalParams();  
            }
            // Each call appends a new entry, even when an equal one exists, and returns it for the
            // caller to fill.
            var param = new RequestAdditionalParam();
            Params.ParamsList.Add(param);
            return param;
        }
    }
}
