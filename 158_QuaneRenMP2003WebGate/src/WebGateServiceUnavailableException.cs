/*
 * Exception for a plugin that cannot answer requests; it adds no data of its own, and its
 * constructors pass their arguments to WebGateException, so handlers catching WebGateException
 * also receive it.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Плагин не может отвечать на запросы.
	/// </summary>
	[Serializable]
	public class WebGateServiceUnavailableException:WebGateException
	{
		public WebGateServiceUnavailableException()
		{
		}

		public WebGateServiceUnavailableException(SerializationInfo si, StreamingContext ctx):base(si, ctx)
		{
		}

		public WebGateServiceUnavailableException(string message):base(message)
		{
		}

		public WebGateServiceUnavailableException(string message, Exception innerException):base(message, innerException)
		{
		}
	}
}
