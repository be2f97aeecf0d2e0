/*
 * Final sale figures as strings: the total sum and the overall discount and markup.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class SaleTotalsDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }

        [JsonProperty("discount")]
        public string Discount { get; set; }

        [JsonProperty("markup")]
        public string Markup { get; set; }
    }
}
