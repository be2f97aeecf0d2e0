/*
 * Adds Pin and Cashier strings to TitanKey, and both are written even when null.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class OpenReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "Pin")] public string Pin { get; set; }

        [JsonProperty(PropertyName = "Cashier")]
        public string Cashier { get; set; }
    }
}
