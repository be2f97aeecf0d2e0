using System;
using System.Runtime.Serialization;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;

namespace QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices
{
	/// <summary>
	/// Проверка операции онлайн-товара не закончена: сервис добавил параметры, которые кассир должен заполнить
	/// (текст - подсказка кассиру), после чего проверка вызывается снова с той же операцией.
	/// </summary>
	[Serializable]
	public class OnlineArticleContinueException : MPDomainException
	{
		public OnlineArticleContinueException(string message) : base(message)
		{
		}

		protected OnlineArticleContinueException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
