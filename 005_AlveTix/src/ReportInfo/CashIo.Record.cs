/*
 * Plain settable data row linking SessID and CashierID to payment and change amounts, an IoState
 * code, a time mark and FRegNum; partial, so other declarations may extend it.
 */
using System;

namespace AlveTix.ReportInfo
{
    public partial class CashIo
    {
        public int SessID { get; set; }
        public int CashierID { get; set; }
        public decimal SumPayment { get; set; }
        public decimal ChangeCash { get; set; }
        public int IoState { get; set; }
        public DateTime TimeMark { get; set; }
        public string FRegNum { get; set; }
    }
}
