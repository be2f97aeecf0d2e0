/*
 * Sends an integer Number, written even when zero, next to TitanKey.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class PrintCopyZReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "Number")]
        public int Number { get; set; }
    }
}
