/*
 * Settable, unvalidated per-department figures; Department defaults to null, numbers to zero.
 */
using System;

namespace SelmeTra.ReportInfo
{
    public class DepartmentSale
    {
        public String Department { get; set; }

        public int DepartmentId { get; set; }

        public int SalesRefund { get; set; }

        public Decimal SalesSum { get; set; }

        public Decimal SalesDisc { get; set; }

        /// <summary>
        /// Decimal, so fractional counts are allowed.
        /// </summary>
        public Decimal SalesCount { get; set; }

    }
}
