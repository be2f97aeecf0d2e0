/*
 * Header of a sum cheque: cashier and currency, both as plain strings.
 */
namespace JalveVik.Dto
{
    class TokenChequeHeaderDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("cashier")]
        public string Cashier { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("currency")]
        public string Currency { get; set; }
    }
}
