/*
 * Deserializes a protocol 3.2 XMLResponse document and presents its contents through IResponse32.
 * XmlSerializer fills one public list per operation kind from wrapper elements such as Deposits or
 * Calculates. Each IResponse32 property wraps its list in a typed response collection on first
 * access. It keeps that collection in a private field, so later calls return the same object.
 * Version, error code and error message come from the base class.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Response;
using Caldavex.Integration.ClientSDK.Response.Collections;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("XMLResponse")]
    public class XmlResponse32 : XmlResponseSecured, IResponse32
    {
        /// <summary>
        /// Caches for the eleven wrapped collections; each remains null while its source list is
        /// null or empty.
        /// </summary>
        private IDeposit32Responses depositResponses;
        private IRefund32Responses refundResponses;
        private IPayment32Responses paymentResponses;
        private IDiscount32Responses discountResponses;
        private ICalculate32Responses calculateResponses;
        private IConfirmPurchase32Responses confirmPurchaseResponses;
        private ICancelPurchase32Responses cancelPurchaseResponses;
        private IBalance32Responses balanceResponses;
        private ICardReplace32Responses cardReplaceResponses;
        private IAvailableAmount32Responses availableAmountResponses;
        private ICancelOperation32Responses cancelOperationResponses;

        /// <summary>
        /// Passes "3.2" to the base constructor, the version this response type handles.
        /// </summary>
        public XmlResponse32() : base("3.2")
        {
        }

        /// <summary>
        /// A missing Deposits element leaves this list null, while an empty one gives an empty
        /// list; the interface property below treats both cases the same.
        /// </summary>
        [XmlArray("Deposits"), XmlArrayItem("DepositResponse")]
        public List<DepositResponse30> DepositResponses { get; set; }

        [XmlArray("Refunds"), XmlArrayItem("RefundResponse")]
        public List<RefundResponse30> RefundResponses { get; set; }

        [XmlArray("Payments"), XmlArrayItem("PaymentResponse")]
        public List<PaymentResponse30> PaymentResponses { get; set; }

        [XmlArray("Discounts"), XmlArrayItem("DiscountResponse")]
        public List<DiscountResponse> DiscountResponses { get; set; }

        [XmlArray("Calculates"), XmlArrayItem("CalculateResponse")]
        public List<CalculateResponse32> CalculateResponses { get; set; }

        [XmlArray("ConfirmPurchases"), XmlArrayItem("ConfirmPurchaseResponse")]
        public List<ConfirmPurchaseResponse30> ConfirmPurchaseResponses { get; set; }

        [XmlArray("CancelPurchases"), XmlArrayItem("CancelPurchaseResponse")]
        public List<CancelPurchaseResponse30> CancelPurchaseResponses { get; set; }

        [XmlArray("CardReplaces"), XmlArrayItem("CardReplaceResponse")]
        public List<CardReplaceResponse> CardReplaceResponses { get; set; }

        [XmlArray("Balances"), XmlArrayItem("BalanceResponse")]
        public List<BalanceResponse30> BalanceResponses { get; set; }

        [XmlArray("AvailableAmounts"), XmlArrayItem("AvailableAmountResponse")]
        public List<AvailableAmountResponse30> AvailableAmountResponses { get; set; }

        [XmlArray("CancelOperations"), XmlArrayItem("CancelOperationResponse")]
        public List<CancelOperationResponse30> CancelOperationResponses { get; set; }

        string IResponse32.Version => Version;

        ErrorCode IResponse32.ErrorCode => ErrorCode;

        string IResponse32.ErrorMessage => ErrorMessage;

        /// <summary>
        /// Pattern shared by all eleven properties: a null or empty list returns null without
        /// caching, so the check reruns on every call. Once a wrapper is built, reassigning the
        /// list does not rebuild it. Example: after reading a response with two deposit responses,
        /// the first call wraps that list of two, and later calls return the same wrapper.
        /// </summary>
        IDeposit32Responses IResponse32.DepositResponses
            => depositResponses
               ?? (depositResponses = DepositResponses == null || DepositResponses.Count == 0
                   ? null
                   : new Deposit32Responses(DepositResponses));

        IRefund32Responses IResponse32.RefundResponses
            => refundResponses
               ?? (refundResponses = RefundResponses == null || RefundResponses.Count == 0
                   ? null
                   : new Refund32Responses(RefundResponses));

        IPayment32Responses IResponse32.PaymentResponses
            => paymentResponses
               ?? (paymentResponses = PaymentResponses == null || PaymentResponses.Count == 0
                   ? null
                   : new Payment32Responses(PaymentResponses));

        /// <summary>
        /// Discount and card-replace responses use unversioned element types, calculate responses
        /// use the 3.2 CalculateResponse32, and the remaining eight use 3.0 types.
        /// </summary>
        IDiscount32Responses IResponse32.DiscountResponses
            => discountResponses
               ?? (discountResponses = DiscountResponses == null || DiscountResponses.Count == 0
                   ? null
                   : new Discount32Responses(DiscountResponses));

        ICalculate32Responses IResponse32.CalculateResponses
            => calculateResponses
               ?? (calculateResponses = CalculateResponses == null || CalculateResponses.Count == 0
                   ? null
                   : new Calculate32Responses(CalculateResponses));

        IConfirmPurchase32Responses IResponse32.ConfirmPurchaseResponses
            => confirmPurchaseResponses
               ?? (confirmPurchaseResponses = ConfirmPurchaseResponses == null || ConfirmPurchaseResponses.Count == 0
                   ? null
                   : new ConfirmPurchase32Responses(ConfirmPurchaseResponses));

        ICancelPurchase32Responses IResponse32.CancelPurchaseResponses
            => cancelPurchaseResponses
               ?? (cancelPurchaseResponses = CancelPurchaseResponses == null || CancelPurchaseResponses.Count == 0
                   ? null
                   : new CancelPurchase32Responses(CancelPurchaseResponses));

        IBalance32Responses IResponse32.BalanceResponses
            => balanceResponses
               ?? (balanceResponses = BalanceResponses == null || BalanceResponses.Count == 0
                   ? null
                   : new Balance32Responses(BalanceResponses));

        ICardReplace32Responses IResponse32.CardReplaceResponses
            => cardReplaceResponses
               ?? (cardReplaceResponses = CardReplaceResponses == null || CardReplaceResponses.Count == 0
                   ? null
                   : new CardReplace32Responses(CardReplaceResponses));

        IAvailableAmount32Responses IResponse32.AvailableAmountResponses
            => availableAmountResponses
               ?? (availableAmountResponses = AvailableAmountResponses == null || AvailableAmountResponses.Count == 0
                   ? null
                   : new AvailableAmount32Responses(AvailableAmountResponses));

        ICancelOperation32Responses IResponse32.CancelOperationResponses
            => cancelOperationResponses
               ?? (cancelOperationResponses = CancelOperationResponses == null || CancelOperationResponses.Count == 0
                   ? null
                   : new CancelOperation32Responses(CancelOperationResponses));
    }
}
