/*
 * Holds the outcome of session close or report calls: success or error, the error details, totals,
 * a Check string, the processing response code and a cancel check. SessionTotals groups the
 * amounts and counts for sales, reversals, returns and their overall total.
 */
using AlnoTec.ProcessingResponse;

namespace AlnoTec.BaseTypes
{
    public class SessionResult
    {
        public TransactionResultTypeEnum Result
        {
            get; set;
        }

        public Error Error
        {
            get; set;
        }

        public SessionTotals Totals
        {
            get; set;
        }

        public string Check { get; set; }

        public ResponseCode ResponseCode { get; set; }

        public string CancelCheck { get; set; }
    }

    public class SessionTotals
    {
        public decimal SaleAmt
        {
            get; set;
        }

        /// <summary>
        /// Counts are typed decimal, like the amounts.
        /// </summary>
        public decimal SaleCount
        {
            get; set;
        }

        public decimal ReversalAmt
        {
            get; set;
        }

        public decimal ReversalCount
        {
            get; set;
        }

        public decimal ReturnAmt
        {
            get; set;
        }

        public decimal ReturnCount
        {
            get; set;
        }

        public decimal TotalAmt
        {
            get; set;
        }

        public decimal TotalCount
        {
            get; set;
        }
    }
}
