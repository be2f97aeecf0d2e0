namespace Caldavex.Integration.ClientSDK.Response {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Интерфейс ответа на запрос доступного значения.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IAvailableAmountResponse30 {
        /// <summary>
        /// An IIntRef rather than an int, because the response may carry no element id. Check
        /// HasValue before reading Value, or reading may throw.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// Check this error code before using the amounts.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request. GetByOperationId looks responses up by
        /// it.
        /// </summary>
        string OperationID { get; }
        
        /// <summary>
        /// Максимально доступная со счета участника сумма для использования в конкретной оплате.
        /// </summary>
        decimal Amount { get; }
        
        /// <summary>
        /// Данные Карты участника для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IResponseCard Card { get; }
        
        /// <summary>
        /// Идентификатор для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Common.IItemDataList IdentifierData { get; }
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }
        
        /// <summary>
        /// Сумма доступных бонусов.
        /// </summary>
        decimal BonusAmount { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }
    }
    
    /// <summary>
    /// Ответ на запрос баланса.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IBalanceResponse30 {
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// Check this error code before using the balance.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }
        
        /// <summary>
        /// Данные Карты участника для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IResponseCard Card { get; }
        
        /// <summary>
        /// Идентификатор для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Common.IItemDataList IdentifierData { get; }
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }
        
        /// <summary>
        /// Сумма доступных бонусов.
        /// </summary>
        decimal BonusAmount { get; }
        
        /// <summary>
        /// Валюта в которой отображается баланс.
        /// </summary>
        string Currency { get; }
        
        /// <summary>
        /// Описание баланса.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }
    }
    
    /// <summary>
    /// Ответ на запрос выполнения расчета.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICalculateResponse32 {
        
        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        ILongRef TransactionID { get; }
        
        /// <summary>
        /// Код авторизации.
        /// </summary>
        IIntRef AuthCode { get; }
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// Check this error code before using the cheque or the amounts.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }
        
        /// <summary>
        /// Данные Карты участника для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IResponseCard Card { get; }
        
        /// <summary>
        /// Идентификатор для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Common.IItemDataList IdentifierData { get; }
        
        /// <summary>
        /// Обработанный чек.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IResponseCheque Cheque { get; }
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }
        
        /// <summary>
        /// Сумма баланса.
        /// </summary>
        IDecimalRef Balance { get; }
        
        /// <summary>
        /// Сумма доступных бонусов.
        /// </summary>
        IDecimalRef AvailableBonusAmount { get; }
        
        /// <summary>
        /// Максимально доступная со счета участника сумма для использования в конкретной оплате.(Для названия поля выбрано "Доступная сумма", но зависит от типа операции).
        /// </summary>
        IDecimalRef AvailableAmount { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }
    }
    
    /// <summary>
    /// Ответ на запрос отменить операции.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICancelOperationResponse30 {
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// The outcome of the cancellation.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }
        /// <summary>
        /// Only a setter is declared, so a COM caller cannot read this value back from the
        /// response.
        /// </summary>
        string CancelOperationId { set; }
    }
    
    /// <summary>
    /// Ответ на запрос отменить транзакции покупки.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICancelPurchaseResponse30 {
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// The outcome of the purchase cancellation.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }
    }
    
    /// <summary>
    /// Ответ на запрос замены карты.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ICardReplaceResponse {
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// The outcome of the card replacement.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }
        
        /// <summary>
        /// Данные Карты участника для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IResponseCard Card { get; }
        
        /// <summary>
        /// Идентификатор для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Common.IItemDataList IdentifierData { get; }
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }
    }
    
    /// <summary>
    /// Ответ на запрос подтверждение оплаты.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="bool")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IConfirmPurchaseResponse30 {
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// The outcome of the confirmation.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }
    }
    
    /// <summary>
    /// Ответ на запрос зачисления средств на баланс.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IDepositResponse {
        
        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        ILongRef TransactionID { get; }
        
        /// <summary>
        /// Код авторизации.
        /// </summary>
        IIntRef AuthCode { get; }
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// The outcome of the deposit.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }
        
        /// <summary>
        /// Данные Карты участника для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IResponseCard Card { get; }
        
        /// <summary>
        /// Идентификатор для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Common.IItemDataList IdentifierData { get; }
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }
    }
    
    /// <summary>
    /// Ответ на запрос выполнения скидки.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IDiscountResponse {
        
        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        ILongRef TransactionID { get; }
        
        /// <summary>
        /// Код авторизации.
        /// </summary>
        IIntRef AuthCode { get; }
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// Check this error code before using the cheque.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }
        
        /// <summary>
        /// Данные Карты участника для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IResponseCard Card { get; }
        
        /// <summary>
        /// Идентификатор для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Common.IItemDataList IdentifierData { get; }
        
        /// <summary>
        /// Обработанный чек.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IResponseCheque Cheque { get; }
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }

        /// <summary>
        /// Подарочные сертификаты состав полей и наличие данных зависит от типа и загруженных данных при регистрации подарочных сертификатов.
        /// </summary>
        Caldavex.Integration.ClientSDK.GiftCertificate.IGiftCertificateList GiftCertificates { get; }
    }

    /// <summary>
    /// Бонусная программа.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
    public interface ILoyaltyProgram {

        /// <summary>
        /// Наименование бонусной программы.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Описание бонусной программы.
        /// </summary>
        string Description { get; }
    }
    
    /// <summary>
    /// A forward-only cursor over loyalty programs. Call MoveNext before reading Current.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface ILoyaltyProgramList {
        /// <summary>
        /// The program at the cursor. It is only meaningful after MoveNext has returned true.
        /// </summary>
        ILoyaltyProgram Current { get; }
        /// <summary>
        /// Returns false once the end of the list is passed.
        /// </summary>
        bool MoveNext();
        /// <summary>
        /// Moves the cursor back to before the first program.
        /// </summary>
        void Reset();
    }
    
    /// <summary>
    /// Интерфейс ответа с данными чека.
    /// </summary>
    public interface IMessageResponseWithCheque {
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }
        /// <summary>
        /// The processed cheque returned by the operation.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IResponseCheque Cheque { get; }
    }
    
    /// <summary>
    /// Ответ на запрос выполнения оплаты.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", MessageId="Caldavex.Integration.ClientSDK.Response.Collections.IPayment32Responses.GetByElementId(System.Int32)")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IPaymentResponse30 {
        
        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        ILongRef TransactionID { get; }
        
        /// <summary>
        /// Код авторизации.
        /// </summary>
        IIntRef AuthCode { get; }
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// Check this error code before using the amounts.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }
        
        /// <summary>
        /// Данные Карты участника для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IResponseCard Card { get; }
        
        /// <summary>
        /// Идентификатор для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Common.IItemDataList IdentifierData { get; }
        
        /// <summary>
        /// Обработанный чек.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IResponseCheque Cheque { get; }
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }
        
        /// <summary>
        /// Сумма.
        /// </summary>
        IDecimalRef Amount { get; }
        
        /// <summary>
        /// Сумма, начисленных бонусов.
        /// </summary>
        IDecimalRef BonusAmount { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }

        /// <summary>
        /// Подарочные сертификаты состав полей и наличие данных зависит от типа и загруженных данных при регистрации подарочных сертификатов.
        /// </summary>
        Caldavex.Integration.ClientSDK.GiftCertificate.IGiftCertificateList GiftCertificates { get; }

    }
    
    /// <summary>
    /// Ответ на запрос возврата средств на баланс.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRefundResponse30 {
        
        /// <summary>
        /// Идентификатор транзакции.
        /// </summary>
        ILongRef TransactionID { get; }
        
        /// <summary>
        /// Код авторизации.
        /// </summary>
        IIntRef AuthCode { get; }
        /// <summary>
        /// May be unset. Check HasValue before reading Value.
        /// </summary>
        IIntRef ElementId { get; }
        /// <summary>
        /// Check this error code before using the refund data.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// The device id echoed back from the request.
        /// </summary>
        string DeviceLogicalID { get; }
        /// <summary>
        /// The operation id echoed back from the request.
        /// </summary>
        string OperationID { get; }
        
        /// <summary>
        /// Данные Карты участника для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Card.IResponseCard Card { get; }
        
        /// <summary>
        /// Идентификатор для ответа.
        /// </summary>
        Caldavex.Integration.ClientSDK.Common.IItemDataList IdentifierData { get; }
        
        /// <summary>
        /// Обработанный чек.
        /// </summary>
        Caldavex.Integration.ClientSDK.Cheque.IResponseCheque Cheque { get; }
        /// <summary>
        /// A message to show to the cashier.
        /// </summary>
        string CashierMessage { get; }
        /// <summary>
        /// A message to print on the cheque.
        /// </summary>
        string ChequeMessage { get; }
        
        /// <summary>
        /// Сумма.
        /// </summary>
        IDecimalRef Amount { get; }
        
        /// <summary>
        /// Тип возвращающейся операции.
        /// </summary>
        RefundOperationType RefundOperationType { get; }
        
        /// <summary>
        /// Бонусный баланс.
        /// </summary>
        IDecimalRef BonusAmount { get; }
        
        /// <summary>
        /// Признак того, что возврат бонусов произведен в Подарочных сертификатах.
        /// </summary>
        bool IsGiftCardRefund { get; }

        /// <summary>
        /// Все бонусные программы, в которых состоит держатель карты.
        /// </summary>
        ILoyaltyProgramList LoyaltyPrograms { get; }

        /// <summary>
        /// Подарочные сертификаты состав полей и наличие данных зависит от типа и загруженных данных при регистрации подарочных сертификатов.
        /// </summary>
        Caldavex.Integration.ClientSDK.GiftCertificate.IGiftCertificateList GiftCertificates { get; }
    }
    
    /// <summary>
    /// Ответ.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IResponse32 {

        /// <summary>
        /// Версия протокола.
        /// </summary>
        string Version { get; }
        /// <summary>
        /// The error for the whole response. Each item response also carries its own ErrorCode.
        /// </summary>
        ErrorCode ErrorCode { get; }
        /// <summary>
        /// Text that goes with ErrorCode.
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Коллекция ответов зачисления.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes")]
        Caldavex.Integration.ClientSDK.Response.Collections.IDeposit32Responses DepositResponses { get; }

        /// <summary>
        /// Коллекция ответов возврата.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.IRefund32Responses RefundResponses { get; }

        /// <summary>
        /// Коллекция ответов оплаты.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.IPayment32Responses PaymentResponses { get; }

        /// <summary>
        /// Коллекция ответов скидки.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.IDiscount32Responses DiscountResponses { get; }

        /// <summary>
        /// Коллекция ответов расчета.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.ICalculate32Responses CalculateResponses { get; }

        /// <summary>
        /// Коллекция ответов подтверждения покупки.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes")]
        Caldavex.Integration.ClientSDK.Response.Collections.IConfirmPurchase32Responses ConfirmPurchaseResponses { get; }

        /// <summary>
        /// Коллекция ответов отмены покупки.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.ICancelPurchase32Responses CancelPurchaseResponses { get; }

        /// <summary>
        /// Коллекция ответов запроса баланса.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.IBalance32Responses BalanceResponses { get; }

        /// <summary>
        /// Коллекция ответов замены карты.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.ICardReplace32Responses CardReplaceResponses { get; }

        /// <summary>
        /// Коллекция ответов запроса доступных средств.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.IAvailableAmount32Responses AvailableAmountResponses { get; }

        /// <summary>
        /// Коллекция ответов отмены операции.
        /// </summary>
        Caldavex.Integration.ClientSDK.Response.Collections.ICancelOperation32Responses CancelOperationResponses { get; }
    }
}
