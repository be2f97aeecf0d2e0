/*
 * Maps an operator record. Id and WrkOpr are non-nullable ints, so a missing or null key leaves
 * them at 0, which cannot be told apart from a real 0. Name and Pswd stay null instead.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    // Структура описания оператора
    public class Oper
    {
        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }
        [JsonProperty("Name",NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
        [JsonProperty("Pswd",NullValueHandling = NullValueHandling.Ignore)]
        public string Pswd { get; set; }
        [JsonProperty("WrkOpr",NullValueHandling = NullValueHandling.Ignore)]
        public int WrkOpr { get; set; }
    }
}
