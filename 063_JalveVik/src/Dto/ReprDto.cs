namespace JalveVik.Dto
{
    /// <summary>
    /// Receipt representation: a link and custom print data.
    /// </summary>
    class ReprDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("link")]
        public string Link { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("custom")]
        public CustomDto Custom { get; set; }
    }
}
