using System;
using System.Windows.Forms;
using CashDeskPlugins.Tests;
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
	/// Ctrl+F4 pays part of a receipt by a certificate through the profile's terminal of device 6 (the
	/// typed sum, then the certificate's number), 040 at the till and 052 (which uses the session during the payment) on
	/// the web gate's certificate functions (CertificateGate, started in-process); Shift+F4 by the bonuses of the
	/// receipt's card through 046's bonus terminal (device 3) on the SetRetail stand-in, or, on a receipt without a client
	/// card, by a gift card whose number the cashier types next (046's gift-card terminal). F11 cancels the payment at
	/// the service, the rest is paid in cash.
	/// </summary>
	[Collection("certificates")]
	public class CertificatePaymentTests
	{
		readonly CertificateGate gate;

		public CertificatePaymentTests(CertificateGate gate)
		{
			this.gate = gate;
		}

		static string Terminal(int deviceId, string name, int port)
		{
			return "INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, " + deviceId + ", "
				+ (int)DeviceType.BankTerminal + ", '" + name + "', " + (int)PortType.Net + ", " + port + ", '127.0.0.1')";
		}

		static string Pinpad(int deviceId)
		{
			return "INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)Const.Subsystems.Pinpad + ", " + deviceId + ")";
		}

		static Receipt TwoPieces(SaleForm form)
		{
			form.InputText = "2";
			Assert.True(form.ExecuteKey(Keys.F3));
			form.InputText = TillDatabase.Barcode;
			Assert.True(form.ExecuteKey(Keys.Enter));
			return form.Receipt;
		}

		/// <summary>Ctrl+F4 on the typed sum, then the certificate's number and Enter.</summary>
		static void Certificate(SaleForm form, string sum, string code)
		{
			form.InputText = sum;
			Assert.True(form.ExecuteKey(Keys.F4 | Keys.Control));
			form.InputText = code;
			Assert.True(form.ExecuteKey(Keys.Enter));
		}

		static object Paid(string code)
		{
			return CertificateGate.Scalar("SELECT SUM(PAYSUM) FROM CERTPAYMENT WHERE CERTKEY = '" + code + "'");
		}

		[Theory]
		[InlineData("pay_cert040", "7ED25E93-8458-4F43-8CB6-4AF7F1764FC6", "CERT-A")]
		[InlineData("pay_cert052", "7ED25E93-8458-4F43-8CB6-4AF7F1764F16", "CERT-C")]
		public void CtrlF4PaysPartByACertificateOnTheFirstReceiptAndF11DeletesThePayment(string till, string terminal, string code)
		{
			SaleForm form = ChildFormTests.StartGui(till, Terminal(6, terminal, gate.Port), Pinpad(6));
			MessageCatcher messages = new MessageCatcher();
			try
			{
				Receipt receipt = TwoPieces(form);
				Certificate(form, "30", code);
				PaymentData paid = Assert.Single(receipt.Payments);
				Assert.Equal(CashDeskPaymentType.Certificate, paid.PaymentType);
				Assert.Equal(3000L, Convert.ToInt64(Paid(code)));
				// the payment is the session's: the till's first receipt opened it before the terminal ran
				Assert.Equal(receipt.Session.SessId, Convert.ToInt32(CertificateGate.Scalar("SELECT SESSID FROM CERTPAYMENT WHERE CERTKEY = '" + code + "'")));

				Assert.True(form.ExecuteKey(Keys.F11));
				Assert.Empty(receipt.Payments);
				Assert.Equal(DBNull.Value, Paid(code));

				form.InputText = "";
				Assert.True(form.ExecuteKey(Keys.F5));
				Assert.True(receipt.IsClosed);
				// no error; 040 only tells what stays on the certificate
				Assert.All(messages.Texts, m => Assert.StartsWith("Осталось неиспользовано", m));
			}
			finally
			{
				messages.Dispose();
				ChildFormTests.Stop(form);
			}
		}

		/// <summary>
		/// On 064 (stubs/TsrvRegister) a receipt of 90.00 paid 20.00 by a certificate (040) and the rest
		/// in cash: the register gets each kind, so its cash counts 70.00 and the sale adds up (the certificate as other).
		/// </summary>
		[Fact]
		public void On064ACertificateAndCashReachTheRegisterEachAsItsKind()
		{
			using (TsrvRegister.TsrvServer register = RegisterTillTests.StartRegister())
			{
				SaleForm form = RegisterTillTests.StartGui("wt_till_064_cert", register, Terminal(6, "7ED25E93-8458-4F43-8CB6-4AF7F1764FC6", gate.Port), Pinpad(6));
				MessageCatcher messages = new MessageCatcher();
				try
				{
					Receipt receipt = TwoPieces(form);
					Certificate(form, "20", "CERT-B");
					form.InputText = "";
					Assert.True(form.ExecuteKey(Keys.F5));
					Assert.True(receipt.IsClosed);
					Assert.All(messages.Texts, m => Assert.StartsWith("Осталось неиспользовано", m));
					Assert.Contains("LINE ИТОГО 90.00", register.Printed);
					Assert.Equal(70.00m, register.Cash("BYN"));
				}
				finally
				{
					messages.Dispose();
					RegisterTillTests.Stop(form);
				}
			}
		}

		[Fact]
		public void ShiftF4PaysPartByTheBonusesOf046AndF11RollsTheWriteOffBack()
		{
			const string Card = "2770000000042";
			using (SetOmniServices.SetOmniServer service = new SetOmniServices.SetOmniServer(0))
			{
				service.SetBonuses(Card, 150m);
				SaleForm form = ChildFormTests.StartGui("pay_setomni",
					"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.SlipCheckErrorMessage
						+ ", '<Configuration><Item Type=\"UrlSetOmni\" Value=\"http://127.0.0.1:" + service.Port + "/SetOmni\" />"
						+ "<Item Type=\"UrlSetDiscountCards\" Value=\"http://127.0.0.1:" + service.Port + "/SetCards\" /></Configuration>')",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 3, "
						+ (int)DeviceType.BankTerminal + ", '{73FF5245-E5E3-4980-BDF3-86109DA48215}', " + (int)PortType.VirtualPort + ", 0, '')",
					Pinpad(3));
				MessageCatcher messages = new MessageCatcher();
				try
				{
					Receipt receipt = TwoPieces(form);
					// the card the profile's discount module found for the receipt (F2)
					receipt.ReceiptDiscount = new DiscValues(0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false) { Client = new Client { CardCode = Card } };

					form.InputText = "50";
					Assert.True(form.ExecuteKey(Keys.F4 | Keys.Shift));
					PaymentData bonus = Assert.Single(receipt.Payments);
					Assert.Equal(CashDeskPaymentType.BONUSCARD, bonus.PaymentType);
					Assert.Equal(10000L, service.Balance(Card));

					Assert.True(form.ExecuteKey(Keys.F11));
					Assert.Empty(receipt.Payments);
					Assert.Equal(15000L, service.Balance(Card));

					form.InputText = "";
					Assert.True(form.ExecuteKey(Keys.F5));
					Assert.True(receipt.IsClosed);
					Assert.Empty(messages.Texts);
				}
				finally
				{
					messages.Dispose();
					ChildFormTests.Stop(form);
				}
			}
		}

		[Fact]
		public void ShiftF4WithoutAClientCardAsksForA046GiftCardAWrongCodeIsRefusedAndF11CancelsTheGuarantee()
		{
			const string Card = "770001";
			using (SetOmniServices.SetOmniServer service = new SetOmniServices.SetOmniServer(0))
			{
				service.SetGiftCard(Card, 30000, null);
				SaleForm form = ChildFormTests.StartGui("pay_setgift",
					"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.BonusCheckVisible
						+ ", '<Configuration><Item Type=\"UrlSetPresentCards\" Value=\"http://127.0.0.1:" + service.Port + "/SetProcessing\" />"
						+ "<Item Type=\"RegexPresentCards\" Value=\"^77[0-9]{4}$\" /></Configuration>')",
					"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 3, "
						+ (int)DeviceType.BankTerminal + ", '{7A8730A6-0014-40A9-8CE7-058C586D9E44}', " + (int)PortType.VirtualPort + ", 0, '')",
					Pinpad(3));
				MessageCatcher messages = new MessageCatcher();
				try
				{
					Receipt receipt = TwoPieces(form);
					// a code that is no gift card: the terminal asks again and the till stops it
					form.InputText = "50";
					Assert.True(form.ExecuteKey(Keys.F4 | Keys.Shift));
					form.InputText = "123456";
					Assert.True(form.ExecuteKey(Keys.Enter));
					Assert.Empty(receipt.Payments);
					Assert.Equal(30000L, service.Balance(Card));

					form.InputText = "50";
					Assert.True(form.ExecuteKey(Keys.F4 | Keys.Shift));
					form.InputText = Card;
					Assert.True(form.ExecuteKey(Keys.Enter));
					PaymentData gift = Assert.Single(receipt.Payments);
					Assert.Equal(CashDeskPaymentType.BONUSCARD, gift.PaymentType);
					Assert.Equal(25000L, service.Balance(Card));

					Assert.True(form.ExecuteKey(Keys.F11));
					Assert.Empty(receipt.Payments);
					Assert.Equal(30000L, service.Balance(Card));

					form.InputText = "";
					Assert.True(form.ExecuteKey(Keys.F5));
					Assert.True(receipt.IsClosed);
					Assert.Equal("Операция прервана!", Assert.Single(messages.Texts));
				}
				finally
				{
					messages.Dispose();
					ChildFormTests.Stop(form);
				}
			}
		}
	}
}
