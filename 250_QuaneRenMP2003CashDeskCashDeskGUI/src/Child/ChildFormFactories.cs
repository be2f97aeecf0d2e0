namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Форма команд банковского терминала (009), которую окно кассы находит среди *.dll своей папки.
	/// </summary>
	public interface IBankTerminalUserForm
	{
		ChildBaseForm GetForm();
	}

	/// <summary>
	/// Меню отчётов принтера (100), которое окно кассы находит среди *.dll своей папки.
	/// </summary>
	public interface IPrinterUserReports
	{
		ChildBaseForm GetForm();
	}
}
