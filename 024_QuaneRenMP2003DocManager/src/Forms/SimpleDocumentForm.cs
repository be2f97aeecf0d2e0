/*
 * Abstract document editor that shows a document's header in text fields and, for goods documents,
 * its items in a grid backed by a sortable binding list. Subclasses supply the type check,
 * creation, the optional counterparty and printing. The base form's document and flags isReadonly,
 * isNewDocument, blockedByMe and documentCreated decide which controls work. Init fills the header
 * and body and then shows the form non-modally. Typed header edits reach the document only through
 * ReadHeader, which runs before saving, selecting or cancelling. Every button handler runs through
 * RunAction, which logs and reports errors instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Controls;
using QuaneRen.MP2003.DocManager.Wrappers;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Общая форма документа для видов без собственной разметки: номер, дата, точка, склад,
	/// контрагент (если он у вида есть), позиции товарного документа и итог; сохранение, печать.
	/// Вид документа задают наследники.
	/// </summary>
	internal abstract class SimpleDocumentForm : GoodDocumentBaseForm
	{
		/// <summary>
		/// Holds the same GoodItem references as the document's item list; SetBodyData rebuilds it,
		/// and a deletion must remove an item from both.
		/// </summary>
		private SortableBindingList<GoodItem> goodsBiList = new SortableBindingList<GoodItem>();
		private BindingSource goodsBiSource;
		private TextBox ctlDocNum, ctlSArea, ctlWarehouse, ctlCompany, ctlComment;
		private DateTimePicker ctlDocDate;
		private Label lblCompany, lblSum;
		private Button btnSelectSArea, btnSelectWarehouse, btnSelectCompany;
		private DocDataGridView ctlGoods;
		private ToolStrip toolStrip;
		private ToolStripButton btnNewGood, btnDelGood, btnPrint;
		private Panel panelBottom;
		private Button btnSave, btnOK, btnCancel;
		private bool settingHeader;

		protected SimpleDocumentForm()
		{
			InitializeComponent();
			InitBackPannelSize();
			ctlGoods.AutoGenerateColumns = false;
			// The grid's source is bound to this list once; later changes go through goodsBiList.
			goodsBiSource.DataSource = goodsBiList;
		}

		#region Что задаёт вид документа

		/// <summary>Подпись контрагента; null - у вида нет контрагента.</summary>
		protected virtual string CompanyCaption
		{
			get { return null; }
		}

		/// <summary>
		/// The default getter returns null and the setter ignores writes, so kinds without a
		/// counterparty keep none.
		/// </summary>
		protected virtual Company DocCompany
		{
			get { return null; }
			set { }
		}

		/// <summary>Печать документа (вид без печатной формы не печатается).</summary>
		protected virtual void PrintDocument()
		{
		}

		protected virtual bool CanPrintDocument
		{
			// False by default, which keeps the Print button disabled.
			get { return false; }
		}

		#endregion

		/// <summary>Документ из другого: новый, заблокирован этой формой.</summary>
		protected void CreateDocumentFrom(Document newDocument)
		{
			// The form starts as Cancel until OK saves. The flags mark the document as new, not
			// yet logged as created, editable and locked by this form, so Save logs its creation
			// and closing before that first save does not release the block.
			DialogResult = DialogResult.Cancel;
			document = newDocument;
			extCaption = CultureStrings.CaptionDocCreating;
			documentCreated = false;
			blockedByMe = true;
			isReadonly = false;
			isNewDocument = true;
			Init();
		}

		protected GoodDocument GoodDocument
		{
			// Null when the document is not a GoodDocument; UpdateGUI then hides the grid and
			// toolbar, and the item buttons stay disabled.
			get { return document as GoodDocument; }
		}

		protected override void Init()
		{
			SetHeaderData();
			SetBodyData();
			UpdateGUI();
			// Show is non-modal, so the caller returns at once and the form lives on its own.
			Show();
		}

		protected override void SetHeaderData()
		{
			// Cleared in finally, so an exception from a document getter does not leave the flag
			// set.
			settingHeader = true;
			try
			{
				ctlDocNum.Text = document.DocNumber;
				ctlDocDate.Value = document.DocDate;
				ctlComment.Text = document.Comment;
				ctlSArea.Text = document.SArea == null ? "" : document.SArea.Name;
				ctlWarehouse.Text = document.Warehouse == null ? "" : document.Warehouse.WarehouseName;
				lblCompany.Visible = ctlCompany.Visible = btnSelectCompany.Visible = CompanyCaption != null;
				lblCompany.Text = CompanyCaption ?? "";
				ctlCompany.Text = DocCompany == null ? "" : DocCompany.CompanyAnyName;
			}
			finally
			{
				settingHeader = false;
			}
			UpdateCaption();
		}

		protected override bool Save()
		{
			if (!CanSave(true))
				return false;
			try
			{
				// Header fields are copied first, so HasChanges also covers an edited number, date
				// or comment.
				ReadHeader();
				bool hasChanges = document.HasChanges;
				document.Save();
				// создание пишется в журнал при первом сохранении; documentCreated остаётся для FormManager
				if (hasChanges && !isNewDocument)
					LogActionHelper.LogDocumentChanged(document.DocID, document.SArea.SAreaID);
				// The first successful save of a new document sets documentCreated, logs creation
				// with the new DocID and clears isNewDocument. That enables Print and lets closing
				// release the block. Both log calls read document.SArea, so a point must be set.
				if (isNewDocument)
				{
					documentCreated = true;
					LogActionHelper.LogDocumentCreated(document.DocID, document.SArea.SAreaID);
					isNewDocument = false;
				}
				// Shows the number the document holds after saving, which can differ from the
				// typed one.
				ctlDocNum.Text = document.DocNumber;
				UpdateCaption();
				UpdateButtons();
				return true;
			}
			catch (DocumentException exc)
			{
				// Document rule violations become a warning and other exceptions an unknown-error
				// message; both return false, so OK keeps the form open.
				Log.Write(exc, this);
				MPMessage.ShowWarning(exc.Message);
				return false;
			}
			catch (Exception exc)
			{
				Log.Write(exc, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
				return false;
			}
		}

		protected override void AddDocumentItems(PackWrapper[] items)
		{
			// Nothing happens for an empty pack list or a non-goods document.
			if (items.Length == 0 || GoodDocument == null)
				return;
			// FormHelper adds the packs to the document and the list. On true the cursor moves to
			// the last row; SetBodyData then reloads the rows and the sum.
			if (FormHelper.AddDocumentItems(GoodDocument, goodsBiList, items, true))
				goodsBiSource.Position = goodsBiSource.Count - 1;
			SetBodyData();
			UpdateButtons();
		}

		protected override void SelectPackQuantity(int packID)
		{
			// Linear search by PackID: the first matching row becomes current, and no match leaves
			// the position unchanged.
			for (int i = 0; i < goodsBiSource.List.Count; i++)
				if (((GoodItem)goodsBiSource.List[i]).PackID == packID)
				{
					goodsBiSource.Position = i;
					break;
				}
		}

		protected override void OnScanFinished()
		{
			// Refresh redraws quantities changed on the bound items without rebuilding the list.
			ctlGoods.Refresh();
			SetDocumentSum();
		}

		private void ReadHeader()
		{
			// Each value is written only when it differs, so untouched fields never go through the
			// document's setters.
			if (document.DocNumber != ctlDocNum.Text)
				document.DocNumber = ctlDocNum.Text;
			// Only the date part is stored; a picker value of 14:30 on some day becomes midnight
			// of that day.
			if (document.DocDate != ctlDocDate.Value.Date)
				document.DocDate = ctlDocDate.Value.Date;
			if (document.Comment != ctlComment.Text)
				document.Comment = ctlComment.Text;
		}

		private void SetBodyData()
		{
			// Rebuilt from the document's items, so the grid follows the document's order; the sum
			// is refreshed with it.
			goodsBiList.Clear();
			if (GoodDocument != null)
				foreach (GoodItem item in GoodDocument.DocumentItems)
					goodsBiList.Add(item);
			SetDocumentSum();
		}

		private void SetDocumentSum()
		{
			GoodDocument goodDocument = GoodDocument;
			CashOrder cashOrder = document as CashOrder;
			// Goods documents and cash orders report SumTotalVAT; any other kind shows zero.
			Money sum = goodDocument != null ? goodDocument.SumTotalVAT : (cashOrder != null ? cashOrder.SumTotalVAT : new Money(0));
			lblSum.Text = CultureStrings.SumVAT + sum.ToString();
		}

		private void UpdateButtons()
		{
			bool goods = GoodDocument != null;
			btnNewGood.Enabled = goods && !isReadonly;
			// Delete also needs a current row. Print needs a printable kind and a document that
			// has been saved at least once.
			btnDelGood.Enabled = goods && !isReadonly && goodsBiSource.Current != null;
			btnPrint.Enabled = CanPrintDocument && !isNewDocument;
			btnSave.Enabled = !isReadonly;
			btnOK.Enabled = !isReadonly;
		}

		private void UpdateGUI()
		{
			btnSave.Visible = btnOK.Visible = !isReadonly;
			btnCancel.Text = isReadonly ? CultureStrings.CloseLabel : CultureStrings.CancelLabel;
			ctlDocNum.ReadOnly = ctlComment.ReadOnly = isReadonly;
			ctlDocDate.Enabled = !isReadonly;
			btnSelectSArea.Enabled = btnSelectWarehouse.Enabled = btnSelectCompany.Enabled = !isReadonly;
			ctlGoods.ReadOnly = isReadonly;
			ctlGoods.Visible = toolStrip.Visible = GoodDocument != null;
			UpdateButtons();
		}

		#region Обработчики

		/// <summary>
		/// Wraps every UI action. Document and permission errors are logged and shown as warnings,
		/// anything else as an unknown error, so no exception leaves an event handler.
		/// </summary>
		private void RunAction(MethodInvoker action)
		{
			try
			{
				action();
			}
			catch (DocumentException exc)
			{
				Log.Write(exc, this);
				MPMessage.ShowWarning(exc.Message);
			}
			catch (PermissionException exc)
			{
				Log.Write(exc, this);
				MPMessage.ShowWarning(exc.Message);
			}
			catch (Exception exc)
			{
				Log.Write(exc, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
			}
		}

		private void OnSelectSArea()
		{
			SAreaForm form = new SAreaForm();
			form.SArea = document.SArea;
			if (form.Execute(SAreaForm.ModeType.SelectMode) != DialogResult.OK)
				return;
			// Picking a point also fills an empty warehouse from the point's own warehouse, but
			// never replaces one already chosen.
			document.SArea = form.SArea;
			if (document.Warehouse == null && form.SArea.Warehouse != null)
				document.Warehouse = form.SArea.Warehouse;
			// ReadHeader keeps the typed number, date and comment before SetHeaderData rewrites
			// every field from the document.
			ReadHeader();
			SetHeaderData();
		}

		private void OnSelectWarehouse()
		{
			WarehouseForm form = new WarehouseForm();
			form.Warehouse = document.Warehouse;
			// Without a point the picker is never shown.
			if (document.SArea == null)
			{
				MPMessage.ShowWarning(CultureStrings.SAreaNotSelected);
				return;
			}
			// Склады фирмы точки, склад самой точки - первым, если его среди них нет.
			List<Warehouse> warehouses = new List<Warehouse>(document.SArea.Firm.LoadWarehouses());
			// For example, firm warehouses A and B with point warehouse C give the list C, A, B.
			if (document.SArea.Warehouse != null && !warehouses.Contains(document.SArea.Warehouse))
				warehouses.Insert(0, document.SArea.Warehouse);
			if (form.Execute(WarehouseForm.ModeType.SelectMode, warehouses.ToArray()) != DialogResult.OK)
				return;
			document.Warehouse = form.Warehouse;
			ReadHeader();
			SetHeaderData();
		}

		private void OnSelectCompany()
		{
			CompanyForm form = new CompanyForm();
			form.Company = DocCompany;
			if (form.Execute(CompanyForm.ModeType.CheckedSelectMode) != DialogResult.OK)
				return;
			// The choice goes through DocCompany, which each document kind maps to its own field.
			DocCompany = form.Company;
			ReadHeader();
			SetHeaderData();
		}

		private void OnNewGood()
		{
			if (document.SArea == null)
			{
				MPMessage.ShowWarning(CultureStrings.SAreaNotSelected);
				return;
			}
			ArticleForm form = new ArticleForm();
			// Passes the document's price level and the point's default alive level to the article
			// picker; on OK its pack list goes through AddDocumentItems.
			if (form.Execute(ArticleForm.BrowseType.SearchGroup, GoodDocument.PrcLevel, document.SArea.DefaultAlivePrcLevel, true) != DialogResult.OK)
				return;
			AddDocumentItems(form.PackList);
		}

		private void OnDelGood()
		{
			GoodItem item = goodsBiSource.Current as GoodItem;
			if (item == null || MPMessage.YesNoQuestion(CultureStrings.AskDocItemDelete) != DialogResult.Yes)
				return;
			// The item leaves the document and the binding list separately, because the list holds
			// its own references. The deletion is then logged with the point's SAreaID.
			GoodDocument.DocumentItems.Remove(item);
			goodsBiList.Remove(item);
			LogActionHelper.LogDocumentPositionDeleted(document.DocID, item.PackID, document.SArea.SAreaID);
			SetDocumentSum();
			UpdateButtons();
		}

		private void OnPrint()
		{
			// The base CanPrint(true) check runs first; the actual printing belongs to the
			// subclass.
			if (!CanPrint(true))
				return;
			PrintDocument();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			RunAction(delegate
			{
				// A failed save leaves the form open with DialogResult unchanged.
				if (!Save())
					return;
				DialogResult = DialogResult.OK;
				Close();
			});
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Header edits are copied into the document first, so ConfirmClosing sees them as
			// changes.
			ReadHeader();
			if (!ConfirmClosing())
				return;
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void SimpleDocumentForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A new document is never released here. Once saved, isNewDocument is false and
			// closing releases the block.
			if (blockedByMe && !isNewDocument)
				document.ReleaseBlock();
		}

		#endregion

		#region Разметка

		private TextBox AddHeaderField(string caption, int left, int top, int width, out Label label)
		{
			label = new Label();
			label.Location = new Point(left, top + 3);
			label.Size = new Size(85, 18);
			label.Text = caption;
			TextBox box = new TextBox();
			box.Location = new Point(left + 88, top);
			box.Size = new Size(width, 20);
			panelHeader.Controls.Add(label);
			panelHeader.Controls.Add(box);
			return box;
		}

		private Button AddSelectButton(TextBox box, MethodInvoker action)
		{
			// Select-only fields are read-only. The button sits 2 pixels right of the box and is
			// named from the box name minus its first three letters, so ctlSArea gives
			// btnSelectSArea, and the box Name must be set before this call.
			box.ReadOnly = true;
			Button button = new Button();
			button.Location = new Point(box.Right + 2, box.Top - 1);
			button.Size = new Size(24, 22);
			button.Text = "...";
			button.Name = "btnSelect" + box.Name.Substring(3);
			button.Click += delegate { RunAction(action); };
			panelHeader.Controls.Add(button);
			return button;
		}

		private DataGridViewTextBoxColumn AddColumn(string property, string header, int width, bool readOnly)
		{
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
			// Binds the column to a GoodItem property by name; with AutoGenerateColumns off, only
			// these columns appear.
			column.DataPropertyName = property;
			column.HeaderText = header;
			column.Width = width;
			column.ReadOnly = readOnly;
			column.Name = "col" + property;
			ctlGoods.Columns.Add(column);
			return column;
		}

		/// <summary>
		/// Builds the header fields, toolbar, grid and bottom panel in code. Grid edits recompute
		/// the sum after each cell, and data errors are shown as warnings instead of thrown. The
		/// SetChildIndex calls end with the grid at index 0, so it fills the space the docked
		/// panels leave.
		/// </summary>
		private void InitializeComponent()
		{
			Label label;
			this.goodsBiSource = new BindingSource();
			this.SuspendLayout();
			this.ctlDocNum = AddHeaderField("Номер:", 8, 8, 140, out label);
			this.ctlDocNum.Name = "ctlDocNum";
			label = new Label();
			label.Location = new Point(260, 11);
			label.Size = new Size(40, 18);
			label.Text = "Дата:";
			this.ctlDocDate = new DateTimePicker();
			this.ctlDocDate.Format = DateTimePickerFormat.Short;
			this.ctlDocDate.Location = new Point(300, 8);
			this.ctlDocDate.Size = new Size(110, 20);
			this.ctlDocDate.Name = "ctlDocDate";
			this.panelHeader.Controls.Add(label);
			this.panelHeader.Controls.Add(this.ctlDocDate);
			this.ctlSArea = AddHeaderField("Точка:", 8, 36, 200, out label);
			this.ctlSArea.Name = "ctlSArea";
			this.btnSelectSArea = AddSelectButton(this.ctlSArea, OnSelectSArea);
			this.ctlWarehouse = AddHeaderField("Склад:", 8, 64, 200, out label);
			this.ctlWarehouse.Name = "ctlWarehouse";
			this.btnSelectWarehouse = AddSelectButton(this.ctlWarehouse, OnSelectWarehouse);
			this.ctlCompany = AddHeaderField("", 8, 92, 200, out this.lblCompany);
			this.ctlCompany.Name = "ctlCompany";
			this.btnSelectCompany = AddSelectButton(this.ctlCompany, OnSelectCompany);
			this.ctlComment = AddHeaderField("Комментарий:", 340, 36, 250, out label);
			this.ctlComment.Name = "ctlComment";

			this.toolStrip = new ToolStrip();
			this.btnNewGood = new ToolStripButton("Добавить товар");
			this.btnNewGood.Name = "btnNewGood";
			this.btnDelGood = new ToolStripButton("Удалить позицию");
			this.btnPrint = new ToolStripButton("Печать");
			this.btnNewGood.Click += delegate { RunAction(OnNewGood); };
			this.btnDelGood.Click += delegate { RunAction(OnDelGood); };
			this.btnPrint.Click += delegate { RunAction(OnPrint); };
			this.toolStrip.Items.AddRange(new ToolStripItem[] { this.btnNewGood, this.btnDelGood, new ToolStripSeparator(), this.btnPrint });
			this.toolStrip.Dock = DockStyle.Top;

			this.ctlGoods = new DocDataGridView();
			this.ctlGoods.Dock = DockStyle.Fill;
			this.ctlGoods.Name = "ctlGoods";
			this.ctlGoods.DataSource = this.goodsBiSource;
			this.ctlGoods.CellEndEdit += delegate { RunAction(SetDocumentSum); };
			this.ctlGoods.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; MPMessage.ShowWarning(e.Exception.Message); };
			AddColumn("ArtCode", "Код", 70, true);
			AddColumn("ArtName", "Товар", 200, true);
			AddColumn("PackName", "Упаковка", 90, true);
			AddColumn("PackQuantity", "Количество", 80, false);
			AddColumn("PriceVAT", "Цена с НДС", 80, false);
			AddColumn("SumTotalVAT", "Сумма с НДС", 90, true);

			this.panelBottom = new Panel();
			this.panelBottom.Dock = DockStyle.Bottom;
			this.panelBottom.Size = new Size(742, 40);
			this.lblSum = new Label();
			this.lblSum.Location = new Point(8, 12);
			this.lblSum.Size = new Size(300, 18);
			this.lblSum.Name = "lblSum";
			this.btnSave = new Button();
			this.btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnSave.Location = new Point(490, 8);
			this.btnSave.Size = new Size(80, 23);
			this.btnSave.Text = "Сохранить";
			this.btnSave.Name = "btnSave";
			this.btnSave.Click += delegate { RunAction(delegate { Save(); }); };
			this.btnOK = new Button();
			this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOK.Location = new Point(576, 8);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel = new Button();
			this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCancel.Location = new Point(657, 8);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.panelBottom.Controls.Add(this.lblSum);
			this.panelBottom.Controls.Add(this.btnSave);
			this.panelBottom.Controls.Add(this.btnOK);
			this.panelBottom.Controls.Add(this.btnCancel);

			this.Controls.Add(this.ctlGoods);
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.panelBottom);
			this.Controls.SetChildIndex(this.panelTop, 0);
			this.Controls.SetChildIndex(this.panelBottom, 0);
			this.Controls.SetChildIndex(this.toolStrip, 0);
			this.Controls.SetChildIndex(this.ctlGoods, 0);
			this.FormClosing += new FormClosingEventHandler(this.SimpleDocumentForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
