/*
 * Request envelope carrying a single-sum cheque (id, sum, header) under sum_cheque_data, together
 * with comments.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class NewSumChequeRequestDto
    {
        [JsonProperty("sum_cheque_data")]
        public SumChequeDataDto SumChequeData { get; set; }

        [JsonProperty("comments")]
        public CommentsDto Comments { get; set; }
    }
}
