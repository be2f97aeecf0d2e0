namespace JalveVik.Dto
{
    /// <summary>
    /// Поиск чека по уникальному номеру среди последних depth чеков
    /// </summary>
    class FindReceiptDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("unique_id")]
        public string UniqueId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("depth")]
        public int Depth { get; set; }
    }
}
