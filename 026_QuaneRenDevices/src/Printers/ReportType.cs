namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Отчет фискального принтера.
	/// </summary>
	public enum ReportType
	{
		/// <summary>Z-отчет (с гашением, закрытие смены).</summary>
		Z,
		ZReport = Z,

		/// <summary>X-отчет, затем Z-отчет.</summary>
		X_Z,

		/// <summary>Отчет терминала.</summary>
		TermReport
	}
}
