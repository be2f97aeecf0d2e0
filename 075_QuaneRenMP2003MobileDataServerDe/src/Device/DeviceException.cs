using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.Device {
    /// <summary>Represents errors that occur when using devices</summary>
    [Serializable]
    public class DeviceException : ApplicationException {

        #region Constructors

        /// <summary>Initializes a new instance of the DeviceException class with serialized data</summary>
        /// <param name="si">The object that holds the serialized object data</param>
        /// <param name="ctx">The contextual information about the source or destination</param>
        public DeviceException(SerializationInfo si, StreamingContext ctx) : base(si, ctx){}
        /// <summary>Initializes a new instance of the DeviceException class</summary>
        public DeviceException() {}

        /// <summary>Initializes a new instance of the DeviceException class with a specified error message</summary>
        /// <param name="message">A description of the error</param>
        public DeviceException(string message) : base(message) {}

        /// <summary>Initializes a new instance of the DeviceException class with a specified error message and a reference to the inner exception that is the cause of this excception</summary>
        /// <param name="message">A description of the error</param>
        /// <param name="innerException">A exception that is the cause of the current exception</param>
        public DeviceException(string message, Exception innerException) : base(message, innerException){}
        #endregion
    }
}
