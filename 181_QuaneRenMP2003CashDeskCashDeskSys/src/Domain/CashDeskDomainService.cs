using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Доменная служба кассы: текущий профиль кассы, который читают драйверы и модули.
	/// </summary>
	public class CashDeskDomainService
	{
		private static readonly CashDeskDomainService uniqueInstance = new CashDeskDomainService();

		public static CashDeskDomainService GetUniqueInstance()
		{
			return uniqueInstance;
		}

		/// <summary>
		/// Профиль кассы, загруженный из локальной БД (CashProfile.LoadSettings).
		/// </summary>
		public CashProfile CurrentCashProfile
		{
			get { return CashProfile.GetUniqueInstance(); }
		}
	}
}
