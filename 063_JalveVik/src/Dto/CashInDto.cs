namespace JalveVik.Dto
{
    /// <summary>
    /// Наличные в кассе по валюте
    /// </summary>
    class CashInDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("currency")]
        public string Currency { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cash")]
        public string Cash { get; set; }
    }
}
