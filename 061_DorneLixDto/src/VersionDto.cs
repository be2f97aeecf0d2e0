/*
 * Wraps a version string under the JSON key version.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class VersionDto
    {
        [JsonProperty("version")]
        public string Version { set; get; }
    }
}
