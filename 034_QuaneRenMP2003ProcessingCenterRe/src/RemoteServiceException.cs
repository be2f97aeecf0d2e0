/*
 * Defines a serializable exception type for remote service errors, with the standard message,
 * inner-exception and serialization constructors.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase
{
    [Serializable()]
    public class RemoteServiceException : Exception
    {
        public RemoteServiceException() : base() { }
        public RemoteServiceException(String message) : base(message) { }
        public RemoteServiceException(String message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// This deserialization constructor lets the exception be rebuilt from SerializationInfo
        /// after crossing a serialization boundary.
        /// </summary>
        public RemoteServiceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
