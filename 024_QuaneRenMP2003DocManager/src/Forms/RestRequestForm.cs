/*
 * A modal dialog lets the user create, edit or view a request that names an item type (article,
 * group or all goods), a date and time, a sales area and a warehouse. Each picked entity is shown
 * as its name in a read-only text box, and its integer ID is kept in that box's Tag. EditRequest,
 * ViewRequest and CreateRequest store the request and a read-only flag, call Init to load the
 * controls, then show the dialog. When the dialog closes with OK, FormClosing runs ValidateData;
 * if that passes, SetRequestData writes the controls back into the same request object, which
 * callers read through the RestRequest property. The chosen item type is the Position of
 * itemTypeBiSource, not the combo box's own selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.DocManager.Wrappers;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DocManager.Forms
{
    public class RestRequestForm : Form
    {
        /// <summary>
        /// The request being shown; SetRequestData changes this object in place, so the caller's
        /// instance is updated.
        /// </summary>
        private QuaneRen.MP2003.Documents.Domain.RestRequest request;
        /// <summary>
        /// When true, UpdateGUI and UpdateButtons disable every editing control and hide OK, so the
        /// dialog can only be closed without saving.
        /// </summary>
        private bool isReadonly;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private QuaneRen.Globals.Forms.FramedComboBox ctlItemType;
        private System.Windows.Forms.Label lblItem;
        private System.Windows.Forms.Button btnSelectItem;
        private System.Windows.Forms.TextBox ctlItemVal;
        private System.Windows.Forms.BindingSource itemTypeBiSource;
        private System.Windows.Forms.Button btnSelectSArea;
        private System.Windows.Forms.TextBox ctlSArea;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker ctlRestDate;
        private System.Windows.Forms.DateTimePicker ctlRestTime;
        private System.Windows.Forms.Button btnSelectWarehouse;
        private System.Windows.Forms.TextBox ctlWarehouse;
        private System.Windows.Forms.Label label3;

        /// <summary>
        /// Holds the three item-type choices in a fixed order: index 0 is Art, 1 is Grp and 2 is
        /// AllGoods. The combo box index and the binding-source position both rely on this order.
        /// </summary>
        private List<KeyValuePair<RestRequest.ItemIdType, string>> itemTypeList = new List<KeyValuePair<RestRequest.ItemIdType, string>>();

        public RestRequestForm()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because it fills the binding source and the combo
            // box that InitializeComponent creates.
            this.FillRequestType();
        }

        /// <summary>
        /// After an OK close this holds the values the user entered; after Cancel the object is
        /// left as it was.
        /// </summary>
        public RestRequest RestRequest
        {
            get { return request; }
        }

        public DialogResult EditRequest(RestRequest request)
        {
            this.request = request;
            // A request that is already sent opens read-only even through EditRequest.
            this.isReadonly = request.IsSent;

            this.Init(request);
            // OK can only come back after ValidateData has passed, because FormClosing cancels the
            // close otherwise.
            return ShowDialog();
        }

        public void ViewRequest(RestRequest request)
        {
            this.request = request;
            this.isReadonly = true;
            this.Init(request);
            // The result is ignored; with isReadonly set, OK is hidden and nothing is written
            // back.
            this.ShowDialog();
        }

        public DialogResult CreateRequest()
        {
            // The new request is only reachable through the RestRequest property after this
            // returns.
            return EditRequest(RestRequest.Create(Program.UserSession));
        }

        private void btnSelectItem_Click(object sender, System.EventArgs e)
        {
            // For AllGoods neither branch runs; the button is hidden in that case anyway.
            if (SelectedItemType == RestRequest.ItemIdType.Art)
            {
                OnSelectArt();
            }
            else if (SelectedItemType == RestRequest.ItemIdType.Grp)
            {
                OnSelectGrp();
            }
        }

        private void OnSelectArt()
        {
            ArticleForm frm = new ArticleForm();
            if (frm.Execute(ArticleForm.BrowseType.SearchOne, false, true) != DialogResult.OK)
            {
                return;
            }

            // The browser runs in SearchOne mode, and only the article of the first pack in the
            // list is used.
            PackWrapper[] packs = frm.PackList;

            ctlItemVal.Text = packs[0].Pack.Art.ArtAnyName;
            ctlItemVal.Tag = packs[0].Pack.Art.ArtID;
        }

        private void OnSelectGrp()
        {
            GrpForm frm = new GrpForm();
            if (frm.Execute(false) != DialogResult.OK)
            {
                return;
            }

            ctlItemVal.Text = frm.SelectedGrp.GrpName;
            ctlItemVal.Tag = frm.SelectedGrp.GrpID;
        }

        private void ctlItemType_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // Copies the combo index into the binding source so that SelectedItemType reflects the
            // new choice before UpdateGUI runs.
            itemTypeBiSource.Position = ctlItemType.SelectedIndex;
            // A stored ID belongs to one item type, so the old value is cleared when the type
            // changes.
            ctlItemVal.Text = "";
            ctlItemVal.Tag = null;

            UpdateGUI();
        }

        private void FillRequestType()
        {
            itemTypeList.Clear();

            KeyValuePair<RestRequest.ItemIdType, string> kvp;
            RestRequest.ItemIdType idType = RestRequest.ItemIdType.Art;
            kvp = new KeyValuePair<RestRequest.ItemIdType, string>(idType, CultureStrings.ItemIdTypeArt);
            itemTypeList.Add(kvp);

            idType = RestRequest.ItemIdType.Grp;
            kvp = new KeyValuePair<RestRequest.ItemIdType, string>(idType, CultureStrings.ItemIdTypeArtGrp);
            itemTypeList.Add(kvp);

            idType = RestRequest.ItemIdType.AllGoods;
            kvp = new KeyValuePair<RestRequest.ItemIdType, string>(idType, CultureStrings.ItemIdTypeAllGrp);
            itemTypeList.Add(kvp);

            itemTypeBiSource.DataSource = itemTypeList;

            ctlItemType.DataSource = this.itemTypeBiSource;
            ctlItemType.DisplayMember = "Value";
            // Art is the default until Init selects the request's own type.
            ctlItemType.SelectedIndex = 0;
        }

        private void SelectItemType(RestRequest.ItemIdType itemType)
        {
            for(int i = 0; i < itemTypeBiSource.List.Count; i++)
            {
                // If no entry matches, Position keeps its previous value.
                if(((KeyValuePair<RestRequest.ItemIdType, string>)itemTypeBiSource.List[i]).Key == itemType)
                {
                    itemTypeBiSource.Position = i;
                    break;
                }
            }
        }

        private RestRequest.ItemIdType SelectedItemType
        {
            get
            {
                // Current is the boxed KeyValuePair at Position, so the type is read from the
                // binding source rather than from the combo box.
                return ((KeyValuePair<RestRequest.ItemIdType, string>)itemTypeBiSource.Current).Key;
            }
        }

        private void Init(RestRequest request)
        {
            // The type is selected first so that UpdateGUI, called at the end, shows the matching
            // label and hides or shows the item row.
            this.SelectItemType(request.ItemType);

            // Both pickers get the full value, but one shows only the date and the other only the
            // time. SetRequestData joins them again: a date of day D from ctlRestDate and 14:30
            // from ctlRestTime give D at 14:30.
            this.ctlRestDate.Value = request.RestDate;
            this.ctlRestTime.Value = request.RestDate;

            if (request.SAreaID != null)
            {
                SArea sArea = SArea.Find(request.SAreaID.Value, Program.UserSession);
                if (sArea == null)
                {
                    // A null Tag here makes ValidateData refuse OK until an area is picked again.
                    ctlSArea.Text = "not found";
                    ctlSArea.Tag = null;
                }
                else
                {
                    ctlSArea.Text = sArea.Name;
                    ctlSArea.Tag = sArea.SAreaID;
                }
            }

            if (request.WarehouseID != null)
            {
                Warehouse warehouse = Warehouse.Find(request.WarehouseID.Value, 
                    Program.UserSession);
                if (warehouse == null)
                {
                    // As with the sales area, a null Tag makes validation fail until a warehouse
                    // is picked again.
                    ctlWarehouse.Text = "not found";
                    ctlWarehouse.Tag = null;
                }
                else
                {
                    ctlWarehouse.Text = warehouse.WarehouseName;
                    ctlWarehouse.Tag = warehouse.WarehouseID;
                }
            }

            if (request.ItemType == RestRequest.ItemIdType.Art)
            {
                if (request.ItemID != null)
                {
                    Art art = Art.FindByID(request.ItemID.Value, Program.UserSession);
                    if (art != null)
                    {
                        this.ctlItemVal.Text = art.ArtAnyName;

                        this.ctlItemVal.Tag = art.ArtID;
                    }
                    else
                    {
                        // An unknown article keeps its stored ID in the Tag, so validation passes
                        // and the same ID is saved back. A missing area or warehouse, by contrast,
                        // clears its Tag.
                        ctlItemVal.Text = "unknown";
                        this.ctlItemVal.Tag = request.ItemID.Value;
                    }
                }
                else
                {
                    ctlItemVal.Text = "";
                    ctlItemVal.Tag = null;
                }
            }
            else if (request.ItemType == RestRequest.ItemIdType.Grp)
            {
                if (request.ItemID != null)
                {
                    Grp grp = Grp.Find(request.ItemID.Value, Program.UserSession);
                    if (grp != null)
                    {
                        ctlItemVal.Text = grp.GrpName;
                        ctlItemVal.Tag = grp.GrpID;
                    }
                    else
                    {
                        // Same as the article case: the stored group ID is kept, so it survives a
                        // save.
                        ctlItemVal.Text = "unknown";
                        ctlItemVal.Tag = request.ItemID.Value;
                    }
                }
                else
                {
                    ctlItemVal.Text = "";
                    ctlItemVal.Tag = null;
                }
            }
            else
            {
                ctlItemVal.Text = "";
                ctlItemVal.Tag = null;
            }

            this.UpdateGUI();
        }

        private void UpdateGUI()
        {
            // An all-goods request has no single item, so the label, the text box and the picker
            // button for the item are hidden.
            lblItem.Visible = SelectedItemType != QuaneRen.MP2003.Documents.Domain.RestRequest.ItemIdType.AllGoods;
            ctlItemVal.Visible = SelectedItemType != QuaneRen.MP2003.Documents.Domain.RestRequest.ItemIdType.AllGoods;
            btnSelectItem.Visible = SelectedItemType != QuaneRen.MP2003.Documents.Domain.RestRequest.ItemIdType.AllGoods;
            if (SelectedItemType == QuaneRen.MP2003.Documents.Domain.RestRequest.ItemIdType.Art)
            {
                this.lblItem.Text = CultureStrings.LabelGood;
            }
            else
            {
                // Reached for both Grp and AllGoods; under AllGoods the label is hidden, so its
                // text does not matter.
                this.lblItem.Text = CultureStrings.LabelGroup;
            }

            // Only the type and date controls are disabled here; the text boxes are read-only by
            // design and are filled only through the picker buttons.
            this.ctlItemType.Enabled = !isReadonly;
            this.ctlRestDate.Enabled = !isReadonly;
            this.ctlRestTime.Enabled = !isReadonly;
            this.UpdateButtons();
        }

        private void UpdateButtons()
        {
            this.btnSelectSArea.Enabled = !isReadonly;
            this.btnSelectWarehouse.Enabled = !isReadonly;
            this.btnSelectItem.Enabled = !isReadonly;

            // Hiding OK means a read-only dialog can only close with Cancel, which then carries
            // the Close caption.
            this.btnOK.Visible = !isReadonly;

            if (this.isReadonly == true)
            {
                this.btnCancel.Text = CultureStrings.CloseLabel;
            }
            else
            {
                this.btnCancel.Text = CultureStrings.CancelLabel;
            }
        }

        private bool ValidateData()
        {
            // For all goods no item is needed, so only the sales area and warehouse are checked.
            if (SelectedItemType == QuaneRen.MP2003.Documents.Domain.RestRequest.ItemIdType.AllGoods)
            {
                if (ctlSArea.Tag == null || ctlWarehouse.Tag == null)
                {
                    MPMessage.ShowWarning(CultureStrings.RequestDataIsEmpty);
                    return false;
                }
                return true;
            }
            // Every value is checked only through its Tag, so an item that shows "unknown" text
            // still passes as long as it has a stored ID.
            if (ctlItemVal.Tag == null || ctlSArea.Tag == null || ctlWarehouse.Tag == null)
            {
                MPMessage.ShowWarning(CultureStrings.RequestDataIsEmpty);
                return false;
            }

            return true;
        }

        private void RestRequestForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // btnOK carries DialogResult.OK, so this runs when OK is pressed. Setting e.Cancel
            // keeps the dialog open so the user can complete the data.
            if (this.DialogResult == DialogResult.OK)
            {
                if (!ValidateData())
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Reached only when validation passed or the result is not OK, so invalid data is
            // never written into the request.
            if (this.DialogResult == DialogResult.OK)
            {
                SetRequestData();
            }
        }

        private void btnSelectSArea_Click(object sender, System.EventArgs e)
        {
            SAreaForm frm = new SAreaForm();
            if (frm.Execute(SAreaForm.ModeType.SelectMode) != DialogResult.OK)
            {
                return;
            }

            this.ctlSArea.Text = frm.SArea.Name;
            // The ID is stored as a boxed int; the SArea and Warehouse properties read it back
            // with an int? cast.
            this.ctlSArea.Tag = frm.SArea.SAreaID;

            UpdateGUI();
        }

        private SArea SArea
        {
            get
            {
                // A null Tag casts to null, and a boxed int casts to its value.
                int? sAreaID = (int?)ctlSArea.Tag;
                if (sAreaID == null)
                {
                    return null;
                }
                return SArea.Find(sAreaID.Value, Program.UserSession);
            }
        }

        private Warehouse Warehouse
        {
            get
            {
                int? warehouseID = (int?)ctlWarehouse.Tag;
                if (warehouseID == null)
                {
                    return null;
                }
                return Warehouse.Find(warehouseID.Value, Program.UserSession);
            }
        }

        private void btnSelectWarehouse_Click(object sender, System.EventArgs e)
        {
            // The warehouse list comes from the area's firm, so a sales area must be chosen first.
            SArea sArea = SArea;
            if (sArea == null)
            {
                MPMessage.ShowWarning(CultureStrings.SAreaNotSelected);
                return;
            }

            // The firm's warehouses are copied into a new list so that the area's own warehouse
            // can be added at the front when the list's equality check does not find it.
            List<Warehouse> warehouseList = new List<Warehouse>(sArea.Firm.LoadWarehouses());
            if (sArea.Warehouse != null && !warehouseList.Contains(sArea.Warehouse))
            {
                warehouseList.Insert(0, sArea.Warehouse);
            }
            // The current warehouse, if any, is passed to the picker as its starting selection.
            Warehouse warehouse = Warehouse;

            WarehouseForm frm = new WarehouseForm();
            if (warehouse != null)
            {
                frm.Warehouse = warehouse;
            }
            // Only the warehouses in this list are offered, and a cancelled pick leaves the
            // current warehouse as it was.
            if (frm.Execute(WarehouseForm.ModeType.SelectMode, warehouseList.ToArray()) !=
                DialogResult.OK)
            {
                return;
            }
            ctlWarehouse.Text = frm.Warehouse.WarehouseName;
            ctlWarehouse.Tag = frm.Warehouse.WarehouseID;
        }

        private void SetRequestData()
        {
            // For AllGoods the ID is cleared even if the Tag still holds one.
            if (this.SelectedItemType == QuaneRen.MP2003.Documents.Domain.RestRequest.ItemIdType.AllGoods)
            {
                this.request.ItemID = null;
            }
            else
            {
                this.request.ItemID = (int?)this.ctlItemVal.Tag;
            }
            // Takes the date from the first picker and the time of day from the second.
            this.request.RestDate = 
                ctlRestDate.Value.Date + ctlRestTime.Value.TimeOfDay;
            this.request.SAreaID = (int?)this.ctlSArea.Tag;
            this.request.WarehouseID = (int?)this.ctlWarehouse.Tag;
            // Written last, from the binding-source position, so that it matches the rule used
            // above for ItemID.
            this.request.ItemType = this.SelectedItemType;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only an explicit Dispose releases the container, which owns the binding source.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestRequestForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ctlItemType = new QuaneRen.Globals.Forms.FramedComboBox();
            this.itemTypeBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.lblItem = new System.Windows.Forms.Label();
            this.btnSelectItem = new System.Windows.Forms.Button();
            this.ctlItemVal = new System.Windows.Forms.TextBox();
            this.btnSelectSArea = new System.Windows.Forms.Button();
            this.ctlSArea = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ctlRestDate = new System.Windows.Forms.DateTimePicker();
            this.ctlRestTime = new System.Windows.Forms.DateTimePicker();
            this.btnSelectWarehouse = new System.Windows.Forms.Button();
            this.ctlWarehouse = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.itemTypeBiSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 149);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(490, 44);
            this.panel1.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(358, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(125, 34);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Отменить";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Image")));
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(11, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(125, 34);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Принять";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(60, 92);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Тип заявки:";
            // 
            // ctlItemType
            // 
            this.ctlItemType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlItemType.DataSource = this.itemTypeBiSource;
            this.ctlItemType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlItemType.FormattingEnabled = true;
            this.ctlItemType.Location = new System.Drawing.Point(131, 89);
            this.ctlItemType.Name = "ctlItemType";
            this.ctlItemType.Size = new System.Drawing.Size(353, 21);
            this.ctlItemType.TabIndex = 6;
            this.ctlItemType.SelectionChangeCommitted += new System.EventHandler(this.ctlItemType_SelectionChangeCommitted);
            // 
            // lblItem
            // 
            this.lblItem.Location = new System.Drawing.Point(36, 118);
            this.lblItem.Name = "lblItem";
            this.lblItem.Size = new System.Drawing.Size(89, 19);
            this.lblItem.TabIndex = 5;
            this.lblItem.Text = "lblItem";
            this.lblItem.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSelectItem
            // 
            this.btnSelectItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectItem.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectItem.Location = new System.Drawing.Point(453, 117);
            this.btnSelectItem.Name = "btnSelectItem";
            this.btnSelectItem.Size = new System.Drawing.Size(31, 20);
            this.btnSelectItem.TabIndex = 8;
            this.btnSelectItem.Text = "...";
            this.btnSelectItem.UseVisualStyleBackColor = true;
            this.btnSelectItem.Click += new System.EventHandler(this.btnSelectItem_Click);
            // 
            // ctlItemVal
            // 
            this.ctlItemVal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlItemVal.Location = new System.Drawing.Point(131, 117);
            this.ctlItemVal.MaxLength = 50;
            this.ctlItemVal.Name = "ctlItemVal";
            this.ctlItemVal.ReadOnly = true;
            this.ctlItemVal.Size = new System.Drawing.Size(325, 20);
            this.ctlItemVal.TabIndex = 7;
            // 
            // btnSelectSArea
            // 
            this.btnSelectSArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectSArea.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectSArea.Location = new System.Drawing.Point(456, 9);
            this.btnSelectSArea.Name = "btnSArea";
            this.btnSelectSArea.Size = new System.Drawing.Size(31, 20);
            this.btnSelectSArea.TabIndex = 1;
            this.btnSelectSArea.Text = "...";
            this.btnSelectSArea.UseVisualStyleBackColor = true;
            this.btnSelectSArea.Click += new System.EventHandler(this.btnSelectSArea_Click);
            // 
            // ctlSArea
            // 
            this.ctlSArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlSArea.Location = new System.Drawing.Point(132, 9);
            this.ctlSArea.MaxLength = 50;
            this.ctlSArea.Name = "ctlSArea";
            this.ctlSArea.ReadOnly = true;
            this.ctlSArea.Size = new System.Drawing.Size(325, 20);
            this.ctlSArea.TabIndex = 0;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(3, 12);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(126, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "Торговая площадка:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(33, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(92, 13);
            this.label2.TabIndex = 17;
            this.label2.Text = "Остатки на дату:";
            // 
            // ctlRestDate
            // 
            this.ctlRestDate.Location = new System.Drawing.Point(132, 63);
            this.ctlRestDate.Name = "ctlRestDate";
            this.ctlRestDate.Size = new System.Drawing.Size(148, 20);
            this.ctlRestDate.TabIndex = 4;
            // 
            // ctlRestTime
            // 
            this.ctlRestTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.ctlRestTime.Location = new System.Drawing.Point(314, 63);
            this.ctlRestTime.Name = "ctlRestTime";
            this.ctlRestTime.ShowUpDown = true;
            this.ctlRestTime.Size = new System.Drawing.Size(170, 20);
            this.ctlRestTime.TabIndex = 5;
            this.ctlRestTime.Value = new System.DateTime(2010, 11, 26, 0, 0, 0, 0);
            // 
            // btnSelectWarehouse
            // 
            this.btnSelectWarehouse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelectWarehouse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSelectWarehouse.Location = new System.Drawing.Point(456, 35);
            this.btnSelectWarehouse.Name = "btnSelectWarehouse";
            this.btnSelectWarehouse.Size = new System.Drawing.Size(31, 20);
            this.btnSelectWarehouse.TabIndex = 3;
            this.btnSelectWarehouse.Text = "...";
            this.btnSelectWarehouse.UseVisualStyleBackColor = true;
            this.btnSelectWarehouse.Click += new System.EventHandler(this.btnSelectWarehouse_Click);
            // 
            // ctlWarehouse
            // 
            this.ctlWarehouse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlWarehouse.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlWarehouse.Location = new System.Drawing.Point(132, 35);
            this.ctlWarehouse.MaxLength = 20;
            this.ctlWarehouse.Name = "ctlWarehouse";
            this.ctlWarehouse.ReadOnly = true;
            this.ctlWarehouse.Size = new System.Drawing.Size(325, 20);
            this.ctlWarehouse.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(86, 39);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 63;
            this.label3.Text = "Склад: ";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // RestRequestForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(490, 193);
            this.Controls.Add(this.btnSelectWarehouse);
            this.Controls.Add(this.ctlWarehouse);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ctlRestTime);
            this.Controls.Add(this.ctlRestDate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnSelectSArea);
            this.Controls.Add(this.ctlSArea);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnSelectItem);
            this.Controls.Add(this.ctlItemVal);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.ctlItemType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RestRequestForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Данные заявки выгрузки остатков";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RestRequestForm_FormClosing);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.itemTypeBiSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
