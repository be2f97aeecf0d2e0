namespace Caldavex.Integration.ClientSDK.Request {
    using System;
    
    /// <summary>
    /// Запроса на возврат средств на баланс.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRefundRequest30 {
        /// <summary>
        /// Ties this request to its response. The same number can be passed to GetByElementId on
        /// the matching response collection.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        /// <summary>
        /// The response echoes this value as OperationID, and it can be looked up with
        /// GetByOperationId.
        /// </summary>
        string OperationId { set; }
        string DeviceLogicalId { set; }
        
        /// <summary>
        /// Идентификатор операции, которую необходимо отменить.
        /// </summary>
        int RefundTransactionId { set; }
        /// <summary>
        /// The purchase transaction that the refund is recorded under.
        /// </summary>
        string PurchaseId { set; }
        string Cashier { set; }
        /// <summary>
        /// Get-only: fill in the returned card object instead of assigning a new one.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IRequestCard Card { get; }
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier Identifier { get; }
        Caldavex.Integration.ClientSDK.Cheque.IRequestCheque Cheque { get; }
        
        /// <summary>
        /// The purchase being refunded. This is separate from PurchaseId, which names the current
        /// transaction.
        /// </summary>
        string RefundPurchaseId { set; }

        /// <summary>
        /// Развернуть в дополнительные параметра.
        /// </summary>
        /// <returns>Дополнительные параметра.</returns>
        Caldavex.Integration.ClientSDK.Cheque.IRequestAdditionalParam AddParameter();
    }
    
    /// <summary>
    /// Запрос.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="bool")]
    public interface IRequest32 {
        
        /// <summary>
        /// Развернуть в запрос зачисления.
        /// </summary>
        /// <returns>Запрос зачисления.</returns>
        Request.IDepositRequest AddDeposit();
        
        /// <summary>
        /// Развернуть в запрос возврат.
        /// </summary>
        /// <returns>Запрос возврат.</returns>
        IRefundRequest30 AddRefund();
        
        /// <summary>
        /// Развернуть в запрос оплаты.
        /// </summary>
        /// <returns>Запрос оплаты.</returns>
        IPaymentRequest32 AddPayment();
        
        /// <summary>
        /// Развернуть в запрос скидка.
        /// </summary>
        /// <returns>Запрос скидка.</returns>
        IDiscountRequest32 AddDiscount();
        
        /// <summary>
        /// Развернуть в запрос расчета.
        /// </summary>
        /// <returns>Запрос расчета.</returns>
        ICalculateRequest32 AddCalculate();
        
        /// <summary>
        /// Развернуть в запрос подтверждение оплаты.
        /// </summary>
        /// <returns>Запрос подтверждение оплаты.</returns>
        IConfirmPurchaseRequest30 AddConfirmPurchase();
        
        /// <summary>
        /// Развернуть в запрос отменить транзакции покупки.
        /// </summary>
        /// <returns>Запрос отменить транзакции покупки.</returns>
        ICancelPurchaseRequest30 AddCancelPurchase();
        
        /// <summary>
        /// Развернуть в запрос замены карты.
        /// </summary>
        /// <returns>Запрос замены карты.</returns>
        ICardReplaceRequest AddCardReplace();
        
        /// <summary>
        /// Развернуть в запрос баланса.
        /// </summary>
        /// <returns>Запрос баланса.</returns>
        IBalanceRequest AddBalance();
        
        /// <summary>
        /// Развернуть в запрос доступной суммы.
        /// </summary>
        /// <returns>Запрос доступной суммы.</returns>
        IAvailableAmountRequest30 AddAvailableAmount();
        
        /// <summary>
        /// Развернуть в запрос отменить операции.
        /// </summary>
        /// <returns>Запрос отменить операции.</returns>
        ICancelOperationRequest30 AddCancelOperation();
    }
    
    /// <summary>
    /// Запроса на зачисление бонусных баллов.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    public interface IDepositRequest {
        /// <summary>
        /// Used to pick out this request's answer from DepositResponses with GetByElementId.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        
        /// <summary>
        /// Флаг пересчета бонусов участника.
        /// </summary>
        bool IsRest { set; }
        
        /// <summary>
        /// Начисляемая сумма. Для запроса, должна быть в пределах 10%-ного отклонения от суммы PaymentAmount; Для возвращения состоит из одного или нескольких платежей.
        /// </summary>
        decimal Amount { set; }
        /// <summary>
        /// The cashier who carried out the deposit.
        /// </summary>
        string Cashier { set; }
        /// <summary>
        /// The purchase that the deposit belongs to.
        /// </summary>
        string PurchaseId { set; }
        /// <summary>
        /// Card and identifier are both get-only child objects that the caller fills in.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IRequestCard Card { get; }
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier Identifier { get; }
        
        /// <summary>
        /// Описание начисления.
        /// </summary>
        string Description { set; }
    }
    
    /// <summary>
    /// Запрос на выполнение скидки бонусными баллами и знаками скидок в рамках операции покупки.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IDiscountRequest32 {
        /// <summary>
        /// Used to find this request's answer in DiscountResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        /// <summary>
        /// The logical till device that sends the request. The response echoes it back as
        /// DeviceLogicalID.
        /// </summary>
        string DeviceLogicalId { set; }
        /// <summary>
        /// Links the discount to a purchase, which is later finished with a confirm or cancel
        /// request that carries the same id.
        /// </summary>
        string PurchaseId { set; }
        string Cashier { set; }
        /// <summary>
        /// Lines are added through Cheque.AddLine, and the processed cheque comes back on
        /// IDiscountResponse.Cheque.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IRequestCheque Cheque { get; }
        Caldavex.Integration.ClientSDK.Card.IRequestCard Card { get; }
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier Identifier { get; }
        
        /// <summary>
        /// Флаг локального расчета.
        /// </summary>
        bool Offline { set; }
        
        /// <summary>
        /// Развернуть в оплату.
        /// </summary>
        /// <returns>Оплата.</returns>
        Request.IPurchasePay AddPay();
        
        /// <summary>
        /// Развернуть в знак скидки.
        /// </summary>
        /// <returns>Знак скидки.</returns>
        Request.IRequestCoupon AddCoupon();
    }
    
    /// <summary>
    /// Запрос на выполнение предварительной оплаты на основании значения бонусных баллов и знаков скидок в рамках операции покупки.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IPaymentRequest32 {
        /// <summary>
        /// Used to find this request's answer in PaymentResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        /// <summary>
        /// The purchase the payment is made in. A confirm or cancel request later refers to it by
        /// this id.
        /// </summary>
        string PurchaseId { set; }
        string Cashier { set; }
        /// <summary>
        /// The processed cheque comes back on IPaymentResponse30.Cheque.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IRequestCheque Cheque { get; }
        Caldavex.Integration.ClientSDK.Card.IRequestCard Card { get; }
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier Identifier { get; }
        
        /// <summary>
        /// Сумма произведения всех скидок.
        /// </summary>
        decimal Amount { set; }
        
        /// <summary>
        /// Развернуть в знак скидки.
        /// </summary>
        /// <returns>Знак скидки.</returns>
        Request.IRequestCoupon AddCoupon();
    }
    
    /// <summary>
    /// One payment inside a discount request, created through IDiscountRequest32.AddPay.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IPurchasePay {
        /// <summary>
        /// The amount paid by this means of payment.
        /// </summary>
        decimal Amount { set; }
        /// <summary>
        /// Free text that describes the payment.
        /// </summary>
        string Info { set; }
        /// <summary>
        /// A plain string, even though a PaymentType enum exists, so the caller has to supply the
        /// exact text the platform expects.
        /// </summary>
        string Type { set; }
    }
    
    /// <summary>
    /// Запрос на подтверждение оплаты.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IConfirmPurchaseRequest30 {
        /// <summary>
        /// Used to find this request's answer in ConfirmPurchaseResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        /// <summary>
        /// The purchase being confirmed. It must match the PurchaseId used by the earlier discount
        /// or payment request.
        /// </summary>
        string PurchaseId { set; }
    }
    
    /// <summary>
    /// Запрос на отмену транзакции покупки.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICancelPurchaseRequest30 {
        /// <summary>
        /// Used to find this request's answer in CancelPurchaseResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        /// <summary>
        /// The purchase being cancelled. It must match the PurchaseId of the earlier operations.
        /// </summary>
        string PurchaseId { set; }
    }
    
    /// <summary>
    /// Запрос на замену карты.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICardReplaceRequest {
        /// <summary>
        /// Used to find this request's answer in CardReplaceResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        string Cashier { set; }
        /// <summary>
        /// The card being replaced. The new card goes in Card.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IRequestCard OldCard { get; }
        Caldavex.Integration.ClientSDK.Card.IRequestCard Card { get; }
        /// <summary>
        /// The identifier being replaced. The new identifier goes in Identifier.
        /// </summary>
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier OldIdentifier { get; }
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier Identifier { get; }
    }
    
    /// <summary>
    /// Запрос на выполнение расчета.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICalculateRequest32 {
        /// <summary>
        /// Used to find this request's answer in CalculateResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        /// <summary>
        /// The purchase that the calculation is made for.
        /// </summary>
        string PurchaseId { set; }
        string Cashier { set; }
        /// <summary>
        /// The processed cheque comes back on ICalculateResponse32.Cheque.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IRequestCheque Cheque { get; }
        Caldavex.Integration.ClientSDK.Card.IRequestCard Card { get; }
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier Identifier { get; }
        
        /// <summary>
        /// Развернуть в знак скидки.
        /// </summary>
        /// <returns>Знак скидки.</returns>
        Request.IRequestCoupon AddCoupon();
    }
    
    /// <summary>
    /// Запрос на баланса клиента.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IBalanceRequest {
        /// <summary>
        /// Used to find this request's answer in BalanceResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        string Cashier { set; }
        /// <summary>
        /// The card or identifier whose balance is asked for.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IRequestCard Card { get; }
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier Identifier { get; }
    }
    
    /// <summary>
    /// Запрос доступной суммы.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IAvailableAmountRequest30 {
        /// <summary>
        /// Used to find this request's answer in AvailableAmountResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        string PurchaseId { set; }
        string Cashier { set; }
        /// <summary>
        /// The cheque the available amount is worked out against.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IRequestCheque Cheque { get; }
        Caldavex.Integration.ClientSDK.Card.IRequestCard Card { get; }
        Caldavex.Integration.ClientSDK.Identifier.IRequestIdentifier Identifier { get; }
    }

    /// <summary>
    /// A coupon added to a discount, payment or calculate request through AddCoupon.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRequestCoupon {
        /// <summary>
        /// The coupon number.
        /// </summary>
        string Number { set; }
    }
    
    /// <summary>
    /// Запрос на отмену операции.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICancelOperationRequest30 {
        /// <summary>
        /// Used to find this request's answer in CancelOperationResponses.
        /// </summary>
        int ElementId { set; }
        DateTime OperationDate { set; }
        string OperationId { set; }
        string DeviceLogicalId { set; }
        string PurchaseId { set; }
        /// <summary>
        /// The OperationId of the earlier operation that this request cancels.
        /// </summary>
        string CancelOperationId { set; }
    }
}
