/*
 * Request body for closing a shift: the cashier is always written, and the comments block is left
 * out of the JSON when it is null.
 */
namespace JalveVik.Dto
{
    class CloseShiftDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("cashier")]
        public string Cashier { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CommentsDto Comments { get; set; }
    }
}
