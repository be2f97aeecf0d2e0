/*
 * Request body for a sum cheque: a SumChequeDataDto holding sum and header, plus comments and a
 * unique_id string.
 */
namespace JalveVik.Dto
{
    class NewSumChequeRequestDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("sum_cheque_data")]
        public SumChequeDataDto SumChequeData { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments")]
        public CommentsDto Comments { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unique_id")]
        public string UniqueId { get; set; }
    }
}
