using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MeltaZaProxy;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using SymeRenProxy;
using Xunit;

namespace CashDesk.Tests
{
	/// <summary>
	/// F2 of the Simple GUI hands the typed card to the profile's discount chain (015's module by
	/// DiscountName, down to 141's StdDiscount): a SymeRen card's coupons discount a line and closing sends redeem; a
	/// MeltaZa code is validated and its use queued on close; a FenneLin card past its date is refused.
	/// </summary>
	public class DiscountCardTests
	{
		static string Profile(string discountName)
		{
			return "INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)CashSPvg.DiscountName + ", '" + discountName + "')";
		}

		static readonly string Child = "INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, "
			+ (int)CashSPvg.ChildDiscountName + ", 'Стандартная скидка')";

		/// <summary>
		/// The plug-in's settings beside the program, its port the stand-in's (path: where the plug-in reads them; MeltaZa
		/// appends the name to the base folder, which the test host gives without its last '/').
		/// </summary>
		static void PointConfig(string file, string path, int port)
		{
			File.WriteAllText(path, Regex.Replace(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file)),
				"key=\"PortNumber\" value=\"[0-9]*\"", "key=\"PortNumber\" value=\"" + port + "\""));
		}

		static void Key(SaleForm form, string input, Keys key)
		{
			form.InputText = input;
			Assert.True(form.ExecuteKey(key));
		}

		[Fact]
		public void ASymeRenCardsCouponDiscountsTheLineAndClosingSendsRedeem()
		{
			const string Card = "2770000000011";
			using (SymeRenProxyServer proxy = new SymeRenProxyServer(0))
			{
				PointConfig("SymeRenDiscount.dll.config", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymeRenDiscount.dll.config"), proxy.Port);
				proxy.SetClient(Card, new SymeRenProxyServer.Coupon { Type = 2, BarCode = TillDatabase.Barcode, Value = 700, Count = 1 });
				SaleForm form = ChildFormTests.StartGui("wt_card_symeren", Profile("SymeRenDiscount"), Child);
				try
				{
					Key(form, TillDatabase.Barcode, Keys.Enter);
					Receipt receipt = form.Receipt;
					Key(form, Card, Keys.F2);
					Assert.Equal(Card, receipt.ReceiptDiscount.Client.CardCode);
					Assert.Equal(new Money(700), receipt.ReceiptItems[0].OfferSum);
					Assert.Equal(new Money(3800), receipt.ReceiptSum);

					using (MessageCatcher messages = new MessageCatcher())
					{
						Key(form, "", Keys.F5);
						// a step after the write that threw (ReceiptClosing) shows «Чек уже закрыт.» with its error
						Assert.Empty(messages.Texts);
					}
					Assert.True(receipt.IsClosed);
					// the stand-in records the redeem on its own thread
					for (int i = 0; i < 50 && !proxy.Redeems.Any(r => r.Key == Card); i++) Thread.Sleep(100);
					var redeem = Assert.Single(proxy.Redeems.Where(r => r.Key == Card));
					Assert.Contains("<barCode>" + TillDatabase.Barcode + "</barCode>", redeem.Value);
				}
				finally
				{
					ChildFormTests.Stop(form);
				}
			}
		}

		/// <summary>
		/// Right after the start (no session yet) F2 validates a MeltaZa code and F7 → 5 reaches the
		/// refund's checks; the use queued on close reaches the stand-in once (one sender, though two modules load it).
		/// </summary>
		[Fact]
		public void AMeltaZaCodeIsValidatedRightAfterTheStartAndItsUseSentOnce()
		{
			const string Code = "MZ000123";
			using (MeltaZaProxyServer proxy = new MeltaZaProxyServer(0))
			{
				PointConfig("MeltaZaDiscount.config", AppDomain.CurrentDomain.BaseDirectory + "MeltaZaDiscount.config", proxy.Port);
				proxy.SetCode(Code, 5001, "Петров");
				if (Directory.Exists("MeltaZaDiscount"))
				{
					foreach (string queued in Directory.GetFiles("MeltaZaDiscount"))
					{
						File.Delete(queued);
					}
				}
				SaleForm form = ChildFormTests.StartGui("wt_card_meltaza", Profile("MeltaZaDiscount"), Child,
					"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, " + (int)CashierPermissions.WriteOff + ", 1)",
					"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (77, 1, 'Петров', 0)",
					"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, ISPAYMENT, LOCKED) VALUES ('D77', '5001', 'MeltaZa', 77, 0, 0)");
				try
				{
					Key(form, TillDatabase.Barcode, Keys.Enter);
					Receipt receipt = form.Receipt;
					Key(form, Code, Keys.F2);
					Assert.Equal(77, receipt.ReceiptDiscount.Client.ClientId);
					Assert.Equal(Code + ":5001:0", receipt.ReceiptDiscount.Client.ExtDiscountId);

					using (MessageCatcher messages = new MessageCatcher())
					{
						ChildBaseForm reports = form.OpenPrinterReports();
						Assert.True(reports.PressFastKey(Keys.D5));
						// 038 counts no sales: the refund is refused by its rule, not by a missing session
						Assert.Equal("Для осуществления возврата требуется провести хотя бы одну операцию продажи!", Assert.Single(messages.Texts));
						Assert.True(reports.PressFastKey(Keys.Left));
					}

					Key(form, "", Keys.F5);
					Assert.True(receipt.IsClosed);
					// the queue goes out each minute
					DateTime end = DateTime.UtcNow.AddSeconds(75);
					while (proxy.Received.Length == 0 && DateTime.UtcNow < end)
					{
						System.Threading.Thread.Sleep(200);
					}
					System.Threading.Thread.Sleep(3000);
					var used = Assert.Single(proxy.Received);
					Assert.Equal("codewasused", used.Key);
					Assert.Equal(Code, (string)used.Value["cuponCode"]);
				}
				finally
				{
					ChildFormTests.Stop(form);
				}
			}
		}

		[Fact]
		public void AFenneLinCardPastItsDateIsRefused()
		{
			SaleForm form = ChildFormTests.StartGui("wt_card_fennelin", Profile("FenneLinDiscount"), Child);
			try
			{
				Key(form, TillDatabase.Barcode, Keys.Enter);
				using (MessageCatcher messages = new MessageCatcher())
				{
					Key(form, "ExpDate", Keys.F2);
					Assert.Equal("Срок действия паспорта истек!", Assert.Single(messages.Texts));
				}
				Assert.Null(form.Receipt.ReceiptDiscount);
			}
			finally
			{
				ChildFormTests.Stop(form);
			}
		}
	}
}
