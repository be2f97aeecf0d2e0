using System;

namespace QuaneRen.MP2003.Globals.License
{
	/// <summary>
	/// Описание лицензии построителя отчётов: системный идентификатор, под которым менеджер
	/// лицензий (QuaneRen.Globals.License.MPLicenseEx) ищет её.
	/// </summary>
	public class ReportBuilderLicProvider
	{
		/// <summary>
		/// Системный идентификатор лицензии построителя отчётов (свой номер этого слоя: среди
		/// типов систем построителя нет).
		/// </summary>
		public const int ReportBuilderSystemID = 130;

		public int SystemID
		{
			get { return ReportBuilderSystemID; }
		}
	}
}
