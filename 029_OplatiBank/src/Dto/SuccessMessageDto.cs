namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    /// <summary>
    /// JSON success reply holding only a status string.
    /// </summary>
    public class SuccessMessageDto
    {
        [JsonProperty(("status"))]
        public string Status { get; set; }
    }
}
