/*
 * Request body for closing a shift: a cashier name plus a CommentsDto under comments.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class CloseShiftDto
    {
        [JsonProperty("cashier")]
        public string Cashier { get; set; }

        [JsonProperty("comments")]
        public CommentsDto Comments { get; set; }
    }
}
