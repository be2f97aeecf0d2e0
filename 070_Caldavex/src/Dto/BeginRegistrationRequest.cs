/*
 * Request body that opens a registration with a login and password.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class BeginRegistrationRequest : BaseRequest
    {
        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
