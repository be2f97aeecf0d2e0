/*
 * One multi-payment receipt from GetMultiPayments: it repeats Receipt's four identifying fields
 * and adds a base sum, a payment type and three int-keyed dictionaries.
 */
using System.Collections.Generic;

namespace PrinterDbManager.Entities
{
    public class MultiPayment
    {
        public decimal BaseSum
        {
            get; set;
        }
        public string FRecNum
        {
            get; set;
        }
        public int SessId
        {
            get; set;
        }
        public int SRecNum
        {
            get; set;
        }
        public int SalesType
        {
            get; set;
        }
        public int PaymentType
        {
            get; set;
        }
        /// <summary>
        /// These dictionaries have no initializer, so they stay null until a caller assigns them.
        /// </summary>
        public Dictionary<int, decimal> PaymentInfo
        {
            get; set;
        }
        public Dictionary<int, decimal> ChangeInfo
        {
            get; set;
        }
        public Dictionary<int, decimal> RateInfo
        {
            get; set;
        }
    }
}
