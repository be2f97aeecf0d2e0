/*
 * One payment, holding a type written by enum name, a name, a string value and a ref string.
 */
using DorneLix.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorneLix.Dto
{
    public class PaymentDto
    {
        /// <summary>
        /// StringEnumConverter rejects a type name it does not know, so sender and receiver must
        /// share the PaymentType member names.
        /// </summary>
        [JsonProperty("payment_type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentType PaymentType { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("ref")]
        public string Ref { get; set; }
    }
}
