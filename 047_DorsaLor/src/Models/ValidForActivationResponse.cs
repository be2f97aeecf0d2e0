using Newtonsoft.Json;

namespace DorsaLor.Models
{
    /// <summary>
    /// Ответ на проверку возможности активации сертификата
    /// </summary>
    internal class ValidForActivationResponse
    {
        /// <summary>
        /// Имя
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Номер
        /// </summary>
        [JsonProperty("number")]
        public string Number { get; set; }
        /// <summary>
        /// Сумма
        /// </summary>
        [JsonProperty("value")]
        public int Value { get; set; }
    }
}
