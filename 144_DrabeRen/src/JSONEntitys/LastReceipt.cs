/*
 * Total is a decimal, so an amount such as 15.00 keeps exact cents. The count, time and operator
 * fields are nullable ints. GMTTime stays a raw integer, with no time conversion done here.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    // Структура данных о последнем чеке адаптера
    public class LastReceipt
    {
        [JsonProperty("Total",NullValueHandling = NullValueHandling.Ignore)]
        public decimal? Total { get; set; }
        [JsonProperty("NRcpt",NullValueHandling = NullValueHandling.Ignore)]
        public int? NRcpt { get; set; }
        [JsonProperty("GMTTime",NullValueHandling = NullValueHandling.Ignore)]
        public int? GMTTime { get; set; }
        [JsonProperty("NOper",NullValueHandling = NullValueHandling.Ignore)]
        public int? NOper { get; set; }
        [JsonProperty("UI",NullValueHandling = NullValueHandling.Ignore)]
        public string UI { get; set; }
    }
}
