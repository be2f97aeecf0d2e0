/*
 * Wraps a single content string from the JSON.
 */
namespace JalveVik.Dto
{
    class TradePointInformationDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("content")]
        public string Content { get; set; }

    }
}
