/*
 * Typed, COM-visible response collections, one for each operation kind, which IResponse32 exposes
 * as DepositResponses, PaymentResponses and the rest. Every interface has the same five members.
 * MoveNext, Current and Reset give a non-generic walk over the responses. GetByOperationId and
 * GetByElementId pick out one response by the keys a request carries. A caller can either iterate
 * or look up directly on the same object. Reset is the member meant for restarting a walk. The
 * element types are the response interfaces from the Response namespace.
 */
namespace Caldavex.Integration.ClientSDK.Response.Collections {
    /// <summary>
    /// Коллекция ответов запроса доступных средств.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IAvailableAmount32Responses {
        /// <summary>
        /// Current yields IAvailableAmountResponse30, whose Amount is the largest sum usable in one
        /// payment and whose BonusAmount is the available bonus sum; read it after MoveNext has
        /// returned true.
        /// </summary>
        IAvailableAmountResponse30 Current { get; }
        /// <summary>
        /// The key is a string, the same type as OperationId on requests and OperationID on
        /// responses.
        /// </summary>
        IAvailableAmountResponse30 GetByOperationId(string operationId);
        /// <summary>
        /// Takes a plain int, the type that requests set as ElementId. Responses expose ElementId
        /// as IIntRef, whose Value throws when unset, so check HasValue before reusing a response's
        /// own id as a lookup key.
        /// </summary>
        IAvailableAmountResponse30 GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов запроса баланса.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1050:DeclareTypesInNamespaces")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IBalance32Responses {
        /// <summary>
        /// IBalanceResponse30 pairs BonusAmount with Currency, the unit the balance is shown in,
        /// and with a text Description.
        /// </summary>
        IBalanceResponse30 Current { get; }
        /// <summary>
        /// Both lookups sit beside Current, so one response can be fetched without walking the
        /// list.
        /// </summary>
        IBalanceResponse30 GetByOperationId(string operationId);
        IBalanceResponse30 GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов расчета.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1050:DeclareTypesInNamespaces")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICalculate32Responses {
        /// <summary>
        /// ICalculateResponse32 is the only element type in these collections whose name ends in
        /// 32. Its Balance, AvailableBonusAmount and AvailableAmount are IDecimalRef, and its
        /// TransactionID is an ILongRef, whose Value throws when it was never set.
        /// </summary>
        ICalculateResponse32 Current { get; }
        ICalculateResponse32 GetByOperationId(string operationId);
        ICalculateResponse32 GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов отмены операции.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICancelOperation32Responses {
        /// <summary>
        /// ICancelOperationResponse30 carries only the common result fields, so ErrorCode and
        /// ErrorMessage are what a caller reads after a cancel.
        /// </summary>
        ICancelOperationResponse30 Current { get; }
        ICancelOperationResponse30 GetByOperationId(string operationId);
        ICancelOperationResponse30 GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов отмены покупки.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICancelPurchase32Responses {
        /// <summary>
        /// Each ICancelPurchaseResponse30 has the common result fields plus LoyaltyPrograms, which
        /// is itself a MoveNext, Current and Reset list.
        /// </summary>
        ICancelPurchaseResponse30 Current { get; }
        ICancelPurchaseResponse30 GetByOperationId(string operationId);
        ICancelPurchaseResponse30 GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов замены карты.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICardReplace32Responses {
        /// <summary>
        /// ICardReplaceResponse returns Card and IdentifierData for the participant; the request it
        /// answers, ICardReplaceRequest, sets both the old and the new card and identifier.
        /// </summary>
        ICardReplaceResponse Current { get; }
        ICardReplaceResponse GetByOperationId(string operationId);
        ICardReplaceResponse GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов подтверждения покупки.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IConfirmPurchase32Responses {
        /// <summary>
        /// IConfirmPurchaseResponse30 holds the common result fields and LoyaltyPrograms; the
        /// request it answers, IConfirmPurchaseRequest30, sets a PurchaseId.
        /// </summary>
        IConfirmPurchaseResponse30 Current { get; }
        IConfirmPurchaseResponse30 GetByOperationId(string operationId);
        IConfirmPurchaseResponse30 GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов зачисления.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IDeposit32Responses {
        /// <summary>
        /// IDepositResponse adds TransactionID as ILongRef and AuthCode as IIntRef to the common
        /// fields; read their Value only when HasValue is true.
        /// </summary>
        IDepositResponse Current { get; }
        IDepositResponse GetByOperationId(string operationId);
        IDepositResponse GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов скидки.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IDiscount32Responses {
        /// <summary>
        /// IDiscountResponse also gives a processed Cheque and GiftCertificates, two more lists
        /// that each have their own MoveNext, Current and Reset.
        /// </summary>
        IDiscountResponse Current { get; }
        IDiscountResponse GetByOperationId(string operationId);
        IDiscountResponse GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов оплаты.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IPayment32Responses {
        /// <summary>
        /// IPaymentResponse30 reports Amount and BonusAmount as IDecimalRef, along with the
        /// processed Cheque and GiftCertificates.
        /// </summary>
        IPaymentResponse30 Current { get; }
        IPaymentResponse30 GetByOperationId(string operationId);
        IPaymentResponse30 GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
    
    /// <summary>
    /// Коллекция ответов возврата.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId="T")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRefund32Responses {
        /// <summary>
        /// IRefundResponse30 states through RefundOperationType whether a discount or a payment was
        /// refunded, and IsGiftCardRefund marks bonus refunds made in gift certificates.
        /// </summary>
        IRefundResponse30 Current { get; }
        IRefundResponse30 GetByOperationId(string operationId);
        IRefundResponse30 GetByElementId(int elementId);
        bool MoveNext();
        void Reset();
    }
}
