using System.Data;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// A card payment whose terminal leaves a Guid as its operation (070's Caldavex bonus terminal: the
	/// purchase id, with its operation id as the authorization code) keeps the card number in its SALES row's SALESBARC;
	/// only a 053 account payment writes its account document there (AccountTerminalTests).
	/// </summary>
	public class PaymentCardNumberTests
	{
		/// <summary>
		/// Thirteen digits, 299 followed by ten, so it matches the profile's DiscountMask
		/// D^299[0-9]{10}$ and F2 hands it to the discount module.
		/// </summary>
		const string Card = "2990000000015";

		static void Key(SaleForm form, string input, Keys key)
		{
			form.InputText = input;
			Assert.True(form.ExecuteKey(key));
		}

		/// <summary>The till core keeps the profile's discount module (and its service address) across tests: dropped.</summary>
		static void ForgetDiscountModule()
		{
			// Clears the singleton's private discountLib field through reflection; if that field
			// is renamed, GetField returns null and this line throws.
			typeof(CashDeskDomainService).GetField("discountLib", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(CashDeskDomainService.GetUniqueInstance(), null);
		}

		[Fact]
		public void ACaldavexBonusPaymentRowKeepsTheCardNumber()
		{
			// Cleared before the run so a module from an earlier test does not keep its old
			// service address, and again after the run so this server's port does not outlive it.
			ForgetDiscountModule();
			using (CaldavexServer.CaldavexServer service = new CaldavexServer.CaldavexServer(0, "1", "kassa1"))
			{
				service.SetBonuses(Card, 150m);
				// The trailing ') closes the INSERT's VALUES list, so this string must come last
				// in both statements that use it.
				string settings = "'<CaldavexDeviceApiClientSettings><Url>http://127.0.0.1:" + service.Port + "/</Url><Auth Login=\"1\" Password=\"kassa1\" />"
					+ "<Timeout>10000</Timeout></CaldavexDeviceApiClientSettings>')";
				SaleForm form = ChildFormTests.StartGui("wt_card_number",
					"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.DefaultBankTerminalPort + ", " + settings,
					"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.CashBPvgTxtSettingFiscalRegistrators + ", " + settings,
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountMask + ", 'D^299[0-9]{10}$')",
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'CaldavexDiscount')",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 3, "
						+ (int)DeviceType.BankTerminal + ", '{BB73F1E3-E8E7-4934-9C70-C8B6FEBBB958}', " + (int)PortType.VirtualPort + ", 0, '')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 3)");
				try
				{
					Key(form, "2", Keys.F3);
					Key(form, TillDatabase.Barcode, Keys.Enter);
					Receipt receipt = form.Receipt;
					Key(form, Card, Keys.F2);
					Key(form, "50", Keys.F4 | Keys.Shift);
					Key(form, "", Keys.F5);
					Assert.True(receipt.IsClosed);
					DataTable rows = form.DataHolder.LocalDB.GetDir(new PrepQuery("SELECT SALESBARC FROM SALES WHERE SALESTAG = 1 AND SALESSUM = 5000 AND SALESNUM = "
						+ receipt.SystemNumber, new QueryParamCollection()), false);
					Assert.Equal(1, rows.Rows.Count);
					Assert.Equal(Card, rows.Rows[0]["SALESBARC"].ToString());
				}
				finally
				{
					ChildFormTests.Stop(form);
					ForgetDiscountModule();
				}
			}
		}
	}
}
