/*
 * Status update read from camelCase keys, unlike the snake_case keys elsewhere. Every value-type
 * member is nullable, so a key left out of the reply stays null and can be told apart from zero or
 * false; strings and the BlockReasonsDto list likewise stay null when absent.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class UpdateStatusDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("blockReasons")]
        public List<BlockReasonsDto> BlockReasons { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("chwMaxValue")]
        public uint? ChwMaxValue { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("companyName")]
        public string CompanyName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isActive")]
        public bool? IsActive { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("rn")]
        public uint? RegNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("taxNumber")]
        public uint? TaxNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("tradeAddr")]
        public string TradeAddr { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("tradeName")]
        public string TradeName { get; set; }
    }
}
