/*
 * Single-field body carrying a PIN string under the pin key.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class PinDto
    {
        [JsonProperty("pin")]
        public string Pin { get; set; }
    }
}
