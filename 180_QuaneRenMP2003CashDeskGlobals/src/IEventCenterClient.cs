using System.Collections;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Клиент центра событий кассы: получает каждое событие кассы с его параметрами
	/// (ключи - CashDeskEventInfo).
	/// </summary>
	public interface IEventCenterClient
	{
		/// <summary>Имя клиента.</summary>
		string ClientName { get; }

		/// <summary>Событие кассы.</summary>
		void OnEvent(CashDeskEvents eventCode, Hashtable parameters);
	}
}
