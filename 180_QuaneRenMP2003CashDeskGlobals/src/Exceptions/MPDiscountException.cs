/*
 * An exception type for discount errors. Derived from MPCashDeskException, it can be caught
 * separately, or together with other cash desk errors by catching the base type.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.Globals.Exceptions
{
	/// <summary>
	/// Ошибка расчёта или разбора скидки.
	/// </summary>
	[Serializable]
	public class MPDiscountException : MPCashDeskException
	{
		public MPDiscountException()
		{
		}

		public MPDiscountException(string message) : base(message)
		{
		}

		public MPDiscountException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Deserialization constructor, required for a [Serializable] exception type.
		/// </summary>
		protected MPDiscountException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
