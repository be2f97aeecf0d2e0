/*
 * Describes an order: a token header, a uint number, items, a cheque discount string, table and
 * place numbers, and extra text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class OrderDto
    {
        [JsonProperty("header")]
        public TokenChequeHeaderDto Header { get; set; }
        [JsonProperty("number")]
        public uint Number { get; set; }
        [JsonProperty("items")]
        public List<ItemDto> Items { get; set; }
        [JsonProperty("cheque_discount")]
        public string ChequeDiscount { get; set; }
        /// <summary>
        /// Table and Place are ushort, so only values from 0 to 65535 can be read, and a missing
        /// key leaves them at 0.
        /// </summary>
        [JsonProperty("table")]
        public ushort Table { get; set; }
        [JsonProperty("place")]
        public ushort Place { get; set; }
        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
