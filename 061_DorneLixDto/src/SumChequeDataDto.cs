/*
 * Sum cheque input, made of a token header under header, one string sum and extra text.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class SumChequeDataDto
    {
        [JsonProperty("header")]
        public TokenChequeHeaderDto TokenChequeHeader { get; set; }
        [JsonProperty("sum")]
        public string Sum { get; set; }
        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
