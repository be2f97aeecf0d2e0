/*
 * Requests a copy of a Z-report by its number, a ushort up to 65535.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class ZReportCopyRequestDto
    {
        [JsonProperty("number")]
        public ushort Number { get; set; }
    }
}
