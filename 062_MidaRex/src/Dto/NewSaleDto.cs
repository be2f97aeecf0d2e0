/*
 * Body of a new sale: id, header, items and payments, plus cheque-level discount and markup sums
 * carried as strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class NewSaleDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("header")]
        public TokenChequeHeaderDto Header { get; set; }

        [JsonProperty("items")]
        public List<ItemDto> Items { get; set; }

        [JsonProperty("payments")]
        public List<PaymentDto> Payments { get; set; }

        [JsonProperty("cheque_discount")]
        public string ChequeDiscountSum { get; set; }

        [JsonProperty("cheque_markup")]
        public string ChequeMarkupSum { get; set; }

        /// <summary>
        /// Nullable, so a sale sent without a third-party tax number keeps null here instead of
        /// defaulting to 0.
        /// </summary>
        [JsonProperty("tp_tax_number")]
        public uint? TpTaxNumber { get; set; }
    }
}
