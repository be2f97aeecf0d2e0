/*
 * Public settings block nested in TokenInfoDto: an optional last update time, a uint
 * chw_max_value, the organization string and a TradePointDto.
 */
using System;

namespace JalveVik.Dto
{
    public class ServerConfigDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("last_update")]
        public DateTime? LastUpdate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("chw_max_value")]
        public uint ChwMaxValue { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("organization")]
        public string Organization { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("trade_point")]
        public TradePointDto TradePoint { get; set; }
    }
}
