/*
 * Drives the document manager's WinForms UI end to end against a seller test database. Each test
 * opens a session, builds the main form through the form manager and clicks its buttons, while a
 * DialogDriver answers every modal window through a handler delegate that returns true when it has
 * dealt with the form. The helpers reset the form manager's singleton, put the session into
 * Program's static field, save documents with two fixed lines and pick entries in pickers, so the
 * tests can compare lines, sums, database rows and printed files. Message boxes are recorded and
 * closed rather than left to block. Each test closes the main form in a finally block, which is
 * why the next test first clears the form manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DocManager;
using QuaneRen.MP2003.DocManager.Forms;
using QuaneRen.MP2003.DocManager.Reports;
using QuaneRen.MP2003.DocManager.Wrappers;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Services;
using Xunit;

namespace DocManager.Tests
{
	/// <summary>
	/// xUnit shares one SellerDb instance among this class's tests, so each test still selects its
	/// database with SellerDb.UseDatabase before it opens a session or a form.
	/// </summary>
	public class DocManagerTests : IClassFixture<SellerDb>
	{
		/// <summary>
		/// A message box is recognised only by its runtime type name, so this works whatever
		/// internal class the WinForms implementation uses; any form whose type name contains
		/// "MessageBox" counts.
		/// </summary>
		internal static bool IsMessageBox(Form form)
		{
			return form.GetType().Name.Contains("MessageBox");
		}

		/// <summary>The text a message box shows (Mono's MessageBoxForm keeps it in msgbox_text).</summary>
		internal static string MessageText(Form box)
		{
			// The field is looked up by name through reflection. Where the box has no such field,
			// GetField returns null and the fallback reads the form's Text, which is its caption
			// rather than its message.
			FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			return field == null ? box.Text : (string)field.GetValue(box);
		}

		/// <summary>A fresh form manager: an earlier test may have closed the main form of the last one.</summary>
		internal static void NewFormManager()
		{
			// The field must exist under exactly this name: otherwise GetField returns null and
			// the SetValue call throws.
			typeof(FormManager).GetField("formManager", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		/// <summary>Runs Program.Main as the program does, the driver answering its windows.</summary>
		static void RunProgram()
		{
			// The manager is cleared first so that Main does not reuse one whose main form an
			// earlier test closed.
			NewFormManager();
			// Program is reached by its full type name, and its non-public static, parameterless
			// Main is invoked. Any exception Main throws comes back wrapped in a
			// TargetInvocationException.
			MethodInfo main = typeof(FormManager).Assembly.GetType("QuaneRen.MP2003.DocManager.Program")
				.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			main.Invoke(null, null);
		}

		/// <summary>
		/// Searches the whole control tree (searchAllChildren is true) and clicks the first match.
		/// It throws when no control has that name, and throws an InvalidCastException when the
		/// match is not a Button.
		/// </summary>
		internal static void Click(Form form, string buttonName)
		{
			((Button)form.Controls.Find(buttonName, true)[0]).PerformClick();
		}

		/// <summary>
		/// The default password opens the session the tests use for a user with full rights; the
		/// rights-limited tests pass "5678" instead.
		/// </summary>
		internal static Session OpenSession(string password = "1234")
		{
			Session session = ManagementService.GetUniqueInstance().OpenSession(password, false);
			// The same session is stored in Program's private static userSession field, so the
			// program's code and the test save and load through one session.
			typeof(FormManager).Assembly.GetType("QuaneRen.MP2003.DocManager.Program")
				.GetField("userSession", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, session);
			return session;
		}

		/// <summary>
		/// Supplier company 10 is set before SaveWithLines, so the saved invoice carries both the
		/// supplier and the two standard lines that the derived documents are compared against.
		/// </summary>
		static Invoice CreateInvoice(Session session)
		{
			Invoice invoice = Invoice.Create(session);
			invoice.Supplier = Company.Find(10, session);
			return SaveWithLines(invoice, session);
		}

		/// <summary>The document of sale area 1 and warehouse 1 saved with 2 Milk × 12.00 and 1.5 kg Cheese × 300.00.</summary>
		static T SaveWithLines<T>(T document, Session session) where T : GoodDocument
		{
			// The sale area, warehouse and packs are looked up by fixed IDs (SArea 1, Warehouse 1,
			// packs 1000 and 1010), which the seller database must contain.
			document.SArea = SArea.Find(1, session);
			document.Warehouse = Warehouse.Find(1, session);
			// Worked total: 2 × 12.00 = 24.00 and 1.5 × 300.00 = 450.00, so the document comes to
			// 474.00 with VAT, written as Money(47400L) because Money counts hundredths.
			GoodItem milk = document.CreateDocumentItem(Pack.FindByID(1000, session));
			milk.PackQuantity = new Quantity(2, Quantity.QuantityTypes.Piece);
			milk.PriceVAT = new Money(1200L);
			GoodItem cheese = document.CreateDocumentItem(Pack.FindByID(1010, session));
			cheese.PackQuantity = new Quantity(1.5m, Quantity.QuantityTypes.Weight);
			cheese.PriceVAT = new Money(30000L);
			// Save runs only after both lines are filled in, so they are written with the
			// document. The same instance is returned, typed as the caller's document type.
			document.Save();
			return document;
		}

		static string[] Lines(Document document)
		{
			// Each line becomes "name quantity price" through the types' ToString, so two
			// documents compare equal only when their lines match in order, name, quantity and VAT
			// price. The cast throws for a document that is not a GoodDocument.
			return ((GoodDocument)document).DocumentItems.Select(i => i.ArtName + " " + i.PackQuantity + " " + i.PriceVAT).ToArray();
		}

		/// <summary>
		/// Makes the document's row the registry's current one and clicks «На основании...»; the driver answers its
		/// choice with AnswerBasis.
		/// </summary>
		internal static void CreateOnBasis(DocumentRegistryForm registry, Document source)
		{
			// The registry grid's rows are bound to IDocumentRegistry items, so the source's row
			// is found by DocID. Single throws when the document is missing from the grid or
			// listed twice.
			DataGridView docs = (DataGridView)registry.Controls.Find("ctlDocs", true)[0];
			// With a null source the current row stays as it is, and the basis button acts on
			// whatever row is current.
			if (source != null)
				docs.CurrentCell = docs.Rows.Cast<DataGridViewRow>()
					.Single(r => ((IDocumentRegistry)r.DataBoundItem).Document.DocID == source.DocID).Cells[0];
			((ToolStripButton)registry.Controls.OfType<ToolStrip>().Single().Items["btnBasis"]).PerformClick();
		}

		/// <summary>Picks in «На основании...»'s list the entry given (all it offered go to offered).</summary>
		internal static bool AnswerBasis(Form form, string choice, List<string> offered)
		{
			// Any other form is left to the caller's handler by returning false; only a PickerForm
			// with exactly this caption is answered.
			if (!(form is PickerForm) || form.Text != "На основании...")
				return false;
			ListBox list = (ListBox)form.Controls.Find("ctlList", true)[0];
			// All entries are recorded before the choice, so a test can assert the complete,
			// ordered list of document types offered.
			offered.AddRange(list.Items.Cast<string>());
			list.SelectedItem = choice;
			Click(form, "btnOK");
			return true;
		}

		[Fact]
		public void OnBasisOfARegistryDocumentTheTaxBillInvoiceAndRelocationOpenWithItsLinesAndAUserWithoutTheRightIsRefused()
		{
			// Each test selects the seller database itself, because the fixture is shared and
			// another test in this class switches to OtherDbName.
			SellerDb.UseDatabase(SellerDb.DbName);
			NewFormManager();
			// The handler reads choice each time a picker opens, so setting it before a
			// CreateOnBasis call decides what that call creates.
			string choice = null;
			List<string> offered = new List<string>();
			List<string> messages = new List<string>();
			// One handler serves both sessions of this test: it records and closes message boxes,
			// answers basis pickers, and returns false for any other form.
			Func<Form, bool> answer = delegate(Form form)
			{
				if (IsMessageBox(form))
				{
					messages.Add(MessageText(form));
					form.Close();
					return true;
				}
				return AnswerBasis(form, choice, offered);
			};
			using (Session session = OpenSession())
			using (DialogDriver driver = new DialogDriver(answer))
			{
				// An expenditure and a delivery order get the same two lines as the invoice, so
				// the documents derived from any of the three can be checked against the single
				// lines array.
				Expenditure expenditure = Expenditure.Create(session);
				expenditure.Company = Company.Find(10, session);
				SaveWithLines(expenditure, session);
				DeliveryOrder order = DeliveryOrder.Create(session);
				order.Supplier = Company.Find(10, session);
				SaveWithLines(order, session);
				Invoice invoice = CreateInvoice(session);
				string[] lines = Lines(invoice);
				FormManager manager = FormManager.GetUniqueInstance();
				Form main = manager.GetMainForm().Form;
				// Once shown, the main form has exactly one DocumentRegistryForm among its MDI
				// children; every step below finds it with Single.
				main.Show();
				try
				{
					DocumentRegistryForm registry = main.MdiChildren.OfType<DocumentRegistryForm>().Single();
					choice = "Налоговая накладная";
					CreateOnBasis(registry, expenditure);
					// The full, ordered set of choices offered for an expenditure; the order of
					// the list matters for the assertion.
					Assert.Equal(new string[] { "Счёт к оплате", "Налоговая накладная", "Приходный кассовый ордер", "Копия",
						"Налоговая накладная по чеку" }, offered);
					TaxBillForm taxBillForm = main.MdiChildren.OfType<TaxBillForm>().Single();
					TaxBill taxBill = (TaxBill)taxBillForm.Document;
					Assert.Equal(lines, Lines(taxBill));
					Assert.Equal("Dairy Farm", taxBill.Company.CompanyName);
					// OK saves and closes the tax bill form. The count of 2 rows in LOCALDOCITEMS
					// then confirms that both lines were written under the tax bill's DocID.
					Click(taxBillForm, "btnOK");
					Assert.True(taxBillForm.IsDisposed);
					Assert.Equal(2L, Convert.ToInt64(SellerDb.Scalar("SELECT COUNT(*) FROM LOCALDOCITEMS WHERE DOCID = " + taxBill.DocID)));

					// From a delivery order the choice creates an incoming invoice whose supplier
					// is taken from the order.
					choice = "Приходная накладная";
					CreateOnBasis(registry, order);
					InvoiceForm invoiceForm = main.MdiChildren.OfType<InvoiceForm>().Single();
					Assert.Equal(lines, Lines(invoiceForm.Document));
					Assert.Equal("Dairy Farm", ((Invoice)invoiceForm.Document).Supplier.CompanyName);
					// Cancel on an unsaved new document asks first. The handler closes that box
					// and keeps its text, which the assertion below checks.
					Click(invoiceForm, "btnCancel");

					choice = "Перемещение";
					CreateOnBasis(registry, invoice);
					RelocationForm relocationForm = main.MdiChildren.OfType<RelocationForm>().Single();
					Assert.Equal(lines, Lines(relocationForm.Document));
					Click(relocationForm, "btnCancel");
					// the unsaved new documents ask before they are dropped
					Assert.Equal(new string[] { "Отменить изменения документа \"Invoice\" № ?",
						"Отменить изменения документа \"Relocation\" № ?" }, messages);
					// Cleared so that the second session's assertion sees only the refusal.
					messages.Clear();
				}
				finally
				{
					main.Close();
				}
			}

			// Sidorenko, who may only view invoices, gets the refusal the program shows for a right it lacks
			NewFormManager();
			// The second password opens a session whose user may view invoices but lacks the
			// CreateOnBasis right on Relocation.
			using (Session session = OpenSession("5678"))
			using (DialogDriver driver = new DialogDriver(answer))
			{
				Form main = FormManager.GetUniqueInstance().GetMainForm().Form;
				main.Show();
				try
				{
					DocumentRegistryForm registry = main.MdiChildren.OfType<DocumentRegistryForm>().Single();
					choice = "Перемещение";
					// The invoice is taken from this registry's own list, so its row is sure to be
					// in the grid that CreateOnBasis searches.
					CreateOnBasis(registry, registry.Documents.First(d => d.Document is Invoice).Document);
					// The refusal is awaited with PumpUntil, which is given a condition and a
					// limit of 5000; the test fails if no message has been collected by then.
					Assert.True(DialogDriver.PumpUntil(() => messages.Count > 0, 5000));
					Assert.Equal(new string[] { "У пользователя Sidorenko нет права CreateOnBasis на Relocation" }, messages);
					// After the refusal no relocation form may be left open.
					Assert.Empty(main.MdiChildren.OfType<RelocationForm>());
				}
				finally
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void CopyOfAnInvoiceInTheRegistryOpensAsANewInvoiceWithTheSameLines()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			NewFormManager();
			List<string> offered = new List<string>();
			List<string> messages = new List<string>();
			using (Session session = OpenSession())
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (IsMessageBox(form))
					{
						messages.Add(MessageText(form));
						form.Close();
						return true;
					}
					// Every basis picker in this test is answered with "Копия", the copy choice.
					return AnswerBasis(form, "Копия", offered);
				}))
			{
				Invoice invoice = CreateInvoice(session);
				FormManager manager = FormManager.GetUniqueInstance();
				Form main = manager.GetMainForm().Form;
				main.Show();
				try
				{
					DocumentRegistryForm registry = main.MdiChildren.OfType<DocumentRegistryForm>().Single();
					CreateOnBasis(registry, invoice);
					InvoiceForm form = main.MdiChildren.OfType<InvoiceForm>().Single();
					Invoice copy = (Invoice)form.Document;
					// A copy is a new document: its DocID differs while its lines match the
					// source's.
					Assert.NotEqual(invoice.DocID, copy.DocID);
					Assert.Equal(Lines(invoice), Lines(copy));
					// OK on a new copy saves it without any question, so messages must stay empty.
					Click(form, "btnOK");
					Assert.True(form.IsDisposed);
					Assert.Empty(messages);
					// Reloading by DocID shows that the lines and the supplier reached the
					// database, not only the form's object.
					Invoice saved = (Invoice)Document.Load(copy.DocID, session);
					Assert.Equal(Lines(invoice), Lines(saved));
					Assert.Equal("Dairy Farm", saved.Supplier.CompanyName);
					Assert.Contains(registry.Documents, d => d.Document.DocID == copy.DocID);
				}
				finally
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void LogonWithTheSauserPasswordOpensTheMainFormWithTheRegistry()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			string caption = null;
			List<string> messages = new List<string>();
			// This handler carries a whole program run: it types the password into the logon form,
			// closes the main form once its first MDI child is visible, and records message boxes.
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (form is LogonForm)
					{
						form.Controls.Find("ctlPassword", true)[0].Text = "1234";
						Click(form, "btnOK");
						return true;
					}
					// The main form is recognised as the MDI container whose first child is
					// visible. Its caption is taken before closing, because the assertions need
					// the logged-in user's name in it.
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
			// Exactly one STATIONACTIVITY row is expected after one logon; this count holds only
			// if the table was empty before.
			Assert.Equal(1L, Convert.ToInt64(SellerDb.Scalar("SELECT COUNT(*) FROM STATIONACTIVITY")));
		}

		/// <summary>
		/// Picks in a directory the first entry (in the article picker, the first pack found for the
		/// article name given).
		/// </summary>
		internal static bool AnswerPicker(Form form, string articleName)
		{
			// Any form other than a PickerForm is left to other handlers by returning false.
			if (!(form is PickerForm))
				return false;
			// An article picker is filtered first: the name goes into ctlFilter and Find refills
			// the list, so the first entry is the first pack of that article.
			if (form is ArticleForm)
			{
				form.Controls.Find("ctlFilter", true)[0].Text = articleName;
				Click(form, "btnFind");
			}
			ListBox list = (ListBox)form.Controls.Find("ctlList", true)[0];
			// An empty list leaves nothing to pick, so the picker is closed without OK but still
			// counts as handled.
			if (list.Items.Count == 0)
			{
				form.Close();
				return true;
			}
			// ClearSelected comes before SelectedIndex 0 so that a multi-select list ends with
			// only the first entry selected.
			list.ClearSelected();
			list.SelectedIndex = 0;
			Click(form, "btnOK");
			return true;
		}

		[Fact]
		public void NewInvoiceFromItsFormIsSavedListedAndReopenedWithTheSameSums()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			NewFormManager();
			string article = null;
			List<string> messages = new List<string>();
			using (Session session = OpenSession())
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (IsMessageBox(form))
					{
						messages.Add(MessageText(form));
						form.Close();
						return true;
					}
					return AnswerPicker(form, article);
				}))
			{
				FormManager manager = FormManager.GetUniqueInstance();
				Form main = manager.GetMainForm().Form;
				main.Show();
				try
				{
					manager.CreateDocument(DocumentType.Invoice);
					InvoiceForm form = main.MdiChildren.OfType<InvoiceForm>().Single();
					// Each select button opens a picker that AnswerPicker answers with its first
					// entry; article is still null here, which matters only to an ArticleForm.
					Click(form, "btnSelectSArea");
					Click(form, "btnSelectCompany");
					Click(form, "btnSelectWarehouse");
					ToolStripButton newGood = (ToolStripButton)form.Controls.OfType<ToolStrip>().Single().Items["btnNewGood"];
					// The handler reads article when the picker opens, so it must be set before
					// each click.
					article = "Milk";
					newGood.PerformClick();
					article = "Cheese";
					newGood.PerformClick();

					Invoice invoice = (Invoice)form.Document;
					Assert.Equal("Dairy Farm", invoice.Supplier.CompanyName);
					Assert.Equal("Main store", invoice.Warehouse.WarehouseName);
					Assert.Equal(new string[] { "Milk", "Cheese" }, invoice.DocumentItems.Select(i => i.ArtName).ToArray());
					// Set in code rather than typed: 2 × 12.00 + 1.5 × 300.00 = 474.00, the total
					// checked after saving.
					invoice.DocumentItems[0].PackQuantity = new Quantity(2, Quantity.QuantityTypes.Piece);
					invoice.DocumentItems[0].PriceVAT = new Money(1200L);
					invoice.DocumentItems[1].PackQuantity = new Quantity(1.5m, Quantity.QuantityTypes.Weight);
					invoice.DocumentItems[1].PriceVAT = new Money(30000L);
					Click(form, "btnOK");
					Assert.True(form.IsDisposed);

					Assert.Equal(2L, Convert.ToInt64(SellerDb.Scalar("SELECT COUNT(*) FROM LOCALDOCITEMS WHERE DOCID = " + invoice.DocID)));
					DocumentRegistryForm registry = main.MdiChildren.OfType<DocumentRegistryForm>().Single();
					IDocumentRegistry listed = registry.Documents.Single(d => d.Document.DocID == invoice.DocID);
					// The registry's company column holds a shorter text than the supplier's
					// CompanyName checked above.
					Assert.Equal("Dairy", listed.CompanyName);
					Assert.Equal(new Money(47400L), listed.SumTotalVAT);

					manager.ViewDocument(Document.Load(invoice.DocID, session));
					InvoiceForm reopened = main.MdiChildren.OfType<InvoiceForm>().Single();
					Assert.Equal(new Money(47400L), ((Invoice)reopened.Document).SumTotalVAT);
					// SumTotal is 395.00. With these figures the VAT total, 474.00, is exactly 1.2
					// times SumTotal.
					Assert.Equal(new Money(39500L), ((Invoice)reopened.Document).SumTotal);
					// The reopened form's sum label must show the VAT total, 474.00.
					Assert.Contains("474.00", reopened.Controls.Find("lblSum", true)[0].Text);
					Click(reopened, "btnCancel");
					Assert.Empty(messages);
				}
				finally
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void NumberTypedBeforeThePickersIsSavedAndASecondSaveKeepsTheNumberTheFirstGave()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			NewFormManager();
			List<string> messages = new List<string>();
			using (Session session = OpenSession())
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (IsMessageBox(form))
					{
						messages.Add(MessageText(form));
						form.Close();
						return true;
					}
					return AnswerPicker(form, null);
				}))
			{
				// the log's writers (file, SYSLOG) and parameters, as the program sets them after the logon
				foreach (string step in new string[] { "UpdateLogWriters", "UpdateLogParam" })
					typeof(FormManager).Assembly.GetType("QuaneRen.MP2003.DocManager.Program")
						.GetMethod(step, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
				// The log writers set above are what later put the "создан" entry into SYSLOG,
				// which this test counts.
				FormManager manager = FormManager.GetUniqueInstance();
				Form main = manager.GetMainForm().Form;
				main.Show();
				try
				{
					// a number typed, then Точка, Склад and the supplier picked: the number stays and is saved
					manager.CreateDocument(DocumentType.Invoice);
					InvoiceForm form = main.MdiChildren.OfType<InvoiceForm>().Single();
					Control number = form.Controls.Find("ctlDocNum", true)[0];
					// Typed before any picker runs, so the assertion after the three pickers shows
					// that none of them overwrote the number.
					number.Text = "IN-77";
					Click(form, "btnSelectSArea");
					Click(form, "btnSelectWarehouse");
					Click(form, "btnSelectCompany");
					Assert.Equal("IN-77", number.Text);
					Click(form, "btnOK");
					// The typed number is the one that reaches LOCALDOC.
					Assert.Equal("IN-77", SellerDb.Scalar("SELECT DOCNUM FROM LOCALDOC WHERE DOCID = " + form.Document.DocID));

					// a number left to the program: «Сохранить» shows the one given, «OK» keeps it
					manager.CreateDocument(DocumentType.Invoice);
					form = main.MdiChildren.OfType<InvoiceForm>().Single();
					number = form.Controls.Find("ctlDocNum", true)[0];
					Click(form, "btnSelectSArea");
					Click(form, "btnSelectCompany");
					// Save stores the document without closing the form, and the program's number
					// then appears in the number box.
					Click(form, "btnSave");
					// given is read after Save, once the program has assigned the number; OK must
					// then keep it rather than give a new one.
					string given = form.Document.DocNumber;
					Assert.Equal(given, number.Text);
					Click(form, "btnOK");
					Assert.True(form.IsDisposed);
					Assert.Equal(given, SellerDb.Scalar("SELECT DOCNUM FROM LOCALDOC WHERE DOCID = " + form.Document.DocID));
					Assert.Equal(given, main.MdiChildren.OfType<DocumentRegistryForm>().Single().Documents
						.Single(d => d.Document.DocID == form.Document.DocID).Document.DocNumber);
					// saved twice, logged created once
					Assert.Equal(1L, Convert.ToInt64(SellerDb.Scalar("SELECT COUNT(*) FROM SYSLOG WHERE EVENTDATA = 'Документ "
						+ form.Document.DocID + " создан'")));
					Assert.Empty(messages);
				}
				finally
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void AViewOnlyUserOpensASavedInvoiceFromTheRegistryReadOnly()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			NewFormManager();
			Invoice invoice;
			// The invoice is created under the full-rights session, which is disposed before the
			// view-only user opens a session of its own.
			using (Session session = OpenSession())
				invoice = CreateInvoice(session);
			List<string> messages = new List<string>();
			// Sidorenko may only view invoices: «Открыть» on the invoice's row shows it read-only
			using (Session session = OpenSession("5678"))
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (!IsMessageBox(form))
						return false;
					messages.Add(MessageText(form));
					form.Close();
					return true;
				}))
			{
				Form main = FormManager.GetUniqueInstance().GetMainForm().Form;
				main.Show();
				try
				{
					DocumentRegistryForm registry = main.MdiChildren.OfType<DocumentRegistryForm>().Single();
					DataGridView docs = (DataGridView)registry.Controls.Find("ctlDocs", true)[0];
					docs.CurrentCell = docs.Rows.Cast<DataGridViewRow>()
						.Single(r => ((IDocumentRegistry)r.DataBoundItem).Document.DocID == invoice.DocID).Cells[0];
					// The open button is found by its Text among the toolbar's items, and Single
					// throws if that text is missing or appears twice.
					registry.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == "Открыть").PerformClick();
					Assert.Empty(messages);
					InvoiceForm form = main.MdiChildren.OfType<InvoiceForm>().Single();
					Assert.Equal(invoice.DocID, form.Document.DocID);
					// Read-only shows as a read-only number box and a hidden Save button.
					Assert.True(((TextBox)form.Controls.Find("ctlDocNum", true)[0]).ReadOnly);
					Assert.False(form.Controls.Find("btnSave", true)[0].Visible);
				}
				finally
				{
					main.Close();
				}
			}
		}

		/// <summary>Types a cell's text as the user does: the cell made current, edited, the edit ended.</summary>
		static void TypeCell(DataGridView grid, int row, string column, string text)
		{
			// BeginEdit(true) must succeed, or the assertion fails, for example on a read-only
			// cell. EndEdit commits the typed text through the grid's parsing, and a refusal
			// surfaces as a message box that the handler collects.
			grid.CurrentCell = grid.Rows[row].Cells[column];
			Assert.True(grid.BeginEdit(true));
			grid.EditingControl.Text = text;
			grid.EndEdit();
		}

		[Fact]
		public void InvoiceTypedInItsGridIsSavedListedReopenedAndPrintedWithItsAmounts()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			NewFormManager();
			// The folder is deleted first, so that the single file found after printing is the one
			// this test wrote.
			string outDir = Path.Combine(Path.GetTempPath(), "wt_scale_fastreport");
			if (Directory.Exists(outDir))
				Directory.Delete(outDir, true);
			// The report is expected to be written into this folder, whose single file is read
			// after PrintInvoice.
			Environment.SetEnvironmentVariable("FASTREPORT_OUT", outDir);
			string article = null;
			List<string> messages = new List<string>();
			using (Session session = OpenSession())
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (IsMessageBox(form))
					{
						messages.Add(MessageText(form));
						form.Close();
						return true;
					}
					return AnswerPicker(form, article);
				}))
			{
				FormManager manager = FormManager.GetUniqueInstance();
				Form main = manager.GetMainForm().Form;
				main.Show();
				try
				{
					manager.CreateDocument(DocumentType.Invoice);
					InvoiceForm form = main.MdiChildren.OfType<InvoiceForm>().Single();
					Click(form, "btnSelectSArea");
					Click(form, "btnSelectCompany");
					Click(form, "btnSelectWarehouse");
					ToolStripButton newGood = (ToolStripButton)form.Controls.OfType<ToolStrip>().Single().Items["btnNewGood"];
					article = "Milk";
					newGood.PerformClick();
					article = "Cheese";
					newGood.PerformClick();
					DataGridView goods = (DataGridView)form.Controls.Find("ctlGoods", true)[0];
					TypeCell(goods, 0, "colPackQuantity", "3");
					TypeCell(goods, 0, "colPriceVAT", "10.50");
					// "2,5", typed with a comma, is expected to become 2.5 kg, as the assertion
					// below checks.
					TypeCell(goods, 1, "colPackQuantity", "2,5");
					TypeCell(goods, 1, "colPriceVAT", "4.20");
					Assert.Empty(messages);

					// a quantity that is no number is refused and the row keeps its value
					TypeCell(goods, 0, "colPackQuantity", "abc");
					Assert.Single(messages);
					messages.Clear();
					// CancelEdit drops the rejected text, so the cell goes back to the row's value
					// of 3.
					goods.CancelEdit();
					Invoice invoice = (Invoice)form.Document;
					Assert.Equal(new Quantity(3, Quantity.QuantityTypes.Piece), invoice.DocumentItems[0].PackQuantity);
					Assert.Equal(new Quantity(2.5m, Quantity.QuantityTypes.Weight), invoice.DocumentItems[1].PackQuantity);
					// 10.50 is kept as Money(1050L), in hundredths.
					Assert.Equal(new Money(1050L), invoice.DocumentItems[0].PriceVAT);
					Click(form, "btnOK");
					Assert.True(form.IsDisposed);

					// the registry shows each value under its own column
					DocumentRegistryForm registry = main.MdiChildren.OfType<DocumentRegistryForm>().Single();
					DataGridView docs = (DataGridView)registry.Controls.Find("ctlDocs", true)[0];
					DataGridViewRow listed = docs.Rows.Cast<DataGridViewRow>().Single(r => ((IDocumentRegistry)r.DataBoundItem).Document.DocID == invoice.DocID);
					Assert.Equal("Dairy", listed.Cells["colCompanyName"].FormattedValue);
					Assert.Equal(invoice.DocNumber.ToString(), listed.Cells["colDocNumber"].FormattedValue);
					// Worked total: 3 × 10.50 = 31.50 plus 2.5 × 4.20 = 10.50 gives 42.00. It is
					// compared through Money.ToString, so the check follows Money's own format.
					Assert.Equal(new Money(4200L).ToString(), listed.Cells["colSumTotalVAT"].FormattedValue);

					Invoice reopened = (Invoice)Document.Load(invoice.DocID, session);
					Assert.Equal(new Money(4200L), reopened.SumTotalVAT);
					Assert.Equal(new Quantity(2.5m, Quantity.QuantityTypes.Weight), reopened.DocumentItems[1].PackQuantity);
					ReportsProvider.PrintInvoice(main, reopened);
					string text = File.ReadAllText(Directory.GetFiles(outDir).Single());
					Assert.Contains(new Money(4200L).ToString(), text);
					// The printed text must hold the total and both line amounts: 31.50 for row 0
					// and 10.50 for row 1.
					Assert.Contains(new Money(3150L).ToString(), text);
					Assert.Contains(new Money(1050L).ToString(), text);
					Assert.Empty(messages);
				}
				finally
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void ArticleRequestSavedInItsFormShowsInTheRequestRegistry()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			NewFormManager();
			// filled makes the form get filled only once, since the handler is called again while
			// the form stays open. okClicked marks an ArtRequestForm that is still open after OK
			// as one that refused its data.
			bool filled = false, okClicked = false;
			List<string> messages = new List<string>();
			using (Session session = OpenSession())
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					if (IsMessageBox(form))
					{
						messages.Add(MessageText(form));
						form.Close();
						return true;
					}
					if (form is ArtRequestForm && okClicked)
					{
						// Still open after OK: the form refused its data (its warning is in messages).
						messages.Add("ArtRequestForm stayed open");
						Click(form, "btnCancel");
						return true;
					}
					if (form is ArtRequestForm && !filled)
					{
						// The sale area's picker opens inside: the flag keeps this from running again.
						filled = true;
						form.Controls.Find("ctlArtCode", true)[0].Text = "555";
						form.Controls.Find("ctlArtName", true)[0].Text = "Kefir";
						// Its picker answered by the second driver below; an error here ends in messages.
						try { Click(form, "btnArtGrp"); } catch (Exception e) { messages.Add(e.Message); }
						// The sale area's picker, like the group's, is answered by the second
						// driver with its first entry.
						Click(form, "btnSArea");
						Click(form, "btnOK");
						okClicked = true;
						return true;
					}
					return false;
				}))
			// The group's and the sale area's pickers open while the driver above is busy in its tick: a second one
			// answers them (the group: its first node, then Принять).
			using (DialogDriver pickers = new DialogDriver(delegate(Form form)
				{
					if (form is GrpForm)
					{
						TreeView tree = (TreeView)form.Controls.Find("ctlGrp", true)[0];
						if (tree.Nodes.Count == 0)
							return false;
						tree.SelectedNode = tree.Nodes[0];
						Click(form, "btnOK");
						return true;
					}
					return AnswerPicker(form, null);
				}))
			{
				FormManager manager = FormManager.GetUniqueInstance();
				Form main = manager.GetMainForm().Form;
				main.Show();
				try
				{
					manager.ShowArticleRequest();
					ArtRequestRegistryForm registry = main.MdiChildren.OfType<ArtRequestRegistryForm>().Single(f => f.Visible);
					ToolStripButton newRequest = (ToolStripButton)registry.Controls.OfType<ToolStrip>().Single().Items["btnNewRequest"];
					Assert.True(newRequest.Enabled);
					newRequest.PerformClick();

					Assert.True(filled);
					Assert.Empty(messages);
					DataGridView grid = (DataGridView)registry.Controls.Find("ctlArtRequest", true)[0];
					Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), r => "Kefir".Equals(((ArtRequest)r.DataBoundItem).ArtName));
					// Array.Find returns null when no request is named "Kefir", in which case the
					// next line throws rather than failing an assertion.
					ArtRequest saved = Array.Find(ArtRequest.LoadToSend(session), r => r.ArtName == "Kefir");
					Assert.Equal(555, saved.ArtCode);
					// GrpID and SAreaID are 1 because each picker was answered with its first
					// entry.
					Assert.Equal(1, saved.GrpID);
					Assert.Equal(1, saved.SAreaID);
					Assert.Equal(1, saved.PrcLevelID);
				}
				finally
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void ArticleRequestWithoutASaleAreaIsRefusedWithAWarningAndTheFormStaysOpen()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			NewFormManager();
			bool filled = false, okClicked = false;
			List<string> messages = new List<string>();
			using (Session session = OpenSession())
			using (DialogDriver driver = new DialogDriver(delegate(Form form)
				{
					// Reached only when the form is still open after OK, meaning it refused;
					// Cancel closes it so the test can go on.
					if (form is ArtRequestForm && okClicked)
					{
						messages.Add("ArtRequestForm stayed open");
						Click(form, "btnCancel");
						return true;
					}
					if (form is ArtRequestForm)
					{
						filled = true;
						form.Controls.Find("ctlArtCode", true)[0].Text = "556";
						form.Controls.Find("ctlArtName", true)[0].Text = "Ryazhenka";
						Click(form, "btnArtGrp");
						// No sale area picked: OK must be refused, not end in an error.
						okClicked = true;
						// okClicked is set before the click because the refusal's warning and the
						// handler's next call both come while Click is still running.
						Click(form, "btnOK");
						return true;
					}
					return false;
				}))
			// What opens while the driver above is busy in its tick: the group's picker, the warning, an error dialog.
			using (DialogDriver pickers = new DialogDriver(delegate(Form form)
				{
					if (IsMessageBox(form))
					{
						messages.Add(MessageText(form));
						form.Close();
						return true;
					}
					// An error dialog is recognised by a type name containing "Exception"; its
					// name goes into messages, so any error makes the assertion below fail.
					if (form.GetType().Name.Contains("Exception"))
					{
						messages.Add(form.GetType().Name);
						form.Close();
						return true;
					}
					if (!(form is GrpForm))
						return false;
					TreeView tree = (TreeView)form.Controls.Find("ctlGrp", true)[0];
					if (tree.Nodes.Count == 0)
						return false;
					tree.SelectedNode = tree.Nodes[0];
					Click(form, "btnOK");
					return true;
				}))
			{
				FormManager manager = FormManager.GetUniqueInstance();
				Form main = manager.GetMainForm().Form;
				main.Show();
				try
				{
					manager.ShowArticleRequest();
					ArtRequestRegistryForm registry = main.MdiChildren.OfType<ArtRequestRegistryForm>().Single(f => f.Visible);
					((ToolStripButton)registry.Controls.OfType<ToolStrip>().Single().Items["btnNewRequest"]).PerformClick();

					Assert.True(filled);
					// The exact order is checked: the warning first, then the note that the form
					// stayed open.
					Assert.Equal(new[] { "Не выбрана торговая точка", "ArtRequestForm stayed open" }, messages);
					// The refused request must not be among the requests to send.
					Assert.DoesNotContain(ArtRequest.LoadToSend(session), r => r.ArtName == "Ryazhenka");
				}
				finally
				{
					main.Close();
				}
			}
		}

		[Fact]
		public void PrintInvoiceWritesNumberDateSupplierAndBothRows()
		{
			SellerDb.UseDatabase(SellerDb.DbName);
			// The folder is deleted first, so Assert.Single sees only this print's file.
			string outDir = Path.Combine(Path.GetTempPath(), "qr_docmanager_fastreport");
			if (Directory.Exists(outDir))
				Directory.Delete(outDir, true);
			Environment.SetEnvironmentVariable("FASTREPORT_OUT", outDir);
			using (Session session = OpenSession())
			using (Form parent = new Form())
			{
				Invoice invoice = CreateInvoice(session);
				// A bare Form serves as the parent, so no form manager or main form is needed.
				ReportsProvider.PrintInvoice(parent, invoice);

				string[] files = Directory.GetFiles(outDir);
				Assert.Single(files);
				string text = File.ReadAllText(files[0]);
				// The heading carries the number and the date formatted as dd.MM.yyyy.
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
			// A database of another system; its refusal must bring back the connection form.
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
					// Both forms are cancelled and their type names are recorded; the assertion
					// below shows that only the connection form appeared and the logon form never
					// did.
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
