using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Информация о подключенном токене
    /// </summary>
    public class TokenInfoDto
    {
        /// <summary>
        /// Серийный номер токена
        /// </summary>
        [JsonProperty("serial")]
        public string Serial { get; set; }

        /// <summary>
        /// Номер ТРК
        /// </summary>
        [JsonProperty("device_id")]
        public uint DeviceId { get; set; }

        /// <summary>
        /// Полное наименование получателя
        /// </summary>
        [JsonProperty("organization")]
        public string Organization { get; set; }

        /// <summary>
        /// УНП торговой точки, на которой выполняется операция
        /// </summary>
        [JsonProperty("tax_number")]
        public uint TaxNumber { get; set; }

        /// <summary>
        /// Длина PIN для входа в систему
        /// </summary>
        [JsonProperty("pin_code_length")]
        public uint PinCodeLength { get; set; }

        /// <summary>
        /// Длина PUK для разблокирования PIN
        /// </summary>
        [JsonProperty("puk_code_length")]
        public uint PukCodeLength { get; set; }

        /// <summary>
        /// Код провайедера
        /// </summary>
        [JsonProperty("operator_code")]
        public uint OperatorCode { get; set; }

        /// <summary>
        /// Name of the trade point, in addition to the organization name.
        /// </summary>
        [JsonProperty("trade_point_name")]
        public string TradePointName { get; set; }
    }
}
