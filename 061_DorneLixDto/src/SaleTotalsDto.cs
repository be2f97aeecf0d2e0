/*
 * Sale totals held as two strings, the sum and the discount.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class SaleTotalsDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }
        [JsonProperty("discount")]
        public string Discount { get; set; }
    }
}
