/*
 * Plain settable data holder with no validation; every property defaults to zero.
 */
using System;

namespace SelmeTra.ReportInfo
{
    public class CancelGoods
    {
        public Decimal SalesPrice { get; set; }

        public int SalesCount { get; set; }

        public int PackCount { get; set; }

        public int SalesType { get; set; }
    }
}
