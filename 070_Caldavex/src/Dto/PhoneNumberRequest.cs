/*
 * Request body that submits a phone number.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class PhoneNumberRequest : BaseRequest
    {
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
    }
}
