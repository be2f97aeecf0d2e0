/*
 * Internal class with a nullable block code and its message, read from code and message.
 */
namespace JalveVik.Dto
{
    class BlockReasonsDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("code")]
        public int? Code { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("message")]
        public string Message { get; set; }
    }
}
