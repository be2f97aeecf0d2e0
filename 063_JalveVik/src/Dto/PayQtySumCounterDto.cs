/*
 * Extends the count and sum of QtySumCounterDto with card, cash and other amounts, each kept as a
 * string.
 */
namespace JalveVik.Dto
{
    class PayQtySumCounterDto : QtySumCounterDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("card")]
        public string Card { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cash")]
        public string Cash { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("other")]
        public string Other { get; set; }
    }
}
