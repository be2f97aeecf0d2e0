/*
 * Sum as a string plus a TokenChequeHeaderDto with cashier and currency strings.
 */
namespace JalveVik.Dto
{
    class SumChequeDataDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("sum")]
        public string Sum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("header")]
        public TokenChequeHeaderDto Header { get; set; }
    }
}
