using System.Drawing;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	/// <summary>
	/// Картинки онлайн-профиля (ключи CashBPvg), которые показывают обёртки чека.
	/// </summary>
	public static class ProfileParametersImages
	{
		/// <summary>
		/// Картинка параметра key. Локальная БД кассы двоичных параметров профиля не хранит: картинки нет (null).
		/// </summary>
		public static Image GetImageParameter(this CashProfile.ProfileParameters parameters, CashBPvg key)
		{
			return null;
		}
	}
}
