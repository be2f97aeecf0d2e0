/*
 * Holds the min and max values from JSON as unsigned integers.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class MinMaxReceiptsDto
    {
        [JsonProperty("min")]
        public uint Min { get; set; }

        [JsonProperty("max")]
        public uint Max { get; set; }
    }
}
