namespace QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices
{
	/// <summary>
	/// Доступ домена кассы к веб-сервисам онлайн-операций (нет - null).
	/// </summary>
	public interface ICashDeskOnlineService
	{
	}
}
