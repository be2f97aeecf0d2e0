/*
 * Sale subtotals holding a sum and a cheque discount as strings, plus a list that pairs each tax
 * rate with its sum.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class SaleSubTotalsDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }
        [JsonProperty("cheque_discount")]
        public string ChequeDiscount { get; set; }
        [JsonProperty("taxes")]
        public List<TaxRateSumDto> Taxes { get; set; }
    }
}
