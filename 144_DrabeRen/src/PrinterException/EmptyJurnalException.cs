/*
 * Declares an exception type that derives directly from Exception, with the usual four
 * constructors, each forwarding its arguments unchanged to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace DrabeRen.PrinterException
{
    public class EmptyJurnalException : Exception
    {
        public EmptyJurnalException() : base() { }
        public EmptyJurnalException(string message) : base(message) { }
        public EmptyJurnalException(string message, System.Exception innerException) : base(message, innerException) { }
        protected EmptyJurnalException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
