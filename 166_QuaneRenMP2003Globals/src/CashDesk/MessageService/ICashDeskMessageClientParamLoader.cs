using System;

namespace QuaneRen.MP2003.Globals.CashDesk.MessageService
{
	/// <summary>
	/// Источник параметров клиентов сервиса сообщений.
	/// </summary>
	public interface ICashDeskMessageClientParamLoader
	{
		/// <summary>
		/// Параметры клиента clientId для подсистемы вывода inputSubsystem.
		/// </summary>
		CashDeskMessageClientParam[] LoadParameters(Guid clientId, string inputSubsystem);
	}
}
