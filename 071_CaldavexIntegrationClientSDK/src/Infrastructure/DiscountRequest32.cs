/*
 * Discount request built for XML serialization behind a write-only interface. Callers set the
 * header fields and the offline flag, fill the cheque, card and identifier, which are created on
 * first read, and append payments and coupons. Each Add method creates its list on the first call
 * and returns the new blank entry for the caller to fill. All members forward to inherited
 * properties that the serializer writes under a DiscountRequest root.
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
    [XmlRoot("DiscountRequest")]
    public class DiscountRequest32 : DiscountRequest30, IDiscountRequest32, IMessageWithCoupons
    {
        [XmlArrayItem("Coupon")]
        public List<CouponInfo> Coupons { get; set; }

        int IDiscountRequest32.ElementId
        {
            set { this.ElementId = value; }
        }

        DateTime IDiscountRequest32.OperationDate
        {
            set { this.OperationDate = value; }
        }

        string IDiscountRequest32.OperationId
        {
            set { this.OperationId = value; }
        }

        string IDiscountRequest32.DeviceLogicalId
        {
            set { this.DeviceLogicalId = value; }
        }

        string IDiscountRequest32.PurchaseId
        {
            set { this.PurchaseId = value; }
        }

        string IDiscountRequest32.Cashier
        {
            set { this.Cashier = value; }
        }

        IRequestCheque IDiscountRequest32.Cheque
        {
            // The first read stores a new empty cheque and later reads return it, so edits
            // accumulate on one object.
            get { return this.Cheque ?? (this.Cheque = new RequestChequeInfo()); }
        }

        IRequestCard IDiscountRequest32.Card
        {
            get { return this.Card ?? (this.Card = new RequestCardInfo()); }
        }

        IRequestIdentifier IDiscountRequest32.Identifier
        {
            get { return this.Identifier ?? (this.Identifier = new RequestIdentifier()); }
        }

        /// <summary>
        /// The interface name Offline maps onto the inherited IsOffline property.
        /// </summary>
        bool IDiscountRequest32.Offline
        {
            set { IsOffline = value; }
        }

        IPurchasePay IDiscountRequest32.AddPay()
        {
            // The inherited pay list starts null and is created on the first call. Each call
            // appends one new pay and returns it as IPurchasePay for the caller to fill.
            if (this.PaysSerialized == null)
            {
                this.PaysSerialized = new List<RequestPay22>();
            }

            RequestPay22 pay = new RequestPay22();
            this.PaysSerialized.Add(pay);
            return pay;
        }

        IRequestCoupon IDiscountRequest32.AddCoupon()
        {
            if (this.Coupons == null)
            {
                this.Coupons = new List<CouponInfo>();
            }

            // Each call adds a separate coupon and keeps the order of calls, which is the order
            // the serializer writes them.
            CouponInfo result = new CouponInfo();
            this.Coupons.Add(result);
            return result;
        }
    }
}
