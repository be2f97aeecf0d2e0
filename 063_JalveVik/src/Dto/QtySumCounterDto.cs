/*
 * Base counter: a ushort count, 0 to 65535, and a sum kept as a string.
 */
namespace JalveVik.Dto
{
    class QtySumCounterDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public ushort Count { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("sum")]
        public string Sum { get; set; }
    }
}
