using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Плагин не смог обработать запрошенные данные и не может ничего вернуть.
	/// </summary>
	[Serializable]
	public class WebGateBadRequestException:WebGateException
	{
		/// <summary>
		/// Thrown when a request cannot be served, such as for an unknown plugin id. The
		/// SerializationInfo constructor lets it be deserialized.
		/// </summary>
		public WebGateBadRequestException()
		{
		}

		public WebGateBadRequestException(SerializationInfo si, StreamingContext ctx):base(si, ctx)
		{
		}

		public WebGateBadRequestException(string message):base(message)
		{
		}

		public WebGateBadRequestException(string message, Exception innerException):base(message, innerException)
		{
		}	
	}
}
