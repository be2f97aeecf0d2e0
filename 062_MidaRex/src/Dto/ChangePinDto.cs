/*
 * Carries the puk and pin strings sent to change a PIN.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class ChangePinDto
    {
        [JsonProperty("puk")]
        public string Puk { get; set; }

        [JsonProperty("pin")]
        public string Pin { get; set; }
    }
}
