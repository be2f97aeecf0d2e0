using Newtonsoft.Json;

namespace Caldavex.Dto
{
    /// <summary>
    /// The outcome of finishing a registration: whether it completed, and the client's token once it did.
    /// </summary>
    public class TryFinishRegistrationResult
    {
        [JsonProperty("registrationCompleted")]
        public bool RegistrationCompleted { get; set; }

        [JsonProperty("authToken")]
        public string AuthToken { get; set; }
    }
}
