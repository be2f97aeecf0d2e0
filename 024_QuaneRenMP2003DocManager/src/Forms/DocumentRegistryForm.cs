/*
 * Document registry window: Reload calls Document.Find with an empty filter, drops task documents
 * and wraps each remaining document for the grid through DocumentRegistryFactory. The toolbar
 * buttons and a double click hand the work of creating, opening and creating from a basis to the
 * FormManager singleton. Its exceptions are caught and shown as warnings or error messages, so the
 * window stays usable. Subscribing to FormManager's events waits until the first Execute, and
 * those events reload the list only while the window is visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Controls;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Wrappers;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Реестр документов (окно главной формы): документы базы, открытие двойным щелчком, создание,
	/// создание на основании выбранного. Список обновляется, когда документ создан или сохранён.
	/// </summary>
	internal class DocumentRegistryForm : Form
	{
		private ToolStrip toolStrip;
		private ToolStripButton btnNew, btnOpen, btnBasis, btnRefresh;
		private DirDataGridView ctlDocs;
		private BindingSource docsBiSource;
		/// <summary>
		/// The list is bound once in the constructor; Reload clears and refills this same list, so
		/// the binding source never needs rebinding.
		/// </summary>
		private SortableBindingList<IDocumentRegistry> docsBiList = new RegistryList();
		/// <summary>
		/// This flag prevents a second subscription when Execute is called again after the window
		/// has been hidden.
		/// </summary>
		private bool subscribed;

		public DocumentRegistryForm()
		{
			InitializeComponent();
			docsBiSource.DataSource = docsBiList;
		}

		/// <summary>
		/// Список со свойствами интерфейса, пустой он или нет: иначе таблица Mono берёт столбцы по классу первого
		/// документа (документы других видов не читаются, столбцы пустого списка расходятся со значениями).
		/// </summary>
		private class RegistryList : SortableBindingList<IDocumentRegistry>, ITypedList
		{
			public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
			{
				return TypeDescriptor.GetProperties(typeof(IDocumentRegistry));
			}

			public string GetListName(PropertyDescriptor[] listAccessors)
			{
				return "";
			}
		}

		/// <summary>Документы в списке.</summary>
		public IList<IDocumentRegistry> Documents
		{
			get { return docsBiList; }
		}

		public void Execute()
		{
			// FormManager makes this form while it is being made itself: its events are taken at
			// the first showing.
			if (!subscribed)
			{
				// Anonymous delegates cannot be unsubscribed, so the flag is the only thing
				// stopping each Execute from adding another pair of handlers.
				FormManager.GetUniqueInstance().DocumentCreated += delegate { if (Visible) Reload(); };
				FormManager.GetUniqueInstance().ReloadDocument += delegate { if (Visible) Reload(); };
				subscribed = true;
			}
			Show();
			// Reloading after Show also picks up changes made while the window was hidden, when
			// the event handlers skip reloading.
			Reload();
		}

		public void Reload()
		{
			DocumentFilter filter = new DocumentFilter();
			Document[] documents = Document.Find(filter, true, Program.UserSession);
			// The list is cleared only after Find returns, so if Find throws, the old rows stay on
			// screen.
			docsBiList.Clear();
			foreach (Document document in documents)
			{
				// TaskDocument instances are never listed, whatever other types they also are.
				if (document is TaskDocument)
					continue;
				docsBiList.Add(DocumentRegistryFactory.WrapDocument(document));
			}
		}

		private void OpenCurrent()
		{
			// Current is null when the grid is empty, so opening then does nothing.
			IDocumentRegistry current = docsBiSource.Current as IDocumentRegistry;
			if (current == null)
				return;
			// DocumentException and PermissionException are shown as plain warnings with their own
			// message. Any other exception is shown as an unknown error with its details. All
			// three are logged first.
			try
			{
				// право изменения - редактирование, иначе просмотр (без права просмотра - отказ)
				if (Program.UserSession.CheckPermission(current.Document, Permission.Edit))
					FormManager.GetUniqueInstance().EditDocument(current.Document);
				else
					FormManager.GetUniqueInstance().ViewDocument(current.Document);
			}
			catch (DocumentException ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowWarning(ex.Message);
			}
			catch (PermissionException ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowWarning(ex.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		private void OnNew()
		{
			try
			{
				// A permission refusal is shown as a warning and any other failure as an unknown
				// error; both are logged.
				FormManager.GetUniqueInstance().CreateDocument();
			}
			catch (PermissionException ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowWarning(ex.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		/// <summary>
		/// «На основании...»: то, что FormManager создаёт из документа вида выбранного, его копия и
		/// налоговая накладная по чеку кассы (FindReceiptForm); из нескольких выбирают, как вид в DocTypesForm.
		/// </summary>
		private void OnBasis()
		{
			IDocumentRegistry current = docsBiSource.Current as IDocumentRegistry;
			// With no current row, doc is null, so every type check fails and only the
			// receipt-based tax bill remains on offer.
			Document doc = current == null ? null : current.Document;
			FormManager manager = FormManager.GetUniqueInstance();
			// Maps each menu caption to the action that creates the document; because captions are
			// the dictionary keys, each caption is offered once.
			Dictionary<string, MethodInvoker> basis = new Dictionary<string, MethodInvoker>();
			if (doc is DeliveryOrder)
				basis.Add("Приходная накладная", delegate { manager.CreateInvoice((DeliveryOrder)doc); });
			if (doc is Expenditure)
			{
				basis.Add("Счёт к оплате", delegate { manager.CreateBillToPay((Expenditure)doc); });
				basis.Add("Налоговая накладная", delegate { manager.CreateTaxBill((Expenditure)doc); });
				basis.Add("Приходный кассовый ордер", delegate { manager.CreateCashInOrder((Expenditure)doc); });
			}
			if (doc is Bill)
				basis.Add("Расходная накладная", delegate { manager.CreateExpenditure((Bill)doc); });
			if (doc is BillPaid)
				basis.Add("Налоговая накладная", delegate { manager.CreateTaxBill((BillPaid)doc); });
			if (doc is BillToPay)
				basis.Add("Приходный кассовый ордер", delegate { manager.CreateCashInOrder((BillToPay)doc); });
			if (doc is CashOutOrder)
				basis.Add("Приходный кассовый ордер", delegate { manager.CreateCashInOrder((CashOutOrder)doc); });
			if (doc is CashInOrder)
				basis.Add("Расходный кассовый ордер", delegate { manager.CreateCashOutOrder((CashInOrder)doc); });
			if (doc is Invoice)
			{
				basis.Add("Расходный кассовый ордер", delegate { manager.CreateCashOutOrder((Invoice)doc); });
				basis.Add("Перемещение", delegate { manager.CreateRelocation((Invoice)doc); });
				basis.Add("Возврат по расходной накладной", delegate { manager.CreateExpenditureRefund((Invoice)doc); });
			}
			// A document type that implements ICopyProvider also gets a copy entry, in addition to
			// its type-specific entries.
			if (doc is ICopyProvider)
				basis.Add("Копия", delegate { manager.CreateDocumentCopy((ICopyProvider)doc); });
			// This entry is always added, so names has at least one element and names[0] below is
			// valid.
			basis.Add("Налоговая накладная по чеку", delegate
			{
				// поля поиска - по настройкам профиля
				ProfileSettings profile = ProfileSettings.GetUniqueInstance();
				FindReceiptForm findForm = new FindReceiptForm();
				if (!profile.UseReceiptSAreaSearch)
					findForm.SAreaID = null;
				if (!profile.UseReceiptDateSearch)
					findForm.ReceiptDate = null;
				if (!profile.UseReceiptNumSearch)
					findForm.ReceiptNum = null;
				findForm.ReceiptNumSearchType = profile.ReceiptNumSearchType;
				// The tax bill is created only if the search form returns OK, using the receipt
				// data it found.
				if (findForm.Execute() == DialogResult.OK)
					manager.CreateTaxBill(findForm.ReceiptDataSet);
			});
			string[] names = new List<string>(basis.Keys).ToArray();
			string choice = names[0];
			// A single entry runs without asking; with no current document, for example, the
			// receipt entry runs at once. With two or more entries, the user picks a caption in
			// BasisForm, and cancelling there does nothing.
			if (names.Length > 1)
			{
				BasisForm basisForm = new BasisForm();
				if (basisForm.Execute(names) != DialogResult.OK)
					return;
				choice = basisForm.Choice;
			}
			try
			{
				// Errors from the chosen action, including the receipt search, are logged here.
				// Document and permission errors become warnings, and anything else becomes an
				// unknown-error message.
				basis[choice]();
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				if (ex is DocumentException || ex is PermissionException)
					MPMessage.ShowWarning(ex.Message);
				else
					MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		/// <summary>Выбор документа, создаваемого на основании.</summary>
		private class BasisForm : PickerForm
		{
			public string Choice
			{
				// The chosen caption; it is meaningful only after Execute has returned OK.
				get { return (string)SelectedItem; }
			}

			public DialogResult Execute(string[] names)
			{
				return ShowItems("На основании...", names, null, true, false);
			}
		}

		private void OnRefresh()
		{
			try
			{
				// Errors from a manual refresh are logged and shown. The list then keeps its
				// previous rows, because Reload clears it only after Find succeeds.
				Reload();
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Реестр живёт всё время работы программы: закрытие его только прячет.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				// Other close reasons, such as the application exiting, are not cancelled, so the
				// program can still end.
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}

		/// <summary>
		/// With AutoGenerateColumns off, each column binds by property name to an IDocumentRegistry
		/// property supplied through RegistryList; the column's name is that property name prefixed
		/// with "col".
		/// </summary>
		private DataGridViewTextBoxColumn AddColumn(string property, string header, int width)
		{
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
			column.DataPropertyName = property;
			column.HeaderText = header;
			column.Width = width;
			column.Name = "col" + property;
			ctlDocs.Columns.Add(column);
			return column;
		}

		/// <summary>
		/// Builds the toolbar and the grid in code; the grid shows only the eight columns added
		/// here.
		/// </summary>
		private void InitializeComponent()
		{
			this.toolStrip = new ToolStrip();
			this.btnNew = new ToolStripButton("Новый");
			this.btnOpen = new ToolStripButton("Открыть");
			this.btnBasis = new ToolStripButton("На основании...");
			this.btnRefresh = new ToolStripButton("Обновить");
			this.ctlDocs = new DirDataGridView();
			this.docsBiSource = new BindingSource();
			this.SuspendLayout();
			this.btnNew.Click += delegate { OnNew(); };
			this.btnOpen.Click += delegate { OpenCurrent(); };
			this.btnBasis.Name = "btnBasis";
			this.btnBasis.Click += delegate { OnBasis(); };
			this.btnRefresh.Click += delegate { OnRefresh(); };
			this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btnNew, this.btnOpen, this.btnBasis, this.btnRefresh });
			this.ctlDocs.Dock = DockStyle.Fill;
			this.ctlDocs.AutoGenerateColumns = false;
			this.ctlDocs.Name = "ctlDocs";
			this.ctlDocs.DataSource = this.docsBiSource;
			this.ctlDocs.CellDoubleClick += delegate { OpenCurrent(); };
			AddColumn("DocName", "Документ", 120);
			AddColumn("DocNumber", "Номер", 110);
			AddColumn("DocDate", "Дата", 80);
			AddColumn("FirmName", "Фирма", 110);
			AddColumn("CompanyName", "Контрагент", 130);
			AddColumn("PrimaryWarehouseName", "Склад", 100);
			AddColumn("SumTotalVAT", "Сумма с НДС", 90);
			AddColumn("OwnerUserFullName", "Автор", 110);
			this.ClientSize = new Size(760, 390);
			this.Controls.Add(this.ctlDocs);
			this.Controls.Add(this.toolStrip);
			this.Name = "DocumentRegistryForm";
			this.ShowInTaskbar = false;
			this.Text = "Реестр документов";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
