namespace JalveVik.Dto
{
    /// <summary>
    /// Ошибка сервиса: имя и описание
    /// </summary>
    class ErrorDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("description")]
        public string Description { get; set; }
    }
}
