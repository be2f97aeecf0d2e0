/*
 * Reads the single SKNO integer; a missing key leaves it at 0.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    public class SknoState
    {
        [JsonProperty("SKNO",NullValueHandling = NullValueHandling.Ignore)]
        public int SKNO { get; set; }
    }
}
