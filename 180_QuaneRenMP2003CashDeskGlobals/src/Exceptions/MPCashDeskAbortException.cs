/*
 * An exception type for an aborted cash desk start. It derives from MPCashDeskException, so
 * handlers that catch MPCashDeskException also catch it. A handler that treats it differently must
 * come first.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.Globals.Exceptions
{
	/// <summary>
	/// Запуск кассы прерван (пользователь отказался или база не подходит).
	/// </summary>
	[Serializable]
	public class MPCashDeskAbortException : MPCashDeskException
	{
		public MPCashDeskAbortException()
		{
		}

		public MPCashDeskAbortException(string message) : base(message)
		{
		}

		public MPCashDeskAbortException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Needed for a [Serializable] exception to be rebuilt when it is deserialized.
		/// </summary>
		protected MPCashDeskAbortException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
