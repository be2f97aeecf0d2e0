/*
 * A recorded rollback with a link string, a full cheque header, target_num as a uint, computed
 * totals and extra text. NewRollbackDto is the input form, which has no link or totals.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class RollbackDto
    {
        [JsonProperty("link")]
        public string Link { get; set; }
        [JsonProperty("header")]
        public ChequeHeaderDto Header { get; set; }
        [JsonProperty("target_num")]
        public uint TargetNum { get; set; }
        [JsonProperty("totals")]
        public RollbackTotalsDto Totals { get; set; }
        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
