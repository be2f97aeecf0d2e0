/*
 * Maps the settings reply to nullable integers. A key the device omits stays null instead of 0,
 * and that null property is also omitted when the object is serialized back.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    // Структура информации о настройках
    public class Flg
    {
        [JsonProperty("PrintOff",NullValueHandling = NullValueHandling.Ignore)]
        public int? PrintOff { get; set; }
        [JsonProperty("Flg1",NullValueHandling = NullValueHandling.Ignore)]
        public int? Flg1 { get; set; }
        [JsonProperty("Flg3",NullValueHandling = NullValueHandling.Ignore)]
        public int? Flg3 { get; set; }
        [JsonProperty("Feed",NullValueHandling = NullValueHandling.Ignore)]
        public int? Feed { get; set; }        
    }
}
