using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Обработчик сообщения о ходе работы службы обмена
	/// </summary>
	public delegate void InfoChangedEventHandler(object sender, InfoEventArgs args);
}
