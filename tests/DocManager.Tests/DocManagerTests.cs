using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DocManager;
using QuaneRen.MP2003.DocManager.Forms;
using QuaneRen.MP2003.DocManager.Reports;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Services;
using Xunit;

namespace DocManager.Tests
{
	public class DocManagerTests : IClassFixture<SellerDb>
	{
		static bool IsMessageBox(Form form)
		{
			return form.GetType().Name.Contains("MessageBox");
		}

		/// <summary>The text a message box shows (Mono's MessageBoxForm keeps it in msgbox_text).</summary>
		static string MessageText(Form box)
		{
			FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			return field == null ? box.Text : (string)field.GetValue(box);
		}

		/// <summary>Runs Program.Main as the program does, the driver answering its windows.</summary>
		static void RunProgram()
		{
			MethodInfo main = typeof(FormManager).Assembly.GetType("QuaneRen.MP2003.DocManager.Program")
				.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			main.Invoke(null, null);
		}

		static void Click(Form form, string buttonName)
		{
			((Button)form.Controls.Find(buttonName, true)[0]).PerformClick();
		}

		static Session OpenSession()
		{
			Session session = ManagementService.GetUniqueInstance().OpenSession("1234", false);
			typeof(FormManager).Assembly.GetType("QuaneRen.MP2003.DocManager.Program")
				.GetField("userSession", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, session);
			return session;
		}

		static Invoice CreateInvoice(Session session)
		{
			Invoice invoice = Invoice.Create(session);
			invoice.SArea = SArea.Find(1, session);
			invoice.Supplier = Company.Find(10, session);
			invoice.Warehouse = Warehouse.Find(1, session);
			GoodItem milk = invoice.CreateDocumentItem(Pack.FindByID(1000, session));
			milk.PackQuantity = new Quantity(2, Quantity.QuantityTypes.Piece);
			milk.PriceVAT = new Money(1200L);
			GoodItem cheese = invoice.CreateDocumentItem(Pack.FindByID(1010, session));
			cheese.PackQuantity = new Quantity(1.5m, Quantity.QuantityTypes.Weight);
			cheese.PriceVAT = new Money(30000L);
			invoice.Save();
			return invoice;
		}

		[Fact]
		public void LogonWithTheSauserPasswordOpensTheMainFormWithTheRegistry()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			string caption = null;
			List<string> messages = new List<string>();
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (form is LogonForm)
					{
						form.Controls.Find("ctlPassword", true)[0].Text = "1234";
						Click(form, "btnOK");
						return true;
					}
					if (form.IsMdiContainer && form.MdiChildren.Length > 0 && form.MdiChildren[0].Visible)
					{
						caption = form.Text;
						form.Close();
						return true;
					}
					if (IsMessageBox(form))
					{
						messages.Add(MessageText(form));
						form.Close();
						return true;
					}
					return false;
				}))
			{
				RunProgram();
			}

			Assert.Empty(messages);
			Assert.NotNull(caption);
			Assert.Contains("Petrenko", caption);
			Assert.Equal(1L, Convert.ToInt64(SellerDb.Scalar("SELECT COUNT(*) FROM STATIONACTIVITY")));
		}

		[Fact]
		public void PrintInvoiceWritesNumberDateSupplierAndBothRows()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			string outDir = Path.Combine(Path.GetTempPath(), "qr_d2_fastreport");
			if (Directory.Exists(outDir))
				Directory.Delete(outDir, true);
			Environment.SetEnvironmentVariable("FASTREPORT_OUT", outDir);
			using (Session session = OpenSession())
			using (Form parent = new Form())
			{
				Invoice invoice = CreateInvoice(session);
				ReportsProvider.PrintInvoice(parent, invoice);

				string[] files = Directory.GetFiles(outDir);
				Assert.Single(files);
				string text = File.ReadAllText(files[0]);
				Assert.Contains("№ " + invoice.DocNumber + " от " + invoice.DocDate.ToString("dd.MM.yyyy"), text);
				Assert.Contains("Поставщик: Dairy Farm", text);
				Assert.Contains("100 Milk Milk 1 l", text);
				Assert.Contains("101 Cheese Cheese kg", text);
				Assert.Contains(invoice.SumTotalVAT.ToString(), text);
			}
		}

		[Fact]
		public void DatabaseOfAnotherSystemIsRefusedAndTheConnectionFormComesBack()
		{
			SellerDb.UseDatabase(SellerDb.OtherDbName);
			List<string> messages = new List<string>();
			List<string> seen = new List<string>();
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (IsMessageBox(form))
					{
						messages.Add(MessageText(form));
						form.Close();
						return true;
					}
					if (form is ConnectionForm || form is LogonForm)
					{
						seen.Add(form.GetType().Name);
						Click(form, "btnCancel");
						return true;
					}
					return false;
				}))
			{
				RunProgram();
			}

			Assert.Equal(new string[] { "База данных не является базой магазина" }, messages);
			Assert.Equal(new string[] { "ConnectionForm" }, seen);
		}
	}
}
