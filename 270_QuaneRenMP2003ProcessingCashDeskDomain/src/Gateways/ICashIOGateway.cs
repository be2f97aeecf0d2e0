using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCashDesk.Gateways
{
	/// <summary>
	/// Внесения и изъятия денег кассы (CASHIO).
	/// </summary>
	public interface ICashIOGateway
	{
		/// <summary>
		/// Записывает внесение (сумма больше нуля) или изъятие (меньше нуля) в смене.
		/// </summary>
		void Save(int sareaID, int systemID, int sessID, DateTime time, Money sum, int cashierID);
	}
}
