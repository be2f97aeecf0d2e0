using System.Collections.Generic;
using Newtonsoft.Json;

namespace CustomDiscount.A1
{
    /// <summary>
    /// Запрос на получение кодов
    /// </summary>
    public class ReqCodes
    {
        /// <summary>
        /// Запрос на получение кодов
        /// </summary>
        public ReqCodes()
        {
            // Starts as an empty list, so a new request serializes as an empty array rather than
            // null.
            Codes = new List<string>();
        }

        /// <summary>
        /// Список кодов
        /// </summary>
        [JsonProperty("codes")]
        public List<string> Codes { get; set; }
    }
}
