using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices
{
	/// <summary>
	/// Онлайн-операции кассы по её профилю (адреса веб-сервисов - в параметрах профиля).
	/// </summary>
	public class CashDeskOnlineService : ICashDeskOnlineService
	{
		private readonly CashProfile profile;

		public CashDeskOnlineService(CashProfile profile)
		{
			this.profile = profile;
		}

		public CashProfile Profile
		{
			get { return profile; }
		}
	}
}
