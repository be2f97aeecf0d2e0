using System.Collections.Generic;
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    // Структура описания типов оплат
    public class Pay
    {
        /// <summary>
        /// Id is non-nullable, so it is always serialized, as 0 when unset.
        /// </summary>
        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }
        [JsonProperty("Param",NullValueHandling = NullValueHandling.Ignore)]
        public int? Param { get; set; }
        [JsonProperty("Name",NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }        
    }
    // Отчет об оплатах
    public class PayRep
    {
        /// <summary>
        /// Without JsonProperty the default name matching applies; the JSON keys "no" and "sum" map
        /// directly.
        /// </summary>
        public int no { get; set; }
        public decimal sum { get; set; }
    }
    // Отчёт о суммах в разрезе всех типов оплат. Ответ {"err":[{"Pays":[{"no":0,"sum":15.00},{"no":1,"sum":0.00},{"no":2,"sum":0.00},{"no":3,"sum":0.00}]}]}
    public class Rep
    {        
        /// <summary>
        /// In the reply shown the list sits inside the "err" array, so it is read from there, not
        /// from the root.
        /// </summary>
        public List<PayRep> Pays { get; set; }
    }
}
