/*
 * With RemoteAdminEnabled and RemoteAdminServicePath set to an in-process service, the till's
 * events are sent there as JSON. The test sells one bottle of milk for cash, stops the till, and
 * then polls the service for the cashier's login, the committed receipt matched by its system
 * number, and the logout.
 */
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using RemoteAdmin;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 028's part: with RemoteAdminEnabled the event center's 028 client sends the cashier's login
	/// and the committed receipt to the remote-admin stand-in at RemoteAdminServicePath.
	/// </summary>
	public class EventTests
	{
		const string Milk = "4600000000017";

		static readonly RemoteAdminService Service = new RemoteAdminService(0);

		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase("qr_tillplugin_events", Till.Rows(
			"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (1, " + (int)CashPvg.RemoteAdminEnabled + ", 1)",
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.RemoteAdminServicePath + ", '127.0.0.1:" + Service.Port + "')",
			"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'Стандартная скидка')",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Молоко', 'Молоко', 1, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 5000, 0)")));

		/// <summary>
		/// Polls up to 100 times at 100 ms, about ten seconds, for the first event with the code
		/// whose Parameters pass the filter; it returns those Parameters, or null when time runs
		/// out.
		/// </summary>
		static JObject WaitFor(CashDeskEvents code, Func<JObject, bool> match)
		{
			for (int i = 0; i < 100; i++)
			{
				JObject found = Service.Events.FirstOrDefault(e => (int)e["Code"] == (int)code && match((JObject)e["Parameters"]));
				if (found != null)
				{
					return (JObject)found["Parameters"];
				}
				Thread.Sleep(100);
			}
			return null;
		}

		[Fact]
		public void ALoginAndACommittedReceiptReachTheRemoteAdminService()
		{
			Till till = Till.Start(Database.Value);
			// Declared outside the try so its SystemNumber can pick out the committed event after
			// the till has stopped.
			Receipt receipt;
			try
			{
				receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(receipt.AddReceiptItem(Milk, null, ArticleInputType.Scanner, false, true));
				receipt.CurrentPaymentType = CashDeskPaymentType.Cash;
				Assert.True(receipt.Payment(new Money(5000), null, null, null));
				Assert.True(receipt.IsClosed);
			}
			finally
			{
				till.Stop();
			}

			// Events reach the service asynchronously, so they are waited for only after Stop,
			// which also has to produce the logout.
			JObject login = WaitFor(CashDeskEvents.APP_CashierLogin, p => p["Cashier"] != null);
			Assert.NotNull(login);
			Assert.Equal(10, (int)login["Cashier"]["CashierId"]);
			JObject committed = WaitFor(CashDeskEvents.APP_ReceiptCommited, p => p["Receipt"] != null && (int)p["Receipt"]["SystemNumber"] == receipt.SystemNumber);
			Assert.NotNull(committed);
			// The one line of 5000 is expected in the event's Sum as 50.00 times 100.
			Assert.Equal(50.00m * 100, (decimal)committed["Receipt"]["Sum"]);
			Assert.Equal(100, (int)committed["Receipt"]["Items"][0]["ArtCode"]);
			Assert.NotNull(WaitFor(CashDeskEvents.APP_CashierLogout, p => true));
		}
	}
}
