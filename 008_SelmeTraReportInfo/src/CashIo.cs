/*
 * Unvalidated data holder; IsIn is an int, not a bool.
 */
using System;

namespace SelmeTra.ReportInfo
{
    public class CashIo
    {
        public Decimal Sum { get; set; }

        public int IsIn { get; set; }

        public int Count { get; set; }
    }
}
