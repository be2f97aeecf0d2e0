/*
 * Raw printer request built by SendEscPos: the ESC/POS bytes as base64, plus the reply size passed
 * in, which is 0 by default.
 */
namespace JalveVik.Dto
{
    class EscPosDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("reply_size")]
        public int ReplySize { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("b64_content")]
        public string EscPosCommand { get; set; }
    }
}
