/*
 * Response to starting a registration, whose payload reports a registration state, an error
 * message and authentication data.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class BeginRegistrationResponse : BaseResponse
    {
        [JsonProperty("data")]
        public RegistrationResult Data { get; set; }
    }

    public class RegistrationResult
    {
        /// <summary>
        /// Separate from Result.State in the base envelope, which describes the call itself.
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("authToken")]
        public string AuthToken { get; set; }

        [JsonProperty("authResult")]
        public AuthResult AuthResult { get; set; }
    }
}
