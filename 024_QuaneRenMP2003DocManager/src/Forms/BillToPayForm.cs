/*
 * Edits a bill-to-pay document held in the inherited document field. The header is copied into
 * read-only text boxes and the goods items into a sortable binding list shown in the grid. Edits
 * go back into the document through selection dialogs, grid binding and event handlers. Init adds
 * optional columns for completed tasks, then fills the header, body and totals and sets which
 * controls are enabled. A document that has an Expenditure counts as linked, which locks the goods
 * and the header selectors. Saving and closing both validate the items before they log the action.
 * The handlers share the isReadonly, hasLinkedDocuments and isNewDocument flags, so UpdateButtons
 * must run again after anything that changes them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DocManager.Wrappers;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Controls;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DocManager.Reports;

namespace QuaneRen.MP2003.DocManager.Forms
{
    /// <summary>
    /// Every member reaches the document through GetDocument, which casts the document field to
    /// BillToPay. CheckDocumentType rejects any other type for editing.
    /// </summary>
    internal class BillToPayForm : GoodDocumentBaseForm
    {
        /// <summary>
        /// Grid rows. The list is separate from the document's DocumentItems but holds the same
        /// GoodItem objects, so adding or removing a row must update both collections, as OnDelGood
        /// does.
        /// </summary>
        private SortableBindingList<GoodItem> goodsBiList = new SortableBindingList<GoodItem>();
        private System.ComponentModel.IContainer components;
        private Panel panelBottom;
        private Button btnCancel;
        private Button btnOK;
        private Panel panelGrid;
        private DocDataGridView ctlGoods;
        private ToolStrip toolStrip;
        private ToolStripButton btnNewGood;
        private ToolStripButton btnDelGood;
        private ToolStripButton btnChooseGoods;
        private ToolStripButton btnFindArtInDoc;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btnPrint;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnShowTasks;
        private ToolStripButton btnTask;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton btnCloseDoc;
        private Button btnSelectSArea;
        private TextBox ctlSArea;
        private Label label8;
        private TextBox ctlExpenditureNum;
        private TextBox ctlCompany;
        private Label lblExpenditureNum;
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
        private TextBox ctlPrcLevel;
        private Button btnSelectPrcLevel;
        private Label label3;
        private BindingSource goodsBiSource;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton btnSyncPrcLevel;
        private Label lblDiscountSum;
        private Label lblTotalVAT;
        private Label lblSumTotalVAT;
        private Label lblSumTotal;
        private Button btnSelectWarehouse;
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
        private DataGridViewMoneyColumn colSumTotal;
        private DataGridViewMoneyColumn colSumTotalVAT;
        private TextBox ctlComment;
        private Label label4;
        private Button btnSetComment;
        private Button btnSave;

        /// <summary>
        /// Extra read-only grid columns, one for each task with status Done, built in Init.
        /// btnShowTasks_Click shows or hides all of them together.
        /// </summary>
        private List<DataGridViewTextBoxColumn> taskColumns = new List<DataGridViewTextBoxColumn>();
        /// <summary>
        /// Set in Init from DocumentHelper. It enables btnShowTasks and guards its handler.
        /// </summary>
        private bool hasImportedTask;
        /// <summary>
        /// Tasks added alongside taskColumns, in the same order.
        /// </summary>
        private List<Task> importedTask = new List<Task>();
        /// <summary>
        /// Current visibility of the task columns. Init resets it to false, so newly built task
        /// columns start hidden.
        /// </summary>
        private bool showTask;

        /// <summary>
        /// True when the document has an Expenditure. While true, goods cannot be added, deleted or
        /// edited, and the header selectors are disabled.
        /// </summary>
        private bool hasLinkedDocuments;
        /// <summary>
        /// While true, saving a document that has zero-price items asks the user to confirm.
        /// btnSave_Click clears it for the length of its own save, so that path skips the question.
        /// </summary>
        private bool askZerroPrice = true;

        /// <summary>
        /// The grid shows only the columns created in InitializeComponent plus any task columns
        /// added later, because AutoGenerateColumns is off. Its rows come from goodsBiList through
        /// goodsBiSource.
        /// </summary>
        public BillToPayForm()
        {
            InitializeComponent();

            InitBackPannelSize();

            ctlGoods.AutoGenerateColumns = false;
            goodsBiSource.DataSource = goodsBiList;
        }

        /// <summary>
        /// Starts a new document built from an expenditure, which makes it linked. DialogResult
        /// starts as Cancel, so the form reports Cancel unless btnOK_Click saves. blockedByMe is
        /// set so that FormClosing releases the document block. Init then fills the controls and
        /// shows the form.
        /// </summary>
        public void CreateDocument(Expenditure expenditure)
        {
            DialogResult = DialogResult.Cancel;
            document = CreateNewDocument(expenditure);
            extCaption = CultureStrings.CaptionDocCreating;
            documentCreated = false;
            blockedByMe = true;
            isReadonly = false;
            isNewDocument = true;
            Init();
        }

        /// <summary>
        /// Checks CanSave (with messages) and then validates for Save before it writes. It logs
        /// either a change or a creation, never both. DocumentException is shown as a warning and
        /// any other exception as an error, and both return false.
        /// </summary>
        protected override bool Save()
        {
            if (!CanSave(true))
            {
                return false;
            }
            try
            {
                if (!ValidateData(ValidateType.Save))
                {
                    return false;
                }
                // Read before Save is called, so the change log reflects the edits that existed
                // before this save.
                bool hasChanges = Document.HasChanges;
                GetDocument().Save();
                if (isNewDocument)
                {
                    documentCreated = true;
                }
                // A change is logged only for a document that already existed before this save. A
                // first save of a new document logs a creation instead.
                if (hasChanges && !DocumentCreated)
                {
                    LogActionHelper.LogDocumentChanged(Document.DocID, Document.SArea.SAreaID);
                }
                // Resetting DocumentCreated and isNewDocument makes any later save of the same
                // form log a change rather than a second creation.
                if (DocumentCreated)
                {
                    LogActionHelper.LogDocumentCreated(Document.DocID, Document.SArea.SAreaID);
                    DocumentCreated = false;
                    isNewDocument = false;
                }
                return true;
            }
            catch (DocumentException exc)
            {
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

        /// <summary>
        /// Only a BillToPay can be opened for editing.
        /// </summary>
        protected override void CheckDocumentType(Document document)
        {
            if (!(document is BillToPay))
            {
                throw new ArgumentException("Invalid document type");
            }
        }

        /// <summary>
        /// A BillPaid is also accepted as the source when copying.
        /// </summary>
        protected override void CheckDocumentTypeForCopy(Document document)
        {
            if (!(document is BillToPay) && !(document is BillPaid))
            {
                throw new ArgumentException("Invalid document type");
            }
        }

        /// <summary>
        /// Has no expenditure, so a document created this way is not linked and its header stays
        /// editable.
        /// </summary>
        protected override Document CreateNewDocument()
        {
            return BillToPay.Create(Program.UserSession);
        }

        /// <summary>
        /// Rebuilds the form state from the current document and then shows the form.
        /// </summary>
        protected override void Init()
        {
            // Computed first because UpdateGUI, UpdateButtons and the cell formatting all read
            // this flag.
            hasLinkedDocuments = GetDocument().Expenditure != null;

            ITaskProvider taskProvider = GetDocument();
            // Empties the task lists before they are filled again from the loaded tasks.
            importedTask.Clear();
            taskColumns.Clear();
            hasImportedTask = DocumentHelper.HasImportedTasks(taskProvider);
            showTask = false;

            if (hasImportedTask)
            {
                Task[] tasks = Task.LoadTasks(taskProvider, Program.UserSession);
                int colNum = 0;
                foreach (Task t in tasks)
                {
                    // Only tasks with status Done get a column. Any other task is skipped and does
                    // not use up a column number.
                    if (t.Status == TaskStatus.Done)
                    {
                        DataGridViewTextBoxColumn textCol = new DataGridViewTextBoxColumn();
                        textCol.HeaderText = String.Format("{0} '{1}'", CultureStrings.AmountCaption, t.TaskUserFullName);
                        textCol.Width = 125;
                        // Columns are named COL0, COL1 and so on, counting only the tasks that get
                        // a column.
                        textCol.Name = "COL" + colNum.ToString();
                        textCol.ReadOnly = true;
                        textCol.Visible = showTask;
                        // The Tag holds the task itself. ctlGoods_CellFormatting recognises a task
                        // column by a Task in its Tag and reads quantities from that task.
                        textCol.Tag = t;
                        taskColumns.Add(textCol);
                        importedTask.Add(t);
                        // Each column goes in after the first three designer columns. For example,
                        // the first Done task goes to index 3 and the second to index 4, both
                        // before colPackName.
                        ctlGoods.Columns.Insert(colNum + 3, textCol);
                        colNum++;
                    }
                }
            }

            // A profile setting controls whether the item-number column is visible.
            colDocItemNum.Visible = ProfileSettings.GetUniqueInstance().ShowDocItemNum;

            // The header, body and totals are filled before UpdateGUI, because UpdateGUI and
            // UpdateButtons depend on the document items and the flags. Show comes last.
            SetHeaderData();
            SetBodyData();
            SetDocumentSum();
            UpdateGUI();
            this.Show();
        }

        /// <summary>
        /// Copies the document header into the controls. Handlers also call it to put the controls
        /// back in line with the document after a failed edit. When a reference such as SArea is
        /// null, its text box keeps whatever text it already had.
        /// </summary>
        protected override void SetHeaderData()
        {
            // The document number length limit comes from the session's environment settings,
            // replacing the limit of 30 set in InitializeComponent.
            ctlDocNum.MaxLength = Program.UserSession.EnviromentSettings.DocNumMaxLength;
            ctlDocNum.Text = GetDocument().DocNumber;
            ctlDocDate.Value = GetDocument().DocDate;
            ctlComment.Text = document.Comment;

            if (GetDocument().SArea != null)
            {
                ctlSArea.Text = GetDocument().SArea.Name;
            }
            if (GetDocument().Firm != null)
            {
                ctlFirm.Text = GetDocument().Firm.FirmName;
            }
            if (GetDocument().Warehouse != null)
            {
                ctlWarehouse.Text = GetDocument().Warehouse.WarehouseName;
            }
            if (GetDocument().Company != null)
            {
                ctlCompany.Text = GetDocument().Company.CompanyName;
            }
            if (GetDocument().PrcLevel != null)
            {
                ctlPrcLevel.Text = GetDocument().PrcLevel.PrcLevelName;
            }

            // For a linked document the expenditure number is shown and the SArea, company and
            // price-level selectors are hidden. The warehouse selector is not hidden here;
            // UpdateGUI disables it instead.
            if (GetDocument().Expenditure != null)
            {
                lblExpenditureNum.Visible = true;
                btnSelectSArea.Visible = false;
                btnSelectCompany.Visible = false;
                btnSelectPrcLevel.Visible = false;
                ctlExpenditureNum.Text = GetDocument().Expenditure.DocNumber;
            }
            else
            {
                lblExpenditureNum.Visible = false;
                ctlExpenditureNum.Visible = false;
                ctlExpenditureNum.Text = "";
                btnSelectSArea.Visible = true;
                btnSelectCompany.Visible = true;
                btnSelectPrcLevel.Visible = true;
            }

            UpdateCaption();
            UpdateButtons();
        }

        /// <summary>
        /// An empty array returns at once and touches nothing. FormHelper receives both the
        /// document and goodsBiList and reports whether anything changed. Only then is the last row
        /// selected. The buttons and totals are refreshed in both cases.
        /// </summary>
        protected override void AddDocumentItems(PackWrapper[] items)
        {
            if (items.Length == 0)
            {
                return;
            }

            bool hasChanges = FormHelper.AddDocumentItems(GetDocument(), goodsBiList, items, true);
            if (hasChanges)
            {
                goodsBiSource.Position = goodsBiSource.Count - 1;
            }

            UpdateButtons();
            SetDocumentSum();
        }

        /// <summary>
        /// Searches the rows in order for the first item with the given pack ID. It makes that row
        /// current and puts the cell in the quantity column. With no match the selection stays as
        /// it was.
        /// </summary>
        protected override void SelectPackQuantity(int packID)
        {
            for (int i = 0; i < goodsBiSource.List.Count; i++)
            {
                GoodItem gi = (GoodItem)goodsBiSource.List[i];
                if (packID == gi.PackID)
                {
                    goodsBiSource.Position = i;
                    // Indexed by column name and row index, so the quantity cell is found even
                    // though task columns shift the column positions.
                    ctlGoods.CurrentCell = ctlGoods[colQuantity.Name, i];
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the price through a fallback chain: the document's price level first, then the
        /// SArea's DefaultAlivePrcLevel if the first lookup returns null, and otherwise zero. The
        /// fallback runs only when the document has a price level. With no document price level the
        /// result is zero even if the SArea has a default.
        /// </summary>
        protected override Money GetDefaultPrice(Pack pack)
        {
            Money? price = new Money(0);

            if (GetDocument().PrcLevel != null)
            {
                price = pack.LoadPackPrice(GetDocument().PrcLevel);

                if (price == null && GetDocument().SArea != null
                    && GetDocument().SArea.DefaultAlivePrcLevel != null)
                {
                    price = pack.LoadPackPrice(GetDocument().SArea.DefaultAlivePrcLevel);
                }
            }

            if (price == null)
            {
                price = new Money(0);
            }
            return price.Value;
        }

        /// <summary>
        /// Synchronized makes each call hold a lock on the form instance. Linked documents ignore
        /// scanned articles entirely. A scan made before a price level is chosen only shows a
        /// warning.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void ProcessArticleMessage(InputDeviceManagerEventArgs args)
        {
            if (hasLinkedDocuments)
            {
                return;
            }

            if (GetDocument().PrcLevel == null)
            {
                MPMessage.ShowWarning(CultureStrings.PrcLevelNotSelected);
                return;
            }

            base.ProcessArticleMessage(args);
        }

        /// <summary>
        /// A document that is not closed can be printed only with the ViewOpenDocFromArchive
        /// permission. A closed document goes straight to the base checks.
        /// </summary>
        protected override bool CanPrint(bool showMessage)
        {
            if (document.DocStatus != DocumentState.Closed)
            {
                if (!Program.UserSession.CheckPermission(document, Permission.ViewOpenDocFromArchive))
                {
                    if (showMessage)
                    {
                        MPMessage.ShowWarning(CultureStrings.PrintOpenedDocPermissionDenied);
                    }
                    return false;
                }
            }
            return base.CanPrint(showMessage);
        }

        protected override void OnScanFinished()
        {
            ctlGoods.Refresh();
        }

        private Document CreateNewDocument(Expenditure expenditure)
        {
            return BillToPay.Create(Program.UserSession, expenditure);
        }

        /// <summary>
        /// The cast throws if the document field holds anything other than a BillToPay.
        /// </summary>
        private BillToPay GetDocument()
        {
            return (BillToPay)document;
        }

        /// <summary>
        /// The finally block refreshes the header whether the user picked a company, cancelled or
        /// hit an error.
        /// </summary>
        private void btnSelectCompany_Click(object sender, EventArgs e)
        {
            try
            {
                CompanyForm form = new CompanyForm();
                if (GetDocument().Company != null)
                {
                    form.Company = GetDocument().Company;
                }
                if (form.Execute(CompanyForm.ModeType.CheckedSelectMode) != DialogResult.OK)
                {
                    return;
                }
                GetDocument().Company = form.Company;
            }
            catch (DocumentException exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowWarning(exc.Message);
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
            }
            finally
            {
                SetHeaderData();
            }
        }

        /// <summary>
        /// Refills the binding list with the document's own item objects, so edits made in the grid
        /// change the document directly.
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
        /// VAT is shown as the difference between the two totals. For example, SumTotalVAT 120 and
        /// SumTotal 100 display as VAT 20, all followed by the document currency name.
        /// </summary>
        private void SetDocumentSum()
        {
            lblSumTotal.Text = CultureStrings.Sum + GetDocument().SumTotal.ToString() + " " + GetDocument().DocCurrencyName;
            lblSumTotalVAT.Text = CultureStrings.SumVAT + GetDocument().SumTotalVAT.ToString() + " " + GetDocument().DocCurrencyName;
            Money moneyVAT = GetDocument().SumTotalVAT - GetDocument().SumTotal;
            lblTotalVAT.Text = CultureStrings.VAT + moneyVAT.ToString() + " " + GetDocument().DocCurrencyName;
            lblDiscountSum.Text = CultureStrings.SumDiscount + GetDocument().DiscountSum.ToString() + " " + GetDocument().DocCurrencyName;
        }

        /// <summary>
        /// Add and choose are blocked by read-only or linked state, and delete also needs a current
        /// row. Sync needs a price level, at least one item and the SyncDocPrice permission. Save
        /// also needs unsaved changes, while OK needs only CanSave. Close needs at least one item,
        /// and tasks are unavailable for new or linked documents.
        /// </summary>
        private void UpdateButtons()
        {
            btnNewGood.Enabled = !isReadonly && !hasLinkedDocuments;
            btnChooseGoods.Enabled = !isReadonly && !hasLinkedDocuments;
            btnDelGood.Enabled = goodsBiSource.Current != null && !isReadonly && !hasLinkedDocuments;
            btnFindArtInDoc.Enabled = GetDocument().DocumentItems.Count > 0;
            btnSyncPrcLevel.Enabled = !isReadonly && !hasLinkedDocuments && GetDocument().PrcLevel != null
                && GetDocument().DocumentItems.Count > 0 && Program.UserSession.CheckPermission(GetDocument(),
                Permission.SyncDocPrice);
            btnSave.Enabled = CanSave(false) && GetDocument().HasChanges;
            btnOK.Enabled = CanSave(false);
            btnCloseDoc.Enabled = CanSave(false) && GetDocument().DocumentItems.Count > 0;
            btnTask.Enabled = !isNewDocument && !hasLinkedDocuments;
            btnPrint.Enabled = CanPrint(false);
        }

        /// <summary>
        /// In read-only mode Save and OK are hidden and Cancel is relabelled Close. The header
        /// selectors follow the same read-only and linked rules as the goods buttons. The comment
        /// button depends on read-only alone.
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
            btnSelectSArea.Enabled = !isReadonly && !hasLinkedDocuments;
            btnSelectWarehouse.Enabled = !isReadonly && !hasLinkedDocuments;
            btnSelectCompany.Enabled = !isReadonly && !hasLinkedDocuments;
            btnSelectPrcLevel.Enabled = !isReadonly && !hasLinkedDocuments;
            btnSetComment.Enabled = !isReadonly;
            ctlGoods.ReadOnly = isReadonly || hasLinkedDocuments;
            ctlDocNum.ReadOnly = isReadonly;
            ctlDocDate.Enabled = !isReadonly;
            UpdateButtons();
            ctlGoods.Refresh();
        }

        /// <summary>
        /// Save shows its own messages. DialogResult becomes OK and the form closes only when Save
        /// returns true, otherwise the form stays open with the edits kept.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Save())
                {
                    return;
                }
                DialogResult = DialogResult.OK;
                Close();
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

        /// <summary>
        /// ConfirmClosing can veto the close, in which case the form stays open.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (!ConfirmClosing())
            {
                return;
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Cell edits write straight into GoodItem properties through the binding, so the totals
        /// and button states are recomputed after every edit.
        /// </summary>
        private void ctlGoods_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                SetDocumentSum();
                UpdateButtons();
            }
            catch (DocumentException exc)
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

        /// <summary>
        /// Requires an SArea, then a company, then a price level, and warns about the first one
        /// missing. The article dialog gets both price levels and the company's PayVAT setting.
        /// After adding, the grid moves to the quantity cell of the first chosen pack.
        /// </summary>
        private void OnNewGood(ArticleForm.BrowseType browseType)
        {
            if (isReadonly)
            {
                return;
            }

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
                ArticleForm form = new ArticleForm();
                if (form.Execute(browseType, GetDocument().PrcLevel, GetDocument().SArea.DefaultAlivePrcLevel,
                    GetDocument().Company.PayVAT) != DialogResult.OK)
                {
                    return;
                }
                PackWrapper[] items = form.PackList;
                AddDocumentItems(items);
                if (items.Length > 0)
                {
                    SelectPackQuantity(items[0].Pack.PackID);
                    ctlGoods.Focus();
                }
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

        /// <summary>
        /// Does nothing when read-only, linked, or when no row is current, and it asks for
        /// confirmation first. The item is removed from both the document and the binding list. The
        /// log records the removed pack ID and the SArea.
        /// </summary>
        private void OnDelGood()
        {
            if (isReadonly)
            {
                return;
            }

            try
            {
                if (isReadonly || hasLinkedDocuments || goodsBiSource.Current == null)
                {
                    return;
                }
                if (MPMessage.YesNoQuestion(CultureStrings.AskDocItemDelete) != DialogResult.Yes)
                {
                    return;
                }
                GoodItem item = (GoodItem)goodsBiSource.Current;
                GetDocument().DocumentItems.Remove(item);
                goodsBiList.Remove(item);
                LogActionHelper.LogDocumentPositionDeleted(Document.DocID, item.PackID, Document.SArea.SAreaID);
                goodsBiSource.CurrencyManager.Refresh();
                ctlGoods.Focus();
                UpdateButtons();
                SetDocumentSum();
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

        private void btnNewGood_Click(object sender, EventArgs e)
        {
            OnNewGood(ArticleForm.BrowseType.SearchOne);
        }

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

        private void btnChooseGoods_Click(object sender, EventArgs e)
        {
            OnNewGood(ArticleForm.BrowseType.SearchGroup);
        }

        /// <summary>
        /// The document block is released only when this form holds it.
        /// </summary>
        private void BillToPayForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (blockedByMe)
            {
                GetDocument().ReleaseBlock();
            }
        }

        /// <summary>
        /// Compares every pair of items. Any mode rejects two items with the same PackID but
        /// different prices. Close also rejects zero quantity and two different packs of one
        /// article. A zero price only sets hasZerroPrice. The first failure shows one warning and
        /// returns false, so hasZerroPrice may cover only the items checked so far.
        /// </summary>
        private bool ValidateItems(ValidateType validateType, out bool hasZerroPrice)
        {
            hasZerroPrice = false;

            for (int i = 0; i < GetDocument().DocumentItems.Count; i++)
            {
                GoodItem item = GetDocument().DocumentItems[i];

                if (validateType == ValidateType.Close)
                {
                    if (item.PackQuantity.Amount == 0)
                    {
                        string mes = String.Format(CultureStrings.DocumentPackZerroQuantity, item.ArtName);
                        MPMessage.ShowWarning(mes);
                        return false;
                    }
                }

                if (item.Price.Amount == 0)
                {
                    hasZerroPrice = true;
                }

                // For example, items with pack 5 at price 10 and pack 5 at price 12 fail as a
                // price mismatch. On Close, packs 5 and 6 of the same ArtID fail as several packs.
                for (int j = i + 1; j < GetDocument().DocumentItems.Count; j++)
                {
                    GoodItem item2 = GetDocument().DocumentItems[j];
                    if (item.PackID == item2.PackID)
                    {
                        if (item.Price != item2.Price)
                        {
                            string mes = String.Format(CultureStrings.PackPriceMismatch, item.ArtName);
                            MPMessage.ShowWarning(mes);
                            return false;
                        }
                    }
                    else if (validateType == ValidateType.Close)
                    {
                        if (item.ArtID == item2.ArtID)
                        {
                            string mes = String.Format(CultureStrings.DocumentSeveralPacks, item.ArtName);
                            MPMessage.ShowWarning(mes);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs for each formatted cell and sets its colours and ReadOnly state, so editability is
        /// decided here rather than only on the columns. Header cells, which have negative indexes,
        /// are skipped.
        /// </summary>
        private void ctlGoods_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                return;
            }

            bool isReadOnly = false;
            Color readonlyColor = DefaultSettings.CellReadonlyColor;
            Color foreColor = Color.Black;
            Color backColor = Color.White;
            // The permission is checked on every formatting call.
            bool canChangePrice = Program.UserSession.CheckPermission(GetDocument(), Permission.SyncDocPrice);
            Task task = ctlGoods.Columns[e.ColumnIndex].Tag as Task;
            // Task cells always display the quantity from that task's document for the row's pack.
            // A zero result is rebuilt with the row's PackDType and QuantMask.
            if (task != null)
            {
                GoodItem gi = (GoodItem)goodsBiSource.List[e.RowIndex];
                Quantity quant = GetGoodItemCount(task, gi.PackID);
                if (quant.Amount == 0)
                {
                    quant = new Quantity(0, gi.PackDType, gi.QuantMask);
                }
                e.Value = quant;
                backColor = readonlyColor;
                isReadOnly = true;
            }
            else if (isReadonly || hasLinkedDocuments)
            {
                backColor = readonlyColor;
                isReadOnly = true;
            }
            else
            {
                GoodItem item = (GoodItem)goodsBiSource.List[e.RowIndex];

                if (item.IsUnknown)
                {
                    foreColor = DefaultSettings.CellUnknownGoodColor;
                }

                // Descriptive and total columns are always locked, whatever the column settings
                // say.
                if (colArtCode.Index == e.ColumnIndex || colArtName.Index == e.ColumnIndex
                    || colPackName.Index == e.ColumnIndex || colUnitName.Index == e.ColumnIndex
                    || colSumTotal.Index == e.ColumnIndex || colSumTotalVAT.Index == e.ColumnIndex
                    || colDocItemNum.Index == e.ColumnIndex)
                {
                    backColor = readonlyColor;
                    isReadOnly = true;
                }

                // The condition reads (zero quantity and price column) or (no permission and price
                // column). For example, a row with quantity 0 locks Price, PriceVAT, Sum and
                // SumVAT even for a user who holds SyncDocPrice.
                if (item.PackQuantity.Amount == 0 && IsPriceColumn(e.ColumnIndex)
                    || !canChangePrice && IsPriceColumn(e.ColumnIndex))
                {
                    backColor = readonlyColor;
                    isReadOnly = true;
                }
            }
            ctlGoods[e.ColumnIndex, e.RowIndex].Style.ForeColor = foreColor;
            ctlGoods[e.ColumnIndex, e.RowIndex].Style.BackColor = backColor;
            ctlGoods[e.ColumnIndex, e.RowIndex].ReadOnly = isReadOnly;
        }

        /// <summary>
        /// The four price and sum columns. The discount column is not one of them.
        /// </summary>
        private bool IsPriceColumn(int columnIndex)
        {
            if (colPrice.Index == columnIndex || colPriceVAT.Index == columnIndex
                || colSum.Index == columnIndex || colSumVAT.Index == columnIndex)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The number and date handlers are attached here rather than in InitializeComponent. Init
        /// fills those controls before Show raises Load, so the initial fill does not write back
        /// into the document.
        /// </summary>
        private void BillToPayForm_Load(object sender, EventArgs e)
        {
            UpdateButtons();

            ctlDocNum.TextChanged += new EventHandler(ctlDocNum_TextChanged);
            ctlDocDate.ValueChanged += new EventHandler(ctlDocDate_ValueChanged);
        }

        /// <summary>
        /// Runs in order: the CloseDoc permission demand, CanSave, Close validation, a confirmation
        /// if tasks are still open, and a final confirmation. Only then does it close the document.
        /// A new document is logged as created before it is logged as closed, and the form then
        /// becomes read-only.
        /// </summary>
        private void btnCloseDoc_Click(object sender, EventArgs e)
        {
            try
            {
                Program.UserSession.DemandPermission(GetDocument(), Permission.CloseDoc);
                if (!CanSave(true))
                {
                    return;
                }
                if (!ValidateData(ValidateType.Close))
                {
                    return;
                }
                if (DocumentHelper.HasOpenedTask(GetDocument()))
                {
                    if (MPMessage.YesNoWarning(CultureStrings.WarnCloseDocHasOpenedTasks) != DialogResult.Yes)
                    {
                        return;
                    }
                }
                string mes = String.Format(CultureStrings.AskDocCloseForSync, GetDocument().DocName,
                    GetDocument().DocNumber);
                if (MPMessage.YesNoWarning(mes) != DialogResult.Yes)
                {
                    return;
                }
                GetDocument().Close();
                if (isNewDocument)
                {
                    documentCreated = true;
                }
                if (DocumentCreated)
                {
                    LogActionHelper.LogDocumentCreated(Document.DocID, Document.SArea.SAreaID);
                }
                LogActionHelper.LogDocumentClosed(Document.DocID, Document.SArea.SAreaID);
                isReadonly = true;
                UpdateGUI();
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

        private void btnTask_Click(object sender, EventArgs e)
        {
            try
            {
                TaskForm form = new TaskForm();
                form.Execute(document as ITaskProvider, true);
            }
            catch (DocumentException exc)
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

        /// <summary>
        /// Flips showTask and applies it to every task column, switching the tooltip and icon to
        /// match. When the grid has no current cell, ProcessLeftKey is called on it.
        /// </summary>
        private void btnShowTasks_Click(object sender, EventArgs e)
        {
            try
            {
                if (!hasImportedTask)
                {
                    return;
                }
                showTask = !showTask;
                if (showTask)
                {
                    btnShowTasks.ToolTipText = CultureStrings.HideUserTaskResults;
                    btnShowTasks.Image = ImageResources.CloseTaskList;
                }
                else
                {
                    btnShowTasks.ToolTipText = CultureStrings.ShowUserTaskResults;
                    btnShowTasks.Image = ImageResources.OpenTaskList;
                }
                foreach (DataGridViewTextBoxColumn col in taskColumns)
                {
                    col.Visible = showTask;
                }
                if (ctlGoods.CurrentCell == null)
                {
                    ctlGoods.ProcessLeftKey();
                }
            }
            catch (DocumentException exc)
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

        /// <summary>
        /// Each keystroke writes the trimmed number into the document. If the document rejects it,
        /// SetHeaderData puts the stored number back into the text box.
        /// </summary>
        private void ctlDocNum_TextChanged(object sender, EventArgs e)
        {
            try
            {
                GetDocument().DocNumber = ctlDocNum.Text.Trim();
                UpdateCaption();
                UpdateButtons();
            }
            catch (DocumentException exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowWarning(exc.Message);
                SetHeaderData();
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
                SetHeaderData();
            }
        }

        /// <summary>
        /// Only the date part is stored, so the picker's time of day is dropped.
        /// </summary>
        private void ctlDocDate_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                GetDocument().DocDate = ctlDocDate.Value.Date;
            }
            catch (DocumentException exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowWarning(exc.Message);
                SetHeaderData();
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
                SetHeaderData();
            }
        }

        /// <summary>
        /// Item errors are checked first. On Close a zero price is an error. On Save it only
        /// triggers a question, and only while askZerroPrice is set. For example, saving through OK
        /// asks about a zero price, while btnSave_Click does not.
        /// </summary>
        private bool ValidateData(ValidateType validateType)
        {
            bool hasZerroPrice = false;
            if (!ValidateItems(validateType, out hasZerroPrice))
            {
                return false;
            }

            if (hasZerroPrice && validateType == ValidateType.Close)
            {
                MPMessage.ShowWarning(CultureStrings.DocItemZerroPrice);
                return false;
            }

            if (askZerroPrice)
            {
                if (hasZerroPrice && validateType == ValidateType.Save)
                {
                    if (MPMessage.YesNoWarning(CultureStrings.AskDocItemZerroPrice) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the quantity of the first item in the task's document with this pack ID, or a
        /// new Quantity when the task has none.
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
        /// Grid data errors never throw. Document and permission errors appear as warnings and
        /// anything else as an unknown error.
        /// </summary>
        private void ctlGoods_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            if (e.Exception is DocumentException || e.Exception is PermissionException)
            {
                MPMessage.ShowWarning(e.Exception.Message);
            }
            else
            {
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e.Exception);
            }
        }

        /// <summary>
        /// The print is logged only after PrintBillToPay returns without an exception. A missing
        /// file is reported as a warning rather than an unknown error.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (!CanPrint(true))
            {
                return;
            }

            try
            {
                ReportsProvider.PrintBillToPay(this, GetDocument());
                LogActionHelper.LogDocumentPrinted(Document.DocID, Document.SArea.SAreaID);
            }
            catch (System.IO.FileNotFoundException exc)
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

        /// <summary>
        /// If the chosen SArea belongs to a different firm, a new document number is made for that
        /// firm before the SArea is assigned. When no price level is set yet, the SArea's default
        /// is applied with prices reset. The finally block refreshes the header in every case.
        /// </summary>
        private void btnSelectSArea_Click(object sender, EventArgs e)
        {
            try
            {
                SAreaForm form = new SAreaForm();
                if (GetDocument().SArea != null)
                {
                    form.SArea = GetDocument().SArea;
                }
                if (form.Execute(SAreaForm.ModeType.SelectMode) != DialogResult.OK)
                {
                    return;
                }
                if (GetDocument().Firm != form.SArea.Firm)
                {
                    GetDocument().DocNumber = Document.CreateDocumentNumber(Program.UserSession,
                        form.SArea.Firm, GetDocument().DocType, GetDocument().DocDate);
                }
                GetDocument().SArea = form.SArea;

                if (GetDocument().PrcLevel == null && GetDocument().SArea.DefaultAlivePrcLevel != null)
                {
                    GetDocument().SetPrcLevel(GetDocument().SArea.DefaultAlivePrcLevel, true);
                }
            }
            catch (DocumentException exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowWarning(exc.Message);
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
            }
            finally
            {
                SetHeaderData();
            }
        }

        /// <summary>
        /// Needs an SArea first. Choosing the same level does nothing. When items exist, Yes resets
        /// their prices, No keeps them and Cancel aborts. The finally block refreshes the header,
        /// totals and grid even after an error or a cancel.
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
                PrcLevelForm form = new PrcLevelForm();
                if (GetDocument().PrcLevel != null)
                {
                    form.PrcLevel = GetDocument().PrcLevel;
                }
                if (form.Execute(GetDocument().SArea, PrcLevelForm.ModeType.SelectMode) != DialogResult.OK)
                {
                    return;
                }
                if (form.PrcLevel == GetDocument().PrcLevel)
                {
                    return;
                }
                bool resetPrice = false;
                if (GetDocument().DocumentItems.Count > 0)
                {
                    DialogResult result = MPMessage.YesNoCancelQuestion(CultureStrings.AskPrcLevelResetPrice);
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                    resetPrice = result == DialogResult.Yes;
                }
                GetDocument().SetPrcLevel(form.PrcLevel, resetPrice);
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
            finally
            {
                SetHeaderData();
                SetDocumentSum();
                goodsBiSource.CurrencyManager.Refresh();
            }
        }

        /// <summary>
        /// Applies the current price level again with reset set to true, after a Yes/No question.
        /// There must be a price level and at least one item, or nothing happens.
        /// </summary>
        private void btnSyncPrcLevel_Click(object sender, EventArgs e)
        {
            try
            {
                if (GetDocument().PrcLevel == null || GetDocument().DocumentItems.Count == 0)
                {
                    return;
                }
                DialogResult result = MPMessage.YesNoQuestion(CultureStrings.AskPrcLevelRecalculate);
                if (result != DialogResult.Yes)
                {
                    return;
                }
                GetDocument().SetPrcLevel(GetDocument().PrcLevel, true);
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
            finally
            {
                SetDocumentSum();
                goodsBiSource.CurrencyManager.Refresh();
            }
        }

        /// <summary>
        /// F7 searches even in read-only mode. Delete and Insert act only with no modifier keys.
        /// F12 acts with any modifiers unless the form is read-only. SuppressKeyPress stops the
        /// grid from handling a key that was used here.
        /// </summary>
        private void ctlGoods_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F7)
            { // поиск
                FindArtInDoc();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Delete && e.Modifiers == Keys.None && !isReadonly)
            { // удаление позиции
                OnDelGood();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Insert && e.Modifiers == Keys.None && !isReadonly)
            { // добавление позиции
                OnNewGood(ArticleForm.BrowseType.SearchOne);
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.F12 && !isReadonly)
            { // подбор товаров
                OnNewGood(ArticleForm.BrowseType.SearchGroup);
                e.SuppressKeyPress = true;
            }
        }

        private void BillToPayForm_Shown(object sender, EventArgs e)
        {
            ctlGoods.Focus();
        }

        /// <summary>
        /// Needs an SArea. The choice list holds the warehouses of the SArea's firm, with the
        /// SArea's own warehouse put first when it is not already in that list.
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

                // The array is copied into a List so that the SArea's warehouse can be inserted at
                // the front.
                List<Warehouse> wrhList = new List<Warehouse>(GetDocument().SArea.Firm.LoadWarehouses());

                if (GetDocument().SArea.Warehouse != null && !wrhList.Contains(GetDocument().SArea.Warehouse))
                {
                    wrhList.Insert(0, GetDocument().SArea.Warehouse);
                }
                WarehouseForm form = new WarehouseForm();
                if (GetDocument().Warehouse != null)
                {
                    form.Warehouse = GetDocument().Warehouse;
                }
                if (form.Execute(WarehouseForm.ModeType.SelectMode, wrhList.ToArray()) != DialogResult.OK)
                {
                    return;
                }
                GetDocument().Warehouse = form.Warehouse;
            }
            catch (DocumentException exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowWarning(exc.Message);
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
            }
            finally
            {
                SetHeaderData();
            }
        }

        /// <summary>
        /// Cancelling the dialog leaves the comment unchanged. On OK the comment is written to the
        /// document and shown in the read-only text box.
        /// </summary>
        private void btnSetComment_Click(object sender, EventArgs e)
        {
            CommentForm form = new CommentForm();
            form.Comment = Document.Comment;
            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            Document.Comment = form.Comment;
            ctlComment.Text = form.Comment;
        }

        /// <summary>
        /// Saves without closing the form and without the zero-price question. The finally block
        /// restores askZerroPrice, so OK and other saves still ask.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                askZerroPrice = false;
                if (!Save())
                {
                    return;
                }
                UpdateButtons();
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
            finally
            {
                askZerroPrice = true;
            }
        }

        /// <summary>
        /// Disposes the component container, which holds goodsBiSource, and then lets the base form
        /// dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and attaches most handlers. The order of the grid
        /// columns set here fixes the indexes that Init relies on when it inserts task columns
        /// after the third column.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BillToPayForm));
            panelBottom = new Panel();
            btnSave = new Button();
            lblDiscountSum = new Label();
            lblTotalVAT = new Label();
            lblSumTotalVAT = new Label();
            lblSumTotal = new Label();
            btnCancel = new Button();
            btnOK = new Button();
            panelGrid = new Panel();
            ctlGoods = new DocDataGridView();
            colDocItemNum = new DataGridViewTextBoxColumn();
            colArtCode = new DataGridViewTextBoxColumn();
            colArtName = new DataGridViewTextBoxColumn();
            colPackName = new DataGridViewTextBoxColumn();
            colUnitName = new DataGridViewTextBoxColumn();
            colQuantity = new DataGridViewQuantityColumn();
            colPrice = new DataGridViewMoneyColumn();
            colPriceVAT = new DataGridViewMoneyColumn();
            colSum = new DataGridViewMoneyColumn();
            colSumVAT = new DataGridViewMoneyColumn();
            colDiscSum = new DataGridViewMoneyColumn();
            colSumTotal = new DataGridViewMoneyColumn();
            colSumTotalVAT = new DataGridViewMoneyColumn();
            goodsBiSource = new BindingSource(components);
            toolStrip = new ToolStrip();
            btnNewGood = new ToolStripButton();
            btnChooseGoods = new ToolStripButton();
            btnDelGood = new ToolStripButton();
            btnFindArtInDoc = new ToolStripButton();
            toolStripSeparator4 = new ToolStripSeparator();
            btnSyncPrcLevel = new ToolStripButton();
            toolStripSeparator3 = new ToolStripSeparator();
            btnPrint = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            btnShowTasks = new ToolStripButton();
            btnTask = new ToolStripButton();
            toolStripSeparator2 = new ToolStripSeparator();
            btnCloseDoc = new ToolStripButton();
            btnSelectSArea = new Button();
            ctlSArea = new TextBox();
            label8 = new Label();
            ctlExpenditureNum = new TextBox();
            ctlCompany = new TextBox();
            lblExpenditureNum = new Label();
            btnSelectCompany = new Button();
            label7 = new Label();
            ctlWarehouse = new TextBox();
            label6 = new Label();
            ctlFirm = new TextBox();
            label5 = new Label();
            ctlDocDate = new DateTimePicker();
            ctlDocNum = new TextBox();
            label2 = new Label();
            label1 = new Label();
            ctlPrcLevel = new TextBox();
            btnSelectPrcLevel = new Button();
            label3 = new Label();
            btnSelectWarehouse = new Button();
            ctlComment = new TextBox();
            label4 = new Label();
            btnSetComment = new Button();
            panelTop.SuspendLayout();
            panelHeader.SuspendLayout();
            panelBottom.SuspendLayout();
            panelGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ctlGoods).BeginInit();
            ((System.ComponentModel.ISupportInitialize)goodsBiSource).BeginInit();
            toolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // panelTop
            // 
            panelTop.Size = new Size(742, 187);
            // 
            // panelHeader
            // 
            panelHeader.Controls.Add(btnSetComment);
            panelHeader.Controls.Add(ctlComment);
            panelHeader.Controls.Add(label4);
            panelHeader.Controls.Add(btnSelectWarehouse);
            panelHeader.Controls.Add(ctlPrcLevel);
            panelHeader.Controls.Add(btnSelectPrcLevel);
            panelHeader.Controls.Add(label3);
            panelHeader.Controls.Add(btnSelectSArea);
            panelHeader.Controls.Add(ctlSArea);
            panelHeader.Controls.Add(label8);
            panelHeader.Controls.Add(ctlExpenditureNum);
            panelHeader.Controls.Add(ctlCompany);
            panelHeader.Controls.Add(lblExpenditureNum);
            panelHeader.Controls.Add(btnSelectCompany);
            panelHeader.Controls.Add(label7);
            panelHeader.Controls.Add(ctlWarehouse);
            panelHeader.Controls.Add(label6);
            panelHeader.Controls.Add(ctlFirm);
            panelHeader.Controls.Add(label5);
            panelHeader.Controls.Add(ctlDocDate);
            panelHeader.Controls.Add(ctlDocNum);
            panelHeader.Controls.Add(label2);
            panelHeader.Controls.Add(label1);
            panelHeader.Size = new Size(740, 165);
            panelHeader.TabIndex = 0;
            // 
            // panelBottom
            // 
            panelBottom.Controls.Add(btnSave);
            panelBottom.Controls.Add(lblDiscountSum);
            panelBottom.Controls.Add(lblTotalVAT);
            panelBottom.Controls.Add(lblSumTotalVAT);
            panelBottom.Controls.Add(lblSumTotal);
            panelBottom.Controls.Add(btnCancel);
            panelBottom.Controls.Add(btnOK);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Location = new Point(0, 363);
            panelBottom.Name = "panelBottom";
            panelBottom.Size = new Size(742, 110);
            panelBottom.TabIndex = 4;
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSave.Enabled = false;
            btnSave.Image = (Image)resources.GetObject("btnSave.Image");
            btnSave.ImageAlign = ContentAlignment.MiddleLeft;
            btnSave.Location = new Point(352, 69);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(125, 34);
            btnSave.TabIndex = 0;
            btnSave.Text = "Сохранить";
            btnSave.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // lblDiscountSum
            // 
            lblDiscountSum.AutoSize = true;
            lblDiscountSum.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            lblDiscountSum.Location = new Point(19, 81);
            lblDiscountSum.Name = "lblDiscountSum";
            lblDiscountSum.Size = new Size(156, 16);
            lblDiscountSum.TabIndex = 13;
            lblDiscountSum.Text = "Сумма скидки: 0 грн";
            lblDiscountSum.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTotalVAT
            // 
            lblTotalVAT.AutoSize = true;
            lblTotalVAT.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            lblTotalVAT.Location = new Point(85, 32);
            lblTotalVAT.Name = "lblTotalVAT";
            lblTotalVAT.Size = new Size(94, 18);
            lblTotalVAT.TabIndex = 12;
            lblTotalVAT.Text = "НДС: 0 грн";
            lblTotalVAT.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSumTotalVAT
            // 
            lblSumTotalVAT.AutoSize = true;
            lblSumTotalVAT.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            lblSumTotalVAT.Location = new Point(13, 55);
            lblSumTotalVAT.Name = "lblSumTotalVAT";
            lblSumTotalVAT.Size = new Size(166, 18);
            lblSumTotalVAT.TabIndex = 11;
            lblSumTotalVAT.Text = "Сумма с НДС: 0 грн";
            lblSumTotalVAT.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSumTotal
            // 
            lblSumTotal.AutoSize = true;
            lblSumTotal.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            lblSumTotal.Location = new Point(8, 10);
            lblSumTotal.Name = "lblSumTotal";
            lblSumTotal.Size = new Size(167, 16);
            lblSumTotal.TabIndex = 10;
            lblSumTotal.Text = "Сумма без НДС: 0 грн";
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Image = (Image)resources.GetObject("btnCancel.Image");
            btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            btnCancel.Location = new Point(614, 69);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(125, 34);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Отменить";
            btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Enabled = false;
            btnOK.Image = (Image)resources.GetObject("btnOK.Image");
            btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            btnOK.Location = new Point(483, 69);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(125, 34);
            btnOK.TabIndex = 1;
            btnOK.Text = "Готово";
            btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // panelGrid
            // 
            panelGrid.Controls.Add(ctlGoods);
            panelGrid.Controls.Add(toolStrip);
            panelGrid.Dock = DockStyle.Fill;
            panelGrid.Location = new Point(0, 187);
            panelGrid.Name = "panelGrid";
            panelGrid.Size = new Size(742, 176);
            panelGrid.TabIndex = 5;
            // 
            // ctlGoods
            // 
            ctlGoods.AllowUserToAddRows = false;
            ctlGoods.AllowUserToDeleteRows = false;
            ctlGoods.AllowUserToResizeRows = false;
            ctlGoods.AutoGenerateColumns = false;
            ctlGoods.BackgroundColor = Color.White;
            ctlGoods.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            ctlGoods.Columns.AddRange(new DataGridViewColumn[] {
                colDocItemNum,
                colArtCode,
                colArtName,
                colPackName,
                colUnitName,
                colQuantity,
                colPrice,
                colPriceVAT,
                colSum,
                colSumVAT,
                colDiscSum,
                colSumTotal,
                colSumTotalVAT});
            ctlGoods.DataSource = goodsBiSource;
            ctlGoods.Dock = DockStyle.Fill;
            ctlGoods.Location = new Point(0, 31);
            ctlGoods.MultiSelect = false;
            ctlGoods.Name = "ctlGoods";
            ctlGoods.RowHeadersWidth = 15;
            ctlGoods.SelectionMode = DataGridViewSelectionMode.CellSelect;
            ctlGoods.Size = new Size(742, 145);
            ctlGoods.TabIndex = 0;
            ctlGoods.KeyDown += new KeyEventHandler(ctlGoods_KeyDown);
            ctlGoods.CellFormatting += new DataGridViewCellFormattingEventHandler(ctlGoods_CellFormatting);
            ctlGoods.CellEndEdit += new DataGridViewCellEventHandler(ctlGoods_CellEndEdit);
            ctlGoods.DataError += new DataGridViewDataErrorEventHandler(ctlGoods_DataError);
            // 
            // colDocItemNum
            // 
            colDocItemNum.DataPropertyName = "DocItemNum";
            colDocItemNum.Frozen = true;
            colDocItemNum.HeaderText = "№";
            colDocItemNum.Name = "colDocItemNum";
            colDocItemNum.ReadOnly = true;
            colDocItemNum.Width = 60;
            // 
            // colArtCode
            // 
            colArtCode.DataPropertyName = "ArtCode";
            colArtCode.Frozen = true;
            colArtCode.HeaderText = "Код";
            colArtCode.Name = "colArtCode";
            colArtCode.ReadOnly = true;
            colArtCode.Width = 80;
            // 
            // colArtName
            // 
            colArtName.DataPropertyName = "ArtName";
            colArtName.Frozen = true;
            colArtName.HeaderText = "Наименование товара";
            colArtName.Name = "colArtName";
            colArtName.ReadOnly = true;
            colArtName.Width = 200;
            // 
            // colPackName
            // 
            colPackName.DataPropertyName = "PackName";
            colPackName.HeaderText = "Упаковка";
            colPackName.Name = "colPackName";
            colPackName.ReadOnly = true;
            // 
            // colUnitName
            // 
            colUnitName.DataPropertyName = "UnitName";
            colUnitName.HeaderText = "Ед. изм.";
            colUnitName.Name = "colUnitName";
            colUnitName.ReadOnly = true;
            colUnitName.Width = 80;
            // 
            // colQuantity
            // 
            colQuantity.DataPropertyName = "PackQuantity";
            colQuantity.HeaderText = "Кол-во";
            colQuantity.Name = "colQuantity";
            colQuantity.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // colPrice
            // 
            colPrice.DataPropertyName = "Price";
            colPrice.HeaderText = "Цена-";
            colPrice.Name = "colPrice";
            colPrice.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // colPriceVAT
            // 
            colPriceVAT.DataPropertyName = "PriceVAT";
            colPriceVAT.HeaderText = "Цена+";
            colPriceVAT.Name = "colPriceVAT";
            colPriceVAT.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // colSum
            // 
            colSum.DataPropertyName = "Sum";
            colSum.HeaderText = "Сумма б/с-";
            colSum.Name = "colSum";
            colSum.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // colSumVAT
            // 
            colSumVAT.DataPropertyName = "SumVAT";
            colSumVAT.HeaderText = "Сумма б/с+";
            colSumVAT.Name = "colSumVAT";
            colSumVAT.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // colDiscSum
            // 
            colDiscSum.DataPropertyName = "Discount";
            colDiscSum.HeaderText = "Сумма скидки";
            colDiscSum.Name = "colDiscSum";
            colDiscSum.SortMode = DataGridViewColumnSortMode.Automatic;
            colDiscSum.Width = 105;
            // 
            // colSumTotal
            // 
            colSumTotal.DataPropertyName = "SumTotal";
            colSumTotal.HeaderText = "Сумма-";
            colSumTotal.Name = "colSumTotal";
            colSumTotal.ReadOnly = true;
            colSumTotal.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // colSumTotalVAT
            // 
            colSumTotalVAT.DataPropertyName = "SumTotalVAT";
            colSumTotalVAT.HeaderText = "Сумма+";
            colSumTotalVAT.Name = "colSumTotalVAT";
            colSumTotalVAT.ReadOnly = true;
            colSumTotalVAT.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // toolStrip
            // 
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.ImageScalingSize = new Size(24, 24);
            toolStrip.Items.AddRange(new ToolStripItem[] {
                btnNewGood,
                btnChooseGoods,
                btnDelGood,
                btnFindArtInDoc,
                toolStripSeparator4,
                btnSyncPrcLevel,
                toolStripSeparator3,
                btnPrint,
                toolStripSeparator1,
                btnShowTasks,
                btnTask,
                toolStripSeparator2,
                btnCloseDoc});
            toolStrip.Location = new Point(0, 0);
            toolStrip.Name = "toolStrip";
            toolStrip.Size = new Size(742, 31);
            toolStrip.TabIndex = 2;
            toolStrip.Text = "toolStrip1";
            // 
            // btnNewGood
            // 
            btnNewGood.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnNewGood.Image = (Image)resources.GetObject("btnNewGood.Image");
            btnNewGood.ImageTransparentColor = Color.Magenta;
            btnNewGood.Name = "btnNewGood";
            btnNewGood.Size = new Size(28, 28);
            btnNewGood.Text = "toolStripButton1";
            btnNewGood.ToolTipText = "Добавить товар (Ins)";
            btnNewGood.Click += new EventHandler(btnNewGood_Click);
            // 
            // btnChooseGoods
            // 
            btnChooseGoods.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnChooseGoods.Image = (Image)resources.GetObject("btnChooseGoods.Image");
            btnChooseGoods.ImageTransparentColor = Color.Magenta;
            btnChooseGoods.Name = "btnChooseGoods";
            btnChooseGoods.Size = new Size(28, 28);
            btnChooseGoods.Text = "toolStripButton1";
            btnChooseGoods.ToolTipText = "Подбор товаров (F12)";
            btnChooseGoods.Click += new EventHandler(btnChooseGoods_Click);
            // 
            // btnDelGood
            // 
            btnDelGood.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnDelGood.Image = (Image)resources.GetObject("btnDelGood.Image");
            btnDelGood.ImageTransparentColor = Color.Magenta;
            btnDelGood.Name = "btnDelGood";
            btnDelGood.Size = new Size(28, 28);
            btnDelGood.Text = "toolStripButton3";
            btnDelGood.ToolTipText = "Удалить выбранный товар (Del)";
            btnDelGood.Click += new EventHandler(btnDelGood_Click);
            // 
            // btnFindArtInDoc
            // 
            btnFindArtInDoc.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnFindArtInDoc.Image = (Image)resources.GetObject("btnFindArtInDoc.Image");
            btnFindArtInDoc.ImageTransparentColor = Color.Magenta;
            btnFindArtInDoc.Name = "btnFindArtInDoc";
            btnFindArtInDoc.Size = new Size(28, 28);
            btnFindArtInDoc.Text = "toolStripButton1";
            btnFindArtInDoc.ToolTipText = "Поиск товара в фактуре (F7)";
            btnFindArtInDoc.Click += new EventHandler(btnFindArtInDoc_Click);
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new Size(6, 31);
            // 
            // btnSyncPrcLevel
            // 
            btnSyncPrcLevel.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnSyncPrcLevel.Image = (Image)resources.GetObject("btnSyncPrcLevel.Image");
            btnSyncPrcLevel.ImageTransparentColor = Color.Magenta;
            btnSyncPrcLevel.Name = "btnSyncPrcLevel";
            btnSyncPrcLevel.Size = new Size(28, 28);
            btnSyncPrcLevel.Text = "toolStripButton1";
            btnSyncPrcLevel.ToolTipText = "Установить цены согласно текущему уровню цен";
            btnSyncPrcLevel.Click += new EventHandler(btnSyncPrcLevel_Click);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new Size(6, 31);
            // 
            // btnPrint
            // 
            btnPrint.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnPrint.Image = (Image)resources.GetObject("btnPrint.Image");
            btnPrint.ImageTransparentColor = Color.Magenta;
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new Size(28, 28);
            btnPrint.Text = "toolStripButton1";
            btnPrint.ToolTipText = "Печать документа";
            btnPrint.Click += new EventHandler(btnPrint_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(6, 31);
            // 
            // btnShowTasks
            // 
            btnShowTasks.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnShowTasks.Image = ImageResources.OpenTaskList;
            btnShowTasks.ImageTransparentColor = Color.Magenta;
            btnShowTasks.Name = "btnShowTasks";
            btnShowTasks.Size = new Size(28, 28);
            btnShowTasks.Text = "toolStripButton1";
            btnShowTasks.ToolTipText = "Отобразить результаты заданий пользователей";
            btnShowTasks.Click += new EventHandler(btnShowTasks_Click);
            // 
            // btnTask
            // 
            btnTask.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnTask.Image = (Image)resources.GetObject("btnTask.Image");
            btnTask.ImageTransparentColor = Color.Magenta;
            btnTask.Name = "btnTask";
            btnTask.Size = new Size(28, 28);
            btnTask.Text = "toolStripButton1";
            btnTask.ToolTipText = "Задания по текущему документу";
            btnTask.Click += new EventHandler(btnTask_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(6, 31);
            // 
            // btnCloseDoc
            // 
            btnCloseDoc.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnCloseDoc.Image = (Image)resources.GetObject("btnCloseDoc.Image");
            btnCloseDoc.ImageTransparentColor = Color.Magenta;
            btnCloseDoc.Name = "btnCloseDoc";
            btnCloseDoc.Size = new Size(28, 28);
            btnCloseDoc.Text = "toolStripButton1";
            btnCloseDoc.ToolTipText = "Выполняет закрытие документа для синхронизации";
            btnCloseDoc.Click += new EventHandler(btnCloseDoc_Click);
            // 
            // btnSelectSArea
            // 
            btnSelectSArea.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectSArea.FlatStyle = FlatStyle.Popup;
            btnSelectSArea.Location = new Point(702, 7);
            btnSelectSArea.Name = "btnSelectSArea";
            btnSelectSArea.Size = new Size(31, 20);
            btnSelectSArea.TabIndex = 4;
            btnSelectSArea.Text = "...";
            btnSelectSArea.UseVisualStyleBackColor = true;
            btnSelectSArea.Click += new EventHandler(btnSelectSArea_Click);
            // 
            // ctlSArea
            // 
            ctlSArea.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ctlSArea.BorderStyle = BorderStyle.FixedSingle;
            ctlSArea.Location = new Point(458, 7);
            ctlSArea.MaxLength = 20;
            ctlSArea.Name = "ctlSArea";
            ctlSArea.ReadOnly = true;
            ctlSArea.Size = new Size(245, 20);
            ctlSArea.TabIndex = 3;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            label8.ForeColor = Color.Maroon;
            label8.Location = new Point(328, 9);
            label8.Name = "label8";
            label8.Size = new Size(134, 13);
            label8.TabIndex = 101;
            label8.Text = "Торговая площадка: ";
            label8.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ctlExpenditureNum
            // 
            ctlExpenditureNum.BorderStyle = BorderStyle.FixedSingle;
            ctlExpenditureNum.Location = new Point(126, 65);
            ctlExpenditureNum.MaxLength = 20;
            ctlExpenditureNum.Name = "ctlExpenditureNum";
            ctlExpenditureNum.ReadOnly = true;
            ctlExpenditureNum.Size = new Size(133, 20);
            ctlExpenditureNum.TabIndex = 2;
            // 
            // ctlCompany
            // 
            ctlCompany.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ctlCompany.BorderStyle = BorderStyle.FixedSingle;
            ctlCompany.Location = new Point(459, 84);
            ctlCompany.MaxLength = 20;
            ctlCompany.Name = "ctlCompany";
            ctlCompany.ReadOnly = true;
            ctlCompany.Size = new Size(244, 20);
            ctlCompany.TabIndex = 8;
            // 
            // lblExpenditureNum
            // 
            lblExpenditureNum.AutoSize = true;
            lblExpenditureNum.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            lblExpenditureNum.ForeColor = Color.Black;
            lblExpenditureNum.Location = new Point(21, 69);
            lblExpenditureNum.Name = "lblExpenditureNum";
            lblExpenditureNum.Size = new Size(103, 13);
            lblExpenditureNum.TabIndex = 100;
            lblExpenditureNum.Text = "Номер расходной: ";
            lblExpenditureNum.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnSelectCompany
            // 
            btnSelectCompany.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectCompany.FlatStyle = FlatStyle.Popup;
            btnSelectCompany.Location = new Point(702, 84);
            btnSelectCompany.Name = "btnSelectCompany";
            btnSelectCompany.Size = new Size(31, 20);
            btnSelectCompany.TabIndex = 9;
            btnSelectCompany.Text = "...";
            btnSelectCompany.UseVisualStyleBackColor = true;
            btnSelectCompany.Click += new EventHandler(btnSelectCompany_Click);
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            label7.ForeColor = Color.Maroon;
            label7.Location = new Point(380, 87);
            label7.Name = "label7";
            label7.Size = new Size(83, 13);
            label7.TabIndex = 99;
            label7.Text = "Контрагент: ";
            label7.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ctlWarehouse
            // 
            ctlWarehouse.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ctlWarehouse.BorderStyle = BorderStyle.FixedSingle;
            ctlWarehouse.Location = new Point(458, 58);
            ctlWarehouse.MaxLength = 20;
            ctlWarehouse.Name = "ctlWarehouse";
            ctlWarehouse.ReadOnly = true;
            ctlWarehouse.Size = new Size(245, 20);
            ctlWarehouse.TabIndex = 6;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            label6.ForeColor = Color.Maroon;
            label6.Location = new Point(411, 60);
            label6.Name = "label6";
            label6.Size = new Size(51, 13);
            label6.TabIndex = 98;
            label6.Text = "Склад: ";
            label6.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ctlFirm
            // 
            ctlFirm.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ctlFirm.BorderStyle = BorderStyle.FixedSingle;
            ctlFirm.Location = new Point(458, 32);
            ctlFirm.MaxLength = 20;
            ctlFirm.Name = "ctlFirm";
            ctlFirm.ReadOnly = true;
            ctlFirm.Size = new Size(245, 20);
            ctlFirm.TabIndex = 5;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            label5.ForeColor = Color.Maroon;
            label5.Location = new Point(405, 34);
            label5.Name = "label5";
            label5.Size = new Size(57, 13);
            label5.TabIndex = 97;
            label5.Text = "Фирма: ";
            label5.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ctlDocDate
            // 
            ctlDocDate.Format = DateTimePickerFormat.Short;
            ctlDocDate.Location = new Point(126, 35);
            ctlDocDate.Name = "ctlDocDate";
            ctlDocDate.Size = new Size(133, 20);
            ctlDocDate.TabIndex = 1;
            // 
            // ctlDocNum
            // 
            ctlDocNum.BorderStyle = BorderStyle.FixedSingle;
            ctlDocNum.Location = new Point(126, 7);
            ctlDocNum.MaxLength = 30;
            ctlDocNum.Name = "ctlDocNum";
            ctlDocNum.Size = new Size(133, 20);
            ctlDocNum.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            label2.ForeColor = Color.Maroon;
            label2.Location = new Point(17, 38);
            label2.Name = "label2";
            label2.Size = new Size(112, 13);
            label2.TabIndex = 96;
            label2.Text = "Дата документа: ";
            label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            label1.ForeColor = Color.Maroon;
            label1.Location = new Point(8, 10);
            label1.Name = "label1";
            label1.Size = new Size(121, 13);
            label1.TabIndex = 95;
            label1.Text = "Номер документа: ";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ctlPrcLevel
            // 
            ctlPrcLevel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ctlPrcLevel.BorderStyle = BorderStyle.FixedSingle;
            ctlPrcLevel.Location = new Point(459, 111);
            ctlPrcLevel.MaxLength = 20;
            ctlPrcLevel.Name = "ctlPrcLevel";
            ctlPrcLevel.ReadOnly = true;
            ctlPrcLevel.Size = new Size(244, 20);
            ctlPrcLevel.TabIndex = 10;
            // 
            // btnSelectPrcLevel
            // 
            btnSelectPrcLevel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectPrcLevel.FlatStyle = FlatStyle.Popup;
            btnSelectPrcLevel.Location = new Point(702, 111);
            btnSelectPrcLevel.Name = "btnSelectPrcLevel";
            btnSelectPrcLevel.Size = new Size(31, 20);
            btnSelectPrcLevel.TabIndex = 11;
            btnSelectPrcLevel.Text = "...";
            btnSelectPrcLevel.UseVisualStyleBackColor = true;
            btnSelectPrcLevel.Click += new EventHandler(btnSelectPrcLevel_Click);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            label3.ForeColor = Color.Maroon;
            label3.Location = new Point(371, 114);
            label3.Name = "label3";
            label3.Size = new Size(91, 13);
            label3.TabIndex = 104;
            label3.Text = "Уровень цен: ";
            label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnSelectWarehouse
            // 
            btnSelectWarehouse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectWarehouse.FlatStyle = FlatStyle.Popup;
            btnSelectWarehouse.Location = new Point(702, 58);
            btnSelectWarehouse.Name = "btnSelectWarehouse";
            btnSelectWarehouse.Size = new Size(31, 20);
            btnSelectWarehouse.TabIndex = 7;
            btnSelectWarehouse.Text = "...";
            btnSelectWarehouse.UseVisualStyleBackColor = true;
            btnSelectWarehouse.Click += new EventHandler(btnSelectWarehouse_Click);
            // 
            // ctlComment
            // 
            ctlComment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ctlComment.BorderStyle = BorderStyle.FixedSingle;
            ctlComment.Location = new Point(126, 139);
            ctlComment.MaxLength = 50;
            ctlComment.Name = "ctlComment";
            ctlComment.ReadOnly = true;
            ctlComment.Size = new Size(577, 20);
            ctlComment.TabIndex = 12;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            label4.ForeColor = Color.Black;
            label4.Location = new Point(37, 142);
            label4.Name = "label4";
            label4.Size = new Size(83, 13);
            label4.TabIndex = 106;
            label4.Text = "Комментарий: ";
            label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnSetComment
            // 
            btnSetComment.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSetComment.FlatStyle = FlatStyle.Popup;
            btnSetComment.Location = new Point(702, 139);
            btnSetComment.Name = "btnSetComment";
            btnSetComment.Size = new Size(31, 20);
            btnSetComment.TabIndex = 13;
            btnSetComment.Text = "...";
            btnSetComment.UseVisualStyleBackColor = true;
            btnSetComment.Click += new EventHandler(btnSetComment_Click);
            // 
            // BillToPayForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(742, 473);
            Controls.Add(panelGrid);
            Controls.Add(panelBottom);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "BillToPayForm";
            Text = "Счет на оплату";
            Shown += new EventHandler(BillToPayForm_Shown);
            FormClosing += new FormClosingEventHandler(BillToPayForm_FormClosing);
            Load += new EventHandler(BillToPayForm_Load);
            Controls.SetChildIndex(panelTop, 0);
            Controls.SetChildIndex(panelBottom, 0);
            Controls.SetChildIndex(panelGrid, 0);
            panelTop.ResumeLayout(false);
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            panelBottom.ResumeLayout(false);
            panelBottom.PerformLayout();
            panelGrid.ResumeLayout(false);
            panelGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ctlGoods).EndInit();
            ((System.ComponentModel.ISupportInitialize)goodsBiSource).EndInit();
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Save checks only price consistency and asks about zero prices. Close also rejects zero
        /// quantities, zero prices and several packs of one article.
        /// </summary>
        private enum ValidateType
        {
            Save = 1,
            Close = 2
        }
    }
}
