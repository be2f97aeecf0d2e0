/*
 * Adds an integer ChequeNumber, always written, to the inherited TitanKey.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class GetDocumentReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "ChequeNumber")]
        public int ChequeNumber { get; set; }
    }
}
