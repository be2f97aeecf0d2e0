/*
 * An exception type that carries two optional integer error codes, PrinterError and SknoError,
 * which callers set through the properties because no constructor accepts them.
 */
using System;
using System.Runtime.Serialization;

namespace FenvaVio.PrinterException
{
    public class PriviviaPrinterException : Exception
    {
        /// <summary>
        /// Both codes stay null until a caller assigns them.
        /// </summary>
        public int? PrinterError { get; set;}
        public int? SknoError { get; set; }

        public PriviviaPrinterException()
        { }

        public PriviviaPrinterException(string message)
            : base(message)
        { }

        public PriviviaPrinterException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected PriviviaPrinterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
