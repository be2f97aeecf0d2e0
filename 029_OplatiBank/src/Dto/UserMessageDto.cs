namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    /// <summary>
    /// JSON user message holding English and Russian texts.
    /// </summary>
    public class UserMessageDto
    {
        [JsonProperty(("lang_en"))]
        public string LangEn { get; set; }

        [JsonProperty(("lang_ru"))]
        public string LangRu { get; set; }
    }
}
