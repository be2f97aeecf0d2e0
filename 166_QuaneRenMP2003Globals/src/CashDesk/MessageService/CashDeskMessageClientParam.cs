using System;

namespace QuaneRen.MP2003.Globals.CashDesk.MessageService
{
	/// <summary>
	/// Один параметр клиента сервиса сообщений: условие и текст сообщения.
	/// </summary>
	[Serializable]
	public class CashDeskMessageClientParam
	{
		private string condition;
		private string text;

		public CashDeskMessageClientParam(string condition, string text)
		{
			this.condition = condition;
			this.text = text;
		}

		/// <summary>Условие, при котором выдаётся сообщение (разбирает клиент).</summary>
		public string Condition
		{
			get { return condition; }
		}

		/// <summary>Текст сообщения.</summary>
		public string Text
		{
			get { return text; }
		}
	}
}
