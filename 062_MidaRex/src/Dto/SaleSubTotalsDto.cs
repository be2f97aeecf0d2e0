/*
 * Sale sub-totals as strings: the items sum, cheque-level discount and markup, and a tax breakdown
 * given as a list of sum and rate pairs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class SaleSubTotalsDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }

        [JsonProperty("cheque_discount")]
        public string ChequeDiscount { get; set; }

        [JsonProperty("cheque_markup")]
        public string ChequeMarkup { get; set; }

        [JsonProperty("taxes")]
        public List<TaxRateSumDto> Taxes { get; set; }
    }
}
