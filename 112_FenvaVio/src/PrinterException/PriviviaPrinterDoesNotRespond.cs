using System;
using System.Runtime.Serialization;

namespace FenvaVio.PrinterException
{
    /// <summary>
    /// Not derived from PriviviaPrinterException, so a catch for that type will not catch this one.
    /// </summary>
    public class PriviviaPrinterDoesNotRespond: Exception
    {
        public int? PrinterError { get; set; }
        public int? SknoError { get; set; }

        public PriviviaPrinterDoesNotRespond()
        { }

        public PriviviaPrinterDoesNotRespond(string message)
            : base(message)
        { }

        public PriviviaPrinterDoesNotRespond(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected PriviviaPrinterDoesNotRespond(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
