/*
 * Maps a deposit cheque from the service: its header, the sum kept as a string, and a ReprDto
 * under repr.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Чек служебного внесения
    /// </summary>
    public class DepositDto
    {
        [JsonProperty("header")]
        public ChequeHeaderDto Header { get; set; }

        [JsonProperty("sum")]
        public string Sum { get; set; }

        [JsonProperty("repr")]
        public ReprDto Repr { get; set; }
    }
}
