/*
 * Stands in for the till's domain interface when receipts run without windows. Every permission
 * check passes, both message calls answer false (no), and the wait, close and action calls do
 * nothing. The cashier is id 0 with an empty name. Session, discount library and cash profile are
 * read through the domain service singleton on each access, and the data holder and device manager
 * through their own singletons. A test therefore sees whatever it loaded into those instances
 * beforehand.
 */
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;

namespace BankTerminals.Tests
{
	/// <summary>The interface the till's receipts run in (no windows: questions are answered no).</summary>
	public class TestDomain : IDomainCommon
	{
		CashDeskDomainService Domain { get { return CashDeskDomainService.GetUniqueInstance(); } }
		public int CurrentCashierId { get { return 0; } }
		public string CurrentCashierName { get { return string.Empty; } }
		public bool CheckPermission(CashierPermissions pvg) { return true; }
		public bool CheckPermissionNotRisePermissions(CashierPermissions pvg) { return true; }
		public bool ShowDomainMessage(MessageType msgType, string message) { return false; }
		public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message) { return false; }
		public void CloseAllMessageForm() { }
		public void RunDomainAction(DomainActions action) { }
		/// <summary>
		/// Callers of the data-returning action get null rather than an array, so no action ever
		/// yields results here.
		/// </summary>
		public object[] RunDomainAction(DomainActions action, object extData) { return null; }
		public void ShowWait(string message) { }
		public void HideWait() { }
		public SessionInfo SessionInfo { get { return Domain.SessionInfo; } }
		public IDiscount DiscountLib { get { return Domain.DiscountLib; } }
		public DataBaseGateway.DataHolder DataHolder { get { return DataBaseGateway.DataHolder.GetUniqueInstance(); } }
		public DeviceManager DeviceManager { get { return DeviceManager.GetUniqueInstance(); } }
		public QuaneRen.MP2003.CashDesk.Globals.CashProfile CurrentCashProfile { get { return Domain.CurrentCashProfile; } }
	}
}
