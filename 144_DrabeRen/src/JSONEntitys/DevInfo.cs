/*
 * Maps the device information reply. Every value, including the date in dev_dat, is kept as a
 * string, so nothing is parsed and no format error can arise during deserialization. The property
 * names match the JSON keys exactly, and a null property is skipped when the object is serialized.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    public class DevInfo
    {
        [JsonProperty("dev_zn",NullValueHandling = NullValueHandling.Ignore)]
        public string dev_zn { get; set; }
        [JsonProperty("dev_ver",NullValueHandling = NullValueHandling.Ignore)]
        public string dev_ver { get; set; }
        [JsonProperty("dev_dat",NullValueHandling = NullValueHandling.Ignore)]
        public string dev_dat { get; set; }        
        [JsonProperty("skno_num",NullValueHandling = NullValueHandling.Ignore)]
        public string skno_num { get; set; }
        [JsonProperty("reg_num",NullValueHandling = NullValueHandling.Ignore)]
        public string reg_num { get; set; }
        [JsonProperty("unp_num",NullValueHandling = NullValueHandling.Ignore)]
        public string unp_num { get; set; }
        [JsonProperty("prot",NullValueHandling = NullValueHandling.Ignore)]
        public string prot { get; set; }
    }
}
