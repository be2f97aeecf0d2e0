/*
 * Adds an integer Number, serialized even when zero, alongside TitanKey.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class GetReportReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "Number")]
        public int Number { get; set; }
    }
}
