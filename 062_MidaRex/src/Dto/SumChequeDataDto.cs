/*
 * A cheque given by one sum instead of item lines: an id, the sum string and a cashier and
 * currency header.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class SumChequeDataDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("sum")]
        public string Sum { get; set; }

        [JsonProperty("header")]
        public TokenChequeHeaderDto Header { get; set; }
    }
}
