/*
 * Maps one text line record with an integer id, a Param and the line text. All three are nullable
 * and are left out of serialized JSON when null.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    public class HdrFtr
    {
        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }
        [JsonProperty("Param",NullValueHandling = NullValueHandling.Ignore)]
        public int? Param { get; set; }
        [JsonProperty("Line",NullValueHandling = NullValueHandling.Ignore)]
        public string Line { get; set; }
    }
}
