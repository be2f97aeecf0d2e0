/*
 * Maps a money-back cheque from the service: header, computed items, payments, totals and repr;
 * the lists have no initializer, so they stay null when their keys are absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Чек возврата средств
    /// </summary>
    public class MoneyBackDto
    {
        [JsonProperty("header")]
        public ChequeHeaderDto Header { get; set; }

        /// <summary>
        /// Items use CalculatedItemDto, so each one carries its service-computed amounts.
        /// </summary>
        [JsonProperty("items")]
        public List<CalculatedItemDto> Items { get; set; }

        [JsonProperty("payments")]
        public List<PaymentDto> Payments { get; set; }

        [JsonProperty("totals")]
        public MoneyBackTotalsDto Totals { get; set; }

        [JsonProperty("repr")]
        public ReprDto Repr { get; set; }
    }
}
