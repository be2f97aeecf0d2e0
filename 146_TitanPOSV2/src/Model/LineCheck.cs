/*
 * One item line of a check; CheckModel uses it for both Lines and Corrections.
 */
using System;

namespace TitanPOS_V2.Model
{
    [Serializable]
    public class LineCheck
    {
        public string Name { get; set; }
        public CodeType CodeType { get; set; }
        public string Barcode { get; set; }
        public bool? HideCodes { get; set; }
        public string MarkSi { get; set; }
        public string MarkUkz { get; set; }
        /// <summary>
        /// Tax and department numbers are nullable and can be omitted.
        /// </summary>
        public int? TaxNumber { get; set; }
        public int? Department { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal? DiscountSum { get; set; }
        public string DiscountLabel { get; set; }
        public decimal? SurchargeSum { get; set; }
        public string SurchargeLabel { get; set; }
        /// <summary>
        /// Stored as given and never derived here, so Price 2.50 and Quantity 3 do not become 7.50
        /// unless the caller sets that.
        /// </summary>
        public decimal TotalSum { get; set; }
    }
}
