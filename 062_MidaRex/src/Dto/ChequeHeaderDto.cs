/*
 * Maps the header the service returns for a registered cheque, field by field from JSON; the
 * numbers use unsigned types, so a negative or out-of-range value makes deserialization fail.
 */
using System;
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    /// <summary>
    /// Заголовок зарегистрированного чека
    /// </summary>
    public class ChequeHeaderDto
    {
        [JsonProperty("uid")]
        public string Uid { get; set; }

        [JsonProperty("cashier")]
        public string Cashier { get; set; }

        [JsonProperty("company_name")]
        public string CompanyName { get; set; }

        [JsonProperty("trade_point_name")]
        public string TradePointName { get; set; }

        [JsonProperty("device_id")]
        public uint DeviceId { get; set; }

        [JsonProperty("serial_number")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// The property is named Unp but bound to the JSON key tax_number, so renaming the key
        /// breaks the mapping.
        /// </summary>
        [JsonProperty("tax_number")]
        public uint Unp { get; set; }

        /// <summary>
        /// Nullable, so a missing or null currency stays null instead of defaulting to the enum's
        /// first value.
        /// </summary>
        [JsonProperty("currency")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CurrencyType? Currency { get; set; }

        [JsonProperty("date")]
        public DateTime DateTime { get; set; }

        [JsonProperty("number")]
        public uint Number { get; set; }

        /// <summary>
        /// ushort, so shift numbers above 65535 cannot be read.
        /// </summary>
        [JsonProperty("shift_number")]
        public ushort ShiftNumber { get; set; }
    }
}
