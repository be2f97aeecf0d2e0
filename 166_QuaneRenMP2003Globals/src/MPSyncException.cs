/*
 * Data sync error type of the MP2003 exceptions; it derives from MPException and only passes its
 * constructor arguments to it.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Ошибка синхронизации данных
	/// </summary>
	[Serializable]
	public class MPSyncException : MPException
	{
		public MPSyncException()
		{
		}

		public MPSyncException(string message) : base(message)
		{
		}

		public MPSyncException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The serialization constructor lets the exception be rebuilt after crossing a
		/// serialization boundary.
		/// </summary>
		protected MPSyncException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
