namespace AlriLia.BaseTypes
{
    /// <summary>
    /// Результат выполнения операции
    /// </summary>
    public class TransactionResult
    {
        /// <summary>
        /// Тип операции
        /// </summary>
        public BankOperationTypeEnum Type { get; set; }
        /// <summary>
        /// Результат
        /// </summary>
        public ResultType Result { get; set; }
        /// <summary>
        /// Ошибка
        /// </summary>
        public Error Error { get; set; }
        /// <summary>
        /// Сумма
        /// </summary>
        public int Summ { get; set; }
        /// <summary>
        /// Валюта
        /// </summary>
        public string Currency { get; set; }
        /// <summary>
        /// Уникальный номер транзакции
        /// </summary>
        public ulong Un { get; set; }
        /// <summary>
        /// Код ответа 
        /// </summary>
        public AlriLia.ProcessingResponse.ResponseCode ResponseCode { get; set; }
        /// <summary>
        /// Текст чека (Общий для клиента и касира)
        /// </summary>
        public string Check { get; set; }
    }
}
