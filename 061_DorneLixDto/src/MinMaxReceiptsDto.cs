/*
 * Holds a minimum and a maximum receipt number as unsigned 32-bit values.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class MinMaxReceiptsDto
    {
        [JsonProperty("min")]
        public uint Min { get; set; }
        [JsonProperty("max")]
        public uint Max { get; set; }
    }
}
