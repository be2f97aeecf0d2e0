/*
 * Root of the MP2003 exceptions: the database, online and sync exceptions derive from it, so
 * catching MPException covers all of them.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Базовое исключение комплекса MP2003
	/// </summary>
	[Serializable]
	public class MPException : Exception
	{
		public MPException()
		{
		}

		public MPException(string message) : base(message)
		{
		}

		public MPException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The serialization constructor, together with [Serializable], lets the exception be
		/// rebuilt after being serialized.
		/// </summary>
		protected MPException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
