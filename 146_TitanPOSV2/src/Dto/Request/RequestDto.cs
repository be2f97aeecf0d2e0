/*
 * Abstract base that gives each request DTO here its serialized TitanKey string.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public abstract class RequestDto
    {
        [JsonProperty(PropertyName = "TitanKey")] public string TitanKey { get; set; }
    }
}
