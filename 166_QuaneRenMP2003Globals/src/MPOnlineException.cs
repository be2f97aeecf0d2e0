/*
 * Online service error type of the MP2003 exceptions; it derives from MPException and only passes
 * its constructor arguments to it.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Ошибка онлайн-службы
	/// </summary>
	[Serializable]
	public class MPOnlineException : MPException
	{
		public MPOnlineException()
		{
		}

		public MPOnlineException(string message) : base(message)
		{
		}

		public MPOnlineException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The serialization constructor lets the exception be rebuilt after crossing a
		/// serialization boundary.
		/// </summary>
		protected MPOnlineException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
