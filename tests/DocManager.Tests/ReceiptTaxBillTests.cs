using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Forms;
using QuaneRen.MP2003.DocManager.Repository;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Services;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>The PostgreSQL server the linked DataServerProcess makes its database on (as ProcessingCashDesk.Tests' ProcessingCenter).</summary>
	static class ProcessingCenter
	{
		public const string Server = "127.0.0.1:54329";
	}
}

namespace DocManager.Tests
{
	/// <summary>
	/// The tax bill by a till receipt that reached the data server: «На основании...» in the registry, the receipt
	/// found by cash desk and fiscal number (FindReceiptForm), its lines in the tax bill; an unknown one «Чек не найден».
	/// </summary>
	public class ReceiptTaxBillTests : IClassFixture<SellerDb>, IClassFixture<ProcessingCashDesk.Tests.DataServerProcess>
	{
		readonly ProcessingCashDesk.Tests.DataServerProcess dataServer;

		public ReceiptTaxBillTests(ProcessingCashDesk.Tests.DataServerProcess dataServer)
		{
			this.dataServer = dataServer;
		}

		[Fact]
		public void ATillReceiptFoundByCashDeskAndFiscalNumberMakesATaxBillWithItsLines()
		{
			// till 12's receipt of 2 Milk × 12.00 and 1.5 kg Cheese × 300.00 (the shop's packs 1000 and 1010), as its sync sends it
			string tail = ", '20260105101500', '1201', 5)";
			dataServer.Execute(
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, TAXGRPID) VALUES (100, 100, 'Milk', 1), (101, 101, 'Cheese', 1);" +
				"INSERT INTO SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS, SALESCODE, PACKID, SALESCOUNT, SALESPRICE, " +
				"SALESSUM, SALESDISC, SALESCANC, SALESREFUND, CASHIERID, SALESBARC, PACKCOUNT, SALESTYPE, SALESTIME, FRECNUM, SRECNUM) VALUES " +
				"(1, 12, 1, 1, 0, 1, 100, 1000, 2, 1200, 2400, 0, 0, 0, 1, '', 1, 1" + tail + "," +
				"(1, 12, 1, 1, 0, 2, 101, 1010, 1.5, 30000, 45000, 0, 0, 0, 1, '', 1, 0" + tail + "," +
				"(1, 12, 1, 1, 1, 1, 0, 0, 0, 0, 47400, 0, 0, 0, 1, '', 1, 1" + tail + "," +
				"(1, 12, 1, 1, 2, 0, 0, 0, 0, 0, 47400, 0, 0, 0, 1, '', 1, 0" + tail);
			SellerDb.UseDatabase(SellerDb.DbName);
			FileSettings.SetParameter(ReceiptRepository.PRM_DATASERVERPATH, dataServer.Address);
			// the profile's receipt search: by cash desk and fiscal number, no sale area or date
			ProfileSettings.GetUniqueInstance().ReceiptNumSearchType = ReceiptNumSearchType.FiscalNum;
			ProfileSettings.GetUniqueInstance().UseReceiptSAreaSearch = false;
			ProfileSettings.GetUniqueInstance().UseReceiptDateSearch = false;
			DocManagerTests.NewFormManager();
			// the search's worker reports back to the window thread, as under Application.Run
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			Queue<string> numbers = new Queue<string>(new string[] { "9999", "1201" });
			bool searching = false;
			List<string> offered = new List<string>();
			List<string> messages = new List<string>();
			using (Session session = DocManagerTests.OpenSession())
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (DocManagerTests.IsMessageBox(form))
					{
						messages.Add(DocManagerTests.MessageText(form));
						form.Close();
						return true;
					}
					if (form is FindReceiptForm && searching)
						return false;
					if (form is FindReceiptForm && numbers.Count == 0)
					{
						DocManagerTests.Click(form, "btnCancel");
						return true;
					}
					if (form is FindReceiptForm)
					{
						// an unknown number first («Чек не найден», the dialog comes back), then the receipt's
						form.Controls.Find("ctlSystemID", true)[0].Text = "12";
						form.Controls.Find("ctlReceiptNum", true)[0].Text = numbers.Dequeue();
						// posted: the search's progress and its message open while this tick has ended
						searching = true;
						form.BeginInvoke((MethodInvoker)delegate
						{
							DocManagerTests.Click(form, "btnFind");
							searching = false;
						});
						return true;
					}
					return DocManagerTests.AnswerBasis(form, "Налоговая накладная по чеку", offered);
				}))
			{
				Form main = FormManager.GetUniqueInstance().GetMainForm().Form;
				main.Show();
				try
				{
					DocumentRegistryForm registry = main.MdiChildren.OfType<DocumentRegistryForm>().Single();
					DocManagerTests.CreateOnBasis(registry, null);
					Assert.Equal(new string[] { "Чек не найден" }, messages);
					TaxBillForm form = main.MdiChildren.OfType<TaxBillForm>().Single();
					TaxBill taxBill = (TaxBill)form.Document;
					Assert.Equal(new string[] { "Milk " + new Quantity(2, Quantity.QuantityTypes.Piece) + " " + new Money(1200L),
						"Cheese " + new Quantity(1.5m, Quantity.QuantityTypes.Weight) + " " + new Money(30000L) },
						taxBill.DocumentItems.Select(i => i.ArtName + " " + i.PackQuantity + " " + i.PriceVAT).ToArray());
					form.Close();
				}
				finally
				{
					main.Close();
				}
			}
		}
	}
}
