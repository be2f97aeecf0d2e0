/*
 * Rollback body: only an id and the token cheque header, with no items or payments.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class NewRollbackDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("header")]
        public TokenChequeHeaderDto Header { get; set; }
    }
}
