using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    /// <summary>
    /// One payment line; the payment type is written as its enum name, such as "cash", not as a
    /// number.
    /// </summary>
    public class PaymentDto
    {
        [JsonProperty("payment_type")]
        [JsonConverter(typeof(ServiceEnumConverter))]
        public PaymentType PaymentType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Amount as a decimal string rather than a floating-point number.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// Код платежа на сервере с единой кассой из подтверждающего сообщения
        /// платежной системы, заполняется при печати кассового чека
        /// </summary>
        [JsonProperty("ref")]
        public string Ref { get; set; }
    }
}
