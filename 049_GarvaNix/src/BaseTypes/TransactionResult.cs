using System;

namespace GarvaNix.BaseTypes
{

    /// <summary>
    /// Shift totals grouped by operation kind. Setters are internal, so only this assembly fills
    /// them.
    /// </summary>
    public class Totals
    {
        public decimal SaleAmt { get; internal set; }

        public decimal SaleCount { get; internal set; }

        public decimal ReversalAmt { get; internal set; }

        public decimal ReversalCount { get; internal set; }

        public decimal ReturnAmt { get; internal set; }

        public decimal ReturnCount { get; internal set; }

        public decimal TotalAmt { get; internal set; }

        public decimal TotalCount { get; internal set; }
    }

    public class Error
    {
        /// <summary> Код ошибки. </summary>
        public int ErrorCode { get; set; }

        /// <summary> Описание ошибки. </summary>
        public string ErrorDescription { get; set; }

        /// <summary> Задержана ли карта. </summary>
        public bool IsConfiscationCard { get; set; }
    }

    /// <summary>
    /// Common result of every IBank call. The terminal reads Result or Error for failure,
    /// ResponseCode.Check for transaction slips, and Check for reports.
    /// </summary>
    public class TransactionResult
    {
        /// <summary>
        /// Тип операции (продажа, отмена, возврат).
        /// </summary>
        public BankOperationTypeEnum Type { get; set; }

        /// <summary>
        /// Признак успешного выполнения операции.
        /// </summary>
        public ResultType Result { get; set; }

        /// <summary>
        /// Описание ошибки.
        /// </summary>
        public Error Error { get; set; }

        /// <summary>
        /// Сумма операции ( "0.01" || "100.01"). 
        /// </summary>
        public decimal Summ { get; set; }

        /// <summary> Код валюты. </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Passed back through RollbackTransaction, which receives the whole result to reverse.
        /// </summary>
        public int OriginalCode { get; set; }

        /// <summary> Информация по транзакции. </summary>
        public ResponseCode ResponseCode { get; set; }

        /// <summary> Информация об итоговой сумме. </summary>
        public Totals Totals { get; set; }

        /// <summary> Чек. </summary>
        public string Check { get; set; }
        
        /// <summary> Количество чеков на печать. </summary>
        public int CountCheckPrinted { get; set; }
    }

    public enum ResultType
    {
        Success,
        Error
    }

    public class BankOperationException : ApplicationException
    {
        public BankOperationException()
        { 

        }

        public BankOperationException(string message) : base(message)
        {

        }

        public BankOperationException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
