using QuaneRen.Devices.Printers;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	/// <summary>
	/// Печать чеков, открытых вне интерфейса кассы (обёртки чека 113): основной принтер устройств кассы.
	/// </summary>
	public class PrintManager
	{
		/// <summary>Основной принтер профиля, открытый менеджером устройств.</summary>
		public IFiscalPrinter PrimaryPrinter
		{
			get { return DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter; }
		}
	}
}
