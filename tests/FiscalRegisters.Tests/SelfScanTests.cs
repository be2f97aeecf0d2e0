/*
 * Loads a self-scanned basket through the self-scan source from a local HTTP server that queues
 * lines per key and tracks which basket is handed out. SystemFor prepares the shared CashProfile
 * and domain-service singletons, points the source at the server with its URL and API key, and
 * returns the source. The tests call LoadReceipt with GetLoadParametrs and check how lines become
 * receipt items. They also check that a basket stays claimed until CloseReceipt or CancelReceipt,
 * and that a wrong key is refused. Item sums are checked in minor units, so 1.50 reads as 150.
 */
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Xml.Linq;
using QuaneRen.Devices;
using QuaneRen.Devices.ExtReceiptSystem;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using SelfScanServer;
using Xunit;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace FiscalRegisters.Tests
{
	/// <summary>The self-scan basket source (147) against the self-scanning server stand-in, as the till loads a basket.</summary>
	public class SelfScanTests
	{
		/// <summary>The till's interface as the domain sees it: its cashier, and the messages it is given to show.</summary>
		private sealed class Till : IDomainCommon
		{
			/// <summary>
			/// Collects every text passed to ShowDomainMessage, so a test can assert that the
			/// source showed the cashier nothing.
			/// </summary>
			public readonly List<string> Messages = new List<string>();
			public int CurrentCashierId { get { return 5; } }
			public string CurrentCashierName { get { return "Кассир"; } }
			/// <summary>
			/// Permission checks always pass, so the till's rights never stop a test.
			/// </summary>
			public bool CheckPermission(CashierPermissions pvg) { return true; }
			public bool CheckPermissionNotRisePermissions(CashierPermissions pvg) { return true; }
			public bool ShowDomainMessage(MessageType msgType, string message) { Messages.Add(message); return true; }
			public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message) { return ShowDomainMessage(msgType, message); }
			public void CloseAllMessageForm() { }
			public void RunDomainAction(DomainActions action) { }
			public object[] RunDomainAction(DomainActions action, object extData) { return null; }
			public void ShowWait(string message) { }
			public void HideWait() { }
			public SessionInfo SessionInfo { get { return null; } }
			public IDiscount DiscountLib { get { return null; } }
			public DataHolder DataHolder { get { return null; } }
			public DeviceManager DeviceManager { get { return null; } }
			public CashProfile CurrentCashProfile { get { return CashProfile.GetUniqueInstance(); } }
		}

		private readonly Till till = new Till();

		private ToshibaSelfScaning.ToshibaSelfScaning SystemFor(MseServer server, string key)
		{
			// The profile is a process-wide singleton, so each call resets it with AddNewProfile
			// before setting the ids. CashDeskId 12 is the same key the tests queue their lines
			// under.
			CashProfile profile = CashProfile.GetUniqueInstance();
			profile.AddNewProfile();
			profile.CashDeskId = 12;
			profile.SareaId = 7;
			// The till is registered before the source is created, so the domain answers through
			// this till.
			CashDeskDomainService.GetUniqueInstance().SetDomainCommon(till, null);
			var system = new ToshibaSelfScaning.ToshibaSelfScaning();
			// SystemParams holds the server URL and the API key joined by a bar. The server is
			// bound to port 0, so its actual port is read back here.
			system.SystemParams = "http://127.0.0.1:" + server.Port + "|" + key;
			return system;
		}

		[Fact]
		public void BasketLoadsAsReceiptLinesAndClosesOrIsCancelled()
		{
			using (MseServer server = new MseServer(IPAddress.Loopback, 0, "secret"))
			{
				server.AddLine("12", "1234", 2, 1.50m, "4810001000012");
				server.AddLine("12", "77:WE", 0.5m, 10m, "2200077005004");
				var system = SystemFor(server, "secret");
				Assert.NotNull(system.Image);

				ExtReceiptInfo receipt = system.LoadReceipt(system.GetLoadParametrs());
				// Claimed returns the id of the basket currently handed out under a key, or null
				// when none is.
				Assert.Equal(server.Claimed("12"), receipt.ReceiptId);
				Assert.Equal(2, receipt.Items.Count);
				Assert.Equal(1234, receipt.Items[0].PackId);
				Assert.Equal("4810001000012", receipt.Items[0].Barcode);
				// 2 x 1.50 = 3.00, read as 300 minor units.
				Assert.Equal(300, receipt.Items[0].TotalSum.Amount);
				// The plain code "1234" became PackId 1234, while "77:WE" yields none; the line's
				// sum is 0.5 x 10 = 5.00, read as 500.
				Assert.Null(receipt.Items[1].PackId);
				Assert.Equal(500, receipt.Items[1].TotalSum.Amount);

				// the basket is handed out once
				Assert.Equal("Чек не найден.", Assert.Throws<DeviceException>(() => system.LoadReceipt(system.GetLoadParametrs())).Message);
				system.CloseReceipt(receipt);
				// Closing the receipt releases the claim, so a line added afterwards loads as a
				// new basket.
				Assert.Null(server.Claimed("12"));

				server.AddLine("12", "55", 1, 2.00m, null);
				ExtReceiptInfo other = system.LoadReceipt(system.GetLoadParametrs());
				Assert.NotEqual(receipt.ReceiptId, other.ReceiptId);
				system.CancelReceipt(other);
				Assert.Null(server.Claimed("12"));
				Assert.Empty(till.Messages);
			}
		}

		[Fact]
		public void LineOfSeveralItemsSharesItsAmountAmongThem()
		{
			using (MseServer server = new MseServer(IPAddress.Loopback, 0, "secret"))
			{
				// one article scanned three times: Count 3, Quantity 1 per item, Amount for the whole line
				server.AddLine("12", "1234", 1, 1.50m, null);
				// The server keeps its queued lines in a private field named waiting, keyed as
				// AddLine keys them. Reflection takes the first XML line for "12" so the test can
				// set Count and Amount, which AddLine does not take.
				XElement line = ((Dictionary<string, List<XElement>>)typeof(MseServer)
					.GetField("waiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server))["12"][0];
				line.Element(line.Name.Namespace + "Count").Value = "3";
				line.Element(line.Name.Namespace + "Amount").Value = "4.50";
				var system = SystemFor(server, "secret");

				ExtReceiptInfo receipt = system.LoadReceipt(system.GetLoadParametrs());
				Assert.Equal(3, receipt.Items.Count);
				// Amount 4.50 over Count 3 gives 1.50 per item, that is 150 minor units, each with
				// quantity 1.
				Assert.All(receipt.Items, item => Assert.Equal(150, item.TotalSum.Amount));
				Assert.All(receipt.Items, item => Assert.Equal(1, item.Qty.Value.Amount));
			}
		}

		[Fact]
		public void AnotherApiKeyIsRefused()
		{
			using (MseServer server = new MseServer(IPAddress.Loopback, 0, "secret"))
			{
				server.AddLine("12", "1234", 1, 1m, null);
				var system = SystemFor(server, "wrong");
				// The server refuses the key "wrong" at the HTTP level, so a WebException reaches
				// the caller and the basket is never claimed.
				Assert.Throws<WebException>(() => system.LoadReceipt(system.GetLoadParametrs()));
				Assert.Null(server.Claimed("12"));
			}
		}
	}
}
