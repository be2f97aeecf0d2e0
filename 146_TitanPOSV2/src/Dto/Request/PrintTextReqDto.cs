/*
 * Adds one Text string to TitanKey, serialized as null when unset.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class PrintTextReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "Text")]
        public string Text { get; set; }
    }
}
