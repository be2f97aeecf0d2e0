/*
 * Maps the device state reply: model, name and serial strings, clock and counter values, flags,
 * and an optional error list. The Err type comes from ErrorEntity through the static using.
 * Integer counters are nullable, so missing keys stay null. The bool fields and SKNOState are not
 * nullable and become false or 0 when absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DrabeRen.JSONEntitys;
using static DrabeRen.JSONEntitys.ErrorEntity;

namespace DrabeRen.JSONEntitys
{
    public class State
    {
        // Структура данных о состоянии 
        [JsonProperty("model",NullValueHandling = NullValueHandling.Ignore)]
        public string Model { get; set; }
        [JsonProperty("name",NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }
        [JsonProperty("serial",NullValueHandling = NullValueHandling.Ignore)]
        public string Serial { get; set; }
        [JsonProperty("time",NullValueHandling = NullValueHandling.Ignore)]
        public int? Time { get; set; }
        [JsonProperty("chkId",NullValueHandling = NullValueHandling.Ignore)]
        public int? ChkId { get; set; }
        [JsonProperty("JrnTime",NullValueHandling = NullValueHandling.Ignore)]
        public int? JrnTime { get; set; }
        [JsonProperty("currZ",NullValueHandling = NullValueHandling.Ignore)]
        public int? CurrZ { get; set; }
        /// <summary>
        /// A plain bool, so a missing IsWrk key reads the same as false.
        /// </summary>
        [JsonProperty("IsWrk", NullValueHandling = NullValueHandling.Ignore)]
        public bool IsWrk { get; set; }

        [JsonProperty("Fiscalization",NullValueHandling = NullValueHandling.Ignore)]
        public bool Fiscalization { get; set; }
        // Фискализация
        [JsonProperty("FskMode",NullValueHandling = NullValueHandling.Ignore)]
        public bool FskMode { get; set; }
        /// <summary>
        /// A plain int holding the state code directly, unlike the separate SknoState class that
        /// wraps a SKNO field.
        /// </summary>
        [JsonProperty("SKNOState",NullValueHandling = NullValueHandling.Ignore)]
        public int SKNOState { get; set; }
        /// <summary>
        /// Null when the reply has no err key, so callers must check it before enumerating.
        /// </summary>
        [JsonProperty("err",NullValueHandling = NullValueHandling.Ignore)]
        public IList<Err> Err { get; set; }
    }
}
