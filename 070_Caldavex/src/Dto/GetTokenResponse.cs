using Newtonsoft.Json;

namespace Caldavex.Dto
{
    /// <summary>
    /// The reply of the "token" endpoint (password grant): the access token, with no Result envelope.
    /// </summary>
    public class GetTokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
