namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Фискальный принтер ПКС (программной кассовой системы): дополнительно принимает текст в чек.
	/// </summary>
	public interface IPcsFiscalPrinter : IFiscalPrinter
	{
		void AddTextInReceipt(string[] text);
	}
}
