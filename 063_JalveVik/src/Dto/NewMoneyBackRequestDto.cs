/*
 * Wraps a money back with its unique id. Both are always written, while the comments key is
 * omitted when null.
 */
namespace JalveVik.Dto
{
    class NewMoneyBackRequestDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("money_back")]
        public NewMoneyBackDto MoneyBack { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unique_id")]
        public string UniqueId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CommentsDto Comments { get; set; }
    }
}
