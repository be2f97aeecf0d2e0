/*
 * A recorded sale with a link string, a full cheque header, calculated items, payments, change,
 * subtotals, totals and extra text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class SaleDto
    {
        [JsonProperty("link")]
        public string Link { set; get; }
        [JsonProperty("header")]
        public ChequeHeaderDto Header { get; set; }
        [JsonProperty("items")]
        public List<CalculatedItemDto> Items { set; get; }
        [JsonProperty("payments")]
        public List<PaymentDto> Payments { get; set; }
        /// <summary>
        /// RolledBackBy is a nullable uint. When it is null, Json.NET by default still writes the
        /// key with a null value.
        /// </summary>
        [JsonProperty("rolled_back_by")]
        public uint? RolledBackBy { get; set; }
        /// <summary>
        /// Change is a string like the other amounts, so parsing it is left to the caller.
        /// </summary>
        [JsonProperty("change")]
        public string Change { get; set; }
        [JsonProperty("sub_totals")]
        public SaleSubTotalsDto SubTotals { get; set; }
        [JsonProperty("totals")]
        public SaleTotalsDto Totals { get; set; }
        [JsonProperty("extra")]
        public string Extra { set; get; }
    }
}
