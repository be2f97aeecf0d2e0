/*
 * Gives the terminal driver's bank name, or an empty string while the terminal has no driver.
 */
namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	public partial class DeviceManager
	{
		public partial class BankTerminal
		{
			/// <summary>Название банка терминала (его драйвера).</summary>
			public string BankName
			{
				get { return Driver != null ? Driver.BankName : string.Empty; }
			}
		}
	}
}
