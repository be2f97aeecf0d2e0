/*
 * Wraps a PIN string under the JSON key pin.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class PinDto
    {
        [JsonProperty("pin")]
        public string Pin { get; set; }
    }
}
