using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	/// <summary>
	/// Устройства, открытые для домена вне интерфейса кассы (обёртки чека): домен задаёт профиль.
	/// </summary>
	public partial class DeviceManager
	{
		/// <summary>Домен, которому принадлежат устройства (null - домен кассы).</summary>
		public IDomainCommon DomainCommon { get; set; }

		/// <summary>
		/// Открывает устройства профиля домена DomainCommon (не задан - профиля кассы).
		/// </summary>
		public void Init()
		{
			CashProfile profile = DomainCommon != null && DomainCommon.CurrentCashProfile != null
				? DomainCommon.CurrentCashProfile : CashProfile.GetUniqueInstance();
			Init(profile);
		}
	}
}
