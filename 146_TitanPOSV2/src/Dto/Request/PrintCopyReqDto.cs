/*
 * Sends an integer ChequeNumber, always written, next to TitanKey.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class PrintCopyReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "ChequeNumber")]
        public int ChequeNumber { get; set; }
    }
}
