using System;

namespace AlriLia.JournalOfOperations
{
    /// <summary>
    /// Информация об операции
    /// </summary>
    internal class JournalItem
    {
        /// <summary>
        /// Время
        /// </summary>
        internal string Time { get; set; }
        /// <summary>
        /// Уникальный номер транзакции
        /// </summary>
        internal string Un { get; set; }
        /// <summary>
        /// Уникальный референсный номер
        /// </summary>
        internal string Rrn { get; set; }
        /// <summary>
        /// Read back as 0 for a sale and 4 for a reversal, the same byte values as
        /// BankOperationTypeEnum.Sale and Reversal.
        /// </summary>
        internal byte Type { get; set; }

        /// <summary>
        /// Сумма транзакции
        /// </summary>
        internal decimal TransactionAmount { get; set; }

        /// <summary>
        /// Код валюты
        /// </summary>
        internal string Currency { get; set; }

        /// <summary>
        /// Флаг - операция отменена
        /// true - отменена
        /// </summary>
        internal bool FlagCancel { get; set; }

        /// <summary>
        /// Номер карты
        /// </summary>
        internal string Pan { get; set; }
    }
}
