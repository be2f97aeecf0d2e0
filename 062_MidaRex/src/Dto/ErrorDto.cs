/*
 * Holds an error from JSON: its name and description as strings.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class ErrorDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
