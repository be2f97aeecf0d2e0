/*
 * Outcome of one IBank operation: its kind, success or error with details, check number, amount,
 * currency, an original code, the processing response code and a cancel check.
 */
using AlnoTec.ProcessingResponse;

namespace AlnoTec.BaseTypes
{
    public class TransactionResult
    {
        public BankOperationTypeEnum Type
        {
            get; set;
        }

        public TransactionResultTypeEnum Result
        {
            get; set;
        }

        public Error Error
        {
            get; set;
        }

        public string CheckNumber
        {
            get; set;
        }

        /// <summary>
        /// Amount is an int, matching the int summ parameters of IBank.
        /// </summary>
        public int Summ
        {
            get; set;
        }

        public string Currency
        {
            get; set;
        }

        public int OriginalCode
        {
            get;
            set;
        }

        public ResponseCode ResponseCode
        {
            get;
            set;
        }

        public string CancelCheck { get; set; }
    }
}
