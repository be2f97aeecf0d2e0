/*
 * The base exception type for cash desk errors. It derives from MPException, and the abort and
 * discount exceptions derive from it. Each constructor only passes its arguments to the base
 * class.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.Globals.Exceptions
{
	/// <summary>
	/// Ошибка кассы.
	/// </summary>
	[Serializable]
	public class MPCashDeskException : MPException
	{
		public MPCashDeskException()
		{
		}

		public MPCashDeskException(string message) : base(message)
		{
		}

		public MPCashDeskException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The deserialization constructor lets derived serializable exceptions chain their own
		/// deserialization through this class.
		/// </summary>
		protected MPCashDeskException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
