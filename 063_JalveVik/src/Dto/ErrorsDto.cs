/*
 * Carries the storage and printing errors for a registered document, each an ErrorDto under its
 * own JSON key.
 */
namespace JalveVik.Dto
{
    /// <summary>
    /// Ошибки сохранения и печати документа, зарегистрированного сервисом
    /// </summary>
    class ErrorsDto
    {
        /// <summary>
        /// When null, this property is left out of the serialized JSON instead of being written as
        /// null; Printing follows the same rule.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("storage", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ErrorDto Storage { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("printing", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ErrorDto Printing { get; set; }
    }
}
