/*
 * Payment request assembled behind a write-only interface and serialized under a PaymentRequest
 * root. Setters forward to inherited properties. Cheque, card and identifier are created on first
 * read and then reused. Each AddCoupon call appends one coupon.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Identifier;
using Caldavex.Integration.ClientSDK.Request;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("PaymentRequest")]
    public class PaymentRequest32 : PaymentRequest30, IPaymentRequest32, IMessageWithCoupons
    {
        /// <summary>
        /// Written as a Coupons element with one Coupon child per entry. It stays null until the
        /// first AddCoupon call.
        /// </summary>
        [XmlArrayItem("Coupon")]
        public List<CouponInfo> Coupons { get; set; }

        int IPaymentRequest32.ElementId
        {
            set { this.ElementId = value; }
        }

        DateTime IPaymentRequest32.OperationDate
        {
            set { this.OperationDate = value; }
        }

        string IPaymentRequest32.OperationId
        {
            set { this.OperationId = value; }
        }

        string IPaymentRequest32.DeviceLogicalId
        {
            set { this.DeviceLogicalId = value; }
        }

        string IPaymentRequest32.PurchaseId
        {
            set { this.PurchaseId = value; }
        }

        string IPaymentRequest32.Cashier
        {
            set { this.Cashier = value; }
        }

        IRequestCheque IPaymentRequest32.Cheque
        {
            get { return this.Cheque ?? (this.Cheque = new RequestChequeInfo()); }
        }

        IRequestCard IPaymentRequest32.Card
        {
            // Returns the stored card, creating and keeping an empty one when none exists yet.
            get { return this.Card ?? (this.Card = new RequestCardInfo()); }
        }

        IRequestIdentifier IPaymentRequest32.Identifier
        {
            get { return this.Identifier ?? (this.Identifier = new RequestIdentifier()); }
        }

        decimal IPaymentRequest32.Amount
        {
            set { this.Amount = value; }
        }

        /// <summary>
        /// Each call adds a separate coupon, even if the caller gives two coupons the same number.
        /// The list keeps the order of calls, and that is the order written to XML.
        /// </summary>
        IRequestCoupon IPaymentRequest32.AddCoupon()
        {
            if (this.Coupons == null)
            {
                this.Coupons = new List<CouponInfo>();
            }

            var result = new CouponInfo();
            this.Coupons.Add(result);
            return result;
        }
    }
}
