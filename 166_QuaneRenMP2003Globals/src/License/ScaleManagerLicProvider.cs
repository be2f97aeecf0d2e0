using System;

namespace QuaneRen.MP2003.Globals.License
{
	/// <summary>
	/// Описание лицензии менеджера весов: системный идентификатор, под которым менеджер
	/// лицензий (QuaneRen.Globals.License.MPLicenseEx) ищет её. Параметр 1 лицензии — число
	/// весов.
	/// </summary>
	public class ScaleManagerLicProvider
	{
		/// <summary>
		/// Системный идентификатор лицензии менеджера весов (тип системы «менеджер весов»).
		/// </summary>
		public int SystemID
		{
			get { return (int)SystemType.ScaleManager; }
		}
	}
}
