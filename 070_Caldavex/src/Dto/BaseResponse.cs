/*
 * Shared response envelope: every response exposes a "result" block with a state, a message and
 * per-field validation errors, and subclasses add their payload.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public abstract class BaseResponse
    {
        [JsonProperty("result")]
        public Result Result { get; set; }
    }

    public class Result
    {
        [JsonProperty("state")]
        public string State { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        /// <summary>
        /// Each entry ties one field name to its error messages, so a field can have several
        /// messages.
        /// </summary>
        [JsonProperty("validationErrors")]
        public List<ValidationError> ValidationErrors { get; set; }
    }

    public class ValidationError
    {
        [JsonProperty("field")]
        public string Field { get; set; }
        [JsonProperty("errorMessages")]
        public List<string> ErrorMessages { get; set; }
    }
}
