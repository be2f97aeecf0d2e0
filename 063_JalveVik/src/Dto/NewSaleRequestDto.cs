/*
 * Request body pairing a NewSaleDto with a unique_id string, comments and a list of e-mail
 * strings; with default Newtonsoft settings, unset members are written as JSON null rather than
 * left out.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class NewSaleRequestDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("sale")]
        public NewSaleDto Sale { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unique_id")]
        public string UniqueId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments")]
        public CommentsDto Comments { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("emails")]
        public List<string> Emails { get; set; }
    }
}
