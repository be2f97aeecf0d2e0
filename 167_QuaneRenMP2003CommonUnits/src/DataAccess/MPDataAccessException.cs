/*
 * Defines the data access error type for the context layer. It derives from MPDbException, so
 * handlers for that base type also catch it.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Ошибка доступа к данным через контексты DbContextManager.
	/// </summary>
	[Serializable]
	public class MPDataAccessException : MPDbException
	{
		public MPDataAccessException()
		{
		}

		public MPDataAccessException(string message) : base(message)
		{
		}

		public MPDataAccessException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Deserialization constructor that [Serializable] exception types need so they can be
		/// rebuilt across serialization.
		/// </summary>
		protected MPDataAccessException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
