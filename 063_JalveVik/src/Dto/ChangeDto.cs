/*
 * Holds change as sum and currency strings; the currency is not parsed into an enum.
 */
namespace JalveVik.Dto
{
    /// <summary>
    /// Сдача в валюте
    /// </summary>
    class ChangeDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("sum")]
        public string Sum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("currency")]
        public string Currency { get; set; }
    }
}
