namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Строка дисплея покупателя принтера, в которую выводится текст (IFiscalPrinter.ShowDisplayLine).
	/// Имена строк драйверы не называют.
	/// </summary>
	public enum DisplayLineType
	{
	}
}
