/*
 * Request body holding only a comments block.
 */
namespace JalveVik.Dto
{
    class PrintXReportRequestDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("comments")]
        public CommentsDto Comments { get; set; }
    }
}
