using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	public partial class DeviceManager
	{
		public partial class PrinterManager : IPrintManager
		{
		}
	}
}
