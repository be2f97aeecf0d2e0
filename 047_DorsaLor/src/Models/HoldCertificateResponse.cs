using Newtonsoft.Json;

namespace DorsaLor.Models
{
    /// <summary>
    /// Ответ на холдирование суммы для действия сертификата
    /// </summary>
    internal class HoldCertificateResponse
    {
        /// <summary>
        /// Подтвержденная сумма
        /// </summary>
        [JsonProperty("approved_amount")]
        public int ApprovedAmount { get; set; }
        /// <summary>
        /// Остаток средств на сертификате
        /// </summary>
        [JsonProperty("remaining_balance")]
        public int RemainingBalance { get; set; }
    }
}
