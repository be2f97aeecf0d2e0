/*
 * Exception that DisplayManager throws when opening or closing its serial port fails, or when the
 * port is already open, wrapping the underlying error where there is one.
 */
using System;

namespace BradaTix
{
    class ConnectException : System.Exception
    {
        public ConnectException()
        {
        }
        public ConnectException(string message)
            : base(message)
        {
        }
        public ConnectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        protected ConnectException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
