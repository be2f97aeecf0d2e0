/*
 * Carries a unique id, optional comments and a list of e-mail addresses; comments are left out
 * when null, but a null Emails list is still written as null.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    /// <summary>
    /// Данные фискального чека оплаты заказа
    /// </summary>
    class BundleDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("unique_id")]
        public string UniqueId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CommentsDto Comments { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("emails")]
        public List<string> Emails { get; set; }
    }
}
