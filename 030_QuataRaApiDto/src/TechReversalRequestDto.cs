/*
 * Technical reversal request identified by the reqGID JSON value, exposed as ReqId.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class TechReversalRequestDto: BaseCardOperationRequestDto
    {
        [JsonProperty("reqGID")] public string ReqId { get; set; }

        public TechReversalRequestDto()
        {
        }
    }
}
