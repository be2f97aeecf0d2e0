/*
 * Adds a NoPrint flag to TitanKey, keyed "NoPrint" here and always written.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class XReportReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "NoPrint")]
        public bool NoPrint { get; set; }
    }
}
