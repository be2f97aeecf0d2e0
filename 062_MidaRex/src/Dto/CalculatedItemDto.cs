/*
 * Pairs a receipt item with the amounts the service computed for it; every amount in
 * CalculatedValuesDto is carried as a string, so parsing and rounding are left to whoever reads
 * it.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Позиция чека с посчитанными сервисом суммами
    /// </summary>
    public class CalculatedItemDto
    {
        [JsonProperty("item")]
        public ItemDto Item { get; set; }

        [JsonProperty("values")]
        public CalculatedValuesDto Values { get; set; }
    }

    public class CalculatedValuesDto
    {
        [JsonProperty("discount")]
        public string Discount { get; set; }

        [JsonProperty("markup")]
        public string Markup { get; set; }

        [JsonProperty("raw_sum")]
        public string RawSum { get; set; }

        [JsonProperty("sum")]
        public string Sum { get; set; }

        [JsonProperty("tax")]
        public string Tax { get; set; }
    }
}
