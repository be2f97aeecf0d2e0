/*
 * Carries errors through the four usual exception constructors; the one that takes
 * SerializationInfo lets this [Serializable] exception be rebuilt when it is deserialized, e.g.
 * across application domains.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.MobileDataServer.ProxyManager
{
	///<summary>Ошибка сессии обмена с устройством или менеджера сессий</summary>
	[Serializable]
	public class SessionException : ApplicationException
	{
		public SessionException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
		public SessionException() {}
		public SessionException(string message) : base(message) {}
		public SessionException(string message, Exception innerException) : base(message, innerException) {}
	}
}
