/*
 * Wraps a list of user actions, each with its type, state and a done flag, inside the standard
 * response envelope under "data".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class ActionsResponse : BaseResponse
    {
        [JsonProperty("data")]
        public UserActionsResult Data { get; set; }
    }

    public class UserActionsResult
    {
        [JsonProperty("actions")]
        public List<UserActionModel> Actions { get; set; }
    }

    public class UserActionModel
    {
        [JsonProperty("userActionType")]
        public string UserActionType { get; set; }
        [JsonProperty("actionState")]
        public string ActionState { get; set; }
        /// <summary>
        /// A missing "isDone" field leaves this false, because the bool is not nullable.
        /// </summary>
        [JsonProperty("isDone")]
        public bool IsDone { get; set; }
    }
}
