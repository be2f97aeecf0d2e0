using System;
using System.Collections.Generic;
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
	/// F2 reads a Caldavex card through the profile's discount module (DiscountName CaldavexDiscount,
	/// 070), Shift+F4 pays part of the receipt by its bonuses through the profile's bonus terminal (device 3, 070's
	/// Caldavex bonus terminal), both on the ClientSDK service stand-in in-process; F11 cancels the payment at the
	/// terminal, and closing the receipt sends the purchase's pays and confirms it.
	/// </summary>
	public class BonusCardTests
	{
		const string Card = "2990000000015";
		const string Terminal = "{BB73F1E3-E8E7-4934-9C70-C8B6FEBBB958}";

		static void Key(SaleForm form, string input, Keys key)
		{
			form.InputText = input;
			Assert.True(form.ExecuteKey(key));
		}

		[Fact]
		public void F2ReadsACaldavexCardShiftF4PaysPartByItsBonusesAndClosingConfirmsThePurchase()
		{
			// the cash desk (LOCALPROFILE.CASHDESKID 1) is the ClientSDK's login
			using (CaldavexServer.CaldavexServer service = new CaldavexServer.CaldavexServer(0, "1", "kassa1"))
			{
				List<string> calls = new List<string>();
				service.Logged = delegate(string call) { lock (calls) calls.Add(call); };
				service.SetBonuses(Card, 150m);
				// the ClientSDK's settings: the bonus terminal's (37) and the discount module's (22)
				string settings = "'<CaldavexDeviceApiClientSettings><Url>http://127.0.0.1:" + service.Port + "/</Url><Auth Login=\"1\" Password=\"kassa1\" />"
					+ "<Timeout>10000</Timeout></CaldavexDeviceApiClientSettings>')";
				SaleForm form = ChildFormTests.StartGui("wt_card_bonus",
					"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.DefaultBankTerminalPort + ", " + settings,
					"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.CashBPvgTxtSettingFiscalRegistrators + ", " + settings,
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountMask + ", 'D^299[0-9]{10}$')",
					"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", 'CaldavexDiscount')",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 3, "
						+ (int)DeviceType.BankTerminal + ", '" + Terminal + "', " + (int)PortType.VirtualPort + ", 0, '')",
					"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", 3)");
				try
				{
					Key(form, "2", Keys.F3);
					Key(form, TillDatabase.Barcode, Keys.Enter);
					Receipt receipt = form.Receipt;
					// a card the service doesn't know is refused with its message
					using (MessageCatcher messages = new MessageCatcher())
					{
						Key(form, "2990000000022", Keys.F2);
						Assert.Equal("Карта не найдена", Assert.Single(messages.Texts));
					}
					Assert.Null(receipt.ReceiptDiscount);

					Key(form, Card, Keys.F2);
					Assert.Equal(Card, receipt.ReceiptDiscount.Client.CardCode);

					Key(form, "50", Keys.F4 | Keys.Shift);
					PaymentData bonus = Assert.Single(receipt.Payments);
					Assert.Equal(CashDeskPaymentType.BONUSCARD, bonus.PaymentType);
					Assert.Equal(100m, service.Balance(Card));

					Key(form, "", Keys.F11);
					Assert.Empty(receipt.Payments);
					Assert.Equal(150m, service.Balance(Card));

					Key(form, "50", Keys.F4 | Keys.Shift);
					Key(form, "", Keys.F5);
					Assert.True(receipt.IsClosed);
					Assert.Equal(100m, service.Balance(Card));
					lock (calls)
					{
						Assert.Contains(calls, c => c.StartsWith("Discount ") && c.EndsWith(" " + Card + " Caldavex:50 Cash:40 -> 0"));
						Assert.Equal("ConfirmPurchase -> 0", System.Text.RegularExpressions.Regex.Replace(calls[calls.Count - 1], " [0-9a-f]{32}", ""));
					}
				}
				finally
				{
					ChildFormTests.Stop(form);
				}
			}
		}
	}
}
