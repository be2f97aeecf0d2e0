/*
 * Builds a protocol 3.2 XMLRequest document that can carry several kinds of operation at once.
 * Callers reach it through IRequest32 and call the Add methods. Each one appends a fresh message
 * of one kind to its list and returns it for the caller to fill in. XmlSerializer then writes each
 * non-null list as a wrapper element with one child per message, in the order the messages were
 * added.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Request;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("XMLRequest")]
    public class XmlRequest32 : XmlRequestSecured, IRequest32
    {
        /// <summary>
        /// Passes "3.2" to the base constructor, fixing the version for this request type.
        /// </summary>
        public XmlRequest32() : base("3.2")
        {
        }

        /// <summary>
        /// Запросы для зачислений на протяжении жизни карты и идентификатора устройства
        /// </summary>
        [XmlArray("Deposits"), XmlArrayItem("DepositRequest")]
        public List<DepositRequest> DepositRequests { get; set; }

        /// <summary>
        /// Запросы на возвраты на протяжении жизни карты и идентификатора устройства
        /// </summary>
        [XmlArray("Refunds"), XmlArrayItem("RefundRequest")]
        public List<RefundRequest30> RefundRequests { get; set; }

        /// <summary>
        /// Запросы для оплат на протяжении жизни карты и идентификатора устройства
        /// </summary>
        [XmlArray("Payments"), XmlArrayItem("PaymentRequest")]
        public List<PaymentRequest32> PaymentRequests { get; set; }

        /// <summary>
        /// Запросы для скидочных акций
        /// </summary>
        [XmlArray("Discounts"), XmlArrayItem("DiscountRequest")]
        public List<DiscountRequest32> DiscountRequests { get; set; }

        /// <summary>
        /// Запросы для рассчетов
        /// </summary>
        [XmlArray("Calculates"), XmlArrayItem("CalculateRequest")]
        public List<CalculateRequest32> CalculateRequests { get; set; }

        /// <summary>
        /// Запросы подтверждения покупок при предварительной оплате
        /// </summary>
        [XmlArray("ConfirmPurchases"), XmlArrayItem("ConfirmPurchaseRequest")]
        public List<ConfirmPurchaseRequest30> ConfirmPurchaseRequests { get; set; }

        /// <summary>
        /// Запросы для отмены покупок при предварительной оплате
        /// </summary>
        [XmlArray("CancelPurchases"), XmlArrayItem("CancelPurchaseRequest")]
        public List<CancelPurchaseRequest30> CancelPurchaseRequests { get; set; }

        /// <summary>
        /// Запросы на замену карт
        /// </summary>
        [XmlArray("CardReplaces"), XmlArrayItem("CardReplaceRequest")]
        public List<CardReplaceRequest> CardReplaceRequests { get; set; }

        /// <summary>
        /// Запросы на получение баланса/статуса/информации по карте
        /// </summary>
        [XmlArray("Balances"), XmlArrayItem("BalanceRequest")]
        public List<BalanceRequest> BalanceRequests { get; set; }

        /// <summary>
        /// Запросы на получение доступных к оплате сумм
        /// </summary>
        [XmlArray("AvailableAmounts"), XmlArrayItem("AvailableAmountRequest")]
        public List<AvailableAmountRequest30> AvailableAmountRequests { get; set; }

        /// <summary>
        /// Запросы на отмену операций
        /// </summary>
        [XmlArray("CancelOperations"), XmlArrayItem("CancelOperationRequest")]
        public List<CancelOperationRequest30> CancelOperationRequests { get; set; }

        /// <summary>
        /// Each Add method hands the helper lambdas that read and replace its own list property, so
        /// one generic helper serves all eleven kinds. A list stays null until the first matching
        /// call, so kinds never added produce no element in the XML.
        /// </summary>
        IDepositRequest IRequest32.AddDeposit()
        {
            return AddMessage<DepositRequest, IDepositRequest>(() => DepositRequests, x => DepositRequests = x);
        }

        IRefundRequest30 IRequest32.AddRefund()
        {
            return AddMessage<RefundRequest30, IRefundRequest30>(() => RefundRequests, x => RefundRequests = x);
        }

        IPaymentRequest32 IRequest32.AddPayment()
        {
            return AddMessage<PaymentRequest32, IPaymentRequest32>(() => PaymentRequests, x => PaymentRequests = x);
        }

        IDiscountRequest32 IRequest32.AddDiscount()
        {
            return AddMessage<DiscountRequest32, IDiscountRequest32>(() => DiscountRequests, x => DiscountRequests = x);
        }

        ICalculateRequest32 IRequest32.AddCalculate()
        {
            return AddMessage<CalculateRequest32, ICalculateRequest32>(() => CalculateRequests, x => CalculateRequests = x);
        }

        IConfirmPurchaseRequest30 IRequest32.AddConfirmPurchase()
        {
            return AddMessage<ConfirmPurchaseRequest30, IConfirmPurchaseRequest30>(() => ConfirmPurchaseRequests, x => ConfirmPurchaseRequests = x);
        }

        ICancelPurchaseRequest30 IRequest32.AddCancelPurchase()
        {
            return AddMessage<CancelPurchaseRequest30, ICancelPurchaseRequest30>(() => CancelPurchaseRequests, x => CancelPurchaseRequests = x);
        }

        ICardReplaceRequest IRequest32.AddCardReplace()
        {
            return AddMessage<CardReplaceRequest, ICardReplaceRequest>(() => CardReplaceRequests, x => CardReplaceRequests = x);
        }

        IBalanceRequest IRequest32.AddBalance()
        {
            return AddMessage<BalanceRequest, IBalanceRequest>(() => BalanceRequests, x => BalanceRequests = x);
        }

        IAvailableAmountRequest30 IRequest32.AddAvailableAmount()
        {
            return AddMessage<AvailableAmountRequest30, IAvailableAmountRequest30>(() => AvailableAmountRequests, x => AvailableAmountRequests = x);
        }

        ICancelOperationRequest30 IRequest32.AddCancelOperation()
        {
            return AddMessage<CancelOperationRequest30, ICancelOperationRequest30>(() => CancelOperationRequests, x => CancelOperationRequests = x);
        }

        /// <summary>
        /// Func here resolves to the SDK's own Func&lt;T&gt; from the enclosing namespace, while
        /// the setter is spelled System.Action because the SDK's Action takes no arguments. Each
        /// call adds a new element, and nothing prevents adding the same kind repeatedly. Example:
        /// two AddPayment calls on a fresh request give PaymentRequests a count of 2, in call
        /// order.
        /// </summary>
        private TInterface AddMessage<TMessage, TInterface>(Func<List<TMessage>> getList, System.Action<List<TMessage>> setList)
            where TMessage : MessageRequest, TInterface, new()
        {
            var message = new TMessage();
            var list = getList();
            if (list == null)
            {
                list = new List<TMessage>();
                // The new list must be stored back before adding; otherwise it would stay local
                // and the message would never reach the serialized request.
                setList(list);
            }
            list.Add(message);
            // The same object is returned as TInterface, which the constraint guarantees TMessage
            // implements, so values the caller sets land in the listed message.
            return message;
        }
    }
}
