/*
 * Response carrying a questionnaire as a tree of question nodes: each QuestionItem may hold
 * Children of the same type, so a group node nests its questions to any depth. Nullable fields
 * stay null when the JSON omits them, so absence can be told apart from false or zero. Each node
 * carries display text, an optional regular expression with its error message, a maximum length,
 * and read-only and required flags, for building and checking input fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class QuestionsResponse : BaseResponse
    {
        [JsonProperty("data")]
        public QuestionsResult Data { get; set; }
    }

    public class QuestionsResult
    {
        [JsonProperty("questions")]
        public List<QuestionItem> Questions { get; set; }
    }

    public class QuestionItem
    {
        [JsonProperty("nodeType")]
        public string NodeType { get; set; }
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("logicalName")]
        public string LogicalName { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("readOnly")]
        public bool? ReadOnly { get; set; }
        [JsonProperty("required")]
        public bool? Required { get; set; }
        [JsonProperty("id")]
        public int? Id { get; set; }
        /// <summary>
        /// The JSON key is "groupID", unlike "groupId" in AnswerItem.
        /// </summary>
        [JsonProperty("groupID")]
        public int? GroupId { get; set; }
        [JsonProperty("selected")]
        public bool? Selected { get; set; }
        [JsonProperty("maxLength")]
        public int? MaxLength { get; set; }
        [JsonProperty("fieldType")]
        public string FieldType { get; set; }
        [JsonProperty("regexp")]
        public string RegExp { get; set; }
        [JsonProperty("regexpErrorMessage")]
        public string RegExpErrorMessage { get; set; }
        /// <summary>
        /// Null or empty for leaf nodes, and recursion ends there.
        /// </summary>
        [JsonProperty("children")]
        public List<QuestionItem> Children { get; set; }
    }
}
