/*
 * Holds the id and name of one CURRENCY row.
 */
namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class CurrencyInfo
	{
		public int CurrencyId { get; set; }

		public string CurrencyName { get; set; }
	}
}
