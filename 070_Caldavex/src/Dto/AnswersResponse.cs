/*
 * Response to submitted answers, with errors grouped per question id, each holding one or more
 * messages.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class AnswersResponse : BaseResponse
    {
        [JsonProperty("data")]
        public AnswerResult Data { get; set; }
    }

    public class AnswerResult
    {
        [JsonProperty("errors")]
        public List<AnswerError> Errors { get; set; }
    }

    public class AnswerError
    {
        [JsonProperty("idQuestion")]
        public int IdQuestion { get; set; }
        /// <summary>
        /// Messages for the question named by IdQuestion.
        /// </summary>
        [JsonProperty("errors")]
        public List<string> Errors { get; set; }
    }
}
