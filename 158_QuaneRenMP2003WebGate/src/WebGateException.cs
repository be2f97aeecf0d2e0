/*
 * Base exception of the web gate, derived from MPException; each constructor hands its arguments
 * unchanged to the base, including the serialization constructor used on deserialization.
 */
using System;
using QuaneRen.MP2003.Globals;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Базовый класс для исключений загрузчика пакетов.
	/// </summary>
	[Serializable]
		public class WebGateException:MPException
	{
		public WebGateException()
		{
		}

		public WebGateException(SerializationInfo si, StreamingContext ctx):base(si, ctx)
		{
		}

		public WebGateException(string message):base(message)
		{
		}

		public WebGateException(string message, Exception innerException):base(message, innerException)
		{
		}		
	}
}
