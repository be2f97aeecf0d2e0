using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.Globals.CashDesk.MessageService
{
	/// <summary>
	/// Сообщение клиента сервиса сообщений: текст (маска) и значения её тегов.
	/// </summary>
	[Serializable]
	public class MessageInfo
	{
		private string text;
		private Dictionary<string, string> maskTags;

		public MessageInfo(string text, Dictionary<string, string> maskTags)
		{
			this.text = text;
			this.maskTags = maskTags ?? new Dictionary<string, string>();
		}

		/// <summary>Текст сообщения.</summary>
		public string Text
		{
			get { return text; }
		}

		/// <summary>Значения тегов маски: имя тега - значение.</summary>
		public Dictionary<string, string> MaskTags
		{
			get { return maskTags; }
		}
	}
}
