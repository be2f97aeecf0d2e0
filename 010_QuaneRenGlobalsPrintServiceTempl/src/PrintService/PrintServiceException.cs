using System;
using System.Runtime.Serialization;

namespace QuaneRen.Globals.PrintService
{
	/// <summary>
	/// Error of the print service that its clients see (unknown printer, queue failure ...).
	/// </summary>
	[Serializable]
	public class PrintServiceException : ApplicationException
	{
		public PrintServiceException() {}

		public PrintServiceException(string message) : base(message) {}

		public PrintServiceException(string message, Exception innerException) : base(message, innerException) {}

		protected PrintServiceException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
