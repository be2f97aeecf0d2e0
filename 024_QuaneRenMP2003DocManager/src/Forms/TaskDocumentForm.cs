/*
 * Opens an existing task document in a form for editing or read-only browsing. It shows the
 * document's goods items in a grid bound through a binding source to a local list. The user can
 * add, delete and merge items, match unknown items to real packs, import barcodes from a portable
 * data terminal, save, and finish the task. The document's DocumentItems and the grid list hold
 * the same GoodItem objects, so every structural change updates both, or rebuilds the list with
 * SetBodyData. EditDocument must run first: it sets the form's state flags, and Init,
 * UpdateButtons and the cell formatting all read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Controls;
using QuaneRen.MP2003.DocManager.Wrappers;

namespace QuaneRen.MP2003.DocManager.Forms
{
    /// <summary>
    /// Editor form for TaskDocument instances. Permission to change the goods list comes from the
    /// document's own CanModifyDocGoodsList or from the CanModifyTaskGoodsList permission on the
    /// parent document's type.
    /// </summary>
    internal class TaskDocumentForm : GoodDocumentBaseForm
    {
        /// <summary>
        /// Grid-side mirror of the document's items. It holds the same GoodItem references as
        /// DocumentItems, so an add or remove made in only one of them leaves the grid and the
        /// document out of step.
        /// </summary>
        private SortableBindingList<GoodItem> goodsBiList = new SortableBindingList<GoodItem>();

        /// <summary>
        /// Turning off column generation keeps the grid to the designer columns. Binding the source
        /// to the list here means later Clear and Add calls on the list show up in the grid
        /// directly.
        /// </summary>
        public TaskDocumentForm()
        {
            InitializeComponent();
            ctlGoods.AutoGenerateColumns = false;
            goodsBiSource.DataSource = goodsBiList;
        }

        public override void CreateDocument()
        {
        }

        /// <summary>
        /// Validates the argument, resets the state flags, then chooses between edit and browse
        /// mode before calling Init. The flags must be set first because SetGUIReadonly and
        /// UpdateButtons read isReadonly. A null document raises ArgumentNullException before any
        /// state changes.
        /// </summary>
        public override void EditDocument(Documents.Domain.Document document)
        {
            if (document == null)
                throw new ArgumentNullException("document-parameter is null");

            // Throws for anything that is not a TaskDocument, so every later GetDocument call
            // returns a non-null TaskDocument.
            CheckDocumentType(document);

            // Cancel is the default result, so closing the form without a successful OK reports
            // cancellation.
            DialogResult = DialogResult.Cancel;
            this.document = document;
            extCaption = CultureStrings.CaptionDocEditing;
            documentCreated = false;
            blockedByMe = false;
            isReadonly = false;
            isNewDocument = false;

            // The barcode column is visible only when the document holds unknown items.
            // GetDocument here reads the document assigned just above.
            colBarcode.Visible = GetDocument().HasUnknownDocumentItems;

            // Документ заблокирован кем либо
            if (document.IsReadonly || !Program.UserSession.CheckPermission(document, Permission.EditExistingDocument))
            {
                extCaption = CultureStrings.CaptionDocBrowsing;
                isReadonly = true;
            }
            else
            {
                // The lock is tried only when the user may edit at all. blockedByMe records
                // whether this form holds it. If the lock fails, the form drops to browse mode and
                // tells the user.
                blockedByMe = document.TryBlock();

                if (!blockedByMe)
                {
                    extCaption = CultureStrings.CaptionDocBrowsing;
                    isReadonly = true;

                    MPMessage.ShowInfo(CultureStrings.DocWasBlocked);
                }
            }

            Init();
        }

        /// <summary>
        /// Extension point called by Save inside its try block. Here it always returns true; an
        /// override that returns false stops the save without Save showing any message.
        /// </summary>
        protected virtual bool ValidateItems()
        {
            return true;
        }

        /// <summary>
        /// Header and body are loaded before the read-only state is applied, because SetGUIReadonly
        /// ends with UpdateButtons and a grid refresh that read the loaded data. Show opens the
        /// form modelessly and returns at once.
        /// </summary>
        protected override void Init()
        {
            SetHeaderData();
            SetBodyData();
            SetGUIReadonly(isReadonly);

            Show();
        }

        /// <summary>
        /// In read-only mode Save and OK are hidden and Cancel is relabelled as Close.
        /// UpdateButtons then recomputes the enabled states, and Refresh repaints the grid so that
        /// CellFormatting applies the new per-cell read-only flags.
        /// </summary>
        protected virtual void SetGUIReadonly(bool isReadonly)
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

            this.UpdateButtons();
            ctlGoods.Refresh();
        }
        
        protected override void CheckDocumentType(Document document)
        {
            TaskDocument doc = document as TaskDocument;

            if (doc == null)
                throw new ArgumentException("Invalid document type");
        }

        /// <summary>
        /// Returns false and leaves the form open when it is read-only or when Save fails.
        /// Otherwise it sets OK and closes.
        /// </summary>
        protected virtual bool OnOk()
        {
            if (isReadonly)
                return false;

            if (!Save())
                return false;
            
            DialogResult = DialogResult.OK;
            Close();
            return true;
        }

        /// <summary>
        /// The form stays open unless ConfirmClosing agrees.
        /// </summary>
        protected virtual void OnCancel()
        {
            if (!ConfirmClosing())
                return;

            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Order matters here. The user confirms, the items are merged, the grid list is rebuilt
        /// because merging replaces the item set, the document is saved, and only after a
        /// successful save is the task finished. If the save fails, the merged items stay in the
        /// form but the task is not finished. On success the form switches to read-only.
        /// </summary>
        protected virtual bool OnFinished()
        {
            if (isReadonly)
                return false;
            
            if (MPMessage.YesNoWarning(CultureStrings.AskTaskFinished) != DialogResult.Yes)
                return false;
                
            (GetDocument() as GoodDocument).CompressDocumentItems();
            SetBodyData();
            
            if (!Save())
                return false;   // ошибка при сохранении

            GetDocument().Task.FinishTask();

            isReadonly = true;
            this.SetGUIReadonly(isReadonly);
            return true;
        }

        /// <summary>
        /// The CanSave(true) gate comes first. DocumentException is logged and shown as a plain
        /// warning with its message; any other exception is logged and shown as an unknown error.
        /// Both cases return false. documentCreated is set only when the form was opened for a new
        /// document.
        /// </summary>
        protected override bool Save()
        {
            if (!CanSave(true))
                return false;

            try
            {
                if (!ValidateItems())
                    return false;

                Document doc = GetDocument();
                doc.Save();

                if(isNewDocument)
                    documentCreated = true;

                return true; // всё прошло успешно
            }
            catch (DocumentException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
                return false; // не удалось сохранить изменения
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
                return false; // не удалось сохранить изменения
            }
        }

        /// <summary>
        /// Add, choose and delete need an editable form plus either goods-list permission; delete
        /// also needs a current row. Find depends only on the document having items, so it stays
        /// usable in browse mode. Replace is enabled only for a current unknown item. Save
        /// additionally needs HasChanges, while OK and Finish need only CanSave(false).
        /// </summary>
        protected virtual void UpdateButtons()
        {
            GoodItem currGoodItem = goodsBiSource.Current as GoodItem;

            btnNewGood.Enabled = !isReadonly && (GetDocument().CanModifyDocGoodsList || CheckCanModifyTaskGoodsList());
            btnChooseGoods.Enabled = !isReadonly && (GetDocument().CanModifyDocGoodsList || CheckCanModifyTaskGoodsList());
            btnDelGood.Enabled = currGoodItem != null && !isReadonly && (GetDocument().CanModifyDocGoodsList || CheckCanModifyTaskGoodsList());
            btnFindArtInDoc.Enabled = GetDocument().DocumentItems.Count > 0;
            btnReplaceGoodItem.Enabled = !isReadonly && currGoodItem != null && currGoodItem.IsUnknown;
            btnCompressGoodItems.Enabled = !isReadonly;
            btnReceiveFromPDT.Enabled = !isReadonly;

            btnSave.Enabled = CanSave(false) && GetDocument().HasChanges;
            btnOK.Enabled = CanSave(false);
            btnFinishTask.Enabled = CanSave(false);
        }

        /// <summary>
        /// Filters the picked packs before adding them. When neither permission applies, only packs
        /// already in the document pass, and each rejected pack shows its own warning. Example:
        /// three picks where one pack is new and permission is missing give one warning and two
        /// items passed on. An empty array returns before anything happens.
        /// </summary>
        protected override void AddDocumentItems(PackWrapper[] items)
        {
            if (items.Length == 0)
                return;

            List<PackWrapper> goodItems = new List<PackWrapper>();

            foreach (PackWrapper item in items)
            {
                if (!CheckCanModifyTaskGoodsList() && !GetDocument().CanModifyDocGoodsList && !GetDocument().HasPack(item.Pack.PackID))
                {
                    string errMsg = String.Format(CultureStrings.ModifyTaskGoodsListDenied, item.ArtName, item.Pack.PackName);
                    MPMessage.ShowWarning(errMsg);
                }
                else
                    goodItems.Add(item);
            }

            bool docChanged = FormHelper.AddDocumentItems(GetDocument(), goodsBiList, goodItems.ToArray(), false);

            if (docChanged)
            {
                // After any change, the last row becomes current.
                goodsBiSource.Position = goodsBiSource.Count - 1;
            }

            this.UpdateButtons();
        }

        /// <summary>
        /// Linear search of the bound list for the first row with the pack. On a match that row's
        /// quantity cell becomes current so the user can type the amount straight away. With no
        /// match the selection stays where it was.
        /// </summary>
        protected override void SelectPackQuantity(int packID)
        {
            for (int i = 0; i < goodsBiSource.List.Count; i++)
            {
                GoodItem goodItem = (GoodItem)goodsBiSource.List[i];

                if (packID == goodItem.PackID)
                {
                    goodsBiSource.Position = i;
                    ctlGoods.CurrentCell = ctlGoods[colQuantity.Name, i];
                    break;
                }
            }
        }

        protected override void OnScanFinished()
        {
            ctlGoods.Refresh();
        }

        /// <summary>
        /// The permission is checked against the parent document's type, not the task itself, so
        /// ParentDocument must be set.
        /// </summary>
        protected virtual bool CheckCanModifyTaskGoodsList()
        {
            return Program.UserSession.CheckPermission
                (DocumentHelper.ConvertToPermissionObject(GetDocument().ParentDocument.DocType), Permission.CanModifyTaskGoodsList);
        }

        /// <summary>
        /// Throwing counterpart of CheckCanModifyTaskGoodsList. OnDelGood calls it and catches
        /// PermissionException, showing it as a warning.
        /// </summary>
        protected virtual void DemandCanModifyTaskGoodsList()
        {
            Program.UserSession.DemandPermission
                (DocumentHelper.ConvertToPermissionObject(GetDocument().ParentDocument.DocType), Permission.CanModifyTaskGoodsList);
        }

        /// <summary>
        /// SearchOne is used for a single item and SearchGroup for picking several. A cancelled
        /// dialog changes nothing. Afterwards the first picked pack's quantity cell is selected; if
        /// that pack was filtered out, SelectPackQuantity finds no row for it and the selection
        /// does not move.
        /// </summary>
        private void OnNewGood(ArticleForm.BrowseType browseType)
        {
            if (isReadonly)
                return;

            try
            {
                ArticleForm articleForm = new ArticleForm();

                if (articleForm.Execute(browseType, false, false) != DialogResult.OK)
                    return;

                PackWrapper[] items = articleForm.PackList;

                AddDocumentItems(items);

                if (items.Length > 0)
                {
                    SelectPackQuantity(items[0].Pack.PackID);
                    ctlGoods.Focus();
                }
            }
            catch (DocumentException e)
            {
                Log.Write(e, this);
                MPMessage.ShowWarning(e.Message);
            }
            catch (PermissionException e)
            {
                Log.Write(e, this);
                MPMessage.ShowWarning(e.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Permission is demanded only when the document itself does not allow list changes, and
        /// before the user is asked to confirm. The item is removed from the document and from the
        /// grid list, and the currency manager is refreshed so the grid's current row is
        /// resynchronised.
        /// </summary>
        private void OnDelGood()
        {
            try
            {
                if (isReadonly || goodsBiSource.Current == null)
                    return;

                if (!GetDocument().CanModifyDocGoodsList)
                    DemandCanModifyTaskGoodsList();

                if (MPMessage.YesNoQuestion(CultureStrings.AskDocItemDelete) != DialogResult.Yes)
                    return;

                GoodItem item = goodsBiSource.Current as GoodItem;

                GetDocument().DocumentItems.Remove(item);
                goodsBiList.Remove(item);
                goodsBiSource.CurrencyManager.Refresh();

                ctlGoods.Focus();

                UpdateButtons();
            }
            catch (DocumentException e)
            {
                Log.Write(e, this);
                MPMessage.ShowWarning(e.Message);
            }
            catch (PermissionException e)
            {
                Log.Write(e, this);
                MPMessage.ShowWarning(e.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Works only on a current unknown item, and the selection must be exactly one pack. The
        /// quantity dialog is prefilled with the item's current quantity and uses the chosen pack's
        /// unit, type and mask.
        /// </summary>
        private void OnReplaceGood()
        {
            try
            {
                GoodItem item = goodsBiSource.Current as GoodItem;

                if (isReadonly || item == null || !item.IsUnknown)
                    return;

                ArticleForm articleForm = new ArticleForm();

                if (articleForm.Execute(ArticleForm.BrowseType.SearchOne, false, false) != DialogResult.OK)
                    return;

                if (articleForm.PackList.Length != 1)
                {
                    MPMessage.ShowWarning(CultureStrings.SelectedSeveralPacks);
                    return;
                }

                Pack pack = articleForm.PackList[0].Pack;

                QuantityForm quantForm = new QuantityForm();

                if (quantForm.Execute(item.PackQuantity.ToString(), pack.Unit.UnitName, pack.PackDType, pack.QuantMask)
                    != DialogResult.OK)
                    return;

                // The item's existing price is passed to ReplaceUnknown along with the new pack
                // and quantity.
                Money currentPrice = item.Price;

                item.ReplaceUnknown(pack, quantForm.PackQuantity, currentPrice);
                ctlGoods.Refresh();

                UpdateButtons();
            }
            catch (DocumentException e)
            {
                Log.Write(e, this);
                MPMessage.ShowWarning(e.Message);
            }
            catch (PermissionException e)
            {
                Log.Write(e, this);
                MPMessage.ShowWarning(e.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Merging is skipped in read-only mode and when there are fewer than two items. Afterwards
        /// the grid list is rebuilt from the document and the first row becomes current.
        /// </summary>
        private void CompressGoods()
        {
            try
            {
                if (isReadonly || (GetDocument() as GoodDocument).DocumentItems.Count < 2)
                    return;

                (GetDocument() as GoodDocument).CompressDocumentItems();
                SetBodyData();
                goodsBiSource.Position = 0;
                UpdateButtons();
            }
            catch (DocumentException e)
            {
                Log.Write(e, this);
                MPMessage.ShowWarning(e.Message);
            }
            catch (PermissionException e)
            {
                Log.Write(e, this);
                MPMessage.ShowWarning(e.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        private void btnNewGood_Click(object sender, EventArgs e)
        {
            OnNewGood(ArticleForm.BrowseType.SearchOne);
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
        /// Delegates the search to FormHelper, passing the grid, the name column and the binding
        /// source.
        /// </summary>
        private void FindArtInDoc()
        {
            FormHelper.FindArtInDoc(GetDocument(), ctlGoods, colArtName, goodsBiSource);
        }

        private void btnFindArtInDoc_Click(object sender, EventArgs e)
        {
            FindArtInDoc();
        }

        #region Common Methods
        /// <summary>
        /// An as-cast, so it would return null for another document type; EditDocument's type check
        /// rules that out once the form has been opened.
        /// </summary>
        private TaskDocument GetDocument()
        {
            return document as TaskDocument;
        }
        #endregion
        
        #region ctlGoods Events and Methods

        /// <summary>
        /// Header cells (index below zero) are skipped. An article code equal to UnknownID is shown
        /// blank, and unknown items get their own text colour. Every cell is read-only in browse
        /// mode. Otherwise only the code, barcode, name, pack and unit columns are read-only, which
        /// leaves quantity as the one editable column. Read-only cells take CellReadonlyColor as
        /// background and editable cells stay white.
        /// </summary>
        private void ctlGoods_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;
            
            Boolean readOnly = false;
            Color backColor = DefaultSettings.CellReadonlyColor;
            Color foreColor = Color.Black;
            Color readOnlyColor = Color.White;

            GoodItem goodItem = goodsBiSource.List[e.RowIndex] as GoodItem;

            if (e.ColumnIndex == colArtCode.Index && goodItem.ArtCode == DocumentHelper.UnknownID)
                e.Value = "";

            if (goodItem.IsUnknown)
                foreColor = DefaultSettings.CellUnknownGoodColor;

            if (isReadonly)
            {
                readOnlyColor = backColor;
                readOnly = true;
            }
            else if (colArtCode.Index == e.ColumnIndex ||
                     colBarcode.Index == e.ColumnIndex ||
                     colArtName.Index == e.ColumnIndex ||
                     colPackName.Index == e.ColumnIndex ||
                     colUnitName.Index == e.ColumnIndex)
            {
                readOnlyColor = backColor;
                readOnly = true;
            }

            ctlGoods[e.ColumnIndex, e.RowIndex].Style.ForeColor = foreColor;
            ctlGoods[e.ColumnIndex, e.RowIndex].Style.BackColor = readOnlyColor;
            ctlGoods[e.ColumnIndex, e.RowIndex].ReadOnly = readOnly;
        }
        #endregion
        
        /// <summary>
        /// Rebuilds the grid list from the document's items. It is needed after any operation that
        /// replaces the item set, such as merging.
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
        /// Runs OnOk and reports any exception it lets through: domain and permission errors as
        /// warnings, anything else as an unknown error, each one logged.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                OnOk();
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

        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnCancel();
        }

        /// <summary>
        /// Same reporting pattern as the OK handler, applied to finishing the task.
        /// </summary>
        private void btnFinishTask_Click(object sender, EventArgs e)
        {
            try
            {
                OnFinished();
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

        /// <summary>
        /// Stops the grid from rethrowing binding errors, for example on bad quantity input. Domain
        /// and permission errors appear as warnings and others as an unknown error; unlike the
        /// button handlers, nothing is logged here.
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
        /// F7 searches in any mode and with any modifiers. Delete and Insert act only without
        /// modifiers and only when editable. F12 ignores modifiers but still needs an editable
        /// form. SuppressKeyPress keeps the grid from also handling the key.
        /// </summary>
        private void ctlGoods_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F7)
            {
                FindArtInDoc();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Delete && e.Modifiers == Keys.None && !isReadonly)
            {
                OnDelGood();
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Insert && e.Modifiers == Keys.None && !isReadonly)
            {
                OnNewGood(ArticleForm.BrowseType.SearchOne);
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.F12 && !isReadonly)
            {
                OnNewGood(ArticleForm.BrowseType.SearchGroup);
                e.SuppressKeyPress = true;
            }
        }

        private void btnReplaceGoodItem_Click(object sender, EventArgs e)
        {
            OnReplaceGood();
        }

        /// <summary>
        /// Uses e.RowIndex rather than the binding source's Current, so the replace button reflects
        /// the row being entered.
        /// </summary>
        private void ctlGoods_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            GoodItem currentItem = goodsBiSource[e.RowIndex] as GoodItem;
            btnReplaceGoodItem.Enabled = !isReadonly && currentItem != null && currentItem.IsUnknown;
        }

        /// <summary>
        /// A double-click on any cell tries a replacement; OnReplaceGood ignores known items and
        /// read-only mode.
        /// </summary>
        private void ctlGoods_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            OnReplaceGood();
        }

        private void btnCompressGoodItems_Click(object sender, EventArgs e)
        {
            CompressGoods();
        }

        private void TaskDocumentForm_Shown(object sender, EventArgs e)
        {
            ctlGoods.Focus();
        }

        /// <summary>
        /// Importing needs exactly one device in the PDT subsystem and an import mode chosen in the
        /// dialog. The terminal's records are read into a table. Each row becomes an unknown item
        /// with the row's barcode and a quantity of 1, on which ReplaceUnknown() is then called.
        /// Items are collected first and added only after every row has been checked, so an aborted
        /// import leaves the document untouched.
        /// </summary>
        private void btnReceiveFromPDT_Click(object sender, EventArgs e)
        {
                       
            Device device = null;

            try
            {
                Subsystem subsystemPDT = ProfileSettings.GetUniqueInstance().GetSubsystem(SubsystemType.PDT);
                List<Device> devices = new List<Device>();

                if (subsystemPDT == null)
                {
                    MPMessage.ShowWarning(CultureStrings.PDTIsAbsent);
                    return;
                }
                
                devices = subsystemPDT.Devices;

                if (devices.Count == 0)
                {
                    MPMessage.ShowWarning(CultureStrings.PDTIsAbsent);
                    return;
                }

                if (devices.Count > 1)
                {
                    MPMessage.ShowWarning(CultureStrings.SeveralPDTInProfile);
                    return;
                }
                                
                PDTImportTypeForm importForm = new PDTImportTypeForm();

                if (importForm.Execute() != DialogResult.OK)
                    return;

                device = devices[0];
                device.DeviceDriver.Open(device.Port);

                DataTable docTable = CreateDocTable();
                Devices.DataTerminals.IDataTerminal dataTerminal = device.DeviceDriver as Devices.DataTerminals.IDataTerminal;
                dataTerminal.ReadDir(docTable);

                // The document is cast to GoodDocument to reach CreateDocumentItem.
                GoodDocument doc = Document as GoodDocument;
                List<GoodItem> newDocItems = new List<GoodItem>();

                foreach (DataRow row in docTable.Rows)
                {
                    Pack pack = Pack.CreateUnknownPack(Program.UserSession);

                    GoodItem newGoodItem = doc.CreateDocumentItem(pack);
                    newGoodItem.Barcode = (string)row[SyncConst.LocalDocItems.Barcode];
                    newGoodItem.PackQuantity = new Quantity(new decimal(1), pack.PackDType, pack.QuantMask);
                    newGoodItem.ReplaceUnknown();

                    // Without either goods-list permission, a row that is still unknown or names a
                    // pack absent from the document asks the user: Yes skips just that row, No
                    // cancels the whole import.
                    if (!GetDocument().CanModifyDocGoodsList && !CheckCanModifyTaskGoodsList())
                    {
                        if (newGoodItem.IsUnknown || !GetDocument().HasPack(newGoodItem.PackID))
                        {
                            string errMsg = String.Format(CultureStrings.AskModifyTaskGoodsListDenied,
                                newGoodItem.ArtName, newGoodItem.PackName);

                            if (MPMessage.YesNoWarning(errMsg) == DialogResult.Yes)
                            {
                                continue;
                            }
                            else
                            {
                                MPMessage.ShowWarning(CultureStrings.PDTReceiveCanceled);
                                return;
                            }
                        }
                        
                    }
                    newDocItems.Add(newGoodItem);
                }

                // Replace mode clears both the document and the grid list before the new items go
                // in; otherwise the new items are appended.
                if (importForm.Replace)
                {
                    doc.DocumentItems.Clear();
                    goodsBiList.Clear();
                }

                foreach (GoodItem item in newDocItems)
                {
                    doc.DocumentItems.Add(item);
                    goodsBiList.Add(item);

                }

                // Merges duplicates and rebuilds the grid list. With fewer than two items it
                // returns early, and the list already holds the added items.
                CompressGoods();
                ctlGoods.Focus();
                MPMessage.ShowInfo(CultureStrings.PDTDataRecived);
            }
            catch (Devices.DeviceException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
            finally
            {
                // device is assigned only after all the checks and the import dialog have passed,
                // so Close runs only once Open has been attempted, including when Open throws.
                if (device != null)
                    device.DeviceDriver.Close();
            }
                                             
        }

        /// <summary>
        /// The table has Barcode and Quantity string columns named from SyncConst; ReadDir fills
        /// it.
        /// </summary>
        private static DataTable CreateDocTable()
        {
            DataTable dataTable = new DataTable(SyncConst.LocalDocItems.TableName);
            dataTable.Columns.Add(SyncConst.LocalDocItems.Barcode, typeof(string));
            dataTable.Columns.Add(SyncConst.LocalDocItems.Quantity, typeof(string));
            return dataTable;
        }
    
        /// <summary>
        /// Recomputing the buttons after a successful save lets the Save button reflect the cleared
        /// change state.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Save())
                    return;

                UpdateButtons();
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

        /// <summary>
        /// A finished cell edit can change HasChanges, so the button states are recomputed.
        /// </summary>
        private void ctlGoods_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            this.UpdateButtons();
        }

        #region Windows Form Designer generated code

        private IContainer components;
        private Panel panelBottom;
        private ToolStripSeparator toolStripSeparator1;
        private DocDataGridView ctlGoods;
        protected ToolStrip toolStrip;
        protected ToolStripButton btnNewGood;
        protected ToolStripButton btnDelGood;
        protected ToolStripButton btnChooseGoods;
        protected BindingSource goodsBiSource;
        protected Button btnCancel;
        protected Button btnOK;
        private ToolStripButton btnFinishTask;
        private ToolStripButton btnFindArtInDoc;
        private ToolStripButton btnReplaceGoodItem;
        private ToolStripButton btnCompressGoodItems;
        private DataGridViewTextBoxColumn colArtCode;
        private DataGridViewTextBoxColumn colBarcode;
        private DataGridViewTextBoxColumn colArtName;
        private DataGridViewTextBoxColumn colPackName;
        private DataGridViewTextBoxColumn colUnitName;
        private DataGridViewQuantityColumn colQuantity;
        private ToolStripButton btnReceiveFromPDT;
        private ToolStripSeparator toolStripSeparator2;
        private Button btnSave;

        /// <summary>
        /// The components container owns the binding source, so it is disposed here before the base
        /// form.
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
        /// Grid columns bind by DataPropertyName to GoodItem properties, and quantity is the only
        /// column not read-only at column level. Save and OK start disabled until UpdateButtons
        /// runs. Every event handler in this form is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TaskDocumentForm));
            this.panelBottom = new Panel();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.toolStrip = new ToolStrip();
            this.btnNewGood = new ToolStripButton();
            this.btnChooseGoods = new ToolStripButton();
            this.btnDelGood = new ToolStripButton();
            this.btnFindArtInDoc = new ToolStripButton();
            this.btnReplaceGoodItem = new ToolStripButton();
            this.btnCompressGoodItems = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btnReceiveFromPDT = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.btnFinishTask = new ToolStripButton();
            this.ctlGoods = new DocDataGridView();
            this.colArtCode = new DataGridViewTextBoxColumn();
            this.colBarcode = new DataGridViewTextBoxColumn();
            this.colArtName = new DataGridViewTextBoxColumn();
            this.colPackName = new DataGridViewTextBoxColumn();
            this.colUnitName = new DataGridViewTextBoxColumn();
            this.colQuantity = new DataGridViewQuantityColumn();
            this.goodsBiSource = new BindingSource(this.components);
            this.panelTop.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((ISupportInitialize)(this.ctlGoods)).BeginInit();
            ((ISupportInitialize)(this.goodsBiSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.btnSave);
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Controls.Add(this.btnOK);
            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Location = new Point(0, 423);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new Size(742, 50);
            this.panelBottom.TabIndex = 5;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSave.Enabled = false;
            this.btnSave.Image = (Image)resources.GetObject("btnSave.Image");
            this.btnSave.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnSave.Location = new Point(350, 10);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(125, 34);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Сохранить";
            this.btnSave.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Image = (Image)resources.GetObject("btnCancel.Image");
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(612, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(125, 34);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Отменить";
            this.btnCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Image = (Image)resources.GetObject("btnOK.Image");
            this.btnOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnOK.Location = new Point(481, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(125, 34);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Готово";
            this.btnOK.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new Size(24, 24);
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.btnNewGood,
                this.btnChooseGoods,
                this.btnDelGood,
                this.btnFindArtInDoc,
                this.btnReplaceGoodItem,
                this.btnCompressGoodItems,
                this.toolStripSeparator1,
                this.btnReceiveFromPDT,
                this.toolStripSeparator2,
                this.btnFinishTask});
            this.toolStrip.Location = new Point(0, 165);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(742, 31);
            this.toolStrip.TabIndex = 6;
            this.toolStrip.Text = "toolStrip1";
            // 
            // btnNewGood
            // 
            this.btnNewGood.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnNewGood.Image = (Image)resources.GetObject("btnNewGood.Image");
            this.btnNewGood.ImageTransparentColor = Color.Magenta;
            this.btnNewGood.Name = "btnNewGood";
            this.btnNewGood.Size = new Size(28, 28);
            this.btnNewGood.Text = "toolStripButton1";
            this.btnNewGood.ToolTipText = "Добавить товар";
            this.btnNewGood.Click += new EventHandler(this.btnNewGood_Click);
            // 
            // btnChooseGoods
            // 
            this.btnChooseGoods.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnChooseGoods.Image = (Image)resources.GetObject("btnChooseGoods.Image");
            this.btnChooseGoods.ImageTransparentColor = Color.Magenta;
            this.btnChooseGoods.Name = "btnChooseGoods";
            this.btnChooseGoods.Size = new Size(28, 28);
            this.btnChooseGoods.Text = "toolStripButton1";
            this.btnChooseGoods.ToolTipText = "Подбор товаров";
            this.btnChooseGoods.Click += new EventHandler(this.btnChooseGoods_Click);
            // 
            // btnDelGood
            // 
            this.btnDelGood.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnDelGood.Image = (Image)resources.GetObject("btnDelGood.Image");
            this.btnDelGood.ImageTransparentColor = Color.Magenta;
            this.btnDelGood.Name = "btnDelGood";
            this.btnDelGood.Size = new Size(28, 28);
            this.btnDelGood.Text = "toolStripButton3";
            this.btnDelGood.ToolTipText = "Удалить выбранный товар";
            this.btnDelGood.Click += new EventHandler(this.btnDelGood_Click);
            // 
            // btnFindArtInDoc
            // 
            this.btnFindArtInDoc.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnFindArtInDoc.Image = (Image)resources.GetObject("btnFindArtInDoc.Image");
            this.btnFindArtInDoc.ImageTransparentColor = Color.Magenta;
            this.btnFindArtInDoc.Name = "btnFindArtInDoc";
            this.btnFindArtInDoc.Size = new Size(28, 28);
            this.btnFindArtInDoc.Text = "toolStripButton1";
            this.btnFindArtInDoc.ToolTipText = "Поиск товара в фактуре";
            this.btnFindArtInDoc.Click += new EventHandler(this.btnFindArtInDoc_Click);
            // 
            // btnReplaceGoodItem
            // 
            this.btnReplaceGoodItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnReplaceGoodItem.Image = (Image)resources.GetObject("btnReplaceGoodItem.Image");
            this.btnReplaceGoodItem.ImageTransparentColor = Color.Magenta;
            this.btnReplaceGoodItem.Name = "btnReplaceGoodItem";
            this.btnReplaceGoodItem.Size = new Size(28, 28);
            this.btnReplaceGoodItem.Text = "Сопоставить товар";
            this.btnReplaceGoodItem.Click += new EventHandler(this.btnReplaceGoodItem_Click);
            // 
            // btnCompressGoodItems
            // 
            this.btnCompressGoodItems.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnCompressGoodItems.Image = (Image)resources.GetObject("btnCompressGoodItems.Image");
            this.btnCompressGoodItems.ImageTransparentColor = Color.Magenta;
            this.btnCompressGoodItems.Name = "btnCompressGoodItems";
            this.btnCompressGoodItems.Size = new Size(28, 28);
            this.btnCompressGoodItems.Text = "toolStripButton1";
            this.btnCompressGoodItems.ToolTipText = "Объединение позиций фактуры";
            this.btnCompressGoodItems.Click += new EventHandler(this.btnCompressGoodItems_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 31);
            // 
            // btnReceiveFromPDT
            // 
            this.btnReceiveFromPDT.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnReceiveFromPDT.Image = (Image)resources.GetObject("btnReceiveFromPDT.Image");
            this.btnReceiveFromPDT.ImageTransparentColor = Color.Magenta;
            this.btnReceiveFromPDT.Name = "btnReceiveFromPDT";
            this.btnReceiveFromPDT.Size = new Size(28, 28);
            this.btnReceiveFromPDT.Text = "Принять данные с ТСД";
            this.btnReceiveFromPDT.Click += new EventHandler(this.btnReceiveFromPDT_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 31);
            // 
            // btnFinishTask
            // 
            this.btnFinishTask.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnFinishTask.Image = (Image)resources.GetObject("btnFinishTask.Image");
            this.btnFinishTask.ImageTransparentColor = Color.Magenta;
            this.btnFinishTask.Name = "btnFinishTask";
            this.btnFinishTask.Size = new Size(28, 28);
            this.btnFinishTask.Text = "toolStripButton1";
            this.btnFinishTask.ToolTipText = "Завершить задание";
            this.btnFinishTask.Click += new EventHandler(this.btnFinishTask_Click);
            // 
            // ctlGoods
            // 
            this.ctlGoods.AllowUserToAddRows = false;
            this.ctlGoods.AllowUserToDeleteRows = false;
            this.ctlGoods.AllowUserToResizeRows = false;
            this.ctlGoods.AutoGenerateColumns = false;
            this.ctlGoods.BackgroundColor = Color.White;
            this.ctlGoods.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ctlGoods.Columns.AddRange(new DataGridViewColumn[] {
                this.colArtCode,
                this.colBarcode,
                this.colArtName,
                this.colPackName,
                this.colUnitName,
                this.colQuantity});
            this.ctlGoods.DataSource = this.goodsBiSource;
            this.ctlGoods.Dock = DockStyle.Fill;
            this.ctlGoods.Location = new Point(0, 196);
            this.ctlGoods.MultiSelect = false;
            this.ctlGoods.Name = "ctlGoods";
            this.ctlGoods.RowHeadersWidth = 15;
            this.ctlGoods.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.ctlGoods.Size = new Size(742, 227);
            this.ctlGoods.TabIndex = 10;
            this.ctlGoods.KeyDown += new KeyEventHandler(this.ctlGoods_KeyDown);
            this.ctlGoods.RowEnter += new DataGridViewCellEventHandler(this.ctlGoods_RowEnter);
            this.ctlGoods.CellFormatting += new DataGridViewCellFormattingEventHandler(this.ctlGoods_CellFormatting);
            this.ctlGoods.CellEndEdit += new DataGridViewCellEventHandler(this.ctlGoods_CellEndEdit);
            this.ctlGoods.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.ctlGoods_CellMouseDoubleClick);
            this.ctlGoods.DataError += new DataGridViewDataErrorEventHandler(this.ctlGoods_DataError);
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
            // colBarcode
            // 
            this.colBarcode.DataPropertyName = "Barcode";
            this.colBarcode.Frozen = true;
            this.colBarcode.HeaderText = "Штрихкод";
            this.colBarcode.Name = "colBarcode";
            this.colBarcode.ReadOnly = true;
            // 
            // colArtName
            // 
            this.colArtName.DataPropertyName = "ArtName";
            this.colArtName.Frozen = true;
            this.colArtName.HeaderText = "Наименование товара";
            this.colArtName.Name = "colArtName";
            this.colArtName.ReadOnly = true;
            this.colArtName.Width = 400;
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
            this.colQuantity.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // TaskDocumentForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(742, 473);
            this.Controls.Add(this.ctlGoods);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.panelBottom);
            this.Name = "TaskDocumentForm";
            this.Text = "";
            this.Shown += new EventHandler(this.TaskDocumentForm_Shown);
            this.Controls.SetChildIndex(this.panelTop, 0);
            this.Controls.SetChildIndex(this.panelBottom, 0);
            this.Controls.SetChildIndex(this.toolStrip, 0);
            this.Controls.SetChildIndex(this.ctlGoods, 0);
            this.panelTop.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((ISupportInitialize)(this.ctlGoods)).EndInit();
            ((ISupportInitialize)(this.goodsBiSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
