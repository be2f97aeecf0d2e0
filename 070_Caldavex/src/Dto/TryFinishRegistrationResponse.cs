/*
 * Response to a registration finish attempt, with its outcome under "data".
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class TryFinishRegistrationResponse : BaseResponse
    {
        [JsonProperty("data")]
        public TryFinishRegistrationResult Data { get; set; }
    }
}
