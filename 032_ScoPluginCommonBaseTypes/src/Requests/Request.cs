using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using System;

namespace ScoPlugin.Common.BaseTypes.Requests
{
    /// <summary>
    /// Generic call envelope; TParameters must derive from BaseParams, and RequestKey is matched in
    /// the Response.
    /// </summary>
    public class Request<TParameters> : BaseMessage where TParameters : BaseParams
    {
        public Request() { }

        /// <summary>
        /// Constructs a new instance with method and requestKey initializers
        /// </summary>
        /// <param name="method"></param>
        public Request(MethodType method, Guid requestKey)
        {
            // Set both so the reply can be built with the same method and key.
            Method = method;
            RequestKey = requestKey;
        }

        /// <summary>
        /// Method parameters
        /// </summary>
        public TParameters Parameters { get; set; }
    }
}
