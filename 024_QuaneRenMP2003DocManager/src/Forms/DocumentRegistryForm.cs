using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Controls;
using QuaneRen.MP2003.DocManager.Wrappers;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Реестр документов (окно главной формы): документы базы, открытие двойным щелчком, создание.
	/// Список обновляется, когда документ создан или сохранён.
	/// </summary>
	internal class DocumentRegistryForm : Form
	{
		private ToolStrip toolStrip;
		private ToolStripButton btnNew, btnOpen, btnRefresh;
		private DirDataGridView ctlDocs;
		private BindingSource docsBiSource;
		private SortableBindingList<IDocumentRegistry> docsBiList = new SortableBindingList<IDocumentRegistry>();
		private bool subscribed;

		public DocumentRegistryForm()
		{
			InitializeComponent();
			docsBiSource.DataSource = docsBiList;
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
				FormManager.GetUniqueInstance().DocumentCreated += delegate { if (Visible) Reload(); };
				FormManager.GetUniqueInstance().ReloadDocument += delegate { if (Visible) Reload(); };
				subscribed = true;
			}
			Show();
			Reload();
		}

		public void Reload()
		{
			DocumentFilter filter = new DocumentFilter();
			Document[] documents = Document.Find(filter, true, Program.UserSession);
			docsBiList.Clear();
			foreach (Document document in documents)
			{
				if (document is TaskDocument)
					continue;
				docsBiList.Add(DocumentRegistryFactory.WrapDocument(document));
			}
			// Mono's grid placed its columns by the properties of the list as it was bound (empty: the interface's,
			// in another order than the items'): bound again with the items in, each value goes under its column.
			ctlDocs.DataSource = null;
			ctlDocs.DataSource = docsBiSource;
		}

		private void OpenCurrent()
		{
			IDocumentRegistry current = docsBiSource.Current as IDocumentRegistry;
			if (current == null)
				return;
			try
			{
				FormManager.GetUniqueInstance().EditDocument(current.Document);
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

		private void OnRefresh()
		{
			try
			{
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
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}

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

		private void InitializeComponent()
		{
			this.toolStrip = new ToolStrip();
			this.btnNew = new ToolStripButton("Новый");
			this.btnOpen = new ToolStripButton("Открыть");
			this.btnRefresh = new ToolStripButton("Обновить");
			this.ctlDocs = new DirDataGridView();
			this.docsBiSource = new BindingSource();
			this.SuspendLayout();
			this.btnNew.Click += delegate { OnNew(); };
			this.btnOpen.Click += delegate { OpenCurrent(); };
			this.btnRefresh.Click += delegate { OnRefresh(); };
			this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btnNew, this.btnOpen, this.btnRefresh });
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
			this.ClientSize = new Size(760, 400);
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
