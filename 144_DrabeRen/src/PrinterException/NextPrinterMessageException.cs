/*
 * Declares four exception types, each deriving directly from Exception rather than from one
 * another, so catching one never catches the others; each has the same four constructors,
 * forwarding arguments unchanged to the base.
 */
using System;
using System.Runtime.Serialization;

namespace DrabeRen.PrinterException
{
    public class NextPrinterException : Exception
    {
        public NextPrinterException() : base() { }
        public NextPrinterException(string message) : base(message) { }
        public NextPrinterException(string message, System.Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Runtime serialization calls this protected constructor to rebuild the exception from
        /// SerializationInfo, so only deserialization and subclasses can reach it.
        /// </summary>
        protected NextPrinterException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    public class NextPrinterDoesNotRespond : Exception
    {
        public NextPrinterDoesNotRespond() : base() { }
        public NextPrinterDoesNotRespond(string message) : base(message) { }
        public NextPrinterDoesNotRespond(string message, System.Exception innerException) : base(message, innerException) { }
        protected NextPrinterDoesNotRespond(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    public class NextErrorMessageException : Exception
    {
        public NextErrorMessageException() : base() { }
        public NextErrorMessageException(string message) : base(message) { }
        public NextErrorMessageException(string message, System.Exception innerException) : base(message, innerException) { }
        protected NextErrorMessageException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Ошибка отправки пустой команды
    /// </summary>
    class NextErrorEmptyMessageException : Exception
    {
        /// <summary>
        /// Unlike the other three types here, this class has no access modifier, so it is internal
        /// and can be named only inside its own assembly.
        /// </summary>
        public NextErrorEmptyMessageException() : base() { }
        public NextErrorEmptyMessageException(string message) : base(message) { }
        public NextErrorEmptyMessageException(string message, System.Exception innerException) : base(message, innerException) { }
        protected NextErrorEmptyMessageException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
