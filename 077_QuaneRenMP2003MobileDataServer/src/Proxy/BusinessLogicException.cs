using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
	/// <summary>Represents errors of the business logic of a session (no operation, no settings, a wrong packet)</summary>
	[Serializable]
	public class BusinessLogicException : ApplicationException
	{
		public BusinessLogicException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
		public BusinessLogicException() {}
		public BusinessLogicException(string message) : base(message) {}
		public BusinessLogicException(string message, Exception innerException) : base(message, innerException) {}
	}
}
