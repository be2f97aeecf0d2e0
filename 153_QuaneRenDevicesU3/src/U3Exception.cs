using System;
using System.Runtime.Serialization;

namespace QuaneRen.Devices.U3
{
    /// <summary>
    /// Error of the U3 server or of a U3 device talking to it.
    /// </summary>
    [Serializable]
    public class U3Exception : DeviceException
    {
        public U3Exception() : base() {}
        public U3Exception(string message) : base(message) {}
        public U3Exception(string message, Exception innerException) : base(message, innerException) {}
        protected U3Exception(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
    }
}
