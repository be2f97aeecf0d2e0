/*
 * Request body that submits answers, each naming its question by id and optional group, with a
 * value and a selected flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class AnswersRequest : BaseRequest
    {
        /// <summary>
        /// Starting with an empty list lets callers add answers without a null check.
        /// </summary>
        public AnswersRequest()
        {
            Answers = new List<AnswerItem>();
        }

        [JsonProperty("answers")]
        public List<AnswerItem> Answers { get; set; }
    }

    public class AnswerItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        /// <summary>
        /// Null when the answer belongs to no group.
        /// </summary>
        [JsonProperty("groupId")]
        public int? GroupId { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("selected")]
        public bool Selected { get; set; }
    }
}
