using System;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Обработчик сообщений доменов (ход операции с базой, данные устройств ввода, ошибки).
	/// </summary>
	public delegate void InfoEventHandler(object sender, InfoEventArgs e);

	/// <summary>
	/// Сообщение домена: текст в поле message.
	/// </summary>
	public class InfoEventArgs : EventArgs
	{
		public readonly string message;

		public InfoEventArgs(string message)
		{
			this.message = message;
		}
	}
}
