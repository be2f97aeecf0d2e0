namespace ScoPlugin.Common.BaseTypes.Enums
{
    /// <summary>
    /// Тип ошибки
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// Пустой результат
        /// </summary>
        Empty = 0,

        /// <summary>
        /// Основная ошибка
        /// </summary>
        Base = 1,

        /// <summary>
        /// Невыполнение прав
        /// </summary>
        Rights = 2,

        /// <summary>
        /// Проблема из-за фискального регистратора
        /// </summary>
        FiscalRegistrar = 3,

        /// <summary>
        /// Смена уже открыта
        /// </summary>
        ShiftOpen = 4,

        /// <summary>
        /// Смена уже закрыта
        /// </summary>
        ShiftClosed = 5,

        /// <summary>
        /// Дисконтная карта не найдена
        /// </summary>
        DicCardNotFound = 6,

        /// <summary>
        /// Артикул не найден
        /// </summary>
        ArtNotFound = 7,

        /// <summary>
        /// Клиент предлагает оплату, большую чем сумма покупки
        /// </summary>
        MoreAmountPaid = 8,

        /// <summary>
        /// Нe хватает средств
        /// </summary>
        InsufficientFunds = 9,

        /// <summary>
        /// Не найден ассистент с таким штриходом
        /// </summary>
        AssistantNotFound = 10,

        /// <summary>
        /// Ассистент не является кассиром
        /// </summary>
        CashierIsNotAssistant = 11,

        /// <summary>
        /// Ошибка устройсва
        /// </summary>
        PaymentDevice = 12,

        /// <summary>
        /// Ошибка процесса
        /// </summary>
        PaymentProcess = 13,

        /// <summary>
        /// Нет открытого чека
        /// </summary>
        NoOpenReceipt = 14,

        /// <summary>
        /// Чек не найдени
        /// </summary>
        ReceiptNotFound = 15,
      /// <summary>
      /// Чек содержит оплату
      /// </summary>
      ReceiptContainsPayments = 16,
      /// <summary>
      /// Неверное количество
      /// </summary>
      InvalidQuantity = 17,
      /// <summary>
      /// Марька код не прошол
      /// </summary>
      ScanMarkCode = 18,
      /// <summary>
      /// Предупреждение: операцию можно повторить
      /// </summary>
      Warning = 19
        
    }
}
