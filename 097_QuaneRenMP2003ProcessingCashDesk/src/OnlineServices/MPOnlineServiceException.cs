/*
 * Exception type for the online-service layer; each constructor only forwards its arguments to
 * MPException, and the class adds no state of its own.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.OnlineServices
{
	public class MPOnlineServiceException: MPException
	{
		public MPOnlineServiceException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
		public MPOnlineServiceException() : base() {}
		public MPOnlineServiceException(string message) : base(message) {}
		public MPOnlineServiceException(string message, Exception innerException) : base(message, innerException) {}
	}
}
