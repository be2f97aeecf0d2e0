/*
 * Defines the exception raised for errors in the main MDSProxy application, offering the usual
 * Exception constructors.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace QuaneRen.MP2003.MobileDataServer
{
	/// <summary>Исключение возникающее в основном приложении MDSProxy</summary>
	[Serializable()]
	public class MDSProxyApplicationException : Exception
	{
		public MDSProxyApplicationException() : base() { }
		public MDSProxyApplicationException(string message) : base(message) { }
		public MDSProxyApplicationException(string message, Exception inner) : base(message, inner) { }
		/// <summary>
		/// This protected constructor lets instances be rebuilt from serialized data, matching the
		/// Serializable attribute.
		/// </summary>
		protected MDSProxyApplicationException(SerializationInfo info,
		StreamingContext context) : base(info, context) { }


	}
}
