/*
 * Each test builds its own till with the online article's rows and the service's profile settings,
 * starts the GUI through ChildFormTests.StartGui, scans the article, answers the number prompt and
 * closes the receipt with F5. It then checks the line's price, its transaction id and what the
 * service side recorded. The certificate gate is a fixture shared through the collection; the
 * other two servers are made per test on a local port. The domain service caches its discount
 * module and online services, so tests on other profiles call FreshModules after the GUI starts
 * and again in finally, while a MessageCatcher records every message the GUI shows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using BksCertificateService;
using CashDeskPlugins.Tests;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Wrappers;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// Online articles, a pack whose string properties 41 (the service's ServiceName) and 42 (the service id)
	/// name an IOnlineArticleService of the till's folder. In the Simple GUI the article's barcode asks for the service's
	/// parameter (the certificate's number) with the number prompt, Enter adds the line at the service's price, F5 closes
	/// and runs the service's transaction: 044 on the web gate's certificate functions, 047 on the BKS stand-in, 070's
	/// gift card on the Caldavex stand-in; 113's TryAddOnlineReceiptItem hands the parameter back, then adds the line.
	/// </summary>
	[Collection("certificates")]
	public class OnlineArticleTests
	{
		/// <summary>
		/// Barcode of pack 30 in Article's rows, scanned to reach the online article.
		/// </summary>
		const string Gift = "2000000000015";
		/// <summary>
		/// Collection fixture: the till's settings point to its Port, and its Scalar reads the
		/// gate's certificate table.
		/// </summary>
		readonly CertificateGate gate;

		public OnlineArticleTests(CertificateGate gate)
		{
			this.gate = gate;
		}

		/// <summary>
		/// Builds one string setting of cash profile 1, keyed by the enum value; the value goes
		/// into the SQL text as given.
		/// </summary>
		static string Spvg(CashSPvg key, string value)
		{
			return "INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)key + ", '" + value + "')";
		}

		/// <summary>The online article's rows: pack 30 (barcode Gift, 100.00) with the service's name and id.</summary>
		static string[] Article(string serviceName, string serviceId, params string[] more)
		{
			// Extra rows go first; the article's own rows follow, with both strings hung on pack
			// 30's property group 5.
			List<string> rows = new List<string>(more);
			rows.Add("INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (3, 300, 'Сертификат', 'Сертификат', 1)");
			rows.Add("INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PROPERTYGRPID) VALUES (30, 3, 'шт.', 1, 1, 5)");
			rows.Add("INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (3, '" + Gift + "', 30)");
			rows.Add("INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (30, 1, 10000, 0)");
			rows.Add("INSERT INTO STRINGS (STRINGID, STRINGVALUE) VALUES (1, '" + serviceName + "')");
			rows.Add("INSERT INTO STRINGS (STRINGID, STRINGVALUE) VALUES (2, '" + serviceId + "')");
			rows.Add("INSERT INTO STRPROPERTY (PROPERTYGRPID, STRINGID, STRPROPERTYKEY) VALUES (5, 1, 41)");
			rows.Add("INSERT INTO STRPROPERTY (PROPERTYGRPID, STRINGID, STRPROPERTYKEY) VALUES (5, 2, 42)");
			return rows.ToArray();
		}

		static void Key(SaleForm form, string input, Keys key)
		{
			form.InputText = input;
			Assert.True(form.ExecuteKey(key));
		}

		/// <summary>
		/// The program reads its discount module, 047's service locator and its online services once; a test on another
		/// profile starts them anew.
		/// </summary>
		internal static void FreshModules()
		{
			// The discount module is disposed if it can be, then nulled so the domain service
			// reads it anew for the current profile.
			CashDeskDomainService domain = CashDeskDomainService.GetUniqueInstance();
			(typeof(CashDeskDomainService).GetField("discountLib", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(domain) as IDisposable)?.Dispose();
			typeof(CashDeskDomainService).GetField("discountLib", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(domain, null);
			Type locator = typeof(DorsaLor.IxterenDiscount).Assembly.GetType("DorsaLor.Services.IxterenCertificateServiceLocator");
			// A new locator instance replaces the static one before the service cache is cleared
			// below, so the services made next use it.
			locator.GetProperty("Instance").SetValue(null, Activator.CreateInstance(locator));
			// 047's online service keeps the locator it was made with
			((System.Collections.IDictionary)typeof(CashDeskDomainService).GetField("onlineArticleServices", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		}

		[Fact]
		public void A044CertificateIsValidatedPricedAtItsValueAndSoldWhenTheReceiptCloses()
		{
			SaleForm form = ChildFormTests.StartGui("qr_online_044", Article("OnlineCertificate", "ActivateOnlineCertificate",
				Spvg(CashSPvg.WEXServerPath, "127.0.0.1:" + gate.Port)));
			MessageCatcher messages = new MessageCatcher();
			try
			{
				// Esc on the number's prompt adds nothing
				Key(form, Gift, Keys.Enter);
				Key(form, "", Keys.Escape);
				Assert.Empty(form.Receipt.ReceiptItems);

				Key(form, Gift, Keys.Enter);
				Key(form, "CERT-S", Keys.Enter);
				Receipt receipt = form.Receipt;
				Receipt.ReceiptItem item = Assert.Single(receipt.ReceiptItems);
				// The line takes the gate's price for CERT-S, 1500.00, not the pack's 100.00 from
				// PACKPRC.
				Assert.Equal(new Money(150000), item.Price);

				// F5 with empty input closes the receipt, which runs the service's transaction:
				// the line keeps the certificate number as its transaction id and the gate marks
				// the certificate sold.
				Key(form, "", Keys.F5);
				Assert.True(receipt.IsClosed);
				Assert.Equal("CERT-S", item.OnlineArticleTransactionId);
				Assert.Equal((short)1, CertificateGate.Scalar("SELECT SOLD FROM CERTIFICATE WHERE CERTKEY = 'CERT-S'"));
				Assert.Empty(messages.Texts);
			}
			finally
			{
				messages.Dispose();
				ChildFormTests.Stop(form);
			}
		}

		[Fact]
		public void A047CertificateIsValidatedItsActivationRecordedAndTheSameNumberAgainIsRefused()
		{
			using (BksCertificateServer service = new BksCertificateServer(0, "key-043"))
			{
				// The server holds GC-43 worth 200.00, which becomes the line's price below.
				service.AddCertificate("GC-43", 20000, false);
				SaleForm form = ChildFormTests.StartGui("qr_online_047", Article("OnlineCertificateIxteren", "ActivateOnlineCertificateIxteren",
					"INSERT INTO SAREA (SAREAID) VALUES (1)",
					Spvg(CashSPvg.DiscountName, DorsaLor.IxterenDiscount.Name),
					Spvg(CashSPvg.ChildDiscountName, "Стандартная скидка"),
					Spvg(CashSPvg.CustomServerIP, "http://127.0.0.1:" + service.Port),
					Spvg(CashSPvg.DiscountCardSystemUserName, "key-043")));
				// Without this, the domain service would keep the modules made for an earlier
				// profile.
				FreshModules();
				MessageCatcher messages = new MessageCatcher();
				try
				{
					Key(form, Gift, Keys.Enter);
					Key(form, "GC-43", Keys.Enter);
					Receipt receipt = form.Receipt;
					Assert.Equal(new Money(20000), Assert.Single(receipt.ReceiptItems).Price);

					// Entering the same number again is refused with one message and adds no
					// second line.
					Key(form, Gift, Keys.Enter);
					Key(form, "GC-43", Keys.Enter);
					Assert.Equal("Сертификат [GC-43] уже добавлен в чек", Assert.Single(messages.Texts));
					Assert.Single(receipt.ReceiptItems);

					Key(form, "", Keys.F5);
					Assert.True(receipt.IsClosed);
					// Closing records exactly one TYPE 1 row for this receipt's system number in
					// the local certificate-transaction table.
					Assert.Equal(1, Convert.ToInt32(form.DataHolder.LocalDB.GetDir(new PrepQuery("SELECT COUNT(*) FROM BKSCERTTRANSACTION WHERE TYPE = 1 AND RECEIPTSYSNUM = "
						+ receipt.SystemNumber, new QueryParamCollection()), false).Rows[0][0]));
				}
				finally
				{
					messages.Dispose();
					FreshModules();
					ChildFormTests.Stop(form);
				}
			}
		}

		[Fact]
		public void A070GiftCardIsSoldAndClosingReachesTheServiceWithItsNumber()
		{
			using (CaldavexServer.CaldavexServer service = new CaldavexServer.CaldavexServer(0, "1", "kassa1"))
			{
				List<string> calls = new List<string>();
				// The server calls this for each request it logs; the list is locked both here and
				// where the test reads it.
				service.Logged = delegate(string call) { lock (calls) calls.Add(call); };
				// The gift-card number 770043 used below fits the pattern ^77[0-9]{4}$ inside the
				// discount mask set here.
				SaleForm form = ChildFormTests.StartGui("qr_online_070", Article("CaldavexOnlineService", "GiftCard",
					"INSERT INTO CASHPROFILEBPVG (CASHPROFILEID, CASHPROFILEBPVGKEY, CASHPROFILEBPVGVALUE) VALUES (1, " + (int)CashBPvg.CashBPvgTxtSettingFiscalRegistrators
						+ ", '<CaldavexDeviceApiClientSettings><Url>http://127.0.0.1:" + service.Port + "/</Url><Auth Login=\"1\" Password=\"kassa1\" /><Timeout>10000</Timeout></CaldavexDeviceApiClientSettings>')",
					Spvg(CashSPvg.DiscountMask, "G^77[0-9]{4}$"),
					Spvg(CashSPvg.DiscountName, "CaldavexDiscount")));
				FreshModules();
				MessageCatcher messages = new MessageCatcher();
				try
				{
					Key(form, Gift, Keys.Enter);
					Key(form, "770043", Keys.Enter);
					Receipt receipt = form.Receipt;
					Receipt.ReceiptItem item = Assert.Single(receipt.ReceiptItems);
					Key(form, "", Keys.F5);
					Assert.True(receipt.IsClosed);
					Assert.Equal("770043", item.OnlineArticleTransactionId);
					lock (calls)
					{
						// The close must have reached the server with a Calculate call that
						// carries the card as gift:770043.
						Assert.Contains(calls, c => c.StartsWith("Calculate ") && c.Contains(" gift:770043 "));
					}
					Assert.Empty(messages.Texts);
				}
				finally
				{
					messages.Dispose();
					FreshModules();
					ChildFormTests.Stop(form);
				}
			}
		}

		[Fact]
		public void TryAddOnlineReceiptItemOf113ReturnsTheCertificatesParameterThenAddsTheLine()
		{
			CashDeskDatabase till = TillDatabase.Create("qr_online_113", Article("OnlineCertificate", "ActivateOnlineCertificate",
				Spvg(CashSPvg.WEXServerPath, "127.0.0.1:" + gate.Port)));
			// There is no GUI here: the profile is loaded directly, and the connection stays open
			// because the receipt works on it until finally.
			TillDatabase.UseSettings(till);
			IMPDataBase db = till.Open();
			CashProfile.GetUniqueInstance().LoadSettings(db);
			try
			{
				SimpleReceipt receipt = new SimpleReceipt(0, 1, 1, 1, "Кассир", 0, db, SystemType.CashDesk, 1);
				Assert.True(receipt.Open());
				// Without parameters, the first call only asks: it returns the certificate-number
				// parameter and adds nothing, so the sum stays 0.
				OnlineItemActionResult asked = receipt.TryAddOnlineReceiptItem(30, 1m, null, null, null);
				SimpleOnlineArticleTransactionParameter number = Assert.Single(asked.Parameters);
				Assert.Equal("Номер сертификата", number.Description);
				Assert.Equal(0m, receipt.ReceiptSum.DecimalAmount);

				number.Value = "CERT-O";
				// The same parameters, now holding CERT-O, are passed back, and the line is added
				// at the gate's 200.00.
				OnlineItemActionResult added = receipt.TryAddOnlineReceiptItem(30, 1m, null, null, asked.Parameters);
				Assert.False(added.IsAddItemError);
				Assert.Equal(new Money(20000), receipt.ReceiptSum);
			}
			finally
			{
				DeviceManager.GetUniqueInstance().Close();
				db.Close();
			}
		}
	}
}
