namespace JalveVik.Dto
{
    /// <summary>
    /// Ответ на регистрацию документа: заголовок, ссылка, ESC/POS, ошибки
    /// </summary>
    class FiscalInfoDto : ObjectErrorDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("header")]
        public ChequeHeaderDto Header { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("extra")]
        public ReprDto Extra { get; set; }
    }
}
