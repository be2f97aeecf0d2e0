/*
 * Token details: a serial string, device id, organization and tax number, PIN and PUK code
 * lengths, an operator code and a trade point name, with all numbers unsigned.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class TokenInfoDto
    {
        [JsonProperty("serial")]
        public string Serial { set; get; }
        [JsonProperty("device_id")]
        public uint DeviceId { set; get; }
        [JsonProperty("organization")]
        public string Organization { set; get; }
        /// <summary>
        /// The key tax_number maps to TaxNumber here, while ReportDto maps the same key to a
        /// property named Unp.
        /// </summary>
        [JsonProperty("tax_number")]
        public uint TaxNumber { set; get; }
        [JsonProperty("pin_code_length")]
        public uint PinCodeLength { set; get; }
        [JsonProperty("puk_code_length")]
        public uint PukCodeLength { set; get; }
        [JsonProperty("operator_code")]
        public uint OperatorCode { set; get; }
        [JsonProperty("trade_point_name")]
        public string TradePointName { set; get; }        
    }
}
