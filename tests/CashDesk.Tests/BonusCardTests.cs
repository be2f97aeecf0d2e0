using System;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// Issue 32, job 3: Shift+F4 pays part of a receipt by a bonus card through the profile's bonus terminal (device 3,
	/// 070's Caldavex bonus terminal on the ClientSDK service stand-in in-process); F11 cancels it at the terminal.
	/// </summary>
	public class BonusCardTests
	{
		const string Card = "2990000000015";
		const string Terminal = "{BB73F1E3-E8E7-4934-9C70-C8B6FEBBB958}";

		[Fact]
		public void ShiftF4PaysPartByABonusCardAndF11CancelsItAtTheTerminal()
		{
			// the cash desk (LOCALPROFILE.CASHDESKID 1) is the ClientSDK's login
			using (CaldavexServer.CaldavexServer service = new CaldavexServer.CaldavexServer(0, "1", "kassa1"))
			{
				service.SetBonuses(Card, 150m);
				SaleForm form = ChildFormTests.StartGui("wt_card_bonus",
					"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.DefaultBankTerminalPort
						+ ", '<CaldavexDeviceApiClientSettings><Url>http://127.0.0.1:" + service.Port + "/</Url><Auth Login=\"1\" Password=\"kassa1\" />"
						+ "<Timeout>10000</Timeout></CaldavexDeviceApiClientSettings>')",
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountMask + ", 'D^299[0-9]{10}$')",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 3, "
						+ (int)DeviceType.BankTerminal + ", '" + Terminal + "', " + (int)PortType.VirtualPort + ", 0, '')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 3)");
				try
				{
					form.InputText = "2";
					Assert.True(form.ExecuteKey(Keys.F3));
					form.InputText = TillDatabase.Barcode;
					Assert.True(form.ExecuteKey(Keys.Enter));
					Receipt receipt = form.Receipt;
					// the card and the purchase the discount module (CaldavexDiscount) gives the receipt
					receipt.ReceiptDiscount = new DiscValues(0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false) { Client = new Client { CardCode = Card } };
					receipt.ReceiptEnvironment[Caldavex.CaldavexHelper.CaldavexPurchaseIdKey] = "purchase-gui";

					form.InputText = "50";
					Assert.True(form.ExecuteKey(Keys.F4 | Keys.Shift));
					PaymentData bonus = Assert.Single(receipt.Payments);
					Assert.Equal(CashDeskPaymentType.BONUSCARD, bonus.PaymentType);
					Assert.Equal(100m, service.Balance(Card));

					Assert.True(form.ExecuteKey(Keys.F11));
					Assert.Empty(receipt.Payments);
					Assert.Equal(150m, service.Balance(Card));

					form.InputText = "";
					Assert.True(form.ExecuteKey(Keys.F5));
					Assert.True(receipt.IsClosed);
				}
				finally
				{
					ChildFormTests.Stop(form);
				}
			}
		}
	}
}
