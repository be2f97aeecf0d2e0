using System;

namespace QuaneRen.Globals.Print
{
	/// <summary>
	/// Дополнительные (нефискальные) отчёты, печатаемые принтером чеков.
	/// Значение - идентификатор отчёта reportId в IFiscalPrinter.PrintExtReport.
	/// </summary>
	public enum ExtReportType
	{
		/// <summary>
		/// Отчёт по товарам за период.
		/// </summary>
		ReportGoods = 1,
		/// <summary>
		/// Отчёт по кассирам за период.
		/// </summary>
		ReportCashiers = 2,
		/// <summary>
		/// Отчёт по отделам за период.
		/// </summary>
		ReportDepartment = 3,
		/// <summary>
		/// Отчёт по видам оплаты и валютам.
		/// </summary>
		ReportMultiPayment = 8
	}
}
