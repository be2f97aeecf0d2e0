using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service {
    /// <summary>
    /// Represents authentication errors
    /// </summary>
    [Serializable]
    class AuthenticationException : Exception, ISerializable {
        private const string KeyResultCode = "KeyResultCode";
        private int resultCode;

        /// <summary>
        /// Ctor of AuthenticationException from message
        /// Enhanced exception
        /// </summary>
        /// <param name="message">Message of exception</param>
        protected AuthenticationException(string message) : base(message) { }

        /// <summary>
        /// Ctor of AuthenticationException from message and result code
        /// Enhanced exception
        /// </summary>
        /// <param name="message">Message of exception</param>
        /// <param name="resultCode">Error code of authentication error</param>
        public AuthenticationException(string message, int resultCode) : base(message) {
            this.resultCode = resultCode;
        }

        /// <summary>
        /// Ctor of AuthenticationException from message and inner exception
        /// Enhanced exception
        /// </summary>
        /// <param name="message">Message of exception</param>
        /// <param name="innerException">Inner exception</param>
        /// <param name="resultCode">Error code of authentication error</param>
        public AuthenticationException(string message, Exception innerException, int resultCode)
            : base(message, innerException) {
            this.resultCode = resultCode;
        }

        /// <summary>
        /// Deserializing ctor
        /// </summary>
        /// <param name="si">Serialization info</param>
        /// <param name="ctx">Stream context</param>
        protected AuthenticationException(SerializationInfo si, StreamingContext ctx)
            : base(si, ctx) {
            // Result code is read back under the same key GetObjectData writes, so both must stay
            // in step for serialized exceptions to round-trip.
            if (si == null)
                throw new ArgumentNullException("si");
            resultCode = (int)si.GetValue(KeyResultCode, typeof(int));
        }

        /// <summary>
        /// Error code of authentication error
        /// </summary>
        public int ResultCode {
            get { return resultCode; }
        }

        /// <summary>
        /// Provides serialization support
        /// </summary>
        /// <param name="si">Serialization info</param>
        /// <param name="context">Stream context</param>
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo si, StreamingContext context) {
            if (si == null)
                throw new ArgumentNullException("si");
            base.GetObjectData(si, context);
            si.AddValue(KeyResultCode, resultCode);
        }
    }
}
