/*
 * Shift total for one payment type; it is like PaymentTypeReportDto, except Type is a PaymentType
 * and not an int.
 */
using System;

namespace TitanPOS_V2.Model
{
    [Serializable]
    public class PaymentCounter
    {
        public string Name { get; set; }
        public decimal Sum { get; set; }
        public PaymentType Type { get; set; }
    }
}
