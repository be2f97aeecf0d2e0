using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.Globals.Exceptions
{
	/// <summary>
	/// Ошибка бизнес-логики кассы (чек, кассир, оплата): её текст показывается кассиру.
	/// </summary>
	[Serializable]
	public class MPDomainException : MPCashDeskException
	{
		public MPDomainException()
		{
		}

		public MPDomainException(string message) : base(message)
		{
		}

		public MPDomainException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected MPDomainException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Ошибка - товар не найден (код может быть кодом карты).</summary>
		public bool ArtNotFound { get; set; }
	}
}
