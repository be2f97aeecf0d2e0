/*
 * Declares an exception type derived from ApplicationException whose constructors hand an optional
 * message and inner exception straight to the base.
 */
using System;

namespace QuaneRen.PrintService
{
	public class PrinterWorkerException : System.ApplicationException
	{
		public PrinterWorkerException() {}

		public PrinterWorkerException(string message) : 
			base(message){}

		public PrinterWorkerException(string message, Exception innerException) : 
			base(message, innerException){}
	}
}
