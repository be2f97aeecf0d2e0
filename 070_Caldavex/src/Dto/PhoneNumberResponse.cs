/*
 * Response to submitting a phone number, reporting the expected confirmation code length.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class PhoneNumberResponse : BaseResponse
    {
        [JsonProperty("data")]
        public PhoneNumberResult Data { get; set; }
    }

    public class PhoneNumberResult
    {
        /// <summary>
        /// A missing field leaves this 0.
        /// </summary>
        [JsonProperty("codeLength")]
        public int CodeLength { get; set; }
    }
}
