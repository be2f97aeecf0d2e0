/*
 * One payment of a check: the amount, its PaymentType and a free-text description.
 */
using System;

namespace TitanPOS_V2.Model
{
    [Serializable]
    public class PaymentCheck
    {
        public decimal Sum { get; set; }
        public PaymentType Type { get; set; }
        public string Description { get; set; }
    }
}
