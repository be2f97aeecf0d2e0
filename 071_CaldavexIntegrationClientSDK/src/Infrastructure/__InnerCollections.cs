/*
 * Binds the generic ResponsesCollection base to each response-collection interface that
 * IResponse32 exposes, one class per operation kind. Each class only forwards its list of
 * deserialized responses to the base. The two type arguments pair the element interface callers
 * see with the concrete type XmlSerializer produces. XmlResponse32 creates these lazily from its
 * non-empty lists.
 */
using System.Collections.Generic;
using Caldavex.Integration.ClientSDK.Response;
using Caldavex.Integration.ClientSDK.Response.Collections;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    internal class AvailableAmount32Responses :
        ResponsesCollection<IAvailableAmountResponse30, AvailableAmountResponse30>, IAvailableAmount32Responses
    {
        public AvailableAmount32Responses(List<AvailableAmountResponse30> responses) : base(responses)
        {
        }
    }
    internal class Balance32Responses : ResponsesCollection<IBalanceResponse30, BalanceResponse30>, IBalance32Responses
    {
        public Balance32Responses(List<BalanceResponse30> responses) : base(responses)
        {
        }
    }
    /// <summary>
    /// This is the one class here whose element type is the 3.2 CalculateResponse32, which adds
    /// available amounts and cached identifier data. The other ten use 3.0 or unversioned element
    /// types.
    /// </summary>
    internal class Calculate32Responses : ResponsesCollection<ICalculateResponse32, CalculateResponse32>, ICalculate32Responses
    {
        public Calculate32Responses(List<CalculateResponse32> responses) : base(responses)
        {
        }
    }
    internal class CancelOperation32Responses : ResponsesCollection<ICancelOperationResponse30, CancelOperationResponse30>, ICancelOperation32Responses
    {
        public CancelOperation32Responses(List<CancelOperationResponse30> responses) : base(responses)
        {
        }
    }
    internal class CancelPurchase32Responses : ResponsesCollection<ICancelPurchaseResponse30, CancelPurchaseResponse30>, ICancelPurchase32Responses
    {
        public CancelPurchase32Responses(List<CancelPurchaseResponse30> responses) : base(responses)
        {
        }
    }
    /// <summary>
    /// Both type arguments are unversioned here, matching the CardReplaceResponses list in
    /// XmlResponse32.
    /// </summary>
    internal class CardReplace32Responses :
        ResponsesCollection<ICardReplaceResponse, CardReplaceResponse>, ICardReplace32Responses
    {
        public CardReplace32Responses(List<CardReplaceResponse> responses) : base(responses)
        {
        }
    }
    internal class ConfirmPurchase32Responses :
        ResponsesCollection<IConfirmPurchaseResponse30, ConfirmPurchaseResponse30>, IConfirmPurchase32Responses
    {
        public ConfirmPurchase32Responses(List<ConfirmPurchaseResponse30> responses) : base(responses)
        {
        }
    }
    /// <summary>
    /// Pairs the unversioned IDepositResponse interface with the 3.0 concrete type
    /// DepositResponse30.
    /// </summary>
    internal class Deposit32Responses : ResponsesCollection<IDepositResponse, DepositResponse30>, IDeposit32Responses
    {
        public Deposit32Responses(List<DepositResponse30> responses) : base(responses)
        {
        }
    }
    /// <summary>
    /// Both discount types are unversioned, matching the DiscountResponses list in XmlResponse32.
    /// </summary>
    internal class Discount32Responses : ResponsesCollection<IDiscountResponse, DiscountResponse>, IDiscount32Responses
    {
        public Discount32Responses(List<DiscountResponse> responses) : base(responses)
        {
        }
    }
    internal class Payment32Responses : ResponsesCollection<IPaymentResponse30, PaymentResponse30>, IPayment32Responses
    {
        public Payment32Responses(List<PaymentResponse30> responses) : base(responses)
        {
        }
    }
    internal class Refund32Responses : ResponsesCollection<IRefundResponse30, RefundResponse30>, IRefund32Responses
    {
        public Refund32Responses(List<RefundResponse30> responses) : base(responses)
        {
        }
    }
}
