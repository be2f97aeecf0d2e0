/*
 * Describes an error by name and description. Because op_data is typed object, Json.NET fills it
 * with whatever JSON token it reads there.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class ErrorDto
    {
        [JsonProperty("name")]
        public string Name { set; get; }
        [JsonProperty("description")]
        public string Description { set; get; }
        [JsonProperty("op_data")]
        public object OpData { set; get; }
    }
}
