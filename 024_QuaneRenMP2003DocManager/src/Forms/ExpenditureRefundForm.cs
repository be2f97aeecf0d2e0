/*
 * Edits one expenditure refund document in a Windows Forms dialog. The header boxes show and write
 * fields of the document object. The goods grid is bound through goodsBiSource to goodsBiList,
 * which is filled from the document's item collection. A caller either hands a document to the
 * base form or calls CreateDocument with an invoice. Both paths end in Init, which adds one
 * read-only grid column per imported task, fills header, body and totals, and shows the form. Each
 * user action changes the document first and then refreshes the list, the totals (SetDocumentSum)
 * and the button states (UpdateButtons). Save and close both pass ValidateData before writing, and
 * a successful close turns the form read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QuaneRen.MP2003.DocManager.Controls;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Reports;
using QuaneRen.MP2003.DocManager.Wrappers;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using UserPermission = QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Document dialog for expenditure refunds built on GoodDocumentBaseForm, which supplies the
	/// document field, the state flags and the scanner and print hooks overridden below.
	/// </summary>
	internal class ExpenditureRefundForm : GoodDocumentBaseForm
	{
        /// <summary>
        /// Save is 1 and Close is 2. Close adds stricter checks: it rejects zero quantities,
        /// several packs of one article and zero prices.
        /// </summary>
        private enum ValidateType { Save = 1, Close }

        /// <summary>
        /// Grid rows. SetBodyData rebuilds this list from the document's items, and OnDelGood
        /// removes an item from both the list and the document.
        /// </summary>
        private SortableBindingList<GoodItem> goodsBiList = new SortableBindingList<GoodItem>();
        /// <summary>
        /// One column per imported task, built in Init and shown or hidden together by
        /// btnShowTasks_Click.
        /// </summary>
        private List<DataGridViewTextBoxColumn> taskColumns = new List<DataGridViewTextBoxColumn>();
        /// <summary>
        /// Tasks in the same order as taskColumns. Each column also carries its task in Tag, and
        /// CellFormatting reads the task from there.
        /// </summary>
        private List<Task> importedTask = new List<Task>();
        /// <summary>
        /// hasImportedTask comes from DocumentHelper in Init and enables the show-tasks button.
        /// showTask is the current visibility of the task columns and is reset to false by each
        /// Init.
        /// </summary>
        private bool hasImportedTask, showTask;
        /// <summary>
        /// When true, saving with a zero-price item asks for confirmation. btnSave_Click clears it
        /// for the length of its own Save call, so only the OK path asks.
        /// </summary>
        private bool askZerroPrice = true;
        /// <summary>
        /// True when the document has an Invoice. For documents that are not type 4, UpdateGUI then
        /// locks the sales area, company and warehouse selectors.
        /// </summary>
        private bool hasLinkedDocuments = false;
        /// <summary>
        /// Set in Init from the ModifyExpRefundBody permission. It gates adding and deleting items,
        /// scanner input and cell editing.
        /// </summary>
        private bool canModifyBody = false;

        #region WinForms

        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Label lblDiscountSum;
        private System.Windows.Forms.Label lblTotalVAT;
        private System.Windows.Forms.Label lblSumTotalVAT;
        private System.Windows.Forms.Label lblSumTotal;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panelGrid;
        private DocDataGridView ctlGoods;
        private ToolStrip toolStrip;
        private ToolStripButton btnNewGood;
        private ToolStripButton btnChooseGoods;
        private ToolStripButton btnDelGood;
        private ToolStripButton btnFindArtInDoc;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton btnSyncPrcLevel;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btnPrint;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnShowTasks;
        private ToolStripButton btnTask;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnCloseDoc;
        private TextBox ctlWarrantRecipient;
        private Label label10;
        private DateTimePicker ctlWarrantDate;
        private Label label9;
        private TextBox ctlWarrantNumber;
        private Label label4;
        private TextBox ctlPrcLevel;
        private Button btnSelectPrcLevel;
        private Label label3;
        private Button btnSelectSArea;
        private TextBox ctlSArea;
        private Label label8;
        private TextBox ctlInvoiceNum;
        private TextBox ctlCompany;
        private Label lblInvoiceNum;
        private Button btnSelectCompany;
        private Label label7;
        private TextBox ctlWarehouse;
        private Label label6;
        private TextBox ctlFirm;
        private Label label5;
        private DateTimePicker ctlDocDate;
        private TextBox ctlDocNum;
        private Label label2;
        private Label label1;
        private BindingSource goodsBiSource;
        private Button btnSelectWarehouse;
        private Label lblQuantityDifference;
        private DataGridViewTextBoxColumn colDocItemNum;
        private DataGridViewTextBoxColumn colArtCode;
        private DataGridViewTextBoxColumn colArtName;
        private DataGridViewTextBoxColumn colPackName;
        private DataGridViewTextBoxColumn colUnitName;
        private DataGridViewQuantityColumn colQuantity;
        private DataGridViewMoneyColumn colPrice;
        private DataGridViewMoneyColumn colPriceVAT;
        private DataGridViewMoneyColumn colSum;
        private DataGridViewMoneyColumn colSumVAT;
        private DataGridViewMoneyColumn colDiscSum;
        private DataGridViewMoneyColumn colTotalSum;
        private DataGridViewMoneyColumn colTotalSumVAT;
        private DataGridViewQuantityColumn colPackExpectedQuantity;
        private DataGridViewQuantityColumn colPackDifference;
        private Button btnSetComment;
        private TextBox ctlComment;
        private Label label11;
        private Button btnSave;
        private System.ComponentModel.IContainer components;

		#endregion

        /// <summary>
        /// AutoGenerateColumns is off, so only the designer columns and the task columns Init
        /// inserts appear. Binding the source to goodsBiList lets later list changes reach the
        /// grid.
        /// </summary>
        public ExpenditureRefundForm()
		{
			InitializeComponent();
            InitBackPannelSize();

            ctlGoods.AutoGenerateColumns = false;
            goodsBiSource.DataSource = goodsBiList;
        }

        /// <summary>
        /// Builds a new document from the given invoice and marks the form as new, not yet created,
        /// holding the block and editable. DialogResult stays Cancel unless OK succeeds, and Init
        /// then fills and shows the form.
        /// </summary>
        public void CreateDocument(Invoice invoice)
        {
            this.DialogResult = DialogResult.Cancel;
            this.document = CreateNewDocument(invoice);;
            this.extCaption = CultureStrings.CaptionDocCreating;
            this.documentCreated = false;
            // Makes the FormClosing handler call ReleaseBlock on the document when the form
            // closes.
            this.blockedByMe = true;
            this.isReadonly = false;
            this.isNewDocument = true;
            Init();
        }

        /// <summary>
        /// Order matters: CanSave with messages, then ValidateData for Save, then the store. Any
        /// failure returns false, so callers such as btnOK_Click keep the form open.
        /// </summary>
        protected override bool Save()
        {
            if (CanSave(true) == false) { return false; }
            try
            {
                if (ValidateData(ValidateType.Save) == false) { return false; }

                // HasChanges is read before Save() so the logging decision uses the state from
                // before the save.
                bool hasChanges = this.Document.HasChanges;
                GetDocument().Save();
                // For a new document the first successful save sets the created flag. That logs a
                // creation instead of a change, and the flags are then cleared so later saves log
                // changes. For example, a first save of a new document logs Created, and a second
                // save with edits logs Changed.
                if (isNewDocument) { documentCreated = true; }

                if (hasChanges && !this.DocumentCreated)
                    LogActionHelper.LogDocumentChanged(Document.DocID, Document.SArea.SAreaID);
                if (DocumentCreated)
                {
                    LogActionHelper.LogDocumentCreated(Document.DocID, Document.SArea.SAreaID);
                    DocumentCreated = false;
                    isNewDocument = false;
                }
                return true;
            }
			catch (DocumentException de)
			{
				Log.Write(de, this);
				MPMessage.ShowWarning(de.Message);
                return false;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
                return false;
			}
        }

        /// <summary>
        /// Rejects any document that is not an ExpenditureRefund by throwing ArgumentException.
        /// </summary>
        protected override void CheckDocumentType(Document document)
        {
            if (document is Documents.Domain.ExpenditureRefund == false)
            {
                throw new ArgumentException("Invalid document type");
            }
        }

        /// <summary>
        /// Overload without an invoice. The invoice overload below is the one used by
        /// CreateDocument.
        /// </summary>
        protected override Document CreateNewDocument()
        {
            return Documents.Domain.ExpenditureRefund.Create(Program.UserSession);
        }

        private Document CreateNewDocument(Invoice invoice)
        {
            return Documents.Domain.ExpenditureRefund.Create(Program.UserSession, invoice);
        }

        /// <summary>
        /// Typed access to the base document field. The cast throws if the field holds another
        /// document type.
        /// </summary>
        private Documents.Domain.ExpenditureRefund GetDocument()
        {
            return (Documents.Domain.ExpenditureRefund)document;
        }

        /// <summary>
        /// Pre-selects the current company and assigns the choice only when the dialog returns OK.
        /// SetHeaderData in finally reloads the header from the document, so a rejected assignment
        /// still shows the stored company.
        /// </summary>
        private void btnSelectCompany_Click(object sender, EventArgs e)
        {
            try
            {
                CompanyForm companyForm = new CompanyForm();
                if (GetDocument().Company != null) { companyForm.Company = GetDocument().Company; }
                if (companyForm.Execute(CompanyForm.ModeType.CheckedSelectMode) != DialogResult.OK) { return; }

                GetDocument().Company = companyForm.Company;
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
            finally
            {
                SetHeaderData();
            }
        }

        /// <summary>
        /// Builds the per-document state and columns, fills all views and shows the form. It must
        /// run after the document and the state flags are set.
        /// </summary>
        protected override void Init()
        {
            hasLinkedDocuments = (GetDocument().Invoice == null) ? false : true;
            canModifyBody = Program.UserSession.CheckPermission(GetDocument(), UserPermission.Permission.ModifyExpRefundBody);

            // With an invoice, the invoice number is shown and the sales area and company
            // selectors are hidden.
            if (GetDocument().Invoice != null)
            {
                lblInvoiceNum.Visible = true;
                ctlInvoiceNum.Text = GetDocument().Invoice.DocNumber;
                btnSelectSArea.Visible = false;
                btnSelectCompany.Visible = false;
            }
            else
            {
                lblInvoiceNum.Visible = false;
                ctlInvoiceNum.Visible = false;
                ctlInvoiceNum.Text = "";
                btnSelectSArea.Visible = true;
                btnSelectCompany.Visible = true;
            }

            ITaskProvider taskProvider = GetDocument();
            // Both lists are cleared before rebuilding, so they describe only the tasks loaded in
            // this call.
            this.importedTask.Clear();
            this.taskColumns.Clear();
            this.hasImportedTask = DocumentHelper.HasImportedTasks(taskProvider);
            this.showTask = false;

            if (this.hasImportedTask)
            {
                Task[] importedTasks = Task.LoadTasks(taskProvider, Program.UserSession);
                int colIters = 0;

                foreach (Task task in importedTasks)
                {
                    // Only tasks with Imported status get a column, so the column count equals the
                    // number of imported tasks rather than all loaded tasks.
                    if (task.Status != TaskStatus.Imported) { continue; }

                    DataGridViewTextBoxColumn textColumn = new DataGridViewTextBoxColumn();
                    textColumn.HeaderText = String.Format("{0} '{1}'", CultureStrings.AmountCaption, task.TaskUserFullName);
                    textColumn.Width = 125;
                    // Column names run COL0, COL1 and so on in load order.
                    textColumn.Name = "COL" + colIters.ToString();
                    textColumn.ReadOnly = true;
                    // showTask was just set to false, so new task columns start hidden.
                    textColumn.Visible = showTask;
                    // CellFormatting uses this Tag to tell a task column from a data column and to
                    // read that task's quantities.
                    textColumn.Tag = task;

                    taskColumns.Add(textColumn);
                    importedTask.Add(task);

                    // The designer adds colDocItemNum, colArtCode and colArtName at indexes 0 to
                    // 2. The first task column therefore lands at 3, before colPackName. With two
                    // tasks the columns sit at 3 and 4 and colPackName moves to 5.
                    ctlGoods.Columns.Insert(colIters + 3, textColumn);

                    colIters++;
                }
            }

            colDocItemNum.Visible = ProfileSettings.GetUniqueInstance().ShowDocItemNum;

            // The expected quantity and difference columns are shown only for ExpenditureRefund4
            // documents.
            colPackExpectedQuantity.Visible = GetDocument().DocType == DocumentType.ExpenditureRefund4;
            colPackDifference.Visible = GetDocument().DocType == DocumentType.ExpenditureRefund4;

            // Header, body and totals are filled before UpdateGUI, because UpdateButtons reads
            // goodsBiSource.Current and the item count. Show comes last, which raises Load and
            // attaches the header change handlers only after the boxes are filled.
            SetHeaderData();
            SetBodyData();
            SetDocumentSum();
            UpdateGUI();
            this.Show();
        }

        /// <summary>
        /// Copies document fields into the header controls. The document number's MaxLength from
        /// session settings replaces the designer value of 30.
        /// </summary>
        protected override void SetHeaderData()
        {
            ctlDocNum.MaxLength = Program.UserSession.EnviromentSettings.DocNumMaxLength;
            ctlDocNum.Text = GetDocument().DocNumber;
            ctlDocDate.Value = GetDocument().DocDate;

            ctlComment.Text = document.Comment;
            ctlWarrantNumber.Text = GetDocument().WarrantNumber;
            // The date checkbox is ticked only when a warrant date exists. The picker value is
            // written only in that case, so a null date leaves the picker's previous value in
            // place.
            ctlWarrantDate.Checked = (GetDocument().WarrantDate != null);
            {
                if (GetDocument().WarrantDate != null)
                {
                    ctlWarrantDate.Value = GetDocument().WarrantDate.Value;
                }
                ctlWarrantRecipient.Text = GetDocument().WarrantRecipient;

                // Each lookup name is written only when set. When a lookup is null, its box keeps
                // whatever text it had before.
                if (GetDocument().SArea != null) { ctlSArea.Text = GetDocument().SArea.Name; }
                if (GetDocument().Firm != null) { ctlFirm.Text = GetDocument().Firm.FirmName; }
                if (GetDocument().Warehouse != null) { ctlWarehouse.Text = GetDocument().Warehouse.WarehouseName; }
                if (GetDocument().Company != null) { ctlCompany.Text = GetDocument().Company.CompanyName; }
                if (GetDocument().PrcLevel != null) { ctlPrcLevel.Text = GetDocument().PrcLevel.PrcLevelName; }

                // Refreshes the caption and buttons, since header values such as the number feed
                // CanSave and the caption.
                UpdateCaption();
                UpdateButtons();
            }
        }

        /// <summary>
        /// An empty array does nothing. FormHelper adds the packs to both the document and
        /// goodsBiList. When it reports an addition, the last row becomes current.
        /// </summary>
        protected override void AddDocumentItems(PackWrapper[] items)
        {
            if (items.Length == 0) { return; }

            bool added = FormHelper.AddDocumentItems(GetDocument(), goodsBiList, items, true);
            if (added)
            {
                goodsBiSource.Position = goodsBiSource.Count - 1;
            }
            UpdateButtons();
            SetDocumentSum();
        }

        /// <summary>
        /// Scans the bound list for the first row with this PackID and puts the cursor on its
        /// quantity cell. When no row matches, nothing moves.
        /// </summary>
        protected override void SelectPackQuantity(int packID)
        {
            for (int iters = 0; iters < goodsBiSource.List.Count; iters++)
            {
                GoodItem item = (GoodItem)goodsBiSource.List[iters];
                if (packID == item.PackID)
                {
                    goodsBiSource.Position = iters;
                    this.ctlGoods.CurrentCell = this.ctlGoods[colQuantity.Name, iters];

                    break;
                }
            }
        }

        /// <summary>
        /// Price fallback chain: the pack price in the document's price level, then the sales
        /// area's default alive level, then zero. If the document level has no price for the pack
        /// but the area default has 12.50, the result is 12.50. If the document has no price level
        /// at all, the result is 0 even when the area has a default.
        /// </summary>
        protected override Money GetDefaultPrice(Pack pack)
        {
            Money? price = new Money(0);
            if (GetDocument().PrcLevel != null)
            {
                price = pack.LoadPackPrice(GetDocument().PrcLevel);
                if (price == null && GetDocument().SArea != null && GetDocument().SArea.DefaultAlivePrcLevel != null)
                {
                    price = pack.LoadPackPrice(GetDocument().SArea.DefaultAlivePrcLevel);
                }
            }

            if (price == null) { price = new Money(0); }
            return price.Value;
        }

        /// <summary>
        /// Synchronized locks the form instance for the call, so scanner messages are processed one
        /// at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void ProcessArticleMessage(InputDeviceManagerEventArgs args)
        {
            // Input is silently ignored without body permission. Without a price level the user is
            // warned, since item prices come from it.
            if (canModifyBody == false) { return; }

            if (GetDocument().PrcLevel == null) {
                MPMessage.ShowWarning(CultureStrings.PrcLevelNotSelected);
            }
            else {
                base.ProcessArticleMessage(args);
            }
        }

        /// <summary>
        /// Equality operators group left to right, so the first test is (DocStatus != Closed) ==
        /// true. A document that is not closed needs PrintOpenedDoc, and everything else goes to
        /// the base check.
        /// </summary>
        protected override bool CanPrint(bool showMessage)
        {
            if (document.DocStatus != DocumentState.Closed == true &&
                Program.UserSession.CheckPermission(document, UserPermission.Permission.PrintOpenedDoc) == false)
            {
                if (showMessage) { MPMessage.ShowWarning(CultureStrings.PrintOpenedDocPermissionDenied); }
                return false;
            }
            return base.CanPrint(showMessage);
        }

        /// <summary>
        /// Redraws the grid so rows changed by scanning show their new values.
        /// </summary>
        protected override void OnScanFinished()
        {
            this.ctlGoods.Refresh();
        }

        /// <summary>
        /// Replaces the list contents with the document's items in document order.
        /// </summary>
        private void SetBodyData()
        {
            goodsBiList.Clear();
            foreach (GoodItem item in GetDocument().DocumentItems)
            {
                goodsBiList.Add(item);
            }
        }

        /// <summary>
        /// VAT is derived as SumTotalVAT minus SumTotal, so 120.00 and 100.00 show a VAT of 20.00.
        /// Each label is suffixed with the document currency name.
        /// </summary>
        private void SetDocumentSum()
        {
            lblSumTotal.Text = CultureStrings.Sum + GetDocument().SumTotal.ToString() + " " + GetDocument().DocCurrencyName;
            lblSumTotalVAT.Text = CultureStrings.SumVAT + GetDocument().SumTotalVAT.ToString() + " " + GetDocument().DocCurrencyName;
            Money vatSum = GetDocument().SumTotalVAT - GetDocument().SumTotal;
            lblTotalVAT.Text = CultureStrings.VAT + vatSum.ToString() + " " + GetDocument().DocCurrencyName;
            lblDiscountSum.Text = CultureStrings.SumDiscount + GetDocument().DiscountSum.ToString() + " " + GetDocument().DocCurrencyName;
            lblQuantityDifference.Visible = GetDocument().HasQuantityDifference;
            
			// The with-VAT total turns red when the document reports a VAT total difference and
			// returns to black otherwise.
			if (GetDocument().HasSumTotalVATDifference)
			{
				lblSumTotalVAT.ForeColor = Color.Red;
			}
			else
			{
				lblSumTotalVAT.ForeColor = Color.Black;
			}
        }

        /// <summary>
        /// Recomputes enabled states from the read-only flag, permissions, selection, item count
        /// and the document's save and print checks.
        /// </summary>
        private void UpdateButtons()
        {
            btnNewGood.Enabled = (isReadonly == false && canModifyBody);
            btnChooseGoods.Enabled = (isReadonly == false && canModifyBody);
            btnDelGood.Enabled = (goodsBiSource.Current != null && isReadonly == false && canModifyBody);
            btnFindArtInDoc.Enabled = (GetDocument().DocumentItems.Count > 0);
            // Price sync needs an editable form, body permission, a price level, at least one item
            // and the ModifyDocItemPrice permission.
            btnSyncPrcLevel.Enabled = (isReadonly == false && canModifyBody) && GetDocument().PrcLevel != null && GetDocument().DocumentItems.Count > 0 &&
                Program.UserSession.CheckPermission(GetDocument(), UserPermission.Permission.ModifyDocItemPrice);
            // Save additionally needs unsaved changes, while OK needs only CanSave. OK therefore
            // stays available on an unchanged document.
            btnSave.Enabled = (CanSave(false) && GetDocument().HasChanges);
            btnOK.Enabled = CanSave(false);
            // Closing needs CanSave and at least one item.
            btnCloseDoc.Enabled = CanSave(false) && GetDocument().DocumentItems.Count > 0;
            // Tasks are unavailable for a document that has not been saved yet.
            btnTask.Enabled = !this.isNewDocument && canModifyBody;
            btnPrint.Enabled = CanPrint(false);
            // && binds tighter than ||. The button is visible when the form is editable, or when
            // the invoice's supplier has a purchase price level.
            btnSelectPrcLevel.Visible = !isReadonly || GetDocument().Invoice != null && GetDocument().Invoice.Supplier.PurchPrcLevel != null;
        }

        /// <summary>
        /// Applies the read-only state to the whole form. A read-only form hides Save and OK and
        /// relabels Cancel as Close.
        /// </summary>
        private void UpdateGUI()
        {
            if (isReadonly)
            {
                btnSave.Visible = false;
                btnOK.Visible = false;

                btnCancel.Text = CultureStrings.CloseLabel;
            }
            else
            {
                btnCancel.Text = CultureStrings.CancelLabel;
                btnSave.Visible = true;
                btnOK.Visible = true;
            }

            btnShowTasks.Enabled = hasImportedTask;

            // Type 4 documents lock the number, date and all header selectors regardless of the
            // read-only flag.
            if (GetDocument().DocType == DocumentType.ExpenditureRefund4)
            {
                ctlDocNum.ReadOnly = true;
                ctlDocDate.Enabled = false; 
                btnSelectSArea.Enabled = false;
                btnSelectWarehouse.Enabled = false;
                btnSelectCompany.Enabled = false;
                btnSelectPrcLevel.Enabled = false;
            }
            else
            {
                ctlDocNum.ReadOnly = isReadonly;
                ctlDocDate.Enabled = !isReadonly;
                // A linked invoice locks the sales area, company and warehouse, but the price
                // level stays selectable.
                btnSelectSArea.Enabled = !isReadonly && !hasLinkedDocuments;
                btnSelectCompany.Enabled = !isReadonly && !hasLinkedDocuments;
                btnSelectWarehouse.Enabled = !isReadonly && !hasLinkedDocuments;
                btnSelectPrcLevel.Enabled = !isReadonly;
            }

            // These apply to both document kinds: the grid and warrant fields follow the read-only
            // flag.
            ctlGoods.ReadOnly = this.isReadonly;
            ctlDocNum.ReadOnly = this.isReadonly;
            ctlWarrantNumber.ReadOnly = this.isReadonly;
            ctlWarrantDate.Enabled = !this.isReadonly;
            ctlWarrantRecipient.ReadOnly = this.isReadonly;
            btnSetComment.Enabled = !isReadonly;

            // UpdateButtons runs last so the enabled states reflect the flags set above.
            UpdateButtons();

            ctlGoods.Refresh();
        }

        /// <summary>
        /// The form closes with OK only after a successful Save. A failed save leaves the dialog
        /// open with its message already shown.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (Save() == false) { return; }

                DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
			catch (PermissionException pe)
			{
				Log.Write(pe, this);
				MPMessage.ShowWarning(pe.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
        }

        /// <summary>
        /// ConfirmClosing comes from the base form. If the user declines, the form stays open.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (ConfirmClosing() == false) { return; }
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Totals and buttons are recomputed after each cell edit, since edits change the document
        /// sums and HasChanges.
        /// </summary>
        private void ctlGoods_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                SetDocumentSum();
                UpdateButtons();
            }
			catch (DocumentException de)
			{
				Log.Write(de, this);
				MPMessage.ShowWarning(de.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
        }

        /// <summary>
        /// Shared by the add-one and pick-group actions. Sales area, company and price level are
        /// checked in that order, and the first one missing is reported.
        /// </summary>
        private void OnNewGood(ArticleForm.BrowseType browseType)
        {
            if (isReadonly || canModifyBody == false) { return; }

            try
            {
                if (GetDocument().SArea == null)
                {
                    MPMessage.ShowWarning(CultureStrings.SAreaNotSelected);
                    return;
                }
                if (GetDocument().Company == null)
                {
                    MPMessage.ShowWarning(CultureStrings.CompanyNotSelected);
                    return;
                }
                if (GetDocument().PrcLevel == null)
                {
                    MPMessage.ShowWarning(CultureStrings.PrcLevelNotSelected);
                    return;
                }

                ArticleForm artForm = new ArticleForm();
                // The article dialog receives the document price level, the area default level and
                // whether the company pays VAT.
                if (artForm.Execute(browseType, GetDocument().PrcLevel, GetDocument().SArea.DefaultAlivePrcLevel, GetDocument().Company.PayVAT)
                    != DialogResult.OK) { return; }

                PackWrapper[] packs = artForm.PackList;
                AddDocumentItems(packs);
                // After adding, the cursor goes to the quantity of the first returned pack so the
                // user can type it at once.
                if (packs.Length > 0)
                {
                    SelectPackQuantity(packs[0].Pack.PackID);
                    this.ctlGoods.Focus();
                }
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Deletes the current row after confirmation. It removes the item from the document, then
        /// from the bound list, and logs the deletion with its PackID.
        /// </summary>
        private void OnDelGood()
        {
            if (isReadonly || canModifyBody == false) { return; }

            try
            {
                // Nothing to delete when no row is current.
                if (this.isReadonly || this.goodsBiSource.Current == null) { return; }

                if (MPMessage.YesNoQuestion(CultureStrings.AskDocItemDelete) != DialogResult.Yes) { return; }

                GoodItem item = (GoodItem)this.goodsBiSource.Current;
                GetDocument().DocumentItems.Remove(item);
                goodsBiList.Remove(item);
                LogActionHelper.LogDocumentPositionDeleted(Document.DocID, item.PackID, Document.SArea.SAreaID);

                // CurrencyManager.Refresh redraws the rows, then buttons and totals follow the new
                // item count.
                this.goodsBiSource.CurrencyManager.Refresh();
                this.ctlGoods.Focus();
                UpdateButtons();
                SetDocumentSum();
            }
			catch (DocumentException de)
			{
				Log.Write(de, this);
				MPMessage.ShowWarning(de.Message);
			}
			catch (PermissionException pe)
			{
				Log.Write(pe, this);
				MPMessage.ShowWarning(pe.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

        /// <summary>
        /// Adds a single article, the same action as Insert in the grid.
        /// </summary>
        private void btnNewGood_Click(object sender, EventArgs e)
        {
            OnNewGood(ArticleForm.BrowseType.SearchOne);
        }

        /// <summary>
        /// FormHelper performs the search over the grid, given the name column and the binding
        /// source. It is reached through the toolbar button and F7.
        /// </summary>
        private void FindArtInDoc()
        {
            FormHelper.FindArtInDoc(GetDocument(), ctlGoods, colArtName, goodsBiSource);
        }

        private void btnFindArtInDoc_Click(object sender, EventArgs e)
        {
            FindArtInDoc();
        }

        private void btnDelGood_Click(object sender, EventArgs e)
        {
            OnDelGood();
        }

        /// <summary>
        /// Picks a group of articles, the same action as F12 in the grid.
        /// </summary>
        private void btnChooseGoods_Click(object sender, EventArgs e)
        {
            OnNewGood(ArticleForm.BrowseType.SearchGroup);
        }

        /// <summary>
        /// Releases the document block only when this form holds it, as set by CreateDocument.
        /// </summary>
        private void ExpenditureRefundForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.blockedByMe)
            {
                GetDocument().ReleaseBlock();
            }
        }

        /// <summary>
        /// Checks every pair of items in order. Same pack with different prices is rejected in both
        /// modes. Different packs of one article, and zero quantity, are rejected only on Close.
        /// hasZerroPrice reports whether any price is zero; after an early false return it may not
        /// cover later items.
        /// </summary>
        private bool ValidateItems(ValidateType validateType, out bool hasZerroPrice)
        {
            hasZerroPrice = false;
            for (int iters = 0; iters < GetDocument().DocumentItems.Count; iters++)
            {
                GoodItem item1 = GetDocument().DocumentItems[iters];

                if (validateType == ValidateType.Close)
                {
                    // The first item in order with zero quantity stops the check, and its name
                    // goes into the warning.
                    if (item1.PackQuantity.Amount == 0)
                    {
                        string str = String.Format(CultureStrings.DocumentPackZerroQuantity, item1.ArtName);
                        MPMessage.ShowWarning(str);
                        return false;
                    }
                }

                // A zero price does not stop the scan. It only sets the flag that ValidateData
                // acts on.
                if (item1.Price.Amount == 0)
                {
                    hasZerroPrice = true;
                }

                for (int jtors = iters + 1; jtors < GetDocument().DocumentItems.Count; jtors++)
                {
                    GoodItem item2 = GetDocument().DocumentItems[jtors];

                    // For example, items with pack 5 at 10.00 and pack 5 at 12.00 fail in both
                    // modes. Packs 5 and 6 of the same article pass on Save and fail on Close.
                    if (item1.PackID != item2.PackID)
                    {
                        if (validateType == ValidateType.Close && item1.ArtID == item2.ArtID)
                        {
                            string str = String.Format(CultureStrings.DocumentSeveralPacks, item1.ArtName);
                            MPMessage.ShowWarning(str);
                            return false;
                        }
                    }
                    else
                    {
                        if (item1.Price != item2.Price)
                        {
                            string str = String.Format(CultureStrings.PackPriceMismatch, item1.ArtName);
                            MPMessage.ShowWarning(str);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs for every painted cell. It sets the cell's colours and ReadOnly from the column,
        /// the item and the permissions, and for task columns it also supplies the shown value.
        /// Header cells have negative indexes and are skipped.
        /// </summary>
        private void ctlGoods_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0) { return; }

            bool setReadonly = false;
            Color readonlyColor = DefaultSettings.CellReadonlyColor;
            Color fgColor = Color.Black;
            Color bgColor = Color.White;
            // The price permission is checked on each formatting call.
            bool canModifyPrice = Program.UserSession.CheckPermission(GetDocument(), UserPermission.Permission.ModifyDocItemPrice);

            GoodItem item = (GoodItem)goodsBiSource.List[e.RowIndex];
            Task task = this.ctlGoods.Columns[e.ColumnIndex].Tag as Task;
            if (task != null)
            {
                // Shows this pack's quantity in the task's document. A zero result is replaced by
                // a Quantity built with the item's PackDType and QuantMask so it displays in the
                // item's format.
                Quantity itemCount = GetGoodItemCount(task, item.PackID);
                if (itemCount.Amount == 0) { itemCount = new Quantity(0, item.PackDType, item.QuantMask); }
                e.Value = itemCount;
                bgColor = readonlyColor;
                setReadonly = true;
            }
            else
            {
                // In a read-only form, or without body permission, every data cell is grey and
                // locked.
                if (isReadonly || canModifyBody == false)
                {
                    bgColor = readonlyColor;
                    setReadonly = true;
                }
                else
                {
                    if (item.IsUnknown) { fgColor = DefaultSettings.CellUnknownGoodColor; }

                    // These columns are locked even in an editable form.
                    if (colArtCode.Index == e.ColumnIndex || colArtName.Index == e.ColumnIndex || colPackName.Index == e.ColumnIndex ||
                        colUnitName.Index == e.ColumnIndex || this.colTotalSum.Index == e.ColumnIndex ||
                        this.colTotalSumVAT.Index == e.ColumnIndex || this.colPackExpectedQuantity.Index == e.ColumnIndex ||
                        this.colPackDifference.Index == e.ColumnIndex ||
                        this.colDocItemNum.Index == e.ColumnIndex) // Текстовые колонки
                    {
                        bgColor = readonlyColor;
                        setReadonly = true;
                    }
                    // && binds before ||. Price and sum cells are locked when the quantity is
                    // zero, or when the user lacks ModifyDocItemPrice. For example, a row with
                    // quantity 0 has locked prices until a quantity is entered, even with the
                    // permission.
                    if (item.PackQuantity.Amount == 0 && IsPriceColumn(e.ColumnIndex) || !canModifyPrice && IsPriceColumn(e.ColumnIndex)) // Цены и суммы
                    {
                        bgColor = readonlyColor;
                        setReadonly = true;
                    }
                }
            }

            // The difference colour overrides the unknown-good colour and applies in every cell,
            // task columns included.
            if (item.HasQuantityDifference) { fgColor = DefaultSettings.CellHasDifferenceColor; }

            this.ctlGoods[e.ColumnIndex, e.RowIndex].Style.ForeColor = fgColor;
            this.ctlGoods[e.ColumnIndex, e.RowIndex].Style.BackColor = bgColor;
            this.ctlGoods[e.ColumnIndex, e.RowIndex].ReadOnly = setReadonly;
        }

        /// <summary>
        /// Only the price, price with VAT, sum and sum with VAT columns count as price columns.
        /// Discount and totals are locked by other rules.
        /// </summary>
        private bool IsPriceColumn(int columnIndex)
        {
            if (colPrice.Index == columnIndex || colPriceVAT.Index == columnIndex ||
                colSum.Index == columnIndex || colSumVAT.Index == columnIndex)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Change handlers are attached here, after Init has filled the header. The initial fill
        /// therefore does not write back into the document.
        /// </summary>
        private void ExpenditureRefndForm_Load(object sender, EventArgs e)
        {
            this.UpdateButtons();
            this.ctlDocNum.TextChanged += new EventHandler(ctlDocNum_TextChanged);
            this.ctlDocDate.ValueChanged += new EventHandler(ctlDocDate_ValueChanged);
            this.ctlWarrantNumber.TextChanged += new EventHandler(ctlWarrantNumber_TextChanged);
            this.ctlWarrantDate.ValueChanged += new EventHandler(ctlWarrantDate_ValueChanged);
            this.ctlWarrantRecipient.TextChanged += new EventHandler(ctlWarrantRecipient_TextChanged);
        }

        /// <summary>
        /// Runs the close sequence: the CloseDocument permission, CanSave, Close validation, a
        /// warning about open tasks, quantity and VAT difference checks that each demand a
        /// permission and ask, a final confirmation, then Close on the document. A denied
        /// permission throws PermissionException, which is caught below as a warning.
        /// </summary>
        private void btnCloseDoc_Click(object sender, EventArgs e)
        {
            try
            {
                Program.UserSession.DemandPermission(GetDocument(), UserPermission.Permission.CloseDocument);

                if (CanSave(true) == false) { return; }
                if (ValidateData(ValidateType.Close) == false) { return; }

                if (DocumentHelper.HasOpenedTask(GetDocument()))
                {
                    if (MPMessage.YesNoWarning(CultureStrings.WarnCloseDocHasOpenedTasks) != DialogResult.Yes) { return; }
                }
                if (GetDocument().HasQuantityDifference == true)
                {
                    Program.UserSession.DemandPermission(GetDocument(), UserPermission.Permission.CloseWithQuantityDifference);

                    if (MPMessage.YesNoWarning(CultureStrings.WarnDocHasQuantityDifference) != DialogResult.Yes) { return; }
                }
                if (GetDocument().HasSumTotalVATDifference == true)
                {
                    Program.UserSession.DemandPermission(GetDocument(), UserPermission.Permission.CloseWithQuantityDifference);

                    if (MPMessage.YesNoWarning(CultureStrings.WarnDocHasSumTotalVATDifference) != DialogResult.Yes) { return; }
                }

                string str = string.Format(CultureStrings.AskDocCloseForSync, GetDocument().DocName, GetDocument().DocNumber);
                if (MPMessage.YesNoWarning(str) != DialogResult.Yes) { return; }

                GetDocument().Close();
                // A new document closed without an earlier save logs a creation before the close.
                if (isNewDocument) { documentCreated = true; }
                if (DocumentCreated)
                    LogActionHelper.LogDocumentCreated(Document.DocID, Document.SArea.SAreaID);
                LogActionHelper.LogDocumentClosed(Document.DocID, Document.SArea.SAreaID);
                // After closing, the form becomes read-only, and UpdateGUI hides Save and OK.
                this.isReadonly = true;
                UpdateGUI();
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Opens the task dialog for this document, which is passed as its task provider.
        /// </summary>
        private void btnTask_Click(object sender, EventArgs e)
        {
            try
            {
                TaskForm frmTask = new TaskForm();
                frmTask.Execute(this.document as ITaskProvider, true);
            }
			catch (DocumentException de)
			{
				Log.Write(de, this);
				MPMessage.ShowWarning(de.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

        /// <summary>
        /// Toggles all task columns together and swaps the tooltip and image to match. It does
        /// nothing when no tasks are imported.
        /// </summary>
        private void btnShowTasks_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.hasImportedTask == false) { return; }

                this.showTask = !this.showTask;
                if (showTask)
                {
                    this.btnShowTasks.ToolTipText = CultureStrings.HideUserTaskResults;
                    this.btnShowTasks.Image = ImageResources.CloseTaskList;
                }
                else
                {
                    this.btnShowTasks.ToolTipText = CultureStrings.ShowUserTaskResults;
                    this.btnShowTasks.Image = ImageResources.OpenTaskList;
                }

                foreach (DataGridViewTextBoxColumn column in taskColumns)
                {
                    column.Visible = showTask;
                }
                // Runs only when no cell is current after the toggle.
                if (ctlGoods.CurrentCell == null) { ctlGoods.ProcessLeftKey(); }
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Writes the trimmed number into the document. If the document rejects it, SetHeaderData
        /// puts the stored number back in the box.
        /// </summary>
        private void ctlDocNum_TextChanged(object sender, EventArgs e)
        {
            try
            {
                GetDocument().DocNumber = ctlDocNum.Text.Trim();
                UpdateCaption();
                UpdateButtons();
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
                SetHeaderData();
            }
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
                SetHeaderData();
			}
		}

        /// <summary>
        /// Only the date part is stored, and the time of day is dropped.
        /// </summary>
        private void ctlDocDate_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                GetDocument().DocDate = ctlDocDate.Value.Date;
            }
			catch (DocumentException de)
			{
				Log.Write(de, this);
				MPMessage.ShowWarning(de.Message);
				SetHeaderData();
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
				SetHeaderData();
			}
		}

        /// <summary>
        /// A zero price is a hard error on Close. On Save it triggers a question only while
        /// askZerroPrice is true. For example, OK with a zero-price item asks, while the Save
        /// button does not, because it clears askZerroPrice first.
        /// </summary>
        private bool ValidateData(ValidateType validateType)
        {
            bool hasZerroPrice;
            if (ValidateItems(validateType, out hasZerroPrice) == false) { return false; }

            if (hasZerroPrice && validateType == ValidateType.Close)
            {
                MPMessage.ShowWarning(CultureStrings.DocItemZerroPrice);
                return false;
            }
            if (askZerroPrice)
            {
                if (hasZerroPrice && validateType == ValidateType.Save)
                {
                    if (MPMessage.YesNoWarning(CultureStrings.AskDocItemZerroPrice) != DialogResult.Yes) { return false; }
                }
            }
            
			return true;
        }

        /// <summary>
        /// Returns the quantity of the first item in the task's document with this PackID. When
        /// none matches, it returns new Quantity(), which CellFormatting replaces when its Amount
        /// is zero.
        /// </summary>
        private Quantity GetGoodItemCount(Task task, int packID)
        {
            foreach (GoodItem item in task.TaskDocument.DocumentItems)
            {
                if (packID == item.PackID)
                {
                    return item.PackQuantity;
                }
            }

            return new Quantity();
        }

        /// <summary>
        /// ThrowException is set to false so the grid shows a message instead of throwing. Rule and
        /// permission errors are warnings, and others are unknown errors.
        /// </summary>
        private void ctlGoods_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            if (e.Exception is DocumentException || e.Exception is PermissionException) { MPMessage.ShowWarning(e.Exception.Message); }
            else { MPMessage.ShowErrorEx(CultureStrings.UnknownError, e.Exception); }
        }

        /// <summary>
        /// CanPrint with messages runs before the report. The print is logged only after the report
        /// call returns without an exception.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (CanPrint(true) == false) { return; }

            try
            {
                ReportsProvider.PrintExpenditureRefund(this, GetDocument());
                LogActionHelper.LogDocumentPrinted(Document.DocID, Document.SArea.SAreaID);
			}
			catch(System.IO.FileNotFoundException fnf)
			{
				Log.Write(fnf, this);
				MPMessage.ShowWarning(fnf.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

        /// <summary>
        /// When the chosen area belongs to another firm, a new number is generated for that firm,
        /// type and date before the area is assigned. If the document has no price level, it then
        /// takes the area's default alive level with price recalculation.
        /// </summary>
        private void btnSelectSArea_Click(object sender, EventArgs e)
        {
            try
            {
                SAreaForm saForm = new SAreaForm();
                if (GetDocument().SArea != null) { saForm.SArea = GetDocument().SArea; }
                if (saForm.Execute(SAreaForm.ModeType.SelectMode) != DialogResult.OK) { return; }

                if (GetDocument().Firm != saForm.SArea.Firm)
                {
                    GetDocument().DocNumber = Document.CreateDocumentNumber(Program.UserSession, saForm.SArea.Firm, GetDocument().DocType, GetDocument().DocDate);
                }
                GetDocument().SArea = saForm.SArea;

				if (GetDocument().PrcLevel == null && GetDocument().SArea.DefaultAlivePrcLevel != null)
				{
					GetDocument().SetPrcLevel(GetDocument().SArea.DefaultAlivePrcLevel, true);
				}
			}
			catch (DocumentException de)
			{
				Log.Write(de, this);
				MPMessage.ShowWarning(de.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
			finally
			{
				// Reloads the header whether or not the choice succeeded, so the boxes match the
				// document.
				SetHeaderData();
			}
		}

        /// <summary>
        /// Needs a sales area. Nothing happens if the dialog is cancelled or the same level is
        /// chosen. With items present, Yes recalculates prices, No keeps them and Cancel aborts.
        /// With no items, no question is asked and prices are not recalculated.
        /// </summary>
        private void btnSelectPrcLevel_Click(object sender, EventArgs e)
        {
            try
            {
                if (GetDocument().SArea == null)
                {
                    MPMessage.ShowWarning(CultureStrings.SAreaNotSelected);
                    return;
                }

                PrcLevelForm prcLevelForm = new PrcLevelForm();
                if (GetDocument().PrcLevel != null) { prcLevelForm.PrcLevel = GetDocument().PrcLevel; };
                if (prcLevelForm.Execute(GetDocument().SArea, PrcLevelForm.ModeType.SelectMode) != DialogResult.OK ||
                    prcLevelForm.PrcLevel == GetDocument().PrcLevel)
                {
                    return;
                }

                bool recalculate = false;
                if (GetDocument().DocumentItems.Count > 0)
                {
                    DialogResult res = MPMessage.YesNoCancelQuestion(CultureStrings.AskPrcLevelResetPrice);
                    if (res == DialogResult.Cancel) { return; }
                    recalculate = (res == DialogResult.Yes);
                }
                GetDocument().SetPrcLevel(prcLevelForm.PrcLevel, recalculate);
            }
			catch (DocumentException de)
			{
				Log.Write(de, this);
				MPMessage.ShowWarning(de.Message);
			}
			catch (PermissionException pe)
			{
				Log.Write(pe, this);
				MPMessage.ShowWarning(pe.Message);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
			finally
			{
				// Header, totals and grid are refreshed after any outcome, since SetPrcLevel may
				// have changed item prices.
				SetHeaderData();
				SetDocumentSum();
				goodsBiSource.CurrencyManager.Refresh();
			}
		}

        /// <summary>
        /// Reapplies the current price level with recalculation after confirmation. It needs a
        /// price level and at least one item.
        /// </summary>
        private void btnSyncPrcLevel_Click(object sender, EventArgs e)
        {
            try
            {
                if (GetDocument().PrcLevel == null || GetDocument().DocumentItems.Count == 0) { return; }

                DialogResult res = MPMessage.YesNoQuestion(CultureStrings.AskPrcLevelRecalculate);
                if (res != System.Windows.Forms.DialogResult.Yes) { return; }

                GetDocument().SetPrcLevel(GetDocument().PrcLevel, true);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
            finally
            {
                SetDocumentSum();
                goodsBiSource.CurrencyManager.Refresh();
            }
        }

        /// <summary>
        /// Warrant fields are written straight into the document with trimmed text and no error
        /// handling.
        /// </summary>
        private void ctlWarrantNumber_TextChanged(object sender, EventArgs e)
        {
            GetDocument().WarrantNumber = ctlWarrantNumber.Text.Trim();
        }

        /// <summary>
        /// An unticked picker stores a null warrant date.
        /// </summary>
        private void ctlWarrantDate_ValueChanged(object sender, EventArgs e)
        {
            if (ctlWarrantDate.Checked)
            {
                GetDocument().WarrantDate = ctlWarrantDate.Value;
            }
            else
            {
                GetDocument().WarrantDate = null;
            }
        }

        private void ctlWarrantRecipient_TextChanged(object sender, EventArgs e)
        {
            GetDocument().WarrantRecipient = ctlWarrantRecipient.Text.Trim();
        }

        /// <summary>
        /// F7 searches even in a read-only form. Delete and Insert act only without modifier keys.
        /// F12 acts with any modifiers when the form is editable. SuppressKeyPress keeps the grid
        /// from handling the key itself.
        /// </summary>
        private void ctlGoods_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F7)
            {
                FindArtInDoc();
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyCode == Keys.Delete && e.Modifiers == 0 && isReadonly == false)
            {
                OnDelGood();
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyCode == Keys.Insert && e.Modifiers == 0 && isReadonly == false)
            {
                OnNewGood(ArticleForm.BrowseType.SearchOne);
                e.SuppressKeyPress = true;
                return;
            }
            if (e.KeyCode == Keys.F12 && isReadonly == false)
            {
                OnNewGood(ArticleForm.BrowseType.SearchGroup);
                e.SuppressKeyPress = true;
                return;
            }
        }

        /// <summary>
        /// Puts keyboard focus on the goods grid once the form is shown.
        /// </summary>
        private void ExpenditureRefundForm_Shown(object sender, EventArgs e)
        {
            ctlGoods.Focus();
        }

        /// <summary>
        /// Offers the firm's warehouses plus the area's own warehouse, which is put first when the
        /// list does not already contain it (list Contains uses Equals).
        /// </summary>
        private void btnSelectWarehouse_Click(object sender, EventArgs e)
        {
            try
            {
                if (GetDocument().SArea == null)
                {
                    MPMessage.ShowWarning(CultureStrings.SAreaNotSelected);
                    return;
                }

                List<Warehouse> warehouses = new List<Warehouse>(GetDocument().SArea.Firm.LoadWarehouses());
                if (GetDocument().SArea.Warehouse != null && !warehouses.Contains(GetDocument().SArea.Warehouse))
                {
                    warehouses.Insert(0, GetDocument().SArea.Warehouse);
                }

                WarehouseForm frmWarehouse = new WarehouseForm();
                if (GetDocument().Warehouse != null) { frmWarehouse.Warehouse = GetDocument().Warehouse; }
                if (frmWarehouse.Execute(WarehouseForm.ModeType.SelectMode, warehouses.ToArray()) != DialogResult.OK) { return; }

                GetDocument().Warehouse = frmWarehouse.Warehouse;
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
            finally
            {
                SetHeaderData();
            }
        }

        /// <summary>
        /// The comment box has no change handler, so the dialog result is written to both the
        /// document and the box.
        /// </summary>
        private void btnSetComment_Click(object sender, EventArgs e)
        {
            CommentForm frmComment = new CommentForm();
            frmComment.Comment = this.Document.Comment;
            if (frmComment.ShowDialog() != DialogResult.OK) { return; }
            this.Document.Comment = frmComment.Comment;
            ctlComment.Text = frmComment.Comment;
        }

        /// <summary>
        /// askZerroPrice is off during this save and restored in finally even on failure.
        /// UpdateButtons then reflects the cleared HasChanges.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                askZerroPrice = false;
                if (this.Save() == false) { return; }
                UpdateButtons();
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
            finally
            {
                askZerroPrice = true;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer container and then lets the base form dispose itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The column order in AddRange fixes the insert index Init uses for task
        /// columns. The grid events, Load, Shown and FormClosing are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpenditureRefundForm));
            this.panelBottom = new System.Windows.Forms.Panel();
            this.btnSave = new System.Windows.Forms.Button();
            this.lblQuantityDifference = new System.Windows.Forms.Label();
            this.lblDiscountSum = new System.Windows.Forms.Label();
            this.lblTotalVAT = new System.Windows.Forms.Label();
            this.lblSumTotalVAT = new System.Windows.Forms.Label();
            this.lblSumTotal = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panelGrid = new System.Windows.Forms.Panel();
            this.ctlGoods = new QuaneRen.MP2003.DocManager.Controls.DocDataGridView();
            this.colDocItemNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colArtCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colArtName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPackName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnitName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQuantity = new QuaneRen.MP2003.Globals.Forms.DataGridViewQuantityColumn();
            this.colPrice = new QuaneRen.MP2003.Globals.Forms.DataGridViewMoneyColumn();
            this.colPriceVAT = new QuaneRen.MP2003.Globals.Forms.DataGridViewMoneyColumn();
            this.colSum = new QuaneRen.MP2003.Globals.Forms.DataGridViewMoneyColumn();
            this.colSumVAT = new QuaneRen.MP2003.Globals.Forms.DataGridViewMoneyColumn();
            this.colDiscSum = new QuaneRen.MP2003.Globals.Forms.DataGridViewMoneyColumn();
            this.colTotalSum = new QuaneRen.MP2003.Globals.Forms.DataGridViewMoneyColumn();
            this.colTotalSumVAT = new QuaneRen.MP2003.Globals.Forms.DataGridViewMoneyColumn();
            this.colPackExpectedQuantity = new QuaneRen.MP2003.Globals.Forms.DataGridViewQuantityColumn();
            this.colPackDifference = new QuaneRen.MP2003.Globals.Forms.DataGridViewQuantityColumn();
            this.goodsBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.btnNewGood = new System.Windows.Forms.ToolStripButton();
            this.btnChooseGoods = new System.Windows.Forms.ToolStripButton();
            this.btnDelGood = new System.Windows.Forms.ToolStripButton();
            this.btnFindArtInDoc = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSyncPrcLevel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnShowTasks = new System.Windows.Forms.ToolStripButton();
            this.btnTask = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnCloseDoc = new System.Windows.Forms.ToolStripButton();
            this.ctlWarrantRecipient = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.ctlWarrantDate = new System.Windows.Forms.DateTimePicker();
            this.label9 = new System.Windows.Forms.Label();
            this.ctlWarrantNumber = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ctlPrcLevel = new System.Windows.Forms.TextBox();
            this.btnSelectPrcLevel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.btnSelectSArea = new System.Windows.Forms.Button();
            this.ctlSArea = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ctlInvoiceNum = new System.Windows.Forms.TextBox();
            this.ctlCompany = new System.Windows.Forms.TextBox();
            this.lblInvoiceNum = new System.Windows.Forms.Label();
            this.btnSelectCompany = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.ctlWarehouse = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ctlFirm = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ctlDocDate = new System.Windows.Forms.DateTimePicker();
            this.ctlDocNum = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSelectWarehouse = new System.Windows.Forms.Button();
            this.btnSetComment = new System.Windows.Forms.Button();
            this.ctlComment = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.panelTop.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panelGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlGoods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.goodsBiSource)).BeginInit();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Size = new System.Drawing.Size(742, 209);
            // 
            // panelHeader
            // 
            this.panelHeader.Controls.Add(this.btnSetComment);
            this.panelHeader.Controls.Add(this.ctlComment);
            this.panelHeader.Controls.Add(this.label11);
            this.panelHeader.Controls.Add(this.btnSelectWarehouse);
            this.panelHeader.Controls.Add(this.ctlWarrantRecipient);
            this.panelHeader.Controls.Add(this.label10);
            this.panelHeader.Controls.Add(this.ctlWarrantDate);
            this.panelHeader.Controls.Add(this.label9);
            this.panelHeader.Controls.Add(this.ctlWarrantNumber);
            this.panelHeader.Controls.Add(this.label4);
            this.panelHeader.Controls.Add(this.ctlPrcLevel);
            this.panelHeader.Controls.Add(this.btnSelectPrcLevel);
            this.panelHeader.Controls.Add(this.label3);
            this.panelHeader.Controls.Add(this.btnSelectSArea);
            this.panelHeader.Controls.Add(this.ctlSArea);
            this.panelHeader.Controls.Add(this.label8);
            this.panelHeader.Controls.Add(this.ctlInvoiceNum);
            this.panelHeader.Controls.Add(this.ctlCompany);
            this.panelHeader.Controls.Add(this.lblInvoiceNum);
            this.panelHeader.Controls.Add(this.btnSelectCompany);
            this.panelHeader.Controls.Add(this.label7);
            this.panelHeader.Controls.Add(this.ctlWarehouse);
            this.panelHeader.Controls.Add(this.label6);
            this.panelHeader.Controls.Add(this.ctlFirm);
            this.panelHeader.Controls.Add(this.label5);
            this.panelHeader.Controls.Add(this.ctlDocDate);
            this.panelHeader.Controls.Add(this.ctlDocNum);
            this.panelHeader.Controls.Add(this.label2);
            this.panelHeader.Controls.Add(this.label1);
            this.panelHeader.Size = new System.Drawing.Size(740, 187);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btnSave);
            this.panelBottom.Controls.Add(this.lblQuantityDifference);
            this.panelBottom.Controls.Add(this.lblDiscountSum);
            this.panelBottom.Controls.Add(this.lblTotalVAT);
            this.panelBottom.Controls.Add(this.lblSumTotalVAT);
            this.panelBottom.Controls.Add(this.lblSumTotal);
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Controls.Add(this.btnOK);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 397);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(742, 108);
            this.panelBottom.TabIndex = 6;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSave.Enabled = false;
            this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
            this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSave.Location = new System.Drawing.Point(347, 63);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(125, 34);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Сохранить";
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lblQuantityDifference
            // 
            this.lblQuantityDifference.AutoSize = true;
            this.lblQuantityDifference.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.lblQuantityDifference.ForeColor = System.Drawing.Color.Red;
            this.lblQuantityDifference.Location = new System.Drawing.Point(289, 10);
            this.lblQuantityDifference.Name = "lblQuantityDifference";
            this.lblQuantityDifference.Size = new System.Drawing.Size(441, 16);
            this.lblQuantityDifference.TabIndex = 18;
            this.lblQuantityDifference.Text = "В документе есть расхождения с ожидаемым количеством";
            this.lblQuantityDifference.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDiscountSum
            // 
            this.lblDiscountSum.AutoSize = true;
            this.lblDiscountSum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.lblDiscountSum.Location = new System.Drawing.Point(19, 81);
            this.lblDiscountSum.Name = "lblDiscountSum";
            this.lblDiscountSum.Size = new System.Drawing.Size(156, 16);
            this.lblDiscountSum.TabIndex = 17;
            this.lblDiscountSum.Text = "Сумма скидки: 0 грн";
            this.lblDiscountSum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalVAT
            // 
            this.lblTotalVAT.AutoSize = true;
            this.lblTotalVAT.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.lblTotalVAT.Location = new System.Drawing.Point(85, 32);
            this.lblTotalVAT.Name = "lblTotalVAT";
            this.lblTotalVAT.Size = new System.Drawing.Size(94, 18);
            this.lblTotalVAT.TabIndex = 16;
            this.lblTotalVAT.Text = "НДС: 0 грн";
            this.lblTotalVAT.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSumTotalVAT
            // 
            this.lblSumTotalVAT.AutoSize = true;
            this.lblSumTotalVAT.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.lblSumTotalVAT.Location = new System.Drawing.Point(13, 55);
            this.lblSumTotalVAT.Name = "lblSumTotalVAT";
            this.lblSumTotalVAT.Size = new System.Drawing.Size(166, 18);
            this.lblSumTotalVAT.TabIndex = 15;
            this.lblSumTotalVAT.Text = "Сумма с НДС: 0 грн";
            this.lblSumTotalVAT.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSumTotal
            // 
            this.lblSumTotal.AutoSize = true;
            this.lblSumTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.lblSumTotal.Location = new System.Drawing.Point(8, 10);
            this.lblSumTotal.Name = "lblSumTotal";
            this.lblSumTotal.Size = new System.Drawing.Size(167, 16);
            this.lblSumTotal.TabIndex = 14;
            this.lblSumTotal.Text = "Сумма без НДС: 0 грн";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(609, 63);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(125, 34);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Отменить";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Image")));
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(478, 63);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(125, 34);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Готово";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panelGrid
            // 
            this.panelGrid.Controls.Add(this.ctlGoods);
            this.panelGrid.Controls.Add(this.toolStrip);
            this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGrid.Location = new System.Drawing.Point(0, 209);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(742, 188);
            this.panelGrid.TabIndex = 7;
            // 
            // ctlGoods
            // 
            this.ctlGoods.AllowUserToAddRows = false;
            this.ctlGoods.AllowUserToDeleteRows = false;
            this.ctlGoods.AllowUserToResizeRows = false;
            this.ctlGoods.AutoGenerateColumns = false;
            this.ctlGoods.BackgroundColor = System.Drawing.Color.White;
            this.ctlGoods.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ctlGoods.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDocItemNum,
            this.colArtCode,
            this.colArtName,
            this.colPackName,
            this.colUnitName,
            this.colQuantity,
            this.colPrice,
            this.colPriceVAT,
            this.colSum,
            this.colSumVAT,
            this.colDiscSum,
            this.colTotalSum,
            this.colTotalSumVAT,
            this.colPackExpectedQuantity,
            this.colPackDifference});
            this.ctlGoods.DataSource = this.goodsBiSource;
            this.ctlGoods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlGoods.Location = new System.Drawing.Point(0, 31);
            this.ctlGoods.MultiSelect = false;
            this.ctlGoods.Name = "ctlGoods";
            this.ctlGoods.RowHeadersWidth = 15;
            this.ctlGoods.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.ctlGoods.Size = new System.Drawing.Size(742, 157);
            this.ctlGoods.TabIndex = 9;
            this.ctlGoods.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ctlGoods_KeyDown);
            this.ctlGoods.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ctlGoods_CellFormatting);
            this.ctlGoods.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.ctlGoods_CellEndEdit);
            this.ctlGoods.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.ctlGoods_DataError);
            // 
            // colDocItemNum
            // 
            this.colDocItemNum.DataPropertyName = "DocItemNum";
            this.colDocItemNum.Frozen = true;
            this.colDocItemNum.HeaderText = "№";
            this.colDocItemNum.Name = "colDocItemNum";
            this.colDocItemNum.ReadOnly = true;
            this.colDocItemNum.Width = 60;
            // 
            // colArtCode
            // 
            this.colArtCode.DataPropertyName = "ArtCode";
            this.colArtCode.Frozen = true;
            this.colArtCode.HeaderText = "Код";
            this.colArtCode.Name = "colArtCode";
            this.colArtCode.ReadOnly = true;
            this.colArtCode.Width = 80;
            // 
            // colArtName
            // 
            this.colArtName.DataPropertyName = "ArtName";
            this.colArtName.Frozen = true;
            this.colArtName.HeaderText = "Наименование товара";
            this.colArtName.Name = "colArtName";
            this.colArtName.ReadOnly = true;
            this.colArtName.Width = 200;
            // 
            // colPackName
            // 
            this.colPackName.DataPropertyName = "PackName";
            this.colPackName.HeaderText = "Упаковка";
            this.colPackName.Name = "colPackName";
            this.colPackName.ReadOnly = true;
            // 
            // colUnitName
            // 
            this.colUnitName.DataPropertyName = "UnitName";
            this.colUnitName.HeaderText = "Ед. изм.";
            this.colUnitName.Name = "colUnitName";
            this.colUnitName.ReadOnly = true;
            this.colUnitName.Width = 80;
            // 
            // colQuantity
            // 
            this.colQuantity.DataPropertyName = "PackQuantity";
            this.colQuantity.HeaderText = "Кол-во";
            this.colQuantity.Name = "colQuantity";
            this.colQuantity.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colPrice
            // 
            this.colPrice.DataPropertyName = "Price";
            this.colPrice.HeaderText = "Цена-";
            this.colPrice.Name = "colPrice";
            this.colPrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colPriceVAT
            // 
            this.colPriceVAT.DataPropertyName = "PriceVAT";
            this.colPriceVAT.HeaderText = "Цена+";
            this.colPriceVAT.Name = "colPriceVAT";
            this.colPriceVAT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colSum
            // 
            this.colSum.DataPropertyName = "Sum";
            this.colSum.HeaderText = "Сумма б/с-";
            this.colSum.Name = "colSum";
            this.colSum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colSumVAT
            // 
            this.colSumVAT.DataPropertyName = "SumVAT";
            this.colSumVAT.HeaderText = "Сумма б/с+";
            this.colSumVAT.Name = "colSumVAT";
            this.colSumVAT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colDiscSum
            // 
            this.colDiscSum.DataPropertyName = "Discount";
            this.colDiscSum.HeaderText = "Сумма скидки";
            this.colDiscSum.Name = "colDiscSum";
            this.colDiscSum.ReadOnly = true;
            this.colDiscSum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colDiscSum.Width = 105;
            // 
            // colTotalSum
            // 
            this.colTotalSum.DataPropertyName = "SumTotal";
            this.colTotalSum.HeaderText = "Сумма-";
            this.colTotalSum.Name = "colTotalSum";
            this.colTotalSum.ReadOnly = true;
            this.colTotalSum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colTotalSumVAT
            // 
            this.colTotalSumVAT.DataPropertyName = "SumTotalVAT";
            this.colTotalSumVAT.HeaderText = "Сумма+";
            this.colTotalSumVAT.Name = "colTotalSumVAT";
            this.colTotalSumVAT.ReadOnly = true;
            this.colTotalSumVAT.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colPackExpectedQuantity
            // 
            this.colPackExpectedQuantity.DataPropertyName = "PackExpectedQuantity";
            this.colPackExpectedQuantity.HeaderText = "Кол-во ожидаемое";
            this.colPackExpectedQuantity.Name = "colPackExpectedQuantity";
            this.colPackExpectedQuantity.ReadOnly = true;
            this.colPackExpectedQuantity.Width = 130;
            // 
            // colPackDifference
            // 
            this.colPackDifference.DataPropertyName = "PackDifference";
            this.colPackDifference.HeaderText = "Расхождение";
            this.colPackDifference.Name = "colPackDifference";
            this.colPackDifference.ReadOnly = true;
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewGood,
            this.btnChooseGoods,
            this.btnDelGood,
            this.btnFindArtInDoc,
            this.toolStripSeparator4,
            this.btnSyncPrcLevel,
            this.toolStripSeparator3,
            this.btnPrint,
            this.toolStripSeparator1,
            this.btnShowTasks,
            this.btnTask,
            this.toolStripSeparator2,
            this.btnCloseDoc});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(742, 31);
            this.toolStrip.TabIndex = 2;
            this.toolStrip.Text = "toolStrip1";
            // 
            // btnNewGood
            // 
            this.btnNewGood.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnNewGood.Image = ((System.Drawing.Image)(resources.GetObject("btnNewGood.Image")));
            this.btnNewGood.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNewGood.Name = "btnNewGood";
            this.btnNewGood.Size = new System.Drawing.Size(28, 28);
            this.btnNewGood.Text = "toolStripButton1";
            this.btnNewGood.ToolTipText = "Добавить товар (Ins)";
            this.btnNewGood.Click += new System.EventHandler(this.btnNewGood_Click);
            // 
            // btnChooseGoods
            // 
            this.btnChooseGoods.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnChooseGoods.Image = ((System.Drawing.Image)(resources.GetObject("btnChooseGoods.Image")));
            this.btnChooseGoods.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnChooseGoods.Name = "btnChooseGoods";
            this.btnChooseGoods.Size = new System.Drawing.Size(28, 28);
            this.btnChooseGoods.Text = "toolStripButton1";
            this.btnChooseGoods.ToolTipText = "Подбор товаров (F12)";
            this.btnChooseGoods.Click += new System.EventHandler(this.btnChooseGoods_Click);
            // 
            // btnDelGood
            // 
            this.btnDelGood.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDelGood.Image = ((System.Drawing.Image)(resources.GetObject("btnDelGood.Image")));
            this.btnDelGood.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelGood.Name = "btnDelGood";
            this.btnDelGood.Size = new System.Drawing.Size(28, 28);
            this.btnDelGood.Text = "toolStripButton3";
            this.btnDelGood.ToolTipText = "Удалить выбранный товар (Del)";
            this.btnDelGood.Click += new System.EventHandler(this.btnDelGood_Click);
            // 
            // btnFindArtInDoc
            // 
            this.btnFindArtInDoc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFindArtInDoc.Image = ((System.Drawing.Image)(resources.GetObject("btnFindArtInDoc.Image")));
            this.btnFindArtInDoc.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFindArtInDoc.Name = "btnFindArtInDoc";
            this.btnFindArtInDoc.Size = new System.Drawing.Size(28, 28);
            this.btnFindArtInDoc.Text = "toolStripButton1";
            this.btnFindArtInDoc.ToolTipText = "Поиск товара в фактуре (F7)";
            this.btnFindArtInDoc.Click += new System.EventHandler(this.btnFindArtInDoc_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // btnSyncPrcLevel
            // 
            this.btnSyncPrcLevel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSyncPrcLevel.Image = ((System.Drawing.Image)(resources.GetObject("btnSyncPrcLevel.Image")));
            this.btnSyncPrcLevel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSyncPrcLevel.Name = "btnSyncPrcLevel";
            this.btnSyncPrcLevel.Size = new System.Drawing.Size(28, 28);
            this.btnSyncPrcLevel.Text = "toolStripButton1";
            this.btnSyncPrcLevel.ToolTipText = "Установить цены согласно текущему уровню цен";
            this.btnSyncPrcLevel.Click += new System.EventHandler(this.btnSyncPrcLevel_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // btnPrint
            // 
            this.btnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(28, 28);
            this.btnPrint.Text = "toolStripButton1";
            this.btnPrint.ToolTipText = "Печать документа";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // btnShowTasks
            // 
            this.btnShowTasks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnShowTasks.Image = ImageResources.OpenTaskList;
            this.btnShowTasks.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnShowTasks.Name = "btnShowTasks";
            this.btnShowTasks.Size = new System.Drawing.Size(28, 28);
            this.btnShowTasks.Text = "toolStripButton1";
            this.btnShowTasks.ToolTipText = "Отобразить результаты заданий пользователей";
            this.btnShowTasks.Click += new System.EventHandler(this.btnShowTasks_Click);
            // 
            // btnTask
            // 
            this.btnTask.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnTask.Image = ((System.Drawing.Image)(resources.GetObject("btnTask.Image")));
            this.btnTask.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTask.Name = "btnTask";
            this.btnTask.Size = new System.Drawing.Size(28, 28);
            this.btnTask.Text = "toolStripButton1";
            this.btnTask.ToolTipText = "Задания по текущему документу";
            this.btnTask.Click += new System.EventHandler(this.btnTask_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // btnCloseDoc
            // 
            this.btnCloseDoc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCloseDoc.Image = ((System.Drawing.Image)(resources.GetObject("btnCloseDoc.Image")));
            this.btnCloseDoc.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCloseDoc.Name = "btnCloseDoc";
            this.btnCloseDoc.Size = new System.Drawing.Size(28, 28);
            this.btnCloseDoc.Text = "toolStripButton1";
            this.btnCloseDoc.ToolTipText = "Выполняет закрытие документа для синхронизации";
            this.btnCloseDoc.Click += new System.EventHandler(this.btnCloseDoc_Click);
            // 
            // ctlWarrantRecipient
            // 
            this.ctlWarrantRecipient.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlWarrantRecipient.Location = new System.Drawing.Point(126, 111);
            this.ctlWarrantRecipient.MaxLength = 20;
            this.ctlWarrantRecipient.Name = "ctlWarrantRecipient";
            this.ctlWarrantRecipient.Size = new System.Drawing.Size(133, 20);
            this.ctlWarrantRecipient.TabIndex = 4;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Location = new System.Drawing.Point(52, 114);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(72, 13);
            this.label10.TabIndex = 154;
            this.label10.Text = "Получатель: ";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlWarrantDate
            // 
            this.ctlWarrantDate.Checked = false;
            this.ctlWarrantDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ctlWarrantDate.Location = new System.Drawing.Point(126, 86);
            this.ctlWarrantDate.Name = "ctlWarrantDate";
            this.ctlWarrantDate.ShowCheckBox = true;
            this.ctlWarrantDate.Size = new System.Drawing.Size(133, 20);
            this.ctlWarrantDate.TabIndex = 3;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Location = new System.Drawing.Point(14, 88);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(113, 13);
            this.label9.TabIndex = 153;
            this.label9.Text = "Дата доверенности: ";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlWarrantNumber
            // 
            this.ctlWarrantNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlWarrantNumber.Location = new System.Drawing.Point(126, 60);
            this.ctlWarrantNumber.MaxLength = 20;
            this.ctlWarrantNumber.Name = "ctlWarrantNumber";
            this.ctlWarrantNumber.Size = new System.Drawing.Size(133, 20);
            this.ctlWarrantNumber.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(7, 64);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(121, 13);
            this.label4.TabIndex = 152;
            this.label4.Text = "Номер доверенности: ";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlPrcLevel
            // 
            this.ctlPrcLevel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ctlPrcLevel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlPrcLevel.Location = new System.Drawing.Point(459, 111);
            this.ctlPrcLevel.MaxLength = 20;
            this.ctlPrcLevel.Name = "ctlPrcLevel";
            this.ctlPrcLevel.ReadOnly = true;
            this.ctlPrcLevel.Size = new System.Drawing.Size(244, 20);
            this.ctlPrcLevel.TabIndex = 13;
            // 
            // btnSelectPrcLevel
            // 
            this.btnSelectPrcLevel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelectPrcLevel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectPrcLevel.Location = new System.Drawing.Point(702, 111);
            this.btnSelectPrcLevel.Name = "btnSelectPrcLevel";
            this.btnSelectPrcLevel.Size = new System.Drawing.Size(31, 20);
            this.btnSelectPrcLevel.TabIndex = 14;
            this.btnSelectPrcLevel.Text = "...";
            this.btnSelectPrcLevel.UseVisualStyleBackColor = true;
            this.btnSelectPrcLevel.Click += new System.EventHandler(this.btnSelectPrcLevel_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.label3.ForeColor = System.Drawing.Color.Maroon;
            this.label3.Location = new System.Drawing.Point(371, 114);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(91, 13);
            this.label3.TabIndex = 151;
            this.label3.Text = "Уровень цен: ";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSelectSArea
            // 
            this.btnSelectSArea.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelectSArea.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectSArea.Location = new System.Drawing.Point(702, 7);
            this.btnSelectSArea.Name = "btnSelectSArea";
            this.btnSelectSArea.Size = new System.Drawing.Size(31, 20);
            this.btnSelectSArea.TabIndex = 7;
            this.btnSelectSArea.Text = "...";
            this.btnSelectSArea.UseVisualStyleBackColor = true;
            this.btnSelectSArea.Click += new System.EventHandler(this.btnSelectSArea_Click);
            // 
            // ctlSArea
            // 
            this.ctlSArea.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ctlSArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlSArea.Location = new System.Drawing.Point(458, 7);
            this.ctlSArea.MaxLength = 20;
            this.ctlSArea.Name = "ctlSArea";
            this.ctlSArea.ReadOnly = true;
            this.ctlSArea.Size = new System.Drawing.Size(245, 20);
            this.ctlSArea.TabIndex = 6;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.label8.ForeColor = System.Drawing.Color.Maroon;
            this.label8.Location = new System.Drawing.Point(328, 9);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(134, 13);
            this.label8.TabIndex = 150;
            this.label8.Text = "Торговая площадка: ";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlInvoiceNum
            // 
            this.ctlInvoiceNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlInvoiceNum.Location = new System.Drawing.Point(126, 137);
            this.ctlInvoiceNum.MaxLength = 20;
            this.ctlInvoiceNum.Name = "ctlInvoiceNum";
            this.ctlInvoiceNum.ReadOnly = true;
            this.ctlInvoiceNum.Size = new System.Drawing.Size(133, 20);
            this.ctlInvoiceNum.TabIndex = 5;
            // 
            // ctlCompany
            // 
            this.ctlCompany.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ctlCompany.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlCompany.Location = new System.Drawing.Point(459, 84);
            this.ctlCompany.MaxLength = 20;
            this.ctlCompany.Name = "ctlCompany";
            this.ctlCompany.ReadOnly = true;
            this.ctlCompany.Size = new System.Drawing.Size(244, 20);
            this.ctlCompany.TabIndex = 11;
            // 
            // lblInvoiceNum
            // 
            this.lblInvoiceNum.AutoSize = true;
            this.lblInvoiceNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            this.lblInvoiceNum.ForeColor = System.Drawing.Color.Black;
            this.lblInvoiceNum.Location = new System.Drawing.Point(19, 141);
            this.lblInvoiceNum.Name = "lblInvoiceNum";
            this.lblInvoiceNum.Size = new System.Drawing.Size(106, 13);
            this.lblInvoiceNum.TabIndex = 149;
            this.lblInvoiceNum.Text = "Номер  приходной: ";
            this.lblInvoiceNum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSelectCompany
            // 
            this.btnSelectCompany.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelectCompany.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectCompany.Location = new System.Drawing.Point(702, 84);
            this.btnSelectCompany.Name = "btnSelectCompany";
            this.btnSelectCompany.Size = new System.Drawing.Size(31, 20);
            this.btnSelectCompany.TabIndex = 12;
            this.btnSelectCompany.Text = "...";
            this.btnSelectCompany.UseVisualStyleBackColor = true;
            this.btnSelectCompany.Click += new System.EventHandler(this.btnSelectCompany_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.label7.ForeColor = System.Drawing.Color.Maroon;
            this.label7.Location = new System.Drawing.Point(380, 87);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(83, 13);
            this.label7.TabIndex = 148;
            this.label7.Text = "Контрагент: ";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlWarehouse
            // 
            this.ctlWarehouse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ctlWarehouse.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlWarehouse.Location = new System.Drawing.Point(458, 58);
            this.ctlWarehouse.MaxLength = 20;
            this.ctlWarehouse.Name = "ctlWarehouse";
            this.ctlWarehouse.ReadOnly = true;
            this.ctlWarehouse.Size = new System.Drawing.Size(245, 20);
            this.ctlWarehouse.TabIndex = 9;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.label6.ForeColor = System.Drawing.Color.Maroon;
            this.label6.Location = new System.Drawing.Point(411, 61);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(51, 13);
            this.label6.TabIndex = 147;
            this.label6.Text = "Склад: ";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlFirm
            // 
            this.ctlFirm.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ctlFirm.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlFirm.Location = new System.Drawing.Point(458, 32);
            this.ctlFirm.MaxLength = 20;
            this.ctlFirm.Name = "ctlFirm";
            this.ctlFirm.ReadOnly = true;
            this.ctlFirm.Size = new System.Drawing.Size(245, 20);
            this.ctlFirm.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.label5.ForeColor = System.Drawing.Color.Maroon;
            this.label5.Location = new System.Drawing.Point(405, 34);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 13);
            this.label5.TabIndex = 146;
            this.label5.Text = "Фирма: ";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlDocDate
            // 
            this.ctlDocDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.ctlDocDate.Location = new System.Drawing.Point(126, 34);
            this.ctlDocDate.Name = "ctlDocDate";
            this.ctlDocDate.Size = new System.Drawing.Size(133, 20);
            this.ctlDocDate.TabIndex = 1;
            // 
            // ctlDocNum
            // 
            this.ctlDocNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlDocNum.Location = new System.Drawing.Point(126, 7);
            this.ctlDocNum.MaxLength = 30;
            this.ctlDocNum.Name = "ctlDocNum";
            this.ctlDocNum.Size = new System.Drawing.Size(133, 20);
            this.ctlDocNum.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.label2.ForeColor = System.Drawing.Color.Maroon;
            this.label2.Location = new System.Drawing.Point(17, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 13);
            this.label2.TabIndex = 145;
            this.label2.Text = "Дата документа: ";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
            this.label1.ForeColor = System.Drawing.Color.Maroon;
            this.label1.Location = new System.Drawing.Point(8, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 13);
            this.label1.TabIndex = 144;
            this.label1.Text = "Номер документа: ";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSelectWarehouse
            // 
            this.btnSelectWarehouse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSelectWarehouse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectWarehouse.Location = new System.Drawing.Point(702, 58);
            this.btnSelectWarehouse.Name = "btnSelectWarehouse";
            this.btnSelectWarehouse.Size = new System.Drawing.Size(31, 20);
            this.btnSelectWarehouse.TabIndex = 10;
            this.btnSelectWarehouse.Text = "...";
            this.btnSelectWarehouse.UseVisualStyleBackColor = true;
            this.btnSelectWarehouse.Click += new System.EventHandler(this.btnSelectWarehouse_Click);
            // 
            // btnSetComment
            // 
            this.btnSetComment.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSetComment.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSetComment.Location = new System.Drawing.Point(702, 164);
            this.btnSetComment.Name = "btnSetComment";
            this.btnSetComment.Size = new System.Drawing.Size(31, 20);
            this.btnSetComment.TabIndex = 16;
            this.btnSetComment.Text = "...";
            this.btnSetComment.UseVisualStyleBackColor = true;
            this.btnSetComment.Click += new System.EventHandler(this.btnSetComment_Click);
            // 
            // ctlComment
            // 
            this.ctlComment.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ctlComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlComment.Location = new System.Drawing.Point(126, 164);
            this.ctlComment.MaxLength = 50;
            this.ctlComment.Name = "ctlComment";
            this.ctlComment.ReadOnly = true;
            this.ctlComment.Size = new System.Drawing.Size(577, 20);
            this.ctlComment.TabIndex = 15;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Location = new System.Drawing.Point(37, 167);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(83, 13);
            this.label11.TabIndex = 157;
            this.label11.Text = "Комментарий: ";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ExpenditureRefundForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(742, 505);
            this.Controls.Add(this.panelGrid);
            this.Controls.Add(this.panelBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ExpenditureRefundForm";
            this.Text = "Расходная накладная (возврат поставщику)";
            this.Shown += new System.EventHandler(this.ExpenditureRefundForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExpenditureRefundForm_FormClosing);
            this.Load += new System.EventHandler(this.ExpenditureRefndForm_Load);
            this.Controls.SetChildIndex(this.panelTop, 0);
            this.Controls.SetChildIndex(this.panelBottom, 0);
            this.Controls.SetChildIndex(this.panelGrid, 0);
            this.panelTop.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.panelGrid.ResumeLayout(false);
            this.panelGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlGoods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.goodsBiSource)).EndInit();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
