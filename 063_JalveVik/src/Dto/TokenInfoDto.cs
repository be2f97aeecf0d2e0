/*
 * Describes a token: serial, device id, organization, tax number, pin and puk code lengths,
 * operator code, two flags, version and a nested ServerConfigDto. Its numbers and flags are not
 * nullable, so absent keys read as zero or false and cannot be told apart from values sent as
 * zero.
 */
using System;

namespace JalveVik.Dto
{
    class TokenInfoDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("serial")]
        public string Serial { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("device_id")]
        public uint DeviceId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("organization")]
        public string Organization { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("tax_number")]
        public uint TaxNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("pin_code_length")]
        public uint PinCodeLength { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("puk_code_length")]
        public uint PukCodeLength { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("operator_code")]
        public uint OperatorCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("is_configured")]
        public bool IsConfigured { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("is_compatible")]
        public bool IsCompatible { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Null when the reply has no server_config object.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("server_config")]
        public ServerConfigDto ServerConfig { get; set; }
    }
}
