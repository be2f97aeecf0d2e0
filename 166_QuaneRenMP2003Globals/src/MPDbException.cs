/*
 * Database error type of the MP2003 exceptions; it derives from MPException and only passes its
 * constructor arguments to it.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Ошибка работы с базой данных
	/// </summary>
	[Serializable]
	public class MPDbException : MPException
	{
		public MPDbException()
		{
		}

		public MPDbException(string message) : base(message)
		{
		}

		public MPDbException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The serialization constructor lets the exception be rebuilt after crossing a
		/// serialization boundary.
		/// </summary>
		protected MPDbException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
