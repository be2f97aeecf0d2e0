/*
 * Defines the JSON body of a receipt request. A CheckReqDto carries goods lines, optional
 * correction lines, payments and receipt-level totals, and each line nests a GoodsLineCheckReqDto;
 * TitanKey comes from the RequestDto base. Newtonsoft attributes fix every wire name. Members
 * marked with both Ignore settings drop out of the JSON when null, or, for a plain bool, when
 * false. The other members are always written, even as null.
 */
#region using

using System.Collections.Generic;
using Newtonsoft.Json;
using TitanPOS_V2.Model;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class CheckReqDto : RequestDto
    {
        /// <summary>
        /// Always serialized, so a sale sends Refund as false explicitly rather than leaving it
        /// out.
        /// </summary>
        [JsonProperty(PropertyName = "Refund")] public bool Refund { get; set; }

        [JsonProperty(PropertyName = "UnpThirdParty", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long? UnpThirdParty { get; set; }

        /// <summary>
        /// There is no null handling here, so an unset list is written as "Lines": null instead of
        /// being omitted. Corrections below reuses the same line type.
        /// </summary>
        [JsonProperty(PropertyName = "Lines")] public List<LineCheckReqDto> Lines { get; set; }

        [JsonProperty(PropertyName = "Corrections", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<LineCheckReqDto> Corrections { get; set; }

        /// <summary>
        /// Null is omitted. The default of decimal? is null rather than 0, so a zero discount is
        /// still written as 0.
        /// </summary>
        [JsonProperty(PropertyName = "DiscountSum", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? DiscountSum { get; set; }

        [JsonProperty(PropertyName = "SurchargeSum", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? SurchargeSum { get; set; }

        [JsonProperty(PropertyName = "TotalSum")] public decimal TotalSum { get; set; }

        [JsonProperty(PropertyName = "Payments")] public List<PaymentCheckReqDto> Payments { get; set; }

        [JsonProperty(PropertyName = "Header", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Header { get; set; }

        [JsonProperty(PropertyName = "Footer", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Footer { get; set; }

        /// <summary>
        /// The wire key is "Noprint", cased differently from XReportReqDto's "NoPrint". Renaming
        /// the property does not change the key.
        /// </summary>
        [JsonProperty(PropertyName = "Noprint")] public bool NoPrint { get; set; }

        /// <summary>
        /// This is a non-nullable bool under DefaultValueHandling.Ignore, so false is never written
        /// and only true appears in the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "ElCheckPrintCloudUrl", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool ElCheckPrintCloudUrl { get; set; }
    }

    /// <summary>
    /// One receipt line. Price, Quantity and TotalSum are always written; the other members appear
    /// only when set.
    /// </summary>
    public class LineCheckReqDto
    {
        [JsonProperty(PropertyName = "Goods")] public GoodsLineCheckReqDto Goods { get; set; }

        [JsonProperty(PropertyName = "HideCodes", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? HideCodes { get; set; }

        [JsonProperty(PropertyName = "MarkSI", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string MarkSi { get; set; }

        [JsonProperty(PropertyName = "MarkUKZ", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string MarkUkz { get; set; }

        /// <summary>
        /// The wire key is "Tax", not the property name, so renaming TaxNumber leaves the JSON
        /// unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "Tax", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? TaxNumber { get; set; }

        /// <summary>
        /// The wire key is "Departament" as spelled in the attribute; the property name Department
        /// has no effect on serialization.
        /// </summary>
        [JsonProperty(PropertyName = "Departament", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Department { get; set; }

        [JsonProperty(PropertyName = "Price")] public decimal Price { get; set; }

        [JsonProperty(PropertyName = "Quantity")] public decimal Quantity { get; set; }

        [JsonProperty(PropertyName = "DiscountSum", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? DiscountSum { get; set; }

        [JsonProperty(PropertyName = "DiscountLabel", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DiscountLabel { get; set; }

        [JsonProperty(PropertyName = "SurchargeSum", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? SurchargeSum { get; set; }

        [JsonProperty(PropertyName = "SurchargeLabel", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string SurchargeLabel { get; set; }

        [JsonProperty(PropertyName = "TotalSum")] public decimal TotalSum { get; set; }
    }

    /// <summary>
    /// Nested under a line's Goods key. All three fields are always written: CodeType as a plain
    /// int, and Name or Barcode as null when unset.
    /// </summary>
    public class GoodsLineCheckReqDto
    {
        [JsonProperty(PropertyName = "Name")] public string Name { get; set; }

        [JsonProperty(PropertyName = "CodeType")] public int CodeType { get; set; }

        [JsonProperty(PropertyName = "Barcode")] public string Barcode { get; set; }
    }

    /// <summary>
    /// One payment entry. Sum and TypeFlag are always written, and Description is dropped when
    /// null.
    /// </summary>
    public class PaymentCheckReqDto
    {
        [JsonProperty(PropertyName = "Sum")] public decimal Sum { get; set; }

        [JsonProperty(PropertyName = "TypeFlag")] public int TypeFlag { get; set; }

        [JsonProperty(PropertyName = "Description", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Description { get; set; }
    }
}
