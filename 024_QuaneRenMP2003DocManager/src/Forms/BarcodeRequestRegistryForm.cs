/*
 * Shows a window listing barcode requests for the current user session, filtered by a drop-down
 * into all, sent or to-send requests, and shows only top-level requests (those with no
 * ParentRequest). A SortableBindingList field sits behind a BindingSource that feeds the grid, and
 * the binding's current item drives every action. Create, view and edit go through
 * BarcodeListRequestForm. Save, Delete and SaveAndSend are called on the request itself, and the
 * bound list is then patched in place instead of reloaded. After each change UpdateButtons
 * recomputes the toolbar from session permissions and the request's IsSent flag. Handlers log
 * every exception; a PermissionException shows as a warning and anything else as the unknown-error
 * message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.DocManager.Controls;
using PermissionObject = QuaneRen.MP2003.Globals.UserPermission.PermissionObject;
using Permission = QuaneRen.MP2003.Globals.UserPermission.Permission;

namespace QuaneRen.MP2003.DocManager.Forms
{
    internal class BarcodeRequestRegistryForm : Form
    {
        /// <summary>
        /// Holds only top-level requests. LoadRequests clears and refills it, and the new, delete
        /// and send handlers patch it in place.
        /// </summary>
        SortableBindingList<BarcodeRequest> requestBiList = new SortableBindingList<BarcodeRequest>();

        #region Constructor

        public BarcodeRequestRegistryForm()
        {
            this.InitializeComponent();
            // The binding must follow InitializeComponent, because requestBiSource is only created
            // there.
            requestBiSource.DataSource = requestBiList;
        }

        #endregion

        #region Custome method

        /// <summary>
        /// Загружает и отображает форму
        /// </summary>
        public void Execute()
        {
            // Index 2 is the third filter item ("На отправку"). The SelectedIndexChanged handler
            // is attached only in Load, which runs during Show, so this assignment triggers no
            // reload. The explicit ReloadRegistry call below does the first load.
            ctlRequestFilter.SelectedIndex = 2;
            ReloadRegistry();
            this.Show();
        }

        /// <summary>
        /// Загружает заявки
        /// </summary>
        private void LoadRequests()
        {
            requestBiList.Clear();
            BarcodeRequest[] requestArray;
            // The index follows the order of the designer's filter items: 0 loads all, 1 loads
            // sent, and any other value (2, or -1 with nothing selected) loads the to-send set.
            if (ctlRequestFilter.SelectedIndex == 0)
            {
                requestArray=BarcodeRequest.LoadAll(Program.UserSession);
            }
            else if (ctlRequestFilter.SelectedIndex == 1)
            {
                requestArray = BarcodeRequest.LoadSent(Program.UserSession);
            }
            else
            {
                requestArray = BarcodeRequest.LoadToSend(Program.UserSession);
            }
            foreach (BarcodeRequest request in requestArray)
            {
                // Child requests are skipped, so each row is a top-level request.
                if (request.ParentRequest == null)
                {
                    requestBiList.Add(request);
                }
            }
            FormHelper.UpdateGridSorting(ctlBarcodeRequest);
            UpdateButtons();
        }

        /// <summary>
        /// Обновляет состояние кнопок
        /// </summary>
        private void UpdateButtons()
        {
            // Current is null when the list is empty, which leaves only the create button possibly
            // enabled. Example: a sent request, with every permission granted, enables only create
            // and view.
            BarcodeRequest request = (BarcodeRequest)requestBiSource.Current;

            btnNewRequest.Enabled = Program.UserSession.CheckPermission(PermissionObject.BarcodeRequest, Permission.Create);
            btnViewRequest.Enabled = request != null;
            btnEditRequest.Enabled = request != null && request.IsSent == false && Program.UserSession.CheckPermission(PermissionObject.BarcodeRequest, Permission.Modify);
            btnDelRequest.Enabled = request != null && request.IsSent == false && Program.UserSession.CheckPermission(PermissionObject.BarcodeRequest, Permission.Delete);
            // Sending is governed by the Played permission, not by Modify.
            btnSendRequest.Enabled = request != null && request.IsSent == false && Program.UserSession.CheckPermission(PermissionObject.BarcodeRequest, Permission.Played);
        }

        /// <summary>
        /// Перезагружает данные реестра
        /// </summary>
        private void ReloadRegistry()
        {
            requestBiList.Clear();
            LoadRequests();
            UpdateButtons();
        }

        /// <summary>
        /// Делает выбранной заданную заявку
        /// </summary>
        private void SelectRequest(BarcodeRequest request)
        {
            // Walks the binding's list, which is in the displayed order, and matches by reference
            // equality so the position index lines up with the grid row. With no match the
            // position stays unchanged.
            for (int i = 0; i < requestBiSource.List.Count; i++)
            {
                BarcodeRequest tempRequest = (BarcodeRequest)requestBiSource.List[i];
                if (tempRequest == request)
                {
                    requestBiSource.Position = i;
                    return;
                }
            }
        }

        /// <summary>
        ///  Редактирование выбранной заявки
        /// </summary>
        private void OnEditRequest()
        {
            try
            {
                BarcodeRequest request = (BarcodeRequest)requestBiSource.Current;
                if (request == null)
                {
                    return;
                }
                BarcodeListRequestForm form = new BarcodeListRequestForm();
                // Only an OK result saves. The grid row is the same object, so nothing is
                // re-added, and UpdateButtons picks up any change in state.
                if (form.EditRequest(request) != DialogResult.OK)
                {
                    return;
                }
                request.Save();
                UpdateButtons();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }

        }

        /// <summary>
        /// Отображает выбранную заявку
        /// </summary>
        private void OnViewRequest()
        {
            try
            {
                BarcodeRequest request = (BarcodeRequest)requestBiSource.Current;
                if (request == null)
                {
                    return;
                }
                BarcodeListRequestForm form = new BarcodeListRequestForm();
                // View only; nothing is saved afterwards.
                form.ViewRequest(request);
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        #endregion

        #region ToolStrip Event

        private void btnNewRequest_Click(object sender, EventArgs e)
        {
            try
            {
                BarcodeListRequestForm form = new BarcodeListRequestForm();
                if (form.CreateRequest() != DialogResult.OK)
                {
                    return;
                }
                BarcodeRequest newRequest = form.BarcodeRequest;
                newRequest.Save();
                // A saved new request is appended and selected at once, with no reload, unless the
                // filter is index 1 (the sent view).
                if (ctlRequestFilter.SelectedIndex != 1)
                {
                    requestBiList.Add(newRequest);
                    SelectRequest(newRequest);
                }
                UpdateButtons();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }

        }

        private void btnEditRequest_Click(object sender, EventArgs e)
        {
            OnEditRequest();
        }

        private void btnDelRequest_Click(object sender, EventArgs e)
        {
            try
            {
                BarcodeRequest request = (BarcodeRequest)requestBiSource.Current;
                // These conditions repeat the button-enable rules, so a sent request is never
                // deleted here even if the toolbar state is stale.
                if (request == null || request.IsSent)
                {
                    return;
                }
                string confirmMsg;
                // PackID is read with .Value, so a request without a pack id throws
                // InvalidOperationException and ends in the unknown-error message.
                Pack pack = Pack.FindByID(request.PackID.Value,Program.UserSession);
                // If the pack cannot be found, a generic confirmation is shown; otherwise the text
                // names the pack's article.
                if (pack == null)
                {
                    confirmMsg = CultureStrings.SelectedRequestDelConfirm;
                }
                else
                {
                    confirmMsg = String.Format(CultureStrings.BarcodeRequestDelConfirm,pack.Art.ArtAnyName);
                }
                if (MPMessage.YesNoWarning(confirmMsg) != DialogResult.Yes)
                {
                    return;
                }
                // Deletion is persisted first. If Delete throws, the row stays in the list.
                request.Delete();
                requestBiList.Remove(request);
                // Resyncs the currency manager after removal, so Current and the grid row agree
                // before the buttons are recomputed.
                requestBiSource.CurrencyManager.Refresh();
                UpdateButtons();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        private void btnSendRequest_Click(object sender, EventArgs e)
        {
            try
            {
                BarcodeRequest request = (BarcodeRequest)requestBiSource.Current;
                if (request == null || request.IsSent)
                {
                    return;
                }
                string confirmMsg;
                Pack pack = Pack.FindByID(request.PackID.Value,Program.UserSession);
                if (pack == null)
                {
                    confirmMsg = CultureStrings.SelectedRequestSendConfirm;
                }
                else
                {
                    confirmMsg = String.Format(CultureStrings.BarcodeRequestSendConfirm,pack.Art.ArtAnyName);
                }
                if (MPMessage.YesNoWarning(confirmMsg) != DialogResult.Yes)
                {
                    return;
                }
                // SaveAndSend changes the bound object in place. Under the to-send filter the row
                // stays visible until the next reload. The repaint lets the sent-date column and
                // the buttons show the new state.
                request.SaveAndSend();
                ctlBarcodeRequest.Refresh();
                UpdateButtons();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        private void btnReloadRegistry_Click(object sender, EventArgs e)
        {
            try
            {
                ReloadRegistry();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        private void ctlRequestFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ReloadRegistry();
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }

        }
        #endregion

        #region Form event

        private void BarcodeRequestRegistryForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Because KeyPreview is true, F5 reaches this handler whichever control has focus.
                if (e.KeyCode == Keys.F5)
                {
                    ReloadRegistry();
                }
            }
            catch (PermissionException ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowWarning(ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        private void BarcodeRequestRegistryForm_Load(object sender, EventArgs e)
        {
            // Attaching this here rather than in the designer keeps the index set in Execute from
            // causing a second load before the form is shown.
            ctlRequestFilter.SelectedIndexChanged+=new EventHandler(ctlRequestFilter_SelectedIndexChanged);
        }

        #endregion

        #region Grid event
        private void ctlBarcodeRequest_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Skips header cells (index -1) and any row index beyond the bound list.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= requestBiSource.List.Count)
            {
                return;
            }
            // The column is bound to SendDate. For a sent request with a SendTime, the shown value
            // is replaced by SendTime; unsent rows keep the bound value.
            if (colRequestSentDate.Index == e.ColumnIndex)
            {
                BarcodeRequest request = (BarcodeRequest)requestBiSource.List[e.RowIndex];
                if (request.IsSent)
                {
                    if (request.SendTime != null)
                    {
                        e.Value = request.SendTime.Value;
                    }
                }
            }

            // The article column is unbound, so its text comes from a Pack.FindByID lookup each
            // time a cell is formatted. A missing pack shows UnknownArt.
            if (e.ColumnIndex == colArtName.Index)
            {
                BarcodeRequest barcodeRequest = (BarcodeRequest)requestBiSource.List[e.RowIndex];
                Pack pack=Pack.FindByID(barcodeRequest.PackID.Value,Program.UserSession);
                if (pack == null)
                {
                    e.Value = CultureStrings.UnknownArt;
                    return;
                }
                e.Value = pack.Art.ArtAnyName;
            }
        }
        private void ctlBarcodeRequest_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Keeps the binding position in step with the highlighted row, so the handlers'
            // Current is the request the user sees selected.
            requestBiSource.Position = e.RowIndex;
            this.UpdateButtons();
        }
        private void ctlBarcodeRequest_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click edits only when the edit button is enabled, so the same permission
            // and not-sent rules apply.
            if (!btnEditRequest.Enabled)
                return;
            OnEditRequest();
        }
        #endregion

        private void btnViewRequest_Click(object sender, EventArgs e)
        {
            this.OnViewRequest();
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip requestToolStrip;
        private System.Windows.Forms.ToolStripButton btnNewRequest;
        private System.Windows.Forms.ToolStripButton btnEditRequest;
        private System.Windows.Forms.ToolStripButton btnDelRequest;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnSendRequest;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnReloadRegistry;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripComboBox ctlRequestFilter;
        private DirDataGridView ctlBarcodeRequest;
        /// <summary>
        /// Created with the components container, so Dispose releases it along with that container.
        /// </summary>
        private System.Windows.Forms.BindingSource requestBiSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn colArtName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSentUserName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRequestSentDate;
        private System.Windows.Forms.ToolStripButton btnViewRequest;

        /// <summary>
        /// Disposes the components container, and with it the BindingSource, before the base form
        /// cleans up.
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
        /// Builds the toolbar, filter and grid. The order of the filter items fixes the indices
        /// used by LoadRequests. AutoGenerateColumns is off, so only the three declared columns
        /// appear. KeyPreview routes F5 to the form, and the KeyDown and Load handlers are attached
        /// at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BarcodeRequestRegistryForm));
            this.requestToolStrip = new System.Windows.Forms.ToolStrip();
            this.btnNewRequest = new System.Windows.Forms.ToolStripButton();
            this.btnViewRequest = new System.Windows.Forms.ToolStripButton();
            this.btnEditRequest = new System.Windows.Forms.ToolStripButton();
            this.btnDelRequest = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSendRequest = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnReloadRegistry = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ctlRequestFilter = new System.Windows.Forms.ToolStripComboBox();
            this.ctlBarcodeRequest = new DirDataGridView();
            this.colArtName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSentUserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRequestSentDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.requestBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.requestToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlBarcodeRequest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.requestBiSource)).BeginInit();
            this.SuspendLayout();
            // 
            // requestToolStrip
            // 
            this.requestToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.requestToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.requestToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewRequest,
            this.btnViewRequest,
            this.btnEditRequest,
            this.btnDelRequest,
            this.toolStripSeparator1,
            this.btnSendRequest,
            this.toolStripSeparator2,
            this.btnReloadRegistry,
            this.toolStripSeparator3,
            this.ctlRequestFilter});
            this.requestToolStrip.Location = new System.Drawing.Point(0, 0);
            this.requestToolStrip.Name = "requestToolStrip";
            this.requestToolStrip.Size = new System.Drawing.Size(677, 31);
            this.requestToolStrip.TabIndex = 1;
            this.requestToolStrip.Text = "toolStrip1";
            // 
            // btnNewRequest
            // 
            this.btnNewRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnNewRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnNewRequest.Image")));
            this.btnNewRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNewRequest.Name = "btnNewRequest";
            this.btnNewRequest.Size = new System.Drawing.Size(28, 28);
            this.btnNewRequest.Text = "toolStripButton1";
            this.btnNewRequest.ToolTipText = "Создать заявку";
            this.btnNewRequest.Click += new System.EventHandler(this.btnNewRequest_Click);
            // 
            // btnViewRequest
            // 
            this.btnViewRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnViewRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnViewRequest.Image")));
            this.btnViewRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnViewRequest.Name = "btnViewRequest";
            this.btnViewRequest.Size = new System.Drawing.Size(28, 28);
            this.btnViewRequest.Text = "Просмотр заявки";
            this.btnViewRequest.Click += new System.EventHandler(this.btnViewRequest_Click);
            // 
            // btnEditRequest
            // 
            this.btnEditRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnEditRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnEditRequest.Image")));
            this.btnEditRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnEditRequest.Name = "btnEditRequest";
            this.btnEditRequest.Size = new System.Drawing.Size(28, 28);
            this.btnEditRequest.Text = "toolStripButton2";
            this.btnEditRequest.ToolTipText = "Редактировать заявку";
            this.btnEditRequest.Click += new System.EventHandler(this.btnEditRequest_Click);
            // 
            // btnDelRequest
            // 
            this.btnDelRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDelRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnDelRequest.Image")));
            this.btnDelRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelRequest.Name = "btnDelRequest";
            this.btnDelRequest.Size = new System.Drawing.Size(28, 28);
            this.btnDelRequest.Text = "toolStripButton3";
            this.btnDelRequest.ToolTipText = "Удалить заявку";
            this.btnDelRequest.Click += new System.EventHandler(this.btnDelRequest_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // btnSendRequest
            // 
            this.btnSendRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSendRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnSendRequest.Image")));
            this.btnSendRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSendRequest.Name = "btnSendRequest";
            this.btnSendRequest.Size = new System.Drawing.Size(28, 28);
            this.btnSendRequest.Text = "toolStripButton4";
            this.btnSendRequest.ToolTipText = "Отправить заявку";
            this.btnSendRequest.Click += new System.EventHandler(this.btnSendRequest_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // btnReloadRegistry
            // 
            this.btnReloadRegistry.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnReloadRegistry.Image = ((System.Drawing.Image)(resources.GetObject("btnReloadRegistry.Image")));
            this.btnReloadRegistry.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReloadRegistry.Name = "btnReloadRegistry";
            this.btnReloadRegistry.Size = new System.Drawing.Size(28, 28);
            this.btnReloadRegistry.Text = "toolStripButton1";
            this.btnReloadRegistry.ToolTipText = "Обновить список заявок";
            this.btnReloadRegistry.Click += new System.EventHandler(this.btnReloadRegistry_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // ctlRequestFilter
            // 
            this.ctlRequestFilter.AutoCompleteCustomSource.AddRange(new string[] {
            "Все",
            "Отправленные",
            "На отправку"});
            this.ctlRequestFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlRequestFilter.Items.AddRange(new object[] {
            "Все",
            "Отправленные",
            "На отправку"});
            this.ctlRequestFilter.Name = "ctlRequestFilter";
            this.ctlRequestFilter.Size = new System.Drawing.Size(121, 31);
            // 
            // ctlBarcodeRequest
            // 
            this.ctlBarcodeRequest.AllowUserToAddRows = false;
            this.ctlBarcodeRequest.AllowUserToDeleteRows = false;
            this.ctlBarcodeRequest.AllowUserToResizeRows = false;
            this.ctlBarcodeRequest.AutoGenerateColumns = false;
            this.ctlBarcodeRequest.BackgroundColor = System.Drawing.Color.White;
            this.ctlBarcodeRequest.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ctlBarcodeRequest.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colArtName,
            this.colSentUserName,
            this.colRequestSentDate});
            this.ctlBarcodeRequest.DataSource = this.requestBiSource;
            this.ctlBarcodeRequest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlBarcodeRequest.Location = new System.Drawing.Point(0, 31);
            this.ctlBarcodeRequest.MultiSelect = false;
            this.ctlBarcodeRequest.Name = "ctlBarcodeRequest";
            this.ctlBarcodeRequest.ReadOnly = true;
            this.ctlBarcodeRequest.RowHeadersVisible = false;
            this.ctlBarcodeRequest.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ctlBarcodeRequest.Size = new System.Drawing.Size(677, 317);
            this.ctlBarcodeRequest.TabIndex = 5;
            this.ctlBarcodeRequest.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.ctlBarcodeRequest_RowEnter);
            this.ctlBarcodeRequest.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ctlBarcodeRequest_CellFormatting);
            this.ctlBarcodeRequest.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ctlBarcodeRequest_MouseDoubleClick);
            // 
            // colArtName
            // 
            this.colArtName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colArtName.HeaderText = "Название товара";
            this.colArtName.Name = "colArtName";
            this.colArtName.ReadOnly = true;
            // 
            // colSentUserName
            // 
            this.colSentUserName.DataPropertyName = "SendUserName";
            this.colSentUserName.HeaderText = "Автор заявки";
            this.colSentUserName.Name = "colSentUserName";
            this.colSentUserName.ReadOnly = true;
            this.colSentUserName.Width = 130;
            // 
            // colRequestSentDate
            // 
            this.colRequestSentDate.DataPropertyName = "SendDate";
            this.colRequestSentDate.HeaderText = "Дата отправки";
            this.colRequestSentDate.Name = "colRequestSentDate";
            this.colRequestSentDate.ReadOnly = true;
            this.colRequestSentDate.Width = 120;
            // 
            // BarcodeRequestRegistryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(677, 348);
            this.Controls.Add(this.ctlBarcodeRequest);
            this.Controls.Add(this.requestToolStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "BarcodeRequestRegistryForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Реестр заявок на создание штрихкодов";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BarcodeRequestRegistryForm_KeyDown);
            this.Load += new System.EventHandler(this.BarcodeRequestRegistryForm_Load);
            this.requestToolStrip.ResumeLayout(false);
            this.requestToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlBarcodeRequest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.requestBiSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
