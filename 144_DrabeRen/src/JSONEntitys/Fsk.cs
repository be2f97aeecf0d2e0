/*
 * Maps a reply whose fields, including RegNum and UNP, are all nullable ints. A number outside the
 * Int32 range makes deserialization throw. Any leading zeros in these numbers cannot survive in an
 * int.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    public class Fsk
    {
        [JsonProperty("NumSKNO",NullValueHandling = NullValueHandling.Ignore)]
        public int? NumSKNO { get; set; }
        [JsonProperty("RegNum",NullValueHandling = NullValueHandling.Ignore)]
        public int? RegNum { get; set; }
        [JsonProperty("UNP",NullValueHandling = NullValueHandling.Ignore)]
        public int? UNP { get; set; }
        [JsonProperty("NumPnt",NullValueHandling = NullValueHandling.Ignore)]
        public int? NumPnt { get; set; }
        [JsonProperty("NumChk",NullValueHandling = NullValueHandling.Ignore)]
        public int? NumChk { get; set; }
    }
}
