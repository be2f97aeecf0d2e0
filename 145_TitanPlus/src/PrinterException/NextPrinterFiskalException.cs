using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TitanPlus.PrinterException
{
    /// <summary>
    /// Used when data is empty..
    /// </summary>
    public class EmptyJurnalException : Exception
    {

        #region "Constructors"

        /// <summary>
        /// Constructor for the empty Exception
        /// </summary>
        public EmptyJurnalException()
            : base() { }


        /// <summary>
        /// The message indicating the reason this exception was declared
        /// </summary>
        public EmptyJurnalException(String message)
            : base(message) { }


        /// <summary>
        /// Flexibility for encapsulating exception
        /// </summary>
        public EmptyJurnalException(String message, Exception innerException)
            : base(message, innerException)
        { }
        /// <summary>
        /// Called by the runtime formatter when an instance is deserialized; it hands info and
        /// context to the base class, which restores the message and inner exception from info.
        /// </summary>
        protected EmptyJurnalException(
         System.Runtime.Serialization.SerializationInfo info,
         System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        #endregion


    }
    /// <summary>
    /// Internal, so only code in this assembly can throw or catch this type by name; callers
    /// outside it can only catch it as Exception.
    /// </summary>
    internal class NextErrorEmptyMessageException : Exception
    {
        #region "Constructors"

        /// <summary>
        /// Constructor for the empty Exception
        /// </summary>
        public NextErrorEmptyMessageException()
            : base() { }


        /// <summary>
        /// The message indicating the reason this exception was declared
        /// </summary>
        public NextErrorEmptyMessageException(String message)
            : base(message) { }


        /// <summary>
        /// Flexibility for encapsulating exception
        /// </summary>
        public NextErrorEmptyMessageException(String message, Exception innerException)
            : base(message, innerException)
        { }
        /// <summary>
        /// Deserialization constructor; it only passes info and context to the base class, since
        /// this type adds no fields of its own.
        /// </summary>
        protected NextErrorEmptyMessageException(
         System.Runtime.Serialization.SerializationInfo info,
         System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        #endregion
    }
    public class NextErrorMessageException : Exception
    {
        #region "Constructors"

        /// <summary>
        /// Constructor for the empty Exception
        /// </summary>
        public NextErrorMessageException()
            : base() { }


        /// <summary>
        /// The message indicating the reason this exception was declared
        /// </summary>
        public NextErrorMessageException(String message)
            : base(message) { }


        /// <summary>
        /// Flexibility for encapsulating exception
        /// </summary>
        public NextErrorMessageException(String message, Exception innerException)
            : base(message, innerException)
        { }
        /// <summary>
        /// Deserialization constructor; it only passes info and context to the base class, since
        /// this type adds no fields of its own.
        /// </summary>
        protected NextErrorMessageException(
         System.Runtime.Serialization.SerializationInfo info,
         System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        #endregion
    }
    public class NextPrinterDoesNotRespond : Exception
    {

        #region "Constructors"

        /// <summary>
        /// Constructor for the empty Exception
        /// </summary>
        public NextPrinterDoesNotRespond()
            : base() { }


        /// <summary>
        /// The message indicating the reason this exception was declared
        /// </summary>
        public NextPrinterDoesNotRespond(String message)
            : base(message) { }


        /// <summary>
        /// Flexibility for encapsulating exception
        /// </summary>
        public NextPrinterDoesNotRespond(String message, Exception innerException)
            : base(message, innerException)
        { }
        /// <summary>
        /// Deserialization constructor; it only passes info and context to the base class, since
        /// this type adds no fields of its own.
        /// </summary>
        protected NextPrinterDoesNotRespond(
         System.Runtime.Serialization.SerializationInfo info,
         System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        #endregion

    }
    /// <summary>
    /// Each printer exception derives straight from Exception, not from this class, so catching
    /// NextPrinterException does not catch NextPrinterDoesNotRespond, NextErrorMessageException or
    /// EmptyJurnalException. Each one must be caught separately or as Exception.
    /// </summary>
    public class NextPrinterException : Exception
    {

        #region "Constructors"

        /// <summary>
        /// Constructor for the empty Exception
        /// </summary>
        public NextPrinterException()
            : base() { }


        /// <summary>
        /// The message indicating the reason this exception was declared
        /// </summary>
        public NextPrinterException(String message)
            : base(message) { }


        /// <summary>
        /// Flexibility for encapsulating exception
        /// </summary>
        public NextPrinterException(String message, Exception innerException)
            : base(message, innerException)
        { }
        /// <summary>
        /// Deserialization constructor; it only passes info and context to the base class, since
        /// this type adds no fields of its own.
        /// </summary>
        protected NextPrinterException(
         System.Runtime.Serialization.SerializationInfo info,
         System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        #endregion

    }

}
