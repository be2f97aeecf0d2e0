/*
 * Starts the Simple GUI on a till database that both tests share, and drives its sale form through
 * a key helper that sets the input text and asserts the key was handled. The first test logs in,
 * sets a quantity, scans, pays in cash, then checks the line, the change, the printer's last
 * receipt and the SALES row. The second checks that a wrong password leaves no cashier and no
 * receipt. Each test releases the domain service, the device manager and the form in finally,
 * because these are process-wide instances that the next test reuses.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QuaneRen.Devices.Printers;
using QuaneRen.MP2003.CashDesk.CashDeskGUI;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.Globals.Units;
using Xunit;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace CashDesk.Tests
{
	/// <summary>
	/// A sale in the Simple GUI (250), its IUserInterface and its form's IDomainCommon driven by the
	/// form's keys without the screen: cashier password, quantity 2, the article's barcode, cash above the sum.
	/// </summary>
	public class GuiSaleTests
	{
		/// <summary>
		/// Created on first use and then shared by both tests, so the database is built once per
		/// run.
		/// </summary>
		static readonly Lazy<CashDeskDatabase> Till = new Lazy<CashDeskDatabase>(() => TillDatabase.Create("qr_tillapp_gui_sale"));

		/// <summary>The GUI as 033 starts it: the profile loaded from the settings' database, then InitGUI and Start.</summary>
		static SaleForm StartGui(IUserInterface gui)
		{
			// The settings database is opened only to load the profile and is closed before
			// InitGUI; later queries go through the form's own DataHolder.
			TillDatabase.UseSettings(Till.Value);
			IMPDataBase db = Till.Value.Open();
			CashProfile.GetUniqueInstance().LoadSettings(db);
			db.Close();
			gui.InitGUI();
			gui.Start();
			return (SaleForm)gui.MainGUIForm;
		}

		/// <summary>
		/// Every key press goes through here, so a key the form refuses fails the test at that step
		/// rather than at a later assertion.
		/// </summary>
		static void Key(SaleForm form, string input, Keys key)
		{
			form.InputText = input;
			Assert.True(form.ExecuteKey(key));
		}

		[Fact]
		public void TwoPiecesPaidInCashAboveTheSumShowTheChangeArePrintedOn038AndWrittenToSales()
		{
			IUserInterface gui = new SimpleUserInterface();
			Assert.Equal("Simple", gui.GUIName);
			SaleForm form = StartGui(gui);
			try
			{
				Assert.Same(form, CashDeskDomainService.GetUniqueInstance().DomainCommon);
				Key(form, "1", Keys.Enter);
				Assert.Equal("Кассир", form.CurrentCashierName);
				// F3 with 2 sets the quantity for the next article, which becomes one line of
				// count 2, not two lines.
				Key(form, "2", Keys.F3);
				Key(form, TillDatabase.Barcode, Keys.Enter);
				Receipt receipt = form.Receipt;
				Receipt.ReceiptItem item = Assert.Single(receipt.ReceiptItems);
				Assert.Equal(2, item.Count.Amount);
				Assert.Equal(new Money(9000), receipt.ReceiptSum);

				// Paying 100.00 against the 90.00 sum (Money 9000) closes the receipt with 10.00
				// (Money 1000) change.
				Key(form, "100", Keys.F5);
				Assert.True(receipt.IsClosed);
				Assert.Equal(new Money(1000), receipt.RestSum);
				Assert.Equal("Сдача: " + new Money(1000), form.ChangeText);

				IFiscalPrinter printer = DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter;
				string printedNumber;
				Assert.Equal(receipt.ReceiptBarcode, printer.FindReceipt(ReceiptType.Sale, null, out printedNumber));
				Assert.Equal(receipt.SystemNumber.ToString(), printedNumber);

				DataTable sales = form.DataHolder.LocalDB.GetDir(new PrepQuery("SELECT * FROM SALES WHERE SALESTAG = 0 AND SALESNUM = " + receipt.SystemNumber, new QueryParamCollection()), false);
				DataRow row = Assert.Single(sales.Rows.Cast<DataRow>());
				Assert.Equal(100, Convert.ToInt32(row["SALESCODE"]));
				Assert.Equal(2m, Convert.ToDecimal(row["SALESCOUNT"]));
				Assert.Equal(9000m, Convert.ToDecimal(row["SALESSUM"]));
				Assert.Equal(1, Convert.ToInt32(row["CASHIERID"]));

				gui.SetSknoSyncInfo(false);
				Assert.Contains("СКНО: нет связи", form.StatusText);
			}
			finally
			{
				// Logout and Close reset the singletons, so the next test starts with no cashier
				// and closed devices.
				CashDeskDomainService.GetUniqueInstance().Logout();
				DeviceManager.GetUniqueInstance().Close();
				form.Dispose();
			}
		}

		[Fact]
		public void AWrongCashierPasswordIsShownInAMessageAndNoArticleIsTakenUntilACashierLogsIn()
		{
			SaleForm form = StartGui(new SimpleUserInterface());
			try
			{
				using (MessageCatcher messages = new MessageCatcher())
				{
					Key(form, "999", Keys.Enter);
					Assert.Equal(CashDeskStings.GetString(CashDeskStings.CashierNotFound), Assert.Single(messages.Texts));
				}
				Assert.Null(CashDeskDomainService.GetUniqueInstance().CurrentCashier);
				// without a cashier the input is a password again, not an article
				using (MessageCatcher messages = new MessageCatcher())
				{
					Key(form, TillDatabase.Barcode, Keys.Enter);
					Assert.Single(messages.Texts);
				}
				Assert.Null(form.Receipt);
			}
			finally
			{
				DeviceManager.GetUniqueInstance().Close();
				form.Dispose();
			}
		}
	}
}
