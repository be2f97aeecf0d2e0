/*
 * Input for a new rollback, made of a token cheque header, a uint target_num and extra text.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class NewRollbackDto
    {
        [JsonProperty("header")]
        public TokenChequeHeaderDto TokenChequeHeader { get; set; }
        [JsonProperty("target_num")]
        public uint TargetNum { get; set; }
        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
