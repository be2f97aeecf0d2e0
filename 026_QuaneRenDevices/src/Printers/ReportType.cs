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

		/// <summary>X-отчет (065 X_Z, 064 TermReport).</summary>
		X_Z,
		TermReport = X_Z
	}
}
