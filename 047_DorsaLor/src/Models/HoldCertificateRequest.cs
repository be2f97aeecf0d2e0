using Newtonsoft.Json;

namespace DorsaLor.Models
{
    /// <summary>
    /// Запрос на холдирование суммы для действия сертификата
    /// </summary>
    internal class HoldCertificateRequest
    {
        /// <summary>
        /// UID системы, отправившей запрос
        /// </summary>
        [JsonProperty("system_uuid")]
        public string SystemId { get; set; }
        /// <summary>
        /// Код подарочного сертификата
        /// </summary>
        [JsonProperty("cert_number")]
        public string CertNumber { get; set; }
        /// <summary>
        /// Запрашиваемая сумма
        /// </summary>
        [JsonProperty("requested_amount")]
        public int RequestedAmount { get; set; }
        /// <summary>
        /// Код магазина
        /// </summary>
        [JsonProperty("store_id")]
        public int StoreId { get; set; }
        /// <summary>
        /// Идентификатор кассы
        /// </summary>
        [JsonProperty("pos_device_id")]
        public string PosDeviceId { get; set; }
        /// <summary>
        /// Код смены
        /// </summary>
        [JsonProperty("shift_id")]
        public int ShiftId { get; set; }
    }
}
