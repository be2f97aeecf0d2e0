/*
 * Result of a processed sale: the header, calculated items, payments, change, sub-totals, final
 * totals, a third-party tax number and a printed link, with amounts kept as strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class SaleDto
    {
        [JsonProperty("header")]
        public ChequeHeaderDto Header { get; set; }

        [JsonProperty("items")]
        public List<CalculatedItemDto> Items { get; set; }

        [JsonProperty("payments")]
        public List<PaymentDto> Payments { get; set; }

        [JsonProperty("change")]
        public string Change { get; set; }

        [JsonProperty("sub_totals")]
        public SaleSubTotalsDto SubTotals { get; set; }

        [JsonProperty("totals")]
        public SaleTotalsDto Totals { get; set; }

        /// <summary>
        /// Nullable, so it stays null when the JSON has no tp_tax_number.
        /// </summary>
        [JsonProperty("tp_tax_number")]
        public uint? TpTaxNumner { get; set; }

        [JsonProperty("repr")]
        public ReprDto Repr { get; set; }
    }
}
