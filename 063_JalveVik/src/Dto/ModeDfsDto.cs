/*
 * Holds an integer kind and RateDto entries keyed by their JSON object names for the dfs mode.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class ModeDfsDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("kind")]
        public int Kind { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("rates")]
        public Dictionary<string, RateDto> Rates { get; set; }
    }
}
