using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// Base of every reply; Status and Error are present on every command's result.
    /// </summary>
    [Serializable]
    public abstract class ResponseDto
    {
        /// <summary>
        /// Код запроса пользователя
        /// </summary>
        [Newtonsoft.Json.JsonProperty("TitanKey")]
        public string TitanKey { get; set; }

        /// <summary>
        /// Статус обработки запроса
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Status")]
        public int Status { get; set; }

        /// <summary>
        /// Текстовое описание ошибки
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Error")]
        public string Error { get; set; }
    }
}
