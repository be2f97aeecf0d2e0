/*
 * Maps one tax entry. Prc is a double, so fractional rates such as 0.1 are not stored exactly,
 * unlike the decimal amounts in LastReceipt.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    public class Tax
    {
        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int? id { get; set; }
        [JsonProperty("Prc",NullValueHandling = NullValueHandling.Ignore)]
        public double? Prc { get; set; }
        [JsonProperty("TaxName",NullValueHandling = NullValueHandling.Ignore)]
        public string TaxName { get; set; }
    }
}
