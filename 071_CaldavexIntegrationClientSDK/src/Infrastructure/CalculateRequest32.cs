/*
 * Builds a calculate request for XML serialization behind a write-only interface. A caller sets
 * the header fields, fills the cheque, card and identifier objects, which are created on first
 * read, and appends coupons one at a time. Every interface member forwards to the inherited public
 * properties, which are what the serializer writes.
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
    /// <summary>
    /// The root element has the unversioned name, so this class and its base produce the same
    /// element name.
    /// </summary>
    [XmlRoot("CalculateRequest")]
    public class CalculateRequest32 : CalculateRequest30, ICalculateRequest32, IMessageWithCoupons
    {

        /// <summary>
        /// Written as a Coupons wrapper element with one Coupon child per entry, and a null list
        /// writes nothing.
        /// </summary>
        [XmlArrayItem("Coupon")]
        public List<CouponInfo> Coupons { get; set; }

        int ICalculateRequest32.ElementId
        {
            set { this.ElementId = value; }
        }

        DateTime ICalculateRequest32.OperationDate
        {
            set { this.OperationDate = value; }
        }

        string ICalculateRequest32.OperationId
        {
            set { this.OperationId = value; }
        }

        string ICalculateRequest32.DeviceLogicalId
        {
            set { this.DeviceLogicalId = value; }
        }

        string ICalculateRequest32.PurchaseId
        {
            set { this.PurchaseId = value; }
        }

        string ICalculateRequest32.Cashier
        {
            set { this.Cashier = value; }
        }

        IRequestCheque ICalculateRequest32.Cheque
        {
            // The first read creates and stores an empty cheque, and later reads return that same
            // instance, so callers fill it in place.
            get { return this.Cheque ?? (this.Cheque = new RequestChequeInfo()); }
        }

        IRequestCard ICalculateRequest32.Card
        {
            get { return this.Card ?? (this.Card = new RequestCardInfo()); }
        }

        IRequestIdentifier ICalculateRequest32.Identifier
        {
            get { return this.Identifier ?? (this.Identifier = new RequestIdentifier()); }
        }

        /// <summary>
        /// Creates the list on first use, appends a blank coupon and returns it so the caller can
        /// set its number. Duplicate numbers are not checked.
        /// </summary>
        IRequestCoupon ICalculateRequest32.AddCoupon()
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
