/*
 * Declares a serializable exception whose four constructors pass their arguments unchanged to the
 * matching base Exception constructors.
 */
using System;
using System.Runtime.Serialization;


namespace ServerPosBcService.Exceptions
{
	[Serializable()]
	public class BankTerminalException : Exception
	{
		public BankTerminalException() : base()
		{
		}

		public BankTerminalException(string message) : base(message)
        {
		}

		public BankTerminalException(string message, Exception innerException) : base(message, innerException)
        {
		}

		/// <summary>
		/// The runtime calls this when rebuilding a serialized instance; no extra fields are
		/// restored.
		/// </summary>
		protected BankTerminalException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
		}
	}
}
