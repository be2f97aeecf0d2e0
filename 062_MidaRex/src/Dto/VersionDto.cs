/*
 * Single field holding a version string under the version key.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class VersionDto
    {
        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
