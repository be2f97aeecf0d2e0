/*
 * Data holder; CashierName stays null until set, CashierId defaults to zero.
 */
using System;

namespace SelmeTra.ReportInfo
{
    public class Cashier
    {
        public int CashierId { get; set; }

        public String CashierName { get; set; }
    }
}
