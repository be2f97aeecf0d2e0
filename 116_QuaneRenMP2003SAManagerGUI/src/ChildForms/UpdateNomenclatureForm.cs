/*
 * Shows a modal dialog that adds, edits or restores one article record together with its packs,
 * tax group, optional offer and optional modifier group. The constructor takes every sub-domain
 * from the main domain and subscribes to their progress and "source updated" events. Load starts
 * _LoadData on a background delegate. That method fills the lookup lists and then either gets a
 * new article id or loads the existing record. Each domain's finished event is marshalled back
 * with Invoke to bind a combo box or fill the fields. OK and Add validate on the UI thread, then
 * _SaveData runs in the background and either closes the dialog or clears it and reloads for the
 * next article. Closing removes every subscription and clears the main domain.
 */
using System;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.Globals.Units;
using System.Windows.Forms;
using System.ComponentModel;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using System.Drawing;
using System.Data;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public partial class UpdateNomenclatureForm : Form
	{
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox artNameTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox artShortNameTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox artCodeTextBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.TabControl artTabControl;
		private System.Windows.Forms.TabPage generalTabPage;
		private System.Windows.Forms.TabPage packTabPage;
		private System.Windows.Forms.Button modifyPackButton;
		private System.Windows.Forms.Button deletePackButton;
		private System.Windows.Forms.Button addPackButton;
		private System.Windows.Forms.Label label8;
		private FixedSingleComboBox prcLevelComboBox;
		private System.Windows.Forms.Button addButton;
        private FixedSingleComboBox defaultPackComboBox;
		private System.Windows.Forms.Button chooseOfferButton;
		private System.Windows.Forms.TextBox offerNameTextBox;
		private System.Windows.Forms.DataGrid packDataGrid;
        /// <summary>
        /// Values stored in the Tag of the Add, OK and Cancel buttons. After a save, _SaveData
        /// reads the tag of laterPushedButton to decide whether to close the dialog or reset it for
        /// another article.
        /// </summary>
        public enum ButtonTags:byte
        {
            ADD,
            OK,
            CANCEL
        };

        private FixedSingleComboBox taxGrpComboBox;
		private System.Windows.Forms.CheckBox useOfferCheckBox;
        private CheckBox chbUseModGrp;
        private FixedSingleComboBox cbModGrp;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Root domain that supplies every sub-domain below. Save persists all changes made in one
		/// pass, and Clear discards the loaded data, both after a save and when the form closes.
		/// </summary>
		private IUpdateNomenclatureFormDomain mainDomain;
		private IUpdateNomenclatureFormNomenclatureDomain nomenclatureDomain;
		private IUpdateNomenclatureFormShowNomenclatureDomain showNomenclatureDomain;
		private IUpdateNomenclatureFormOfferDomain offerDomain;
		private IUpdateNomenclatureFormPrcLevelDomain prcLevelDomain;
		private IUpdateNomenclatureFormShowPrcLevelDomain showPrcLevelDomain;
		private IUpdateNomenclatureFormTaxGrpDomain taxGrpDomain;
		private IUpdateNomenclatureFormShowTaxGrpDomain showTaxGrpDomain;
        private IUpdateNomenclatureFormModGrpDomain modGrpDomain;
        private IUpdateNomenclatureFormShowModGrpDomain showModGrpDomain;
		/// <summary>
		/// Id of the edited article. In ADD mode _LoadData replaces it with a fresh id. Validation
		/// uses it to ignore the article's own record when checking whether a code or name already
		/// exists.
		/// </summary>
		private int currentArtId;
		/// <summary>
		/// -1 means no offer has been chosen. Validation rejects -1 when the offer checkbox is
		/// ticked.
		/// </summary>
		private int currentOfferId;
		/// <summary>
		/// Price level used by the pack price column. It becomes -1 when the price level combo has
		/// no selection.
		/// </summary>
		private int currentPrcLevelId;
		/// <summary>
		/// Copied unchanged into ArtInfo.GrpId on every save.
		/// </summary>
		private int currentGrpId;
		/// <summary>
		/// Passed to LoadRecordsIntoDataSet. It is 1 only for RESTORE and 0 for ADD and EDIT.
		/// </summary>
		private int currentDelflag;

		private Splash splash;
		private UserActionType userAction;

		/// <summary>
		/// The button whose click started the current save. It stays null until OK or Add passes
		/// validation.
		/// </summary>
		private System.Windows.Forms.Button laterPushedButton;

		public UpdateNomenclatureForm(Form owner, UserActionType action, IUpdateNomenclatureFormDomain mainDomain, int artId, int grpId, int prclevelId)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.Owner = owner;
            // Centres the dialog on the owner's client area. For example, an 800x600 owner and a
            // 490x370 dialog give x = 400 - 245 = 155 and y = 300 - 185 = 115. PointToScreen turns
            // that into screen coordinates, and the designer's StartPosition of Manual makes this
            // Location take effect.
            int formCentreX = owner.ClientRectangle.Width / 2;
            int formCentreY = owner.ClientRectangle.Height / 2;
            int x = formCentreX - this.Width/2;
            int y = formCentreY - this.Height/2;
			this.userAction = action;
			this.currentPrcLevelId = prclevelId;
			this.currentArtId = artId;
            this.currentGrpId = grpId;
			this.currentOfferId = -1;
			this.splash = new Splash(this);
			this.laterPushedButton = null;
            this.Location = Owner.PointToScreen(new Point(x, y));
            // Any other action leaves currentDelflag at 0 and keeps the designer caption.
            switch (this.userAction)
            {
                case UserActionType.ADD:
                    this.currentDelflag = 0;
                    this.Text = UIResourceManager.GetString(Strings.AddingCaption);
                    break;
                case UserActionType.EDIT:
                    this.currentDelflag = 0;
                    this.Text = UIResourceManager.GetString(Strings.EditingCaption);
                    break;
                case UserActionType.RESTORE:
                    this.currentDelflag = 1;
                    this.Text = UIResourceManager.GetString(Strings.RestoringCaption);
                    break;
                default:
                    break;
            }
            #region MainDomain
            this.mainDomain = mainDomain;
			// Every handler attached here and below is detached again in
			// UpdateNomenclatureForm_Closing, so the shared domains stop calling into a closed
			// form.
			this.mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			#endregion
			#region NomenclatureDomainInitialization
			nomenclatureDomain = mainDomain.INomenclatureDomain;
			nomenclatureDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(nomenclatureDomain_NeedToUpdateDBOperationInformation);
			// Raised when the article data has been loaded. The handler marshals to the UI thread
			// and fills the controls from the record.
			nomenclatureDomain.SourceUpdatingWasFinished += new MethodInvoker(nomenclatureDomain_SourceUpdatingWasFinished);
			showNomenclatureDomain = nomenclatureDomain.IShowDomain;
			#endregion
			#region OfferDomainInitialization
			// The offer domain gets no event subscription. It is only called synchronously, for
			// GetOfferInfo and to open the offer chooser.
			this.offerDomain = mainDomain.IOfferDomain;
			#endregion
			#region PrcLevelDomainInitialization
			this.prcLevelDomain = mainDomain.IPrcLevelDomain;
			this.prcLevelDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(prcLevelDomain_NeedToUpdateDBOperationInformation);
			this.prcLevelDomain.SourceUpdatingWasFinished += new MethodInvoker(prcLevelDomain_SourceUpdatingWasFinished);
			showPrcLevelDomain = prcLevelDomain.IShowDomain;
			#endregion
			#region TaxGrpDomainInitialization
			this.taxGrpDomain = mainDomain.ITaxGrpDomain;
			this.taxGrpDomain.SourceUpdatingWasFinished += new MethodInvoker(taxGrpDomain_SourceUpdatingWasFinished);
			this.taxGrpDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(taxGrpDomain_NeedToUpdateDBOperationInformation);
			showTaxGrpDomain = taxGrpDomain.IShowDomain;
			#endregion
            #region ModGrpDomainInitialization
            this.modGrpDomain = mainDomain.IModGrpDomain;
            this.modGrpDomain.SourceUpdatingWasFinished += new MethodInvoker(modGrpDomain_SourceUpdatingWasFinished);
            this.modGrpDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(modGrpDomain_NeedToUpdateDBOperationInformation);
            this.showModGrpDomain = modGrpDomain.IShowDomain;
            #endregion
			// Gives the default pack combo its own BindingContext. It binds to the same PackSource
			// as packDataGrid, and without this the two controls would share one current row.
			// _GetPackId reads the form's context, so the selected pack comes from the grid, not
			// from this combo.
			this.defaultPackComboBox.BindingContext = new BindingContext();
			// These tags are what _SaveData switches on once the save has succeeded.
			addButton.Tag = ButtonTags.ADD;
			okButton.Tag = ButtonTags.OK;
			cancelButton.Tag = ButtonTags.CANCEL;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose call, not when the
			// finalizer runs.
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
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.artTabControl = new System.Windows.Forms.TabControl();
            this.generalTabPage = new System.Windows.Forms.TabPage();
            this.cbModGrp = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.chbUseModGrp = new System.Windows.Forms.CheckBox();
            this.chooseOfferButton = new System.Windows.Forms.Button();
            this.offerNameTextBox = new System.Windows.Forms.TextBox();
            this.useOfferCheckBox = new System.Windows.Forms.CheckBox();
            this.taxGrpComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.artNameTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.artShortNameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.artCodeTextBox = new System.Windows.Forms.TextBox();
            this.packTabPage = new System.Windows.Forms.TabPage();
            this.prcLevelComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.defaultPackComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.modifyPackButton = new System.Windows.Forms.Button();
            this.deletePackButton = new System.Windows.Forms.Button();
            this.addPackButton = new System.Windows.Forms.Button();
            this.packDataGrid = new System.Windows.Forms.DataGrid();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.addButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.infoGroupBox.SuspendLayout();
            this.artTabControl.SuspendLayout();
            this.generalTabPage.SuspendLayout();
            this.packTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.packDataGrid)).BeginInit();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.artTabControl);
            this.infoGroupBox.Location = new System.Drawing.Point(5, 1);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(476, 271);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // artTabControl
            // 
            this.artTabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.artTabControl.Controls.Add(this.generalTabPage);
            this.artTabControl.Controls.Add(this.packTabPage);
            this.artTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.artTabControl.Location = new System.Drawing.Point(3, 16);
            this.artTabControl.Name = "artTabControl";
            this.artTabControl.SelectedIndex = 0;
            this.artTabControl.Size = new System.Drawing.Size(470, 252);
            this.artTabControl.TabIndex = 0;
            // 
            // generalTabPage
            // 
            this.generalTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.generalTabPage.Controls.Add(this.cbModGrp);
            this.generalTabPage.Controls.Add(this.chbUseModGrp);
            this.generalTabPage.Controls.Add(this.chooseOfferButton);
            this.generalTabPage.Controls.Add(this.offerNameTextBox);
            this.generalTabPage.Controls.Add(this.useOfferCheckBox);
            this.generalTabPage.Controls.Add(this.taxGrpComboBox);
            this.generalTabPage.Controls.Add(this.label4);
            this.generalTabPage.Controls.Add(this.artNameTextBox);
            this.generalTabPage.Controls.Add(this.label3);
            this.generalTabPage.Controls.Add(this.artShortNameTextBox);
            this.generalTabPage.Controls.Add(this.label2);
            this.generalTabPage.Controls.Add(this.label1);
            this.generalTabPage.Controls.Add(this.artCodeTextBox);
            this.generalTabPage.Location = new System.Drawing.Point(4, 25);
            this.generalTabPage.Name = "generalTabPage";
            this.generalTabPage.Size = new System.Drawing.Size(462, 223);
            this.generalTabPage.TabIndex = 0;
            this.generalTabPage.Text = "Общие";
            // 
            // cbModGrp
            // 
            this.cbModGrp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbModGrp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbModGrp.Enabled = false;
            this.cbModGrp.Location = new System.Drawing.Point(191, 167);
            this.cbModGrp.Name = "cbModGrp";
            this.cbModGrp.Size = new System.Drawing.Size(262, 21);
            this.cbModGrp.TabIndex = 12;
            // 
            // chbUseModGrp
            // 
            this.chbUseModGrp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chbUseModGrp.Location = new System.Drawing.Point(9, 168);
            this.chbUseModGrp.Name = "chbUseModGrp";
            this.chbUseModGrp.Size = new System.Drawing.Size(176, 18);
            this.chbUseModGrp.TabIndex = 11;
            this.chbUseModGrp.Text = "Группа модификаторов";
            this.chbUseModGrp.CheckedChanged += new System.EventHandler(this.chbUseModGrp_CheckedChanged);
            // 
            // chooseOfferButton
            // 
            this.chooseOfferButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chooseOfferButton.Enabled = false;
            this.chooseOfferButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chooseOfferButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.chooseOfferButton.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.chooseOfferButton.Location = new System.Drawing.Point(426, 136);
            this.chooseOfferButton.Name = "chooseOfferButton";
            this.chooseOfferButton.Size = new System.Drawing.Size(27, 20);
            this.chooseOfferButton.TabIndex = 10;
            this.chooseOfferButton.Text = "...";
            this.chooseOfferButton.Click += new System.EventHandler(this.chooseOfferButton_Click);
            // 
            // offerNameTextBox
            // 
            this.offerNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.offerNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.offerNameTextBox.Enabled = false;
            this.offerNameTextBox.Location = new System.Drawing.Point(191, 136);
            this.offerNameTextBox.Name = "offerNameTextBox";
            this.offerNameTextBox.Size = new System.Drawing.Size(229, 20);
            this.offerNameTextBox.TabIndex = 9;
            // 
            // useOfferCheckBox
            // 
            this.useOfferCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.useOfferCheckBox.Location = new System.Drawing.Point(9, 137);
            this.useOfferCheckBox.Name = "useOfferCheckBox";
            this.useOfferCheckBox.Size = new System.Drawing.Size(127, 19);
            this.useOfferCheckBox.TabIndex = 8;
            this.useOfferCheckBox.Text = "Политика скидок";
            this.useOfferCheckBox.CheckedChanged += new System.EventHandler(this.useOfferCheckBox_CheckedChanged);
            // 
            // taxGrpComboBox
            // 
            this.taxGrpComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.taxGrpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.taxGrpComboBox.Location = new System.Drawing.Point(191, 104);
            this.taxGrpComboBox.Name = "taxGrpComboBox";
            this.taxGrpComboBox.Size = new System.Drawing.Size(262, 21);
            this.taxGrpComboBox.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 107);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(136, 18);
            this.label4.TabIndex = 6;
            this.label4.Text = "Налоговая группа:";
            // 
            // artNameTextBox
            // 
            this.artNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.artNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.artNameTextBox.Location = new System.Drawing.Point(191, 40);
            this.artNameTextBox.MaxLength = 50;
            this.artNameTextBox.Name = "artNameTextBox";
            this.artNameTextBox.Size = new System.Drawing.Size(262, 20);
            this.artNameTextBox.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(136, 17);
            this.label3.TabIndex = 2;
            this.label3.Text = "Наименование:";
            // 
            // artShortNameTextBox
            // 
            this.artShortNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.artShortNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.artShortNameTextBox.Location = new System.Drawing.Point(191, 72);
            this.artShortNameTextBox.MaxLength = 30;
            this.artShortNameTextBox.Name = "artShortNameTextBox";
            this.artShortNameTextBox.Size = new System.Drawing.Size(262, 20);
            this.artShortNameTextBox.TabIndex = 5;
            this.artShortNameTextBox.Enter += new System.EventHandler(this.artShortNameTextBox_Enter);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(152, 18);
            this.label2.TabIndex = 4;
            this.label2.Text = "Краткое наименование:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Код:";
            // 
            // artCodeTextBox
            // 
            this.artCodeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.artCodeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.artCodeTextBox.Location = new System.Drawing.Point(191, 9);
            this.artCodeTextBox.MaxLength = 9;
            this.artCodeTextBox.Name = "artCodeTextBox";
            this.artCodeTextBox.Size = new System.Drawing.Size(262, 20);
            this.artCodeTextBox.TabIndex = 1;
            this.artCodeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.artCodeTextBox_KeyPress);
            // 
            // packTabPage
            // 
            this.packTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.packTabPage.Controls.Add(this.prcLevelComboBox);
            this.packTabPage.Controls.Add(this.label8);
            this.packTabPage.Controls.Add(this.defaultPackComboBox);
            this.packTabPage.Controls.Add(this.label5);
            this.packTabPage.Controls.Add(this.modifyPackButton);
            this.packTabPage.Controls.Add(this.deletePackButton);
            this.packTabPage.Controls.Add(this.addPackButton);
            this.packTabPage.Controls.Add(this.packDataGrid);
            this.packTabPage.Location = new System.Drawing.Point(4, 25);
            this.packTabPage.Name = "packTabPage";
            this.packTabPage.Size = new System.Drawing.Size(462, 223);
            this.packTabPage.TabIndex = 1;
            this.packTabPage.Text = "Упаковки";
            this.packTabPage.Visible = false;
            // 
            // prcLevelComboBox
            // 
            this.prcLevelComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.prcLevelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.prcLevelComboBox.Location = new System.Drawing.Point(104, 9);
            this.prcLevelComboBox.Name = "prcLevelComboBox";
            this.prcLevelComboBox.Size = new System.Drawing.Size(348, 21);
            this.prcLevelComboBox.TabIndex = 1;
            this.prcLevelComboBox.SelectionChangeCommitted += new System.EventHandler(this.prcLevelComboBox_SelectionChangeCommitted);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(14, 12);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(80, 16);
            this.label8.TabIndex = 0;
            this.label8.Text = "Уровень цен:";
            // 
            // defaultPackComboBox
            // 
            this.defaultPackComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.defaultPackComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.defaultPackComboBox.Location = new System.Drawing.Point(219, 161);
            this.defaultPackComboBox.Name = "defaultPackComboBox";
            this.defaultPackComboBox.Size = new System.Drawing.Size(233, 21);
            this.defaultPackComboBox.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.Location = new System.Drawing.Point(5, 164);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(165, 18);
            this.label5.TabIndex = 3;
            this.label5.Text = "Упаковка по умолчанию:";
            // 
            // modifyPackButton
            // 
            this.modifyPackButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.modifyPackButton.Enabled = false;
            this.modifyPackButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyPackButton.Location = new System.Drawing.Point(379, 190);
            this.modifyPackButton.Name = "modifyPackButton";
            this.modifyPackButton.Size = new System.Drawing.Size(73, 23);
            this.modifyPackButton.TabIndex = 7;
            this.modifyPackButton.Text = "Изменить";
            this.modifyPackButton.Click += new System.EventHandler(this.modifyPackButton_Click);
            // 
            // deletePackButton
            // 
            this.deletePackButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.deletePackButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deletePackButton.Location = new System.Drawing.Point(299, 190);
            this.deletePackButton.Name = "deletePackButton";
            this.deletePackButton.Size = new System.Drawing.Size(75, 23);
            this.deletePackButton.TabIndex = 6;
            this.deletePackButton.Text = "Удалить";
            this.deletePackButton.Click += new System.EventHandler(this.deletePackButton_Click);
            // 
            // addPackButton
            // 
            this.addPackButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.addPackButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addPackButton.Location = new System.Drawing.Point(219, 190);
            this.addPackButton.Name = "addPackButton";
            this.addPackButton.Size = new System.Drawing.Size(75, 23);
            this.addPackButton.TabIndex = 5;
            this.addPackButton.Text = "Добавить";
            this.addPackButton.Click += new System.EventHandler(this.addPackButton_Click);
            // 
            // packDataGrid
            // 
            this.packDataGrid.AllowNavigation = false;
            this.packDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.packDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.packDataGrid.DataMember = "";
            this.packDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.packDataGrid.Location = new System.Drawing.Point(8, 39);
            this.packDataGrid.Name = "packDataGrid";
            this.packDataGrid.Size = new System.Drawing.Size(444, 113);
            this.packDataGrid.TabIndex = 2;
            this.packDataGrid.DoubleClick += new System.EventHandler(this.artPackDataGrid_DoubleClick);
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Location = new System.Drawing.Point(5, 272);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(476, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.Location = new System.Drawing.Point(232, 21);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(312, 21);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "Принять";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(392, 21);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(78, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Отменить";
            // 
            // UpdateNomenclatureForm
            // 
            this.AcceptButton = this.addButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(485, 333);
            this.Controls.Add(this.infoGroupBox);
            this.Controls.Add(this.actionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateNomenclatureForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateNomenclatureForm_Closing);
            this.Load += new System.EventHandler(this.UpdateNomenclatureForm_Load);
            this.infoGroupBox.ResumeLayout(false);
            this.artTabControl.ResumeLayout(false);
            this.generalTabPage.ResumeLayout(false);
            this.generalTabPage.PerformLayout();
            this.packTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.packDataGrid)).EndInit();
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Delegates to Methods that change UI interface from other threads
		/// <summary>
		/// Delegate shapes used to call the underscore-prefixed methods through Invoke when a
		/// caller is off the UI thread.
		/// </summary>
		private delegate string StringDelegate();
		private delegate void SetDefaultPackDelegate(int packId);
		private delegate int Int32Delegate();
		private delegate void SetPackButtonsStateDelegate(DataView packDataView);
		private delegate void SetStringValueDelegate(string message);
		#endregion
        #region EventHandlers for updating ComboBoxes
		/// <summary>
		/// Runs on the UI thread after the price level list has loaded. The data source is set to
		/// null first, the member names are set, and then the source is reassigned, so the combo
		/// rebinds using the new column names.
		/// </summary>
		private void ProcessEndingUpdatingPrcLevelSource()
		{
            prcLevelComboBox.DataSource = null;
            prcLevelComboBox.ValueMember = showPrcLevelDomain.PrcLevelPrcLevelIdColumnName;
            prcLevelComboBox.DisplayMember = showPrcLevelDomain.PrcLevelPrcLevelNameColumnName;
            prcLevelComboBox.DataSource = showPrcLevelDomain.Source;
		}

        /// <summary>
        /// Rebinds the tax group combo in the same null, members, source order as the price level
        /// combo.
        /// </summary>
        private void ProcessEndingUpdatingTaxGrpSource()
        {
            taxGrpComboBox.DataSource = null;
            taxGrpComboBox.ValueMember = showTaxGrpDomain.TaxGrpIdColumnName;
            taxGrpComboBox.DisplayMember = showTaxGrpDomain.TaxGrpNameColumnName;
            taxGrpComboBox.DataSource = showTaxGrpDomain.Source;
        }
		#endregion

        /// <summary>
        /// Fills the form for EDIT and RESTORE after the record has loaded. The pack bindings are
        /// set before any SelectedValue so the default pack and the grid already have rows to match
        /// against.
        /// </summary>
        private void ProcessEndingUpdatingNomenclatureSource()
		{
			SetDefaultPackComboBoxeDataSource();
			SetPackDataGridDataSource();
			ArtInfo artInfo = showNomenclatureDomain.ArtSource;
			artCodeTextBox.Text = artInfo.ArtCode.ToString();
			artNameTextBox.Text = artInfo.ArtName;
			artShortNameTextBox.Text = ((artInfo.ArtSName == null)?"":artInfo.ArtSName);
			taxGrpComboBox.SelectedValue = artInfo.TaxGrpId;
			// A null OfferId leaves the checkbox unchecked as the designer set it. Setting Checked
			// to true raises CheckedChanged, which enables the chooser button.
			if (artInfo.OfferId != null)
			{
				useOfferCheckBox.Checked = true;
				OfferInfo offerInfo = offerDomain.GetOfferInfo((int)artInfo.OfferId);
				currentOfferId = (int)artInfo.OfferId;
				offerNameTextBox.Text = offerInfo.OfferName;
			}
            // Checking the box enables cbModGrp through its CheckedChanged handler before the
            // stored group id is selected.
            if (artInfo.ModGrpId != null)
            {
                chbUseModGrp.Checked = true;
                cbModGrp.SelectedValue = artInfo.ModGrpId;
            }
            else
            {
                chbUseModGrp.Checked = false;                
            }
			// Setting SelectedValue from code does not raise SelectionChangeCommitted, so
			// currentPrcLevelId keeps the value passed to the constructor.
			prcLevelComboBox.SelectedValue = currentPrcLevelId;
			SetPositionOfDefPackComboBox(showNomenclatureDomain.PackSource);
			SetStateOfPackButtons(showNomenclatureDomain.PackSource);
			// Keeps the Modify and Delete buttons in step as packs are added or removed. The
			// handler is detached in Closing.
			showNomenclatureDomain.PackSource.ListChanged += new ListChangedEventHandler(PackSource_ListChanged);
			// When editing or restoring, the save-and-add-another button is disabled, so only OK
			// can save.
			addButton.Enabled = false;
			artNameTextBox.Focus();
		}

        private void ProcessEndingUpdatingModGrpSource()
        {
            cbModGrp.DataSource = null;
            cbModGrp.ValueMember = showModGrpDomain.ModGrpIdColumnName;
            cbModGrp.DisplayMember = showModGrpDomain.ModGrpNameColumnName;
            cbModGrp.DataSource = showModGrpDomain.Source;
        }

		/// <summary>
		/// Asks for confirmation and deletes the pack selected in the grid only on Yes. Any
		/// exception, including one from GetPackId, is shown and logged, and the dialog stays open.
		/// </summary>
		private void DeletePack()
		{
			string message;
			try
			{
				int currentPackId = GetPackId();
				message = UIResourceManager.GetString(Strings.DeletePackConfirmationMessage);
				DialogResult result = MessageBox.Show(this, message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
				if (result == DialogResult.Yes)
				{
					IUpdateNomenclatureFormDeleteNomenclatureDomain localDeleteNomenclatureDomain = nomenclatureDomain.IDeleteDomain;
					localDeleteNomenclatureDomain.DeletePack(currentPackId);
				}
			}
			catch(Exception exc)
			{
				message = UIResourceManager.GetString(Strings.DeletePackErrorMessage);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
			}			
		}
		private void AddPack()
		{
			try
			{
				// Snapshots the ExBarc table before the pack dialog opens. If that dialog is
				// cancelled or throws, RestoreExBarcTable puts the snapshot back, so barcode edits
				// made for a discarded pack do not survive.
				nomenclatureDomain.BackUpExBarcTable();
				// The next primary key is fetched here and passed to the pack dialog as the id of
				// the pack it will create.
				int newPackId = mainDomain.IUpdatePackFormDomain.IPackDomain.IAdd.GetLatestPrimaryKey();
				UpdatePackForm updatePackForm = new UpdatePackForm(this, UserActionType.ADD, mainDomain.IUpdatePackFormDomain, currentArtId, newPackId, currentPrcLevelId);
                updatePackForm.ShowInTaskbar = false;
				if (updatePackForm.ShowDialog() == DialogResult.Cancel)
				{
					nomenclatureDomain.RestoreExBarcTable();
				}
			}
			catch(Exception exc)
			{
				string message = UIResourceManager.GetString(Strings.DeletePackErrorMessage);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
				nomenclatureDomain.RestoreExBarcTable();
			}			
		}
		private void ModifyPack()
		{
			string message;
			try
			{
				int currentPackId = GetPackId();
				// An empty grid gives -1. In that case the user gets a message, and no backup is
				// taken and no dialog opens.
				if (currentPackId == -1)
				{
					message = UIResourceManager.GetString(Strings.PackDataGridIsEmptyErrorMessage);
					SAMessage.ShowInformation(this, message);
					return;
				}
				nomenclatureDomain.BackUpExBarcTable();
				UpdatePackForm updatePackForm = new UpdatePackForm(this, UserActionType.EDIT, mainDomain.IUpdatePackFormDomain, currentArtId, currentPackId, currentPrcLevelId);
                updatePackForm.ShowInTaskbar = false;
				if (updatePackForm.ShowDialog() == DialogResult.Cancel)
				{
					nomenclatureDomain.RestoreExBarcTable();
				}
			}
			catch(Exception exc)
			{
				message = UIResourceManager.GetString(Strings.ModifyPackErrorMessage);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
				nomenclatureDomain.RestoreExBarcTable();
			}			
		}
		/// <summary>
		/// Called from _LoadData on its background thread in ADD mode, so the work is marshalled to
		/// the UI thread with a blocking Invoke.
		/// </summary>
		private void InitUIInterfaceWhenAddArt()
		{
			if (this.InvokeRequired)
			{
				MethodInvoker initInvoker = new MethodInvoker(_InitUIInterfaceWhenAddArt);
				this.Invoke(initInvoker);
                return;
			}
			_InitUIInterfaceWhenAddArt();
		}
		private void _InitUIInterfaceWhenAddArt()
		{
			SetDefaultPackComboBoxeDataSource();
			SetPackDataGridDataSource();
			artCodeTextBox.Text = currentArtId.ToString();
			prcLevelComboBox.SelectedValue = currentPrcLevelId;
			SetStateOfPackButtons(showNomenclatureDomain.PackSource);
			// Removing the handler before adding it stops repeated save-and-add cycles, each of
			// which runs this again, from stacking several ListChanged handlers. Removing a
			// handler that was never attached does nothing.
			showNomenclatureDomain.PackSource.ListChanged -= new ListChangedEventHandler(PackSource_ListChanged);
			showNomenclatureDomain.PackSource.ListChanged += new ListChangedEventHandler(PackSource_ListChanged);
			artNameTextBox.Focus();
		}
		private void ClearUIInterface()
		{
			if (this.InvokeRequired)
			{
				MethodInvoker clearInvoker = new MethodInvoker(_ClearUIInterface);
				this.Invoke(clearInvoker);
                return;
			}
			_ClearUIInterface();
		}
		/// <summary>
		/// Resets the entry fields after a save with the Add button. The code box shows the old
		/// currentArtId until the following LoadData fetches a new id and
		/// _InitUIInterfaceWhenAddArt writes it. Tax group, modifier group selection and default
		/// pack are not reset here.
		/// </summary>
		private void _ClearUIInterface()
		{
			artCodeTextBox.Text = currentArtId.ToString();
			offerNameTextBox.Text = "";
			currentOfferId = -1;
			useOfferCheckBox.Checked = false;
			chbUseModGrp.Checked = false;
			artNameTextBox.Text = "";
			artShortNameTextBox.Text = "";
			artTabControl.SelectTab(generalTabPage);
			artNameTextBox.Focus();
		}
		private void SetDefaultPackComboBoxeDataSource()
		{
			defaultPackComboBox.DataSource = null;
			defaultPackComboBox.ValueMember = showNomenclatureDomain.PackPackIdColumnName;
			defaultPackComboBox.DisplayMember = showNomenclatureDomain.PackPackNameColumName;
			defaultPackComboBox.DataSource = showNomenclatureDomain.PackSource;
		}
		/// <summary>
		/// Builds two read-only columns whose text is computed per row through GetValue events. The
		/// name column is mapped to the pack id column but shows the looked-up name. The price
		/// column shows a price looked up for currentPrcLevelId.
		/// </summary>
		private void SetPackDataGridDataSource()
		{
			packDataGrid.DataSource = showNomenclatureDomain.PackSource;
			DataGridTableStyle packTableStyle = new DataGridTableStyle();
			SaManagerColoredTextBoxColumn packNameColumn = new SaManagerColoredTextBoxColumn();
			packNameColumn.GetValue += new GetValueEventHandler(packNameColumn_GetValue);
			packNameColumn.HeaderText = UIResourceManager.GetString(Strings.PackDataGridPackNameColumnHeaderText);
			packNameColumn.MappingName = showNomenclatureDomain.PackPackIdColumnName;
			packNameColumn.Width = 100;
			packNameColumn.ShowSelect = true;
			packTableStyle.GridColumnStyles.Add(packNameColumn);
			SaManagerColoredTextBoxColumn packPriceColumn = new SaManagerColoredTextBoxColumn();
			packPriceColumn.GetValue += new GetValueEventHandler(packPriceColumn_GetValue);
			packPriceColumn.HeaderText = UIResourceManager.GetString(Strings.PackDataGridPackArtIdColumnHeaderText);
			packPriceColumn.MappingName = showNomenclatureDomain.PackArtIdColumName;
			// The price column takes the remaining width. For example, a 444-pixel grid, a
			// 100-pixel name column and a 17-pixel scroll bar give 444 - 100 - 17 - 4 = 323.
			packPriceColumn.Width = packDataGrid.Width - packNameColumn.Width - SystemInformation.VerticalScrollBarWidth - 4;
			packPriceColumn.ShowSelect = true;
			packTableStyle.GridColumnStyles.Add(packPriceColumn);

			// DataGrid applies a table style only when its MappingName equals the bound table's
			// name.
			packTableStyle.MappingName = showNomenclatureDomain.PackSource.Table.TableName;
			packTableStyle.GridLineColor = Color.Black;
			packTableStyle.AllowSorting = true;
			packTableStyle.RowHeadersVisible = false;
			packDataGrid.TableStyles.Clear();
			packDataGrid.ReadOnly = true;
			packDataGrid.CaptionVisible = false;
			packDataGrid.TableStyles.Add(packTableStyle);
		}
		/// <summary>
		/// Selects the first pack whose is-default column equals 1. If no row is marked, the combo
		/// selection is left unchanged. The cast to short throws unless that column holds Int16
		/// values.
		/// </summary>
		private void SetPositionOfDefPackComboBox(DataView packView)
		{
			bool result = false;
			int packId = -999;
			foreach(DataRowView view in packView)
			{
				bool isDefault = ((short)view.Row[showNomenclatureDomain.PackIsDefasultColumName] == 1);
				if (isDefault)
				{
					packId = (int)view.Row[showNomenclatureDomain.PackPackIdColumnName];
					result = true;
					break;		
				}
			}
			if (result)
			{
				defaultPackComboBox.SelectedValue = packId;
			}
		}
        /// <summary>
        /// Returns null when the combo has no selection (SelectedIndex below 0), otherwise the
        /// selected tax group id. It is called both during validation on the UI thread and during
        /// the background save.
        /// </summary>
        private int? GetCurrentTaxGrpId()
        {
            int currentIndex = ControlHelper.GetPropertyValue<int, ComboBox>(taxGrpComboBox, "SelectedIndex");
            if (currentIndex < 0)
                return null;
            int currentGrpId = ControlHelper.GetPropertyValue<int, ComboBox>(taxGrpComboBox, "SelectedValue");
            return currentGrpId;
        }

        private int? GetCurrentModGrpId()
        {
            int currentIndex = ControlHelper.GetPropertyValue<int, ComboBox>(cbModGrp, "SelectedIndex");
            if (currentIndex < 0)
                return null;
            int currentGrpId = ControlHelper.GetPropertyValue<int, ComboBox>(cbModGrp, "SelectedValue");
            return currentGrpId;
        }

		private int GetPackId()
		{
			if (this.InvokeRequired)
			{
				Int32Delegate bl = new Int32Delegate(_GetPackId);
				return Convert.ToInt32(this.Invoke(bl));
			}
			return _GetPackId();
		}
		/// <summary>
		/// Reads the current row of PackSource from the form's BindingContext. That is the grid's
		/// position, because defaultPackComboBox has its own context. It returns -1 when there is
		/// no manager or no current row.
		/// </summary>
		private int _GetPackId()
		{
			CurrencyManager bm = BindingContext[showNomenclatureDomain.PackSource] as CurrencyManager;
			if (bm == null || bm.Position == -1)
				return -1;
			DataRowView drv = bm.Current as DataRowView;
			DataRow dr = drv.Row;
			return (dr == null) ? -1 : Convert.ToInt32(dr[showNomenclatureDomain.PackPackIdColumnName]);
		}
		/// <summary>
		/// Returns null when no default pack is selected, otherwise the selected pack id. The save
		/// casts this to int after validation has rejected null.
		/// </summary>
		private int? GetDefPackId()
		{
			int currentIndex = ControlHelper.GetPropertyValue<int, ComboBox>(defaultPackComboBox, "SelectedIndex");
			if (currentIndex < 0)
				return null;
			int currentPackId = ControlHelper.GetPropertyValue<int, ComboBox>(defaultPackComboBox, "SelectedValue");
			return currentPackId;
		}

		private void SetDefaultPack(int packId)
		{
			if (this.InvokeRequired)
			{
				SetDefaultPackDelegate sdp = new SetDefaultPackDelegate(_SetDefaultPack);
				this.Invoke(sdp, new object[] { packId });
				return;
			}
            _SetDefaultPack(packId);
		}
		private void _SetDefaultPack(int packId)
		{
			nomenclatureDomain.SetDefaultPack(packId);
		}

		private void SetStateOfPackButtons(DataView packDataView)
		{
			if (this.InvokeRequired)
			{
				SetPackButtonsStateDelegate sps = new SetPackButtonsStateDelegate(_SetStateOfPackButtons);
				this.Invoke(sps, new object[] { packDataView });
				return;
			}
            _SetStateOfPackButtons(packDataView);
		}
		/// <summary>
		/// Modify and Delete are enabled only while the pack view has at least one row. For
		/// example, deleting the last pack leaves Count at 0 and disables both buttons.
		/// </summary>
		private void _SetStateOfPackButtons (DataView packDataView)
		{
			if (packDataView.Count == 0)
			{
				modifyPackButton.Enabled = false;
				deletePackButton.Enabled = false;
				return;
			}
			modifyPackButton.Enabled = true;
			deletePackButton.Enabled = true;
		}

		/// <summary>
		/// Runs the checks in a fixed order: packs, code, code uniqueness, name, name uniqueness,
		/// tax group, offer, modifier group, default pack. It stops at the first failure, shows one
		/// information message and returns false.
		/// </summary>
		private bool VerifyValuesOfUIElements()
		{
			string message;
			if (showNomenclatureDomain.PackSource.Count == 0)
			{
				message = UIResourceManager.GetString(Strings.PackDataGridIsEmptyErrorMessage);
				SAMessage.ShowInformation(this, message);
				return false;
			}
			string artCodeString = artCodeTextBox.Text.Trim();
			if (artCodeString.Length == 0)
			{
				message = UIResourceManager.GetString(Strings.ArtCodeEmptyErrorMessage);
				SAMessage.ShowInformation(this, message);
				return false;
			}
            int artCode;
            try
            {
                // KeyPress lets only digits and control characters through, but pasted text can
                // still contain other characters, and those land here. Nine digits at most
                // (999999999) are below int.MaxValue, so digit-only input cannot overflow.
                artCode = Convert.ToInt32(artCodeString);
            }
            catch
            {
                message = UIResourceManager.GetString(Strings.ArtCodeWrongErrorMessage);
                SAMessage.ShowInformation(this, message);
                return false;
            }
			ArtInfo artInfo = nomenclatureDomain.GetArtInfo (artCode);
			// A match that belongs to another article blocks the save. Delflag picks the message
			// for an archived record over the one for an active duplicate.
			if (artInfo.RecordWasFound && artInfo.ArtId != currentArtId)
			{
				if (!artInfo.Delflag)
				{
					message = UIResourceManager.GetString(Strings.ArtCodeAlreadyExistsErrorMessage);
					SAMessage.ShowInformation(this, message);
				}
				else
				{
					message = UIResourceManager.GetString(Strings.ArtCodeInArchivErrorMessage);
					SAMessage.ShowInformation(this, message);
				}
				return false;
			}
            // With the CaseSensitivity flag set, the name is checked untrimmed. Otherwise
            // surrounding spaces are removed first, matching how _SaveData stores it.
            string artName = (SAManagerProfile.GetInstance().Flags[ApplicationFlags.CaseSensitivity])?artNameTextBox.Text:artNameTextBox.Text.Trim();
			if (artName.Length == 0)
			{
				message = UIResourceManager.GetString(Strings.ArtNameEmptyErrorMessage);
				SAMessage.ShowInformation(this, message);
				return false;
			}
			// The name lookup is skipped entirely when the NotCheckArtNameUniqueness flag is set.
			if (!SAManagerProfile.GetInstance().Flags[ApplicationFlags.NotCheckArtNameUniqueness])
			{
			    ArtInfo checkArtInfo = nomenclatureDomain.GetArtInfo (artName);
				if (checkArtInfo.RecordWasFound && checkArtInfo.ArtId != currentArtId)
				{
					if (!checkArtInfo.Delflag)
					{
						message = UIResourceManager.GetString(Strings.ArtNameAlreadyExistsErrorMessage);
						SAMessage.ShowInformation(this, message);
					}
					else
					{
						message = UIResourceManager.GetString(Strings.ArtNameInArchivErrorMessage);
						SAMessage.ShowInformation(this, message);
					}
					return false;
				}
			}
			int? currentIndex = GetCurrentTaxGrpId();
			if (currentIndex == null)
			{
				message = UIResourceManager.GetString(Strings.TaxGrpEmptyErrorMessage);
				SAMessage.ShowInformation(this, message);
				return false;
			}
			// A ticked offer box with no offer ever chosen (currentOfferId still -1) fails here.
			if (currentOfferId == -1 && useOfferCheckBox.Checked == true)
			{
				message = UIResourceManager.GetString(Strings.OfferEmptyErrorMessage);
				SAMessage.ShowInformation(this, message);
				return false;
			}
            int? modGrpCur = GetCurrentModGrpId();
            if (chbUseModGrp.Checked && modGrpCur == null)
            {
                message = UIResourceManager.GetString(Strings.ModGrpEmptyErrorMessage);
                SAMessage.ShowInformation(this, message);
                return false;
            }
			int? currentDefPackIndex = GetDefPackId ();
			if (currentDefPackIndex == null)
			{
				message = UIResourceManager.GetString(Strings.DefaultPackEmptyErrorMessage);
				SAMessage.ShowInformation(this, message);
				return false;
			}
			return true;
		}
		
		private void LoadData()
		{
            MethodInvoker loadDataInThread = new MethodInvoker(_LoadData);
			// Delegate BeginInvoke runs _LoadData on a thread-pool thread, so the form stays
			// responsive. Every exception is caught inside _LoadData.
			loadDataInThread.BeginInvoke(null, null);
		}
		private void _LoadData ()
		{
			try
			{
                do
                {
                    // Обеспечиваем создание хэндла для возможности
                    // его вывода в цикле splash.Show();
                } while (!this.IsHandleCreated);
				splash.Show();
				// The lookup lists load before the article record so the tax group and modifier
				// group combos are already bound when ProcessEndingUpdatingNomenclatureSource
				// selects the record's ids.
				showPrcLevelDomain.LoadNotDeletedData();
				showTaxGrpDomain.LoadNotDeletedData();
                showModGrpDomain.LoadNotDeletedData();
				switch (userAction)
				{
					case UserActionType.ADD:
						IUpdateNomenclatureFormAddNomenclatureDomain addDomain = nomenclatureDomain.IAddDomain;
						currentArtId = addDomain.GetNewArtId();
						InitUIInterfaceWhenAddArt();
						break;
					case UserActionType.EDIT:
					case UserActionType.RESTORE:
						// EDIT and RESTORE load the same way and differ only in the delete flag
						// passed here.
						showNomenclatureDomain.LoadRecordsIntoDataSet(currentArtId, currentDelflag);
						break;
				}
			}
			catch(Exception exc)
			{
				// The splash is hidden before the error box appears so it does not cover the
				// message. Hiding it again in finally is harmless.
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			finally
			{
				splash.Hide();
			}
		}
		private void SaveData()
		{
            MethodInvoker saveDataInThread = new MethodInvoker(_SaveData);
            saveDataInThread.BeginInvoke(null, null);
		}
		private void _SaveData ()
		{
			try
			{
				splash.Show();
                // This method runs on a background thread, and all control values are read through
                // ControlHelper.
                bool isUseOffer = ControlHelper.GetPropertyValue<bool, CheckBox>(useOfferCheckBox, "Checked");
                bool isUseModGrp = ControlHelper.GetPropertyValue<bool, CheckBox>(chbUseModGrp, "Checked");

				ArtInfo artInfo = new ArtInfo();
				artInfo.ArtId = currentArtId;
                artInfo.GrpId = currentGrpId;
				// The offer and modifier group ids are sent only when their checkbox is ticked,
				// otherwise null. Unticking the box does not reset currentOfferId, but nothing is
				// stored in that case.
				artInfo.OfferId = (isUseOffer)?currentOfferId:(int?)null;
				// Validation has already ruled out a null tax group, so this cast succeeds on the
				// normal path. Any exception is caught below.
				artInfo.TaxGrpId = (int)GetCurrentTaxGrpId();
                artInfo.ModGrpId = (isUseModGrp) ? GetCurrentModGrpId() : null;
				artInfo.ArtCode = Convert.ToInt32((ControlHelper.GetPropertyValue<string, TextBox>(artCodeTextBox, "Text")).Trim());
				artInfo.ArtName = ControlHelper.GetPropertyValue<string, TextBox>(artNameTextBox, "Text");
				artInfo.ArtName = (SAManagerProfile.GetInstance().Flags[ApplicationFlags.CaseSensitivity])?artInfo.ArtName:artInfo.ArtName.Trim();
				artInfo.ArtSName = ControlHelper.GetPropertyValue<string, TextBox>(artShortNameTextBox, "Text");
				artInfo.ArtSName = SAManagerProfile.GetInstance().Flags[ApplicationFlags.CaseSensitivity] ? artInfo.ArtSName : artInfo.ArtSName.Trim();
				// The record is always saved as not deleted, so RESTORE also writes Delflag false.
				artInfo.Delflag = false;
				int packId = (int)GetDefPackId();
				// The default pack is applied to the domain before the add, modify or restore call
				// and before the final Save.
				nomenclatureDomain.SetDefaultPack(packId);

				switch (userAction)
				{
					case UserActionType.ADD:
						IUpdateNomenclatureFormAddNomenclatureDomain addDomain = nomenclatureDomain.IAddDomain;
						addDomain.AddArt(artInfo);
						break;
					case UserActionType.EDIT:
						IUpdateNomenclatureFormModifyNomenclatureDomain modifyDomain = nomenclatureDomain.IModifyDomain;
						modifyDomain.ModifyArt(artInfo);
						break;
					case UserActionType.RESTORE:
						IUpdateNomenclatureFormRestoreNomenclatureDomain restoreDomain = nomenclatureDomain.IRestoreDomain;
						restoreDomain.RestoreArt(artInfo);
						break;
				}
				mainDomain.Save();

				// OK sets DialogResult, which closes the modal dialog. ADD clears the domain and
				// the fields, then starts another LoadData, which gets a fresh id for the next
				// article.
				switch ((ButtonTags)laterPushedButton.Tag)
				{
					case ButtonTags.OK:
                        ControlHelper.SetPropertyValue<Form, DialogResult>(this, "DialogResult", DialogResult.OK);
						break;
					case ButtonTags.CANCEL:
                        ControlHelper.SetPropertyValue<Form, DialogResult>(this, "DialogResult", DialogResult.Cancel);
						break;
					case ButtonTags.ADD:
						mainDomain.Clear();
						ClearUIInterface();
						LoadData();
						break;
				}
			}
			catch(ServerPolicyException spe)
			{
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, spe);
			}
			catch(Exception exc)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			finally
			{
				splash.Hide();
			}
		}

		#region EventHanlders for WinControls
		/// <summary>
		/// Refresh repaints the grid so the price column's GetValue runs again with the new level.
		/// No selection gives -1.
		/// </summary>
		private void prcLevelComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			FixedSingleComboBox cb = (FixedSingleComboBox)sender;
			if (cb.SelectedIndex == -1)
				currentPrcLevelId = -1;
			else
				currentPrcLevelId = Convert.ToInt32(cb.SelectedValue);
			packDataGrid.Refresh();
		}

		/// <summary>
		/// Validation runs on the UI thread before the background save. The sender is recorded
		/// first because _SaveData reads its Tag.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if (!VerifyValuesOfUIElements()) 
				return;
			laterPushedButton = (Button)sender;
			SaveData();
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			if (!VerifyValuesOfUIElements()) 
				return;
			laterPushedButton = (Button)sender;
			SaveData();
		}

		/// <summary>
		/// The chooser button is enabled only while the box is ticked.
		/// </summary>
		private void useOfferCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = (CheckBox) sender;
			chooseOfferButton.Enabled = cb.Checked;
		}

        /// <summary>
        /// The modifier group combo is usable only while its box is ticked, and validation requires
        /// a selection only then.
        /// </summary>
        private void chbUseModGrp_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            cbModGrp.Enabled = cb.Checked;
        }
		#endregion

		#region EventHanlders for Nomenclature Domains
		/// <summary>
		/// Each progress message from a domain is shown on the splash. The four handlers of this
		/// kind do the same thing.
		/// </summary>
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}
		private void nomenclatureDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}
		/// <summary>
		/// Invoke blocks the calling thread until the UI update has finished, so the domain
		/// continues only after the controls are bound.
		/// </summary>
		private void nomenclatureDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker nomenclatureSourceInvoker = new MethodInvoker(ProcessEndingUpdatingNomenclatureSource);
			this.Invoke(nomenclatureSourceInvoker);
		}
		private void prcLevelDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}
		private void prcLevelDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker prcLevelSourceInvoker = new MethodInvoker(ProcessEndingUpdatingPrcLevelSource);
			this.Invoke(prcLevelSourceInvoker);
		}
		private void taxGrpDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker taxGrpSourceInvoker = new MethodInvoker(ProcessEndingUpdatingTaxGrpSource);
			this.Invoke(taxGrpSourceInvoker);
		}
		private void taxGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

        private void modGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
        {
            splash.SetText(e.message);
        }

        private void modGrpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker modGrpSourceInvoker = new MethodInvoker(ProcessEndingUpdatingModGrpSource);
            this.Invoke(modGrpSourceInvoker);
        }

		#endregion

		#region EventHanlders for this class
		private void UpdateNomenclatureForm_Load(object sender, EventArgs e)
		{
			LoadData();
		}
		/// <summary>
		/// Runs on every close, including Cancel and Escape. It detaches the events attached in the
		/// constructor, unbinds all lists from the domain data and clears the main domain.
		/// </summary>
		private void UpdateNomenclatureForm_Closing(object sender, CancelEventArgs e)
		{
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			nomenclatureDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(nomenclatureDomain_NeedToUpdateDBOperationInformation);
			nomenclatureDomain.SourceUpdatingWasFinished -= new MethodInvoker(nomenclatureDomain_SourceUpdatingWasFinished);
			prcLevelDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(prcLevelDomain_NeedToUpdateDBOperationInformation);
			prcLevelDomain.SourceUpdatingWasFinished -= new MethodInvoker(prcLevelDomain_SourceUpdatingWasFinished);
			taxGrpDomain.SourceUpdatingWasFinished -= new MethodInvoker(taxGrpDomain_SourceUpdatingWasFinished);
			taxGrpDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(taxGrpDomain_NeedToUpdateDBOperationInformation);
            modGrpDomain.SourceUpdatingWasFinished -= new MethodInvoker(modGrpDomain_SourceUpdatingWasFinished);
            modGrpDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(modGrpDomain_NeedToUpdateDBOperationInformation);
			showNomenclatureDomain.PackSource.ListChanged -= new ListChangedEventHandler(PackSource_ListChanged);
			taxGrpComboBox.DataSource = null;
			prcLevelComboBox.DataSource = null;
			packDataGrid.DataSource = null;
			defaultPackComboBox.DataSource = null;
            cbModGrp.DataSource = null;
			mainDomain.Clear();
		}
		/// <summary>
		/// When the short name is empty, the full name is copied into it the first time the box
		/// gets focus. MaxLength limits only typing, so this copied text is not cut to 30
		/// characters.
		/// </summary>
		private void artShortNameTextBox_Enter(object sender, EventArgs e)
		{
			TextBox nameTextBox = (TextBox) sender;
			if (nameTextBox.Text == "")
			{
				nameTextBox.Text = artNameTextBox.Text;
			}
		}
		private void artCodeTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Swallows every key that is not a digit or a control character, so Backspace and
			// clipboard shortcuts still work.
			e.Handled = (char.IsDigit(e.KeyChar) == false && char.IsControl(e.KeyChar) == false);
		}
		private void deletePackButton_Click(object sender, EventArgs e)
		{
			DeletePack();
		}
		private void addPackButton_Click(object sender, EventArgs e)
		{
			AddPack();

		}
		private void modifyPackButton_Click(object sender, EventArgs e)
		{
			ModifyPack();
		}
		private void chooseOfferButton_Click(object sender, EventArgs e)
		{
			try
			{
				Button chrofgr = (Button) sender;
				ChooseOfferForm chooseOfferForm = new ChooseOfferForm(offerDomain.IChooseOfferFormDomain);
                chooseOfferForm.ShowInTaskbar = false;
				chooseOfferForm.Owner = this;
				// Places the chooser at the button's bottom-right corner. For example, a button at
				// (426, 136) sized 27x20 gives (453, 156), which is converted with the form's
				// PointToScreen.
				chooseOfferForm.Location = this.PointToScreen(new Point(chrofgr.Location.X + chrofgr.Width, chrofgr.Location.Y + chrofgr.Height));
				OfferInfo offerInfo;
				// Only OK replaces the offer. Cancelling the chooser keeps the previous choice.
				if (chooseOfferForm.ChooseOffer(out offerInfo) == DialogResult.OK)
				{
					currentOfferId = offerInfo.OfferId;
					offerNameTextBox.Text = offerInfo.OfferName;
				}
			}
			catch(Exception exc)
			{
				var message = UIResourceManager.GetString(Strings.ChooseOfferErrorMessage);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
			}			
		}
		private void artPackDataGrid_DoubleClick(object sender, EventArgs e)
		{
			ModifyPack();
		}

		/// <summary>
		/// Called whenever a cell is drawn: the pack name is looked up in the domain from the row's
		/// pack id.
		/// </summary>
		private void packNameColumn_GetValue(object sender, GetValueEventArgs e)
		{
			DataRow packRow = e.Row;
			int packId = (int) packRow[showNomenclatureDomain.PackPackIdColumnName];
			e.Value = nomenclatureDomain.GetPackName (packId);
		}

		/// <summary>
		/// A negative price from the domain is shown as "-". Any other value is formatted through
		/// Money. The price depends on currentPrcLevelId, which is why changing the price level
		/// refreshes the grid.
		/// </summary>
		private void packPriceColumn_GetValue(object sender, GetValueEventArgs e)
		{
			DataRow packRow = e.Row;
			int packPrcPackId = (int) packRow[nomenclatureDomain.PackPrcPackIdColumnName];
			decimal price = nomenclatureDomain.GetPackPrice (packPrcPackId, currentPrcLevelId);
			if (price < 0)
				e.Value = "-";
			else
				e.Value = (new Money (price)).ToString();				
		}

		/// <summary>
		/// Called whenever the pack view changes, so the Modify and Delete buttons follow the
		/// current row count.
		/// </summary>
		private void PackSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			DataView packDataView = (DataView) sender;
			SetStateOfPackButtons(packDataView);
		}
		#endregion



    }
}
