/*
 * Request body that pairs sum cheque data under sum_cheque_data with a comments object under
 * comments.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class NewSumChequeRequestDto
    {
        [JsonProperty("sum_cheque_data")]
        public SumChequeDataDto SumChequeData { get; set; }
        [JsonProperty("comments")]
        public DWCommentsDto Comments { get; set; }
    }
}
