/*
 * Sale body sent by CreateSale. The header, items, payments and the cheque-level discount and
 * markup strings are always written. The tp_tax_number field has no ignore rule, so a null value
 * still goes out as JSON null. Change entries and the duty-free block disappear from the output
 * when null.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class NewSaleDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("header")]
        public TokenChequeHeaderDto Header { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("items")]
        public List<ItemDto> Items { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("payments")]
        public List<PaymentDto> Payments { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cheque_discount")]
        public string ChequeDiscountSum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cheque_markup")]
        public string ChequeMarkupSum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("tp_tax_number")]
        public uint? TpTaxNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("changes", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public List<ChangeDto> Changes { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("dfs", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DfsSaleDto Dfs { get; set; }
    }
}
