/*
 * Maps a JSON object of six nullable integer fields with Newtonsoft.Json. A key that is absent or
 * null leaves its property null instead of 0. Because of NullValueHandling.Ignore, a property that
 * is still null is also left out when the object is serialized back.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    // Структура таблицы разрешений работы для юзера      
    public class Adm
    {
        [JsonProperty("ParPrg", NullValueHandling = NullValueHandling.Ignore)]
        public int? ParPrg { get; set; }
        [JsonProperty("OtcPrg", NullValueHandling = NullValueHandling.Ignore)]
        public int? OtcPrg { get; set; }
        [JsonProperty("NumOpr", NullValueHandling = NullValueHandling.Ignore)]
        public int? NumOpr { get; set; }        
        [JsonProperty("CurTim", NullValueHandling = NullValueHandling.Ignore)]
        public int? CurTim { get; set; }
        [JsonProperty("PrContr", NullValueHandling = NullValueHandling.Ignore)]
        public int? PrContr { get; set; }
        [JsonProperty("PrEqual", NullValueHandling = NullValueHandling.Ignore)]
        public int? PrEqual { get; set; }
    }
}
