using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices
{
	public partial class OnlineArticleTransactionInfo
	{
		/// <summary>
		/// Операция без параметров кассира.
		/// </summary>
		public OnlineArticleTransactionInfo(string serviceId)
			: this(serviceId, null)
		{
		}

		/// <summary>
		/// Добавляет параметр, который сервис запрашивает на очередном шаге операции (код подтверждения, анкета ...).
		/// </summary>
		public void AddParametr(OnlineArticleTransactionParameter parameter)
		{
			Parameters.Add(parameter);
		}
	}
}
