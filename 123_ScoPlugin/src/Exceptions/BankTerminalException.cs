/*
 * Exception type for bank terminal failures, offering the standard constructor set including the
 * protected serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ScoPlugin.Exceptions
{
    public class BankTerminalException : Exception
    {
        public BankTerminalException()
        {
        }

        public BankTerminalException(string message)
            : base(message)
        {
        }

        public BankTerminalException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data through the base Exception constructor.
        /// </summary>
        protected BankTerminalException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
