using System;
using System.Runtime.Serialization;

namespace QuaneRen.Parsers.Binary
{
	/// <summary>Represents errors that occur when a packet or a field is parsed or built</summary>
	[Serializable]
	public class ParserException : ApplicationException
	{
		public ParserException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
		public ParserException() {}
		public ParserException(string message) : base(message) {}
		public ParserException(string message, Exception innerException) : base(message, innerException) {}
	}
}
