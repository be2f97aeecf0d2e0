using Newtonsoft.Json;

namespace DorsaLor.Models
{
    /// <summary>
    /// Информация об ошибке
    /// </summary>
    public class ErrorResponse
    {
        /// <summary>
        /// Код ошибки
        /// </summary>
        [JsonProperty("errorCode")]
        public string Code { get; set; }
        /// <summary>
        /// Сообщение
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
