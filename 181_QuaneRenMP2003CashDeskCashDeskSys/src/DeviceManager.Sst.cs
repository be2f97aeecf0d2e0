namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	public partial class DeviceManager
	{
		/// <summary>
		/// Отчёт кассы на основном принтере.
		/// </summary>
		public enum ReportType
		{
			/// <summary>X-отчёт (без гашения).</summary>
			X,
			XReport = X,
			/// <summary>Z-отчёт (закрытие смены).</summary>
			Z,
			ZReport = Z
		}
	}
}
