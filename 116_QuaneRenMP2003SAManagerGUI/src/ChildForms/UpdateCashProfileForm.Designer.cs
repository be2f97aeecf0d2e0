using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Окно изменения кассового профиля (половина конструктора): поля и элементы окна, конструктор,
	/// InitializeComponent с простой раскладкой и обработчики событий доменов и элементов.
	/// </summary>
	public partial class UpdateCashProfileForm : BaseView
	{
		#region Поля

		// Имена колонок таблиц окна: числовые параметры и ширины колонок (ключ, значение, описание),
		// группы быстрых клавиш (ключ, значение клавиши, описания) и свойства систем видеонаблюдения.
		private readonly string cashPvgNumericalParametersTableName = "CashPvgNumericalParameters";
		private readonly string keyColumnName = "Key";
		private readonly string valueColumnName = "Value";
		private readonly string descriptionColumnName = "Description";
		private readonly string keyGroupTableName = "KeyGroup";
		private readonly string keyGroupKeyColumnName = "Key";
		private readonly string keyGroupValueColumnName = "Value";
		private readonly string keyGroupShortDescriptionColumnName = "ShortDescription";
		private readonly string keyGroupLongDescriptionColumnName = "LongDescription";
		private readonly string propertyDescriptionColumnName = "PropertyDescription";
		private readonly string propertyValueColumnName = "PropertyValue";

		private IUpdateCashProfileFormDomain mainDomain;
		private IUpdateCashProfileFormCashProfileDomain cashProfileDomain;
		private IUpdateCashProfileFormShowCashProfileDomain showCashProfileDomain;
		private IUpdateCashProfileFormCashProfilePvgDomain cashProfilePvgDomain;
		private IUpdateCashProfileFormShowCashProfilePvgDomain showCashProfilePvgDomain;
		private IUpdateCashProfileFormCashProfileSPvgDomain cashProfileSPvgDomain;
		private IUpdateCashProfileFormShowCashProfileSPvgDomain showCashProfileSPvgDomain;
		private IUpdateCashProfileFormCashProfileBPvgDomain cashProfileBPvgDomain;
		private IUpdateCashProfileFormShowCashProfileBPvgDomain showCashProfileBPvgDomain;
		private IUpdateCashProfileFormCashProfileColorDomain cashProfileColorDomain;
		private IUpdateCashProfileFormShowCashProfileColorDomain showCashProfileColorDomain;
		private IUpdateCashProfileFormCashProfileKeyDomain cashProfileKeyDomain;
		private IUpdateCashProfileFormShowCashProfileKeyDomain showCashProfileKeyDomain;
		private IUpdateCashProfileFormSysLogProfileDomain sysLogProfileDomain;
		private IUpdateCashProfileFormShowSysLogProfileDomain showSysLogProfileDomain;

		private UserActionType userAction;
		private int currentCashProfileId;
		private Splash splash;
		// Цвета по умолчанию, заданные вместо системных (ключ - (int)UserColors).
		private Hashtable defaultColors = new Hashtable();
		private CashCalculatorData cashCalculatorData;

		private TreeView listOfGroupsOfCashParameters;
		private TreeView listOfColorElements;
		private TreeView listOfVideoSurveillanceSystems;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.Panel buttonsPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TabPage tpMain;
		private System.Windows.Forms.TabPage tpParameters;
		private System.Windows.Forms.TabPage tpColors;
		private System.Windows.Forms.TabPage tpKeys;
		private System.Windows.Forms.TabPage tpColumnSizes;
		private System.Windows.Forms.TabPage tpVideoSurveillanceSystems;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.TabPage tpTemplates;
		private System.Windows.Forms.TabPage tpSysLog;
		private System.Windows.Forms.TabPage tpA1;
		private System.Windows.Forms.TextBox cashProfileNameTextBox;
		private System.Windows.Forms.Label cashProfileNameTextBoxLabel;
		private System.Windows.Forms.TextBox adminPasswordTextBox;
		private System.Windows.Forms.Label adminPasswordTextBoxLabel;
		private System.Windows.Forms.TextBox receiptHeaderTextBox;
		private System.Windows.Forms.Label receiptHeaderTextBoxLabel;
		private System.Windows.Forms.TextBox receiptFooterTextBox;
		private System.Windows.Forms.Label receiptFooterTextBoxLabel;
		private System.Windows.Forms.TextBox tbSPvgReceiptFirstHeader;
		private System.Windows.Forms.Label tbSPvgReceiptFirstHeaderLabel;
		private System.Windows.Forms.TextBox tbSPvgReceiptEndFooter;
		private System.Windows.Forms.Label tbSPvgReceiptEndFooterLabel;
		private System.Windows.Forms.TextBox barCodePrefixTextBox;
		private System.Windows.Forms.Label barCodePrefixTextBoxLabel;
		private System.Windows.Forms.TextBox discountNameTextBox;
		private System.Windows.Forms.Label discountNameTextBoxLabel;
		private System.Windows.Forms.TextBox childDiscountNameTextBox;
		private System.Windows.Forms.Label childDiscountNameTextBoxLabel;
		private System.Windows.Forms.TextBox discountMaskTextBox;
		private System.Windows.Forms.Label discountMaskTextBoxLabel;
		private System.Windows.Forms.TextBox discountMaskPrefixCountTextBox;
		private System.Windows.Forms.Label discountMaskPrefixCountTextBoxLabel;
		private System.Windows.Forms.TextBox invitationStringTextBox;
		private System.Windows.Forms.Label invitationStringTextBoxLabel;
		private System.Windows.Forms.TextBox appServerPathTextBox;
		private System.Windows.Forms.Label appServerPathTextBoxLabel;
		private System.Windows.Forms.TextBox pCServerPathTextBox;
		private System.Windows.Forms.Label pCServerPathTextBoxLabel;
		private System.Windows.Forms.TextBox tbRemoteAdminServicePath;
		private System.Windows.Forms.Label tbRemoteAdminServicePathLabel;
		private System.Windows.Forms.TextBox tbRemoteAdminServiceLocalPort;
		private System.Windows.Forms.Label tbRemoteAdminServiceLocalPortLabel;
		private System.Windows.Forms.TextBox onlineCuponServerPathTextBox;
		private System.Windows.Forms.Label onlineCuponServerPathTextBoxLabel;
		private System.Windows.Forms.TextBox onlineCuponMaskTextBox;
		private System.Windows.Forms.Label onlineCuponMaskTextBoxLabel;
		private System.Windows.Forms.TextBox mediaPathTextBox;
		private System.Windows.Forms.Label mediaPathTextBoxLabel;
		private System.Windows.Forms.TextBox mainMediaPathTextBox;
		private System.Windows.Forms.Label mainMediaPathTextBoxLabel;
		private System.Windows.Forms.TextBox ixterenServicePathTextBox;
		private System.Windows.Forms.Label ixterenServicePathTextBoxLabel;
		private System.Windows.Forms.TextBox ixterenApiKeyTextBox;
		private System.Windows.Forms.Label ixterenApiKeyTextBoxLabel;
		private System.Windows.Forms.NumericUpDown ixterenSyncIntervalNumUpDown;
		private System.Windows.Forms.Label ixterenSyncIntervalNumUpDownLabel;
		private System.Windows.Forms.TextBox extReceiptSystemIdTextBox;
		private System.Windows.Forms.Label extReceiptSystemIdTextBoxLabel;
		private System.Windows.Forms.TextBox extReceiptSystemUrlTextBox;
		private System.Windows.Forms.Label extReceiptSystemUrlTextBoxLabel;
		private System.Windows.Forms.TextBox tbSPvgBonusPaymentSum;
		private System.Windows.Forms.Label tbSPvgBonusPaymentSumLabel;
		private System.Windows.Forms.TextBox tbSPvgClientBonuses;
		private System.Windows.Forms.Label tbSPvgClientBonusesLabel;
		private System.Windows.Forms.TextBox tbSPvgBonuses;
		private System.Windows.Forms.Label tbSPvgBonusesLabel;
		private System.Windows.Forms.TextBox tbSPvgReceiptNumberForNoFiscalReceipt;
		private System.Windows.Forms.Label tbSPvgReceiptNumberForNoFiscalReceiptLabel;
		private System.Windows.Forms.TextBox tbSPvgReceiptNumberForNoFiscalRefundReceipt;
		private System.Windows.Forms.Label tbSPvgReceiptNumberForNoFiscalRefundReceiptLabel;
		private System.Windows.Forms.TextBox tbSPvgItemDiscount;
		private System.Windows.Forms.Label tbSPvgItemDiscountLabel;
		private System.Windows.Forms.TextBox tbSPvgReceiptSumNotDiscount;
		private System.Windows.Forms.Label tbSPvgReceiptSumNotDiscountLabel;
		private System.Windows.Forms.TextBox tbSPvgSumItemDiscount;
		private System.Windows.Forms.Label tbSPvgSumItemDiscountLabel;
		private System.Windows.Forms.TextBox tbRegexSi;
		private System.Windows.Forms.Label tbRegexSiLabel;
		private System.Windows.Forms.TextBox tbRegexUkz;
		private System.Windows.Forms.Label tbRegexUkzLabel;
		private System.Windows.Forms.TextBox tbRatePer10;
		private System.Windows.Forms.Label tbRatePer10Label;
		private System.Windows.Forms.TextBox tbRatePer100;
		private System.Windows.Forms.Label tbRatePer100Label;
		private System.Windows.Forms.TextBox tbBPvgAdditionalPrintInfoMask;
		private System.Windows.Forms.Label tbBPvgAdditionalPrintInfoMaskLabel;
		private System.Windows.Forms.TextBox tbRestBonusPaymentFormMask;
		private System.Windows.Forms.Label tbRestBonusPaymentFormMaskLabel;
		private System.Windows.Forms.CheckBox cbA1IsEnable;
		private System.Windows.Forms.CheckBox cbA1IsCheckConnect;
		private System.Windows.Forms.CheckBox cbA1IsCancelForConnection;
		private System.Windows.Forms.CheckBox cbA1IsSaveResponsMessage;
		private System.Windows.Forms.CheckBox cbA1IsViewConnectMessage;
		private System.Windows.Forms.CheckBox cbA1IsViewConnectMessageOneItem;
		private System.Windows.Forms.TextBox tbA1IntervalCheckConnect;
		private System.Windows.Forms.Label tbA1IntervalCheckConnectLabel;
		private System.Windows.Forms.TextBox tbA1Url;
		private System.Windows.Forms.Label tbA1UrlLabel;
		private System.Windows.Forms.TextBox tbA1LicenceUrl;
		private System.Windows.Forms.Label tbA1LicenceUrlLabel;
		private System.Windows.Forms.TextBox tbA1Login;
		private System.Windows.Forms.Label tbA1LoginLabel;
		private System.Windows.Forms.TextBox tbA1Password;
		private System.Windows.Forms.Label tbA1PasswordLabel;
		private System.Windows.Forms.TextBox tbA1MessageExpDate;
		private System.Windows.Forms.Label tbA1MessageExpDateLabel;
		private System.Windows.Forms.TextBox tbA1MessageConnection;
		private System.Windows.Forms.Label tbA1MessageConnectionLabel;
		private System.Windows.Forms.Panel listOfLogicalGroupsPanel;
		private System.Windows.Forms.Panel propertiesPanel;
		private System.Windows.Forms.Panel loyaltySystemCashParametersPanel;
		private System.Windows.Forms.ComboBox cbMainAccount;
		private System.Windows.Forms.Label cbMainAccountLabel;
		private System.Windows.Forms.ComboBox cbBonusAccount;
		private System.Windows.Forms.Label cbBonusAccountLabel;
		private System.Windows.Forms.ComboBox cbPawningAccount;
		private System.Windows.Forms.Label cbPawningAccountLabel;
		private System.Windows.Forms.ComboBox cbPaymentSchemeForSales;
		private System.Windows.Forms.Label cbPaymentSchemeForSalesLabel;
		private System.Windows.Forms.TextBox tbNotFoundArt;
		private System.Windows.Forms.Label tbNotFoundArtLabel;
		private System.Windows.Forms.TextBox tbChargeAccountArt;
		private System.Windows.Forms.Label tbChargeAccountArtLabel;
		private System.Windows.Forms.TextBox tbPawningArt;
		private System.Windows.Forms.Label tbPawningArtLabel;
		private System.Windows.Forms.TextBox tbExtGrpForSales;
		private System.Windows.Forms.Label tbExtGrpForSalesLabel;
		private System.Windows.Forms.TextBox tbInvoicePeriodForGlobalAccounts;
		private System.Windows.Forms.Label tbInvoicePeriodForGlobalAccountsLabel;
		private System.Windows.Forms.TextBox tbLiveTimeLocalAccount;
		private System.Windows.Forms.Label tbLiveTimeLocalAccountLabel;
		private System.Windows.Forms.BindingSource bnsMainAccount;
		private System.Windows.Forms.BindingSource bnsBonusAccount;
		private System.Windows.Forms.BindingSource bnsPawningAccount;
		private System.Windows.Forms.BindingSource bnsPaymentSchemeForSales;
		private System.Windows.Forms.BindingSource bnsSysLogEvents;
		private System.Windows.Forms.BindingSource bnsCalcBond;
		private System.Windows.Forms.BindingSource bnsCalcCoin;
		private System.Windows.Forms.Panel holderOfListOfColorEmentsPanel;
		private System.Windows.Forms.Panel backColorPanel;
		private System.Windows.Forms.Label exampleLabel;
		private System.Windows.Forms.Button chooseBackColorButton;
		private System.Windows.Forms.Button chooseTextColorButton;
		private System.Windows.Forms.ColorDialog colorDialog;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox keyGroupListComboBox;
		private System.Windows.Forms.DataGrid keysGroupDataGrid;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.KeyCombinationTextBox keyCombinationTextBox;
		private System.Windows.Forms.Label keysLongDescriptionLabel;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox columnSizeListComboBox;
		private System.Windows.Forms.DataGrid columnSizeDataGrid;
		private System.Windows.Forms.Label columnSizeDescriptionLabel;
		private System.Windows.Forms.Panel pnlVideoSurveillanceSystems;
		private System.Windows.Forms.Panel pnlVideoSurveillanceSystemsCaptions;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlCash;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlCard;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlBonus;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlCredit;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlNoFiscal;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlProcessing;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlExt1;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlExt2;
		private QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl ctrlExt3;
		private System.Windows.Forms.Label pbLogoLabel;
		private System.Windows.Forms.PictureBox pbLogo;
		private System.Windows.Forms.Label pbAdditionalMonitorLogoLabel;
		private System.Windows.Forms.PictureBox pbAdditionalMonitorLogo;
		private System.Windows.Forms.Label pbAdditionalMonitorMediaLabel;
		private System.Windows.Forms.PictureBox pbAdditionalMonitorMedia;
		private System.Windows.Forms.Button btnConfigDiscount;
		private System.Windows.Forms.CheckBox templateOrderCheckBox;
		private System.Windows.Forms.Panel templateOrderPanel;
		private System.Windows.Forms.CheckBox templateOnlinePrintCheckBox;
		private System.Windows.Forms.Panel templateOnlinePrintPanel;
		private System.Windows.Forms.CheckBox templateTicketCheckBox;
		private System.Windows.Forms.Panel templateTicketPanel;
		private System.Windows.Forms.CheckBox templateWarrantyCheckBox;
		private System.Windows.Forms.Panel templateWarrantyPanel;
		private System.Windows.Forms.CheckBox templateAvansOutCheckBox;
		private System.Windows.Forms.Panel templateAvansOutPanel;
		private System.Windows.Forms.CheckBox templatePostEndCheckBox;
		private System.Windows.Forms.Panel templatePostEndPanel;
		private System.Windows.Forms.RadioButton rbLogEverything;
		private System.Windows.Forms.RadioButton rbLogNothing;
		private System.Windows.Forms.RadioButton rbLogSomething;
		private System.Windows.Forms.DataGridView sysLogEventsDataGridView;

		#endregion

		/// <summary>Подсистема авторизации (карта) передала данные, пока окно активно.</summary>
		public event InputCardNumberSubsystemMessageWasReceivedEventHandler AutificationSubsystemMessageReceived;

		/// <summary>
		/// Окно профиля: userAction - добавление (cashProfileId не читается) или изменение профиля
		/// cashProfileId.
		/// </summary>
		public UpdateCashProfileForm(IUpdateCashProfileFormDomain mainDomain, UserActionType userAction, int cashProfileId)
		{
			InitializeComponent();

			this.userAction = userAction;
			this.currentCashProfileId = cashProfileId;
			this.splash = new Splash(this);

			this.mainDomain = mainDomain;
			this.mainDomain.NeedToUpdateDBOperationInformation += mainDomain_NeedToUpdateDBOperationInformation;

			this.cashProfileDomain = mainDomain.ICashProfileDomain;
			this.showCashProfileDomain = this.cashProfileDomain.IShowDomain;
			this.cashProfileDomain.SourceUpdatingWasFinished += cashProfileDomain_SourceUpdatingWasFinished;
			this.cashProfileDomain.NeedToUpdateDBOperationInformation += cashProfileDomain_NeedToUpdateDBOperationInformation;

			this.cashProfilePvgDomain = mainDomain.ICashProfilePvgDomain;
			this.showCashProfilePvgDomain = this.cashProfilePvgDomain.IShowDomain;
			this.cashProfilePvgDomain.SourceUpdatingWasFinished += cashProfilePvgDomain_SourceUpdatingWasFinished;
			this.cashProfilePvgDomain.NeedToUpdateDBOperationInformation += cashProfilePvgDomain_NeedToUpdateDBOperationInformation;

			this.cashProfileSPvgDomain = mainDomain.ICashProfileSPvgDomain;
			this.showCashProfileSPvgDomain = this.cashProfileSPvgDomain.IShowDomain;
			this.cashProfileSPvgDomain.SourceUpdatingWasFinished += cashProfileSPvgDomain_SourceUpdatingWasFinished;
			this.cashProfileSPvgDomain.NeedToUpdateDBOperationInformation += cashProfileSPvgDomain_NeedToUpdateDBOperationInformation;

			this.cashProfileBPvgDomain = mainDomain.ICashProfileBPvgDomain;
			this.showCashProfileBPvgDomain = this.cashProfileBPvgDomain.IShowDomain;
			this.cashProfileBPvgDomain.SourceUpdatingWasFinished += cashProfileBPvgDomain_SourceUpdatingWasFinished;
			this.cashProfileBPvgDomain.NeedToUpdateDBOperationInformation += cashProfileBPvgDomain_NeedToUpdateDBOperationInformation;

			this.cashProfileColorDomain = mainDomain.ICashProfileColorDomain;
			this.showCashProfileColorDomain = this.cashProfileColorDomain.IShowDomain;
			this.cashProfileColorDomain.SourceUpdatingWasFinished += cashProfileColorDomain_SourceUpdatingWasFinished;
			this.cashProfileColorDomain.NeedToUpdateDBOperationInformation += cashProfileColorDomain_NeedToUpdateDBOperationInformation;

			this.cashProfileKeyDomain = mainDomain.ICashProfileKeyDomain;
			this.showCashProfileKeyDomain = this.cashProfileKeyDomain.IShowDomain;
			this.cashProfileKeyDomain.SourceUpdatingWasFinished += cashProfileKeyDomain_SourceUpdatingWasFinished;
			this.cashProfileKeyDomain.NeedToUpdateDBOperationInformation += cashProfileKeyDomain_NeedToUpdateDBOperationInformation;

			this.sysLogProfileDomain = mainDomain.ISysLogProfileDomain;
			this.showSysLogProfileDomain = this.sysLogProfileDomain.IShowDomain;
			this.sysLogProfileDomain.SourceUpdatingWasFinished += sysLogProfileDomain_SourceUpdatingWasFinished;
			this.sysLogProfileDomain.NeedToUpdateDBOperationInformation += sysLogProfileDomain_NeedToUpdateDBOperationInformation;

			this.InputCardNumberSubsystemMessageReceived += UpdateCashProfileForm_InputCardNumberSubsystemMessageReceived;
			this.AutificationSubsystemMessageReceived += UpdateCashProfileForm_AutificationSubsystemMessageReceived;

			InitPagesOfTabControl();

			// Новый профиль: шаблоны, калькулятор и изображения - пустые, пока их не загрузит изменение.
			Dictionary<CashBPvg, byte[]> noBPvgs = new Dictionary<CashBPvg, byte[]>();
			InitCalcSettings(noBPvgs);
			InitImages(noBPvgs);
			InitTemplates(noBPvgs);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.buttonsPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.tpMain = new System.Windows.Forms.TabPage();
			this.tpParameters = new System.Windows.Forms.TabPage();
			this.tpColors = new System.Windows.Forms.TabPage();
			this.tpKeys = new System.Windows.Forms.TabPage();
			this.tpColumnSizes = new System.Windows.Forms.TabPage();
			this.tpVideoSurveillanceSystems = new System.Windows.Forms.TabPage();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.tpTemplates = new System.Windows.Forms.TabPage();
			this.tpSysLog = new System.Windows.Forms.TabPage();
			this.tpA1 = new System.Windows.Forms.TabPage();
			this.cashProfileNameTextBox = new System.Windows.Forms.TextBox();
			this.cashProfileNameTextBoxLabel = new System.Windows.Forms.Label();
			this.adminPasswordTextBox = new System.Windows.Forms.TextBox();
			this.adminPasswordTextBoxLabel = new System.Windows.Forms.Label();
			this.receiptHeaderTextBox = new System.Windows.Forms.TextBox();
			this.receiptHeaderTextBoxLabel = new System.Windows.Forms.Label();
			this.receiptFooterTextBox = new System.Windows.Forms.TextBox();
			this.receiptFooterTextBoxLabel = new System.Windows.Forms.Label();
			this.tbSPvgReceiptFirstHeader = new System.Windows.Forms.TextBox();
			this.tbSPvgReceiptFirstHeaderLabel = new System.Windows.Forms.Label();
			this.tbSPvgReceiptEndFooter = new System.Windows.Forms.TextBox();
			this.tbSPvgReceiptEndFooterLabel = new System.Windows.Forms.Label();
			this.barCodePrefixTextBox = new System.Windows.Forms.TextBox();
			this.barCodePrefixTextBoxLabel = new System.Windows.Forms.Label();
			this.discountNameTextBox = new System.Windows.Forms.TextBox();
			this.discountNameTextBoxLabel = new System.Windows.Forms.Label();
			this.childDiscountNameTextBox = new System.Windows.Forms.TextBox();
			this.childDiscountNameTextBoxLabel = new System.Windows.Forms.Label();
			this.discountMaskTextBox = new System.Windows.Forms.TextBox();
			this.discountMaskTextBoxLabel = new System.Windows.Forms.Label();
			this.discountMaskPrefixCountTextBox = new System.Windows.Forms.TextBox();
			this.discountMaskPrefixCountTextBoxLabel = new System.Windows.Forms.Label();
			this.invitationStringTextBox = new System.Windows.Forms.TextBox();
			this.invitationStringTextBoxLabel = new System.Windows.Forms.Label();
			this.appServerPathTextBox = new System.Windows.Forms.TextBox();
			this.appServerPathTextBoxLabel = new System.Windows.Forms.Label();
			this.pCServerPathTextBox = new System.Windows.Forms.TextBox();
			this.pCServerPathTextBoxLabel = new System.Windows.Forms.Label();
			this.tbRemoteAdminServicePath = new System.Windows.Forms.TextBox();
			this.tbRemoteAdminServicePathLabel = new System.Windows.Forms.Label();
			this.tbRemoteAdminServiceLocalPort = new System.Windows.Forms.TextBox();
			this.tbRemoteAdminServiceLocalPortLabel = new System.Windows.Forms.Label();
			this.onlineCuponServerPathTextBox = new System.Windows.Forms.TextBox();
			this.onlineCuponServerPathTextBoxLabel = new System.Windows.Forms.Label();
			this.onlineCuponMaskTextBox = new System.Windows.Forms.TextBox();
			this.onlineCuponMaskTextBoxLabel = new System.Windows.Forms.Label();
			this.mediaPathTextBox = new System.Windows.Forms.TextBox();
			this.mediaPathTextBoxLabel = new System.Windows.Forms.Label();
			this.mainMediaPathTextBox = new System.Windows.Forms.TextBox();
			this.mainMediaPathTextBoxLabel = new System.Windows.Forms.Label();
			this.ixterenServicePathTextBox = new System.Windows.Forms.TextBox();
			this.ixterenServicePathTextBoxLabel = new System.Windows.Forms.Label();
			this.ixterenApiKeyTextBox = new System.Windows.Forms.TextBox();
			this.ixterenApiKeyTextBoxLabel = new System.Windows.Forms.Label();
			this.ixterenSyncIntervalNumUpDown = new System.Windows.Forms.NumericUpDown();
			this.ixterenSyncIntervalNumUpDownLabel = new System.Windows.Forms.Label();
			this.extReceiptSystemIdTextBox = new System.Windows.Forms.TextBox();
			this.extReceiptSystemIdTextBoxLabel = new System.Windows.Forms.Label();
			this.extReceiptSystemUrlTextBox = new System.Windows.Forms.TextBox();
			this.extReceiptSystemUrlTextBoxLabel = new System.Windows.Forms.Label();
			this.tbSPvgBonusPaymentSum = new System.Windows.Forms.TextBox();
			this.tbSPvgBonusPaymentSumLabel = new System.Windows.Forms.Label();
			this.tbSPvgClientBonuses = new System.Windows.Forms.TextBox();
			this.tbSPvgClientBonusesLabel = new System.Windows.Forms.Label();
			this.tbSPvgBonuses = new System.Windows.Forms.TextBox();
			this.tbSPvgBonusesLabel = new System.Windows.Forms.Label();
			this.tbSPvgReceiptNumberForNoFiscalReceipt = new System.Windows.Forms.TextBox();
			this.tbSPvgReceiptNumberForNoFiscalReceiptLabel = new System.Windows.Forms.Label();
			this.tbSPvgReceiptNumberForNoFiscalRefundReceipt = new System.Windows.Forms.TextBox();
			this.tbSPvgReceiptNumberForNoFiscalRefundReceiptLabel = new System.Windows.Forms.Label();
			this.tbSPvgItemDiscount = new System.Windows.Forms.TextBox();
			this.tbSPvgItemDiscountLabel = new System.Windows.Forms.Label();
			this.tbSPvgReceiptSumNotDiscount = new System.Windows.Forms.TextBox();
			this.tbSPvgReceiptSumNotDiscountLabel = new System.Windows.Forms.Label();
			this.tbSPvgSumItemDiscount = new System.Windows.Forms.TextBox();
			this.tbSPvgSumItemDiscountLabel = new System.Windows.Forms.Label();
			this.tbRegexSi = new System.Windows.Forms.TextBox();
			this.tbRegexSiLabel = new System.Windows.Forms.Label();
			this.tbRegexUkz = new System.Windows.Forms.TextBox();
			this.tbRegexUkzLabel = new System.Windows.Forms.Label();
			this.tbRatePer10 = new System.Windows.Forms.TextBox();
			this.tbRatePer10Label = new System.Windows.Forms.Label();
			this.tbRatePer100 = new System.Windows.Forms.TextBox();
			this.tbRatePer100Label = new System.Windows.Forms.Label();
			this.tbBPvgAdditionalPrintInfoMask = new System.Windows.Forms.TextBox();
			this.tbBPvgAdditionalPrintInfoMaskLabel = new System.Windows.Forms.Label();
			this.tbRestBonusPaymentFormMask = new System.Windows.Forms.TextBox();
			this.tbRestBonusPaymentFormMaskLabel = new System.Windows.Forms.Label();
			this.cbA1IsEnable = new System.Windows.Forms.CheckBox();
			this.cbA1IsCheckConnect = new System.Windows.Forms.CheckBox();
			this.cbA1IsCancelForConnection = new System.Windows.Forms.CheckBox();
			this.cbA1IsSaveResponsMessage = new System.Windows.Forms.CheckBox();
			this.cbA1IsViewConnectMessage = new System.Windows.Forms.CheckBox();
			this.cbA1IsViewConnectMessageOneItem = new System.Windows.Forms.CheckBox();
			this.tbA1IntervalCheckConnect = new System.Windows.Forms.TextBox();
			this.tbA1IntervalCheckConnectLabel = new System.Windows.Forms.Label();
			this.tbA1Url = new System.Windows.Forms.TextBox();
			this.tbA1UrlLabel = new System.Windows.Forms.Label();
			this.tbA1LicenceUrl = new System.Windows.Forms.TextBox();
			this.tbA1LicenceUrlLabel = new System.Windows.Forms.Label();
			this.tbA1Login = new System.Windows.Forms.TextBox();
			this.tbA1LoginLabel = new System.Windows.Forms.Label();
			this.tbA1Password = new System.Windows.Forms.TextBox();
			this.tbA1PasswordLabel = new System.Windows.Forms.Label();
			this.tbA1MessageExpDate = new System.Windows.Forms.TextBox();
			this.tbA1MessageExpDateLabel = new System.Windows.Forms.Label();
			this.tbA1MessageConnection = new System.Windows.Forms.TextBox();
			this.tbA1MessageConnectionLabel = new System.Windows.Forms.Label();
			this.listOfLogicalGroupsPanel = new System.Windows.Forms.Panel();
			this.propertiesPanel = new System.Windows.Forms.Panel();
			this.loyaltySystemCashParametersPanel = new System.Windows.Forms.Panel();
			this.cbMainAccount = new System.Windows.Forms.ComboBox();
			this.cbMainAccountLabel = new System.Windows.Forms.Label();
			this.cbBonusAccount = new System.Windows.Forms.ComboBox();
			this.cbBonusAccountLabel = new System.Windows.Forms.Label();
			this.cbPawningAccount = new System.Windows.Forms.ComboBox();
			this.cbPawningAccountLabel = new System.Windows.Forms.Label();
			this.cbPaymentSchemeForSales = new System.Windows.Forms.ComboBox();
			this.cbPaymentSchemeForSalesLabel = new System.Windows.Forms.Label();
			this.tbNotFoundArt = new System.Windows.Forms.TextBox();
			this.tbNotFoundArtLabel = new System.Windows.Forms.Label();
			this.tbChargeAccountArt = new System.Windows.Forms.TextBox();
			this.tbChargeAccountArtLabel = new System.Windows.Forms.Label();
			this.tbPawningArt = new System.Windows.Forms.TextBox();
			this.tbPawningArtLabel = new System.Windows.Forms.Label();
			this.tbExtGrpForSales = new System.Windows.Forms.TextBox();
			this.tbExtGrpForSalesLabel = new System.Windows.Forms.Label();
			this.tbInvoicePeriodForGlobalAccounts = new System.Windows.Forms.TextBox();
			this.tbInvoicePeriodForGlobalAccountsLabel = new System.Windows.Forms.Label();
			this.tbLiveTimeLocalAccount = new System.Windows.Forms.TextBox();
			this.tbLiveTimeLocalAccountLabel = new System.Windows.Forms.Label();
			this.bnsMainAccount = new System.Windows.Forms.BindingSource(this.components);
			this.bnsBonusAccount = new System.Windows.Forms.BindingSource(this.components);
			this.bnsPawningAccount = new System.Windows.Forms.BindingSource(this.components);
			this.bnsPaymentSchemeForSales = new System.Windows.Forms.BindingSource(this.components);
			this.bnsSysLogEvents = new System.Windows.Forms.BindingSource(this.components);
			this.bnsCalcBond = new System.Windows.Forms.BindingSource(this.components);
			this.bnsCalcCoin = new System.Windows.Forms.BindingSource(this.components);
			this.holderOfListOfColorEmentsPanel = new System.Windows.Forms.Panel();
			this.backColorPanel = new System.Windows.Forms.Panel();
			this.exampleLabel = new System.Windows.Forms.Label();
			this.chooseBackColorButton = new System.Windows.Forms.Button();
			this.chooseTextColorButton = new System.Windows.Forms.Button();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.keyGroupListComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.keysGroupDataGrid = new System.Windows.Forms.DataGrid();
			this.keyCombinationTextBox = new QuaneRen.MP2003.SAManager.GUI.ChildForms.KeyCombinationTextBox();
			this.keysLongDescriptionLabel = new System.Windows.Forms.Label();
			this.columnSizeListComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.columnSizeDataGrid = new System.Windows.Forms.DataGrid();
			this.columnSizeDescriptionLabel = new System.Windows.Forms.Label();
			this.pnlVideoSurveillanceSystems = new System.Windows.Forms.Panel();
			this.pnlVideoSurveillanceSystemsCaptions = new System.Windows.Forms.Panel();
			this.ctrlCash = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.ctrlCard = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.ctrlBonus = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.ctrlCredit = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.ctrlNoFiscal = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.ctrlProcessing = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.ctrlExt1 = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.ctrlExt2 = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.ctrlExt3 = new QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymetTypeParamsControl();
			this.pbLogoLabel = new System.Windows.Forms.Label();
			this.pbLogo = new System.Windows.Forms.PictureBox();
			this.pbAdditionalMonitorLogoLabel = new System.Windows.Forms.Label();
			this.pbAdditionalMonitorLogo = new System.Windows.Forms.PictureBox();
			this.pbAdditionalMonitorMediaLabel = new System.Windows.Forms.Label();
			this.pbAdditionalMonitorMedia = new System.Windows.Forms.PictureBox();
			this.btnConfigDiscount = new System.Windows.Forms.Button();
			this.templateOrderCheckBox = new System.Windows.Forms.CheckBox();
			this.templateOrderPanel = new System.Windows.Forms.Panel();
			this.templateOnlinePrintCheckBox = new System.Windows.Forms.CheckBox();
			this.templateOnlinePrintPanel = new System.Windows.Forms.Panel();
			this.templateTicketCheckBox = new System.Windows.Forms.CheckBox();
			this.templateTicketPanel = new System.Windows.Forms.Panel();
			this.templateWarrantyCheckBox = new System.Windows.Forms.CheckBox();
			this.templateWarrantyPanel = new System.Windows.Forms.Panel();
			this.templateAvansOutCheckBox = new System.Windows.Forms.CheckBox();
			this.templateAvansOutPanel = new System.Windows.Forms.Panel();
			this.templatePostEndCheckBox = new System.Windows.Forms.CheckBox();
			this.templatePostEndPanel = new System.Windows.Forms.Panel();
			this.rbLogEverything = new System.Windows.Forms.RadioButton();
			this.rbLogNothing = new System.Windows.Forms.RadioButton();
			this.rbLogSomething = new System.Windows.Forms.RadioButton();
			this.sysLogEventsDataGridView = new System.Windows.Forms.DataGridView();
			this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonsPanel.Height = 40;
			this.okButton.Location = new System.Drawing.Point(420, 8);
			this.okButton.Size = new System.Drawing.Size(90, 24);
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(516, 8);
			this.cancelButton.Size = new System.Drawing.Size(90, 24);
			this.cancelButton.Text = "Отмена";
			this.buttonsPanel.Controls.Add(this.okButton);
			this.buttonsPanel.Controls.Add(this.cancelButton);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tpMain.Text = "Основные";
			this.tpMain.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpMain);
			this.tpParameters.Text = "Параметры";
			this.tpParameters.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpParameters);
			this.tpColors.Text = "Цвета";
			this.tpColors.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpColors);
			this.tpKeys.Text = "Клавиши";
			this.tpKeys.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpKeys);
			this.tpColumnSizes.Text = "Ширина колонок";
			this.tpColumnSizes.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpColumnSizes);
			this.tpVideoSurveillanceSystems.Text = "Видеонаблюдение";
			this.tpVideoSurveillanceSystems.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpVideoSurveillanceSystems);
			this.tabPage5.Text = "Оплаты";
			this.tabPage5.AutoScroll = true;
			this.tabControl.Controls.Add(this.tabPage5);
			this.tpTemplates.Text = "Шаблоны";
			this.tpTemplates.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpTemplates);
			this.tpSysLog.Text = "Журналирование";
			this.tpSysLog.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpSysLog);
			this.tpA1.Text = "Проверка маркировки";
			this.tpA1.AutoScroll = true;
			this.tabControl.Controls.Add(this.tpA1);
			this.cashProfileNameTextBoxLabel.Location = new System.Drawing.Point(8, 11);
			this.cashProfileNameTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.cashProfileNameTextBoxLabel.Text = "Наименование профиля";
			this.tpMain.Controls.Add(this.cashProfileNameTextBoxLabel);
			this.cashProfileNameTextBox.Location = new System.Drawing.Point(272, 8);
			this.cashProfileNameTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.cashProfileNameTextBox);
			this.adminPasswordTextBoxLabel.Location = new System.Drawing.Point(8, 37);
			this.adminPasswordTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.adminPasswordTextBoxLabel.Text = "Пароль администратора";
			this.tpMain.Controls.Add(this.adminPasswordTextBoxLabel);
			this.adminPasswordTextBox.Location = new System.Drawing.Point(272, 34);
			this.adminPasswordTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.adminPasswordTextBox);
			this.receiptHeaderTextBoxLabel.Location = new System.Drawing.Point(8, 63);
			this.receiptHeaderTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.receiptHeaderTextBoxLabel.Text = "Заголовок чека";
			this.tpMain.Controls.Add(this.receiptHeaderTextBoxLabel);
			this.receiptHeaderTextBox.Location = new System.Drawing.Point(272, 60);
			this.receiptHeaderTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.receiptHeaderTextBox);
			this.receiptFooterTextBoxLabel.Location = new System.Drawing.Point(8, 89);
			this.receiptFooterTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.receiptFooterTextBoxLabel.Text = "Окончание чека";
			this.tpMain.Controls.Add(this.receiptFooterTextBoxLabel);
			this.receiptFooterTextBox.Location = new System.Drawing.Point(272, 86);
			this.receiptFooterTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.receiptFooterTextBox);
			this.tbSPvgReceiptFirstHeaderLabel.Location = new System.Drawing.Point(8, 115);
			this.tbSPvgReceiptFirstHeaderLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgReceiptFirstHeaderLabel.Text = "Первый заголовок чека";
			this.tpMain.Controls.Add(this.tbSPvgReceiptFirstHeaderLabel);
			this.tbSPvgReceiptFirstHeader.Location = new System.Drawing.Point(272, 112);
			this.tbSPvgReceiptFirstHeader.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgReceiptFirstHeader);
			this.tbSPvgReceiptEndFooterLabel.Location = new System.Drawing.Point(8, 141);
			this.tbSPvgReceiptEndFooterLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgReceiptEndFooterLabel.Text = "Последнее окончание чека";
			this.tpMain.Controls.Add(this.tbSPvgReceiptEndFooterLabel);
			this.tbSPvgReceiptEndFooter.Location = new System.Drawing.Point(272, 138);
			this.tbSPvgReceiptEndFooter.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgReceiptEndFooter);
			this.barCodePrefixTextBoxLabel.Location = new System.Drawing.Point(8, 167);
			this.barCodePrefixTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.barCodePrefixTextBoxLabel.Text = "Префикс штрихкода";
			this.tpMain.Controls.Add(this.barCodePrefixTextBoxLabel);
			this.barCodePrefixTextBox.Location = new System.Drawing.Point(272, 164);
			this.barCodePrefixTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.barCodePrefixTextBox);
			this.discountNameTextBoxLabel.Location = new System.Drawing.Point(8, 193);
			this.discountNameTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.discountNameTextBoxLabel.Text = "Наименование скидки";
			this.tpMain.Controls.Add(this.discountNameTextBoxLabel);
			this.discountNameTextBox.Location = new System.Drawing.Point(272, 190);
			this.discountNameTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.discountNameTextBox);
			this.childDiscountNameTextBoxLabel.Location = new System.Drawing.Point(8, 219);
			this.childDiscountNameTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.childDiscountNameTextBoxLabel.Text = "Наименование детской скидки";
			this.tpMain.Controls.Add(this.childDiscountNameTextBoxLabel);
			this.childDiscountNameTextBox.Location = new System.Drawing.Point(272, 216);
			this.childDiscountNameTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.childDiscountNameTextBox);
			this.discountMaskTextBoxLabel.Location = new System.Drawing.Point(8, 245);
			this.discountMaskTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.discountMaskTextBoxLabel.Text = "Маска скидки";
			this.tpMain.Controls.Add(this.discountMaskTextBoxLabel);
			this.discountMaskTextBox.Location = new System.Drawing.Point(272, 242);
			this.discountMaskTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.discountMaskTextBox);
			this.discountMaskPrefixCountTextBoxLabel.Location = new System.Drawing.Point(8, 271);
			this.discountMaskPrefixCountTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.discountMaskPrefixCountTextBoxLabel.Text = "Длина префикса маски скидки";
			this.tpMain.Controls.Add(this.discountMaskPrefixCountTextBoxLabel);
			this.discountMaskPrefixCountTextBox.Location = new System.Drawing.Point(272, 268);
			this.discountMaskPrefixCountTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.discountMaskPrefixCountTextBox);
			this.invitationStringTextBoxLabel.Location = new System.Drawing.Point(8, 297);
			this.invitationStringTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.invitationStringTextBoxLabel.Text = "Строка приглашения";
			this.tpMain.Controls.Add(this.invitationStringTextBoxLabel);
			this.invitationStringTextBox.Location = new System.Drawing.Point(272, 294);
			this.invitationStringTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.invitationStringTextBox);
			this.appServerPathTextBoxLabel.Location = new System.Drawing.Point(8, 323);
			this.appServerPathTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.appServerPathTextBoxLabel.Text = "Путь к серверу приложений";
			this.tpMain.Controls.Add(this.appServerPathTextBoxLabel);
			this.appServerPathTextBox.Location = new System.Drawing.Point(272, 320);
			this.appServerPathTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.appServerPathTextBox);
			this.pCServerPathTextBoxLabel.Location = new System.Drawing.Point(8, 349);
			this.pCServerPathTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.pCServerPathTextBoxLabel.Text = "Путь к серверу расчёта акций";
			this.tpMain.Controls.Add(this.pCServerPathTextBoxLabel);
			this.pCServerPathTextBox.Location = new System.Drawing.Point(272, 346);
			this.pCServerPathTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.pCServerPathTextBox);
			this.tbRemoteAdminServicePathLabel.Location = new System.Drawing.Point(8, 375);
			this.tbRemoteAdminServicePathLabel.Size = new System.Drawing.Size(260, 20);
			this.tbRemoteAdminServicePathLabel.Text = "Путь к службе удалённого администрирования";
			this.tpMain.Controls.Add(this.tbRemoteAdminServicePathLabel);
			this.tbRemoteAdminServicePath.Location = new System.Drawing.Point(272, 372);
			this.tbRemoteAdminServicePath.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbRemoteAdminServicePath);
			this.tbRemoteAdminServiceLocalPortLabel.Location = new System.Drawing.Point(8, 401);
			this.tbRemoteAdminServiceLocalPortLabel.Size = new System.Drawing.Size(260, 20);
			this.tbRemoteAdminServiceLocalPortLabel.Text = "Локальный порт удалённого администрирования";
			this.tpMain.Controls.Add(this.tbRemoteAdminServiceLocalPortLabel);
			this.tbRemoteAdminServiceLocalPort.Location = new System.Drawing.Point(272, 398);
			this.tbRemoteAdminServiceLocalPort.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbRemoteAdminServiceLocalPort);
			this.onlineCuponServerPathTextBoxLabel.Location = new System.Drawing.Point(8, 427);
			this.onlineCuponServerPathTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.onlineCuponServerPathTextBoxLabel.Text = "Путь к серверу онлайн-купонов";
			this.tpMain.Controls.Add(this.onlineCuponServerPathTextBoxLabel);
			this.onlineCuponServerPathTextBox.Location = new System.Drawing.Point(272, 424);
			this.onlineCuponServerPathTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.onlineCuponServerPathTextBox);
			this.onlineCuponMaskTextBoxLabel.Location = new System.Drawing.Point(8, 453);
			this.onlineCuponMaskTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.onlineCuponMaskTextBoxLabel.Text = "Маска онлайн-купона";
			this.tpMain.Controls.Add(this.onlineCuponMaskTextBoxLabel);
			this.onlineCuponMaskTextBox.Location = new System.Drawing.Point(272, 450);
			this.onlineCuponMaskTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.onlineCuponMaskTextBox);
			this.mediaPathTextBoxLabel.Location = new System.Drawing.Point(8, 479);
			this.mediaPathTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.mediaPathTextBoxLabel.Text = "Путь к медиафайлам";
			this.tpMain.Controls.Add(this.mediaPathTextBoxLabel);
			this.mediaPathTextBox.Location = new System.Drawing.Point(272, 476);
			this.mediaPathTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.mediaPathTextBox);
			this.mainMediaPathTextBoxLabel.Location = new System.Drawing.Point(8, 505);
			this.mainMediaPathTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.mainMediaPathTextBoxLabel.Text = "Путь к основным медиафайлам";
			this.tpMain.Controls.Add(this.mainMediaPathTextBoxLabel);
			this.mainMediaPathTextBox.Location = new System.Drawing.Point(272, 502);
			this.mainMediaPathTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.mainMediaPathTextBox);
			this.ixterenServicePathTextBoxLabel.Location = new System.Drawing.Point(8, 531);
			this.ixterenServicePathTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.ixterenServicePathTextBoxLabel.Text = "Адрес внешней службы";
			this.tpMain.Controls.Add(this.ixterenServicePathTextBoxLabel);
			this.ixterenServicePathTextBox.Location = new System.Drawing.Point(272, 528);
			this.ixterenServicePathTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.ixterenServicePathTextBox);
			this.ixterenApiKeyTextBoxLabel.Location = new System.Drawing.Point(8, 557);
			this.ixterenApiKeyTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.ixterenApiKeyTextBoxLabel.Text = "Ключ внешней службы";
			this.tpMain.Controls.Add(this.ixterenApiKeyTextBoxLabel);
			this.ixterenApiKeyTextBox.Location = new System.Drawing.Point(272, 554);
			this.ixterenApiKeyTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.ixterenApiKeyTextBox);
			this.ixterenSyncIntervalNumUpDownLabel.Location = new System.Drawing.Point(8, 583);
			this.ixterenSyncIntervalNumUpDownLabel.Size = new System.Drawing.Size(260, 20);
			this.ixterenSyncIntervalNumUpDownLabel.Text = "Интервал синхронизации внешней службы";
			this.tpMain.Controls.Add(this.ixterenSyncIntervalNumUpDownLabel);
			this.ixterenSyncIntervalNumUpDown.Location = new System.Drawing.Point(272, 580);
			this.ixterenSyncIntervalNumUpDown.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.ixterenSyncIntervalNumUpDown);
			this.extReceiptSystemIdTextBoxLabel.Location = new System.Drawing.Point(8, 609);
			this.extReceiptSystemIdTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.extReceiptSystemIdTextBoxLabel.Text = "Код внешней системы чеков";
			this.tpMain.Controls.Add(this.extReceiptSystemIdTextBoxLabel);
			this.extReceiptSystemIdTextBox.Location = new System.Drawing.Point(272, 606);
			this.extReceiptSystemIdTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.extReceiptSystemIdTextBox);
			this.extReceiptSystemUrlTextBoxLabel.Location = new System.Drawing.Point(8, 635);
			this.extReceiptSystemUrlTextBoxLabel.Size = new System.Drawing.Size(260, 20);
			this.extReceiptSystemUrlTextBoxLabel.Text = "Адрес внешней системы чеков";
			this.tpMain.Controls.Add(this.extReceiptSystemUrlTextBoxLabel);
			this.extReceiptSystemUrlTextBox.Location = new System.Drawing.Point(272, 632);
			this.extReceiptSystemUrlTextBox.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.extReceiptSystemUrlTextBox);
			this.tbSPvgBonusPaymentSumLabel.Location = new System.Drawing.Point(8, 661);
			this.tbSPvgBonusPaymentSumLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgBonusPaymentSumLabel.Text = "Текст: сумма оплаты бонусами";
			this.tpMain.Controls.Add(this.tbSPvgBonusPaymentSumLabel);
			this.tbSPvgBonusPaymentSum.Location = new System.Drawing.Point(272, 658);
			this.tbSPvgBonusPaymentSum.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgBonusPaymentSum);
			this.tbSPvgClientBonusesLabel.Location = new System.Drawing.Point(8, 687);
			this.tbSPvgClientBonusesLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgClientBonusesLabel.Text = "Текст: бонусы клиента";
			this.tpMain.Controls.Add(this.tbSPvgClientBonusesLabel);
			this.tbSPvgClientBonuses.Location = new System.Drawing.Point(272, 684);
			this.tbSPvgClientBonuses.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgClientBonuses);
			this.tbSPvgBonusesLabel.Location = new System.Drawing.Point(8, 713);
			this.tbSPvgBonusesLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgBonusesLabel.Text = "Текст: бонусы";
			this.tpMain.Controls.Add(this.tbSPvgBonusesLabel);
			this.tbSPvgBonuses.Location = new System.Drawing.Point(272, 710);
			this.tbSPvgBonuses.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgBonuses);
			this.tbSPvgReceiptNumberForNoFiscalReceiptLabel.Location = new System.Drawing.Point(8, 739);
			this.tbSPvgReceiptNumberForNoFiscalReceiptLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgReceiptNumberForNoFiscalReceiptLabel.Text = "Номер нефискального чека";
			this.tpMain.Controls.Add(this.tbSPvgReceiptNumberForNoFiscalReceiptLabel);
			this.tbSPvgReceiptNumberForNoFiscalReceipt.Location = new System.Drawing.Point(272, 736);
			this.tbSPvgReceiptNumberForNoFiscalReceipt.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgReceiptNumberForNoFiscalReceipt);
			this.tbSPvgReceiptNumberForNoFiscalRefundReceiptLabel.Location = new System.Drawing.Point(8, 765);
			this.tbSPvgReceiptNumberForNoFiscalRefundReceiptLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgReceiptNumberForNoFiscalRefundReceiptLabel.Text = "Номер нефискального чека возврата";
			this.tpMain.Controls.Add(this.tbSPvgReceiptNumberForNoFiscalRefundReceiptLabel);
			this.tbSPvgReceiptNumberForNoFiscalRefundReceipt.Location = new System.Drawing.Point(272, 762);
			this.tbSPvgReceiptNumberForNoFiscalRefundReceipt.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgReceiptNumberForNoFiscalRefundReceipt);
			this.tbSPvgItemDiscountLabel.Location = new System.Drawing.Point(8, 791);
			this.tbSPvgItemDiscountLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgItemDiscountLabel.Text = "Текст: скидка на позицию";
			this.tpMain.Controls.Add(this.tbSPvgItemDiscountLabel);
			this.tbSPvgItemDiscount.Location = new System.Drawing.Point(272, 788);
			this.tbSPvgItemDiscount.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgItemDiscount);
			this.tbSPvgReceiptSumNotDiscountLabel.Location = new System.Drawing.Point(8, 817);
			this.tbSPvgReceiptSumNotDiscountLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgReceiptSumNotDiscountLabel.Text = "Текст: сумма чека без скидки";
			this.tpMain.Controls.Add(this.tbSPvgReceiptSumNotDiscountLabel);
			this.tbSPvgReceiptSumNotDiscount.Location = new System.Drawing.Point(272, 814);
			this.tbSPvgReceiptSumNotDiscount.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgReceiptSumNotDiscount);
			this.tbSPvgSumItemDiscountLabel.Location = new System.Drawing.Point(8, 843);
			this.tbSPvgSumItemDiscountLabel.Size = new System.Drawing.Size(260, 20);
			this.tbSPvgSumItemDiscountLabel.Text = "Текст: сумма скидки на позиции";
			this.tpMain.Controls.Add(this.tbSPvgSumItemDiscountLabel);
			this.tbSPvgSumItemDiscount.Location = new System.Drawing.Point(272, 840);
			this.tbSPvgSumItemDiscount.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbSPvgSumItemDiscount);
			this.tbRegexSiLabel.Location = new System.Drawing.Point(8, 869);
			this.tbRegexSiLabel.Size = new System.Drawing.Size(260, 20);
			this.tbRegexSiLabel.Text = "Регулярное выражение СИ";
			this.tpMain.Controls.Add(this.tbRegexSiLabel);
			this.tbRegexSi.Location = new System.Drawing.Point(272, 866);
			this.tbRegexSi.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbRegexSi);
			this.tbRegexUkzLabel.Location = new System.Drawing.Point(8, 895);
			this.tbRegexUkzLabel.Size = new System.Drawing.Size(260, 20);
			this.tbRegexUkzLabel.Text = "Регулярное выражение УКЗ";
			this.tpMain.Controls.Add(this.tbRegexUkzLabel);
			this.tbRegexUkz.Location = new System.Drawing.Point(272, 892);
			this.tbRegexUkz.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbRegexUkz);
			this.tbRatePer10Label.Location = new System.Drawing.Point(8, 921);
			this.tbRatePer10Label.Size = new System.Drawing.Size(260, 20);
			this.tbRatePer10Label.Text = "Ставка на 10";
			this.tpMain.Controls.Add(this.tbRatePer10Label);
			this.tbRatePer10.Location = new System.Drawing.Point(272, 918);
			this.tbRatePer10.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbRatePer10);
			this.tbRatePer100Label.Location = new System.Drawing.Point(8, 947);
			this.tbRatePer100Label.Size = new System.Drawing.Size(260, 20);
			this.tbRatePer100Label.Text = "Ставка на 100";
			this.tpMain.Controls.Add(this.tbRatePer100Label);
			this.tbRatePer100.Location = new System.Drawing.Point(272, 944);
			this.tbRatePer100.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbRatePer100);
			this.tbBPvgAdditionalPrintInfoMaskLabel.Location = new System.Drawing.Point(8, 973);
			this.tbBPvgAdditionalPrintInfoMaskLabel.Size = new System.Drawing.Size(260, 20);
			this.tbBPvgAdditionalPrintInfoMaskLabel.Text = "Маска дополнительной печати";
			this.tpMain.Controls.Add(this.tbBPvgAdditionalPrintInfoMaskLabel);
			this.tbBPvgAdditionalPrintInfoMask.Location = new System.Drawing.Point(272, 970);
			this.tbBPvgAdditionalPrintInfoMask.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbBPvgAdditionalPrintInfoMask);
			this.tbRestBonusPaymentFormMaskLabel.Location = new System.Drawing.Point(8, 999);
			this.tbRestBonusPaymentFormMaskLabel.Size = new System.Drawing.Size(260, 20);
			this.tbRestBonusPaymentFormMaskLabel.Text = "Маска формы оплаты остатка бонусами";
			this.tpMain.Controls.Add(this.tbRestBonusPaymentFormMaskLabel);
			this.tbRestBonusPaymentFormMask.Location = new System.Drawing.Point(272, 996);
			this.tbRestBonusPaymentFormMask.Size = new System.Drawing.Size(300, 20);
			this.tpMain.Controls.Add(this.tbRestBonusPaymentFormMask);
			this.ixterenSyncIntervalNumUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
			this.cbA1IsEnable.Location = new System.Drawing.Point(8, 8);
			this.cbA1IsEnable.Size = new System.Drawing.Size(560, 20);
			this.cbA1IsEnable.Text = "Включить";
			this.tpA1.Controls.Add(this.cbA1IsEnable);
			this.cbA1IsCheckConnect.Location = new System.Drawing.Point(8, 34);
			this.cbA1IsCheckConnect.Size = new System.Drawing.Size(560, 20);
			this.cbA1IsCheckConnect.Text = "Проверять связь";
			this.tpA1.Controls.Add(this.cbA1IsCheckConnect);
			this.cbA1IsCancelForConnection.Location = new System.Drawing.Point(8, 60);
			this.cbA1IsCancelForConnection.Size = new System.Drawing.Size(560, 20);
			this.cbA1IsCancelForConnection.Text = "Отменять при отсутствии связи";
			this.tpA1.Controls.Add(this.cbA1IsCancelForConnection);
			this.cbA1IsSaveResponsMessage.Location = new System.Drawing.Point(8, 86);
			this.cbA1IsSaveResponsMessage.Size = new System.Drawing.Size(560, 20);
			this.cbA1IsSaveResponsMessage.Text = "Сохранять ответы";
			this.tpA1.Controls.Add(this.cbA1IsSaveResponsMessage);
			this.cbA1IsViewConnectMessage.Location = new System.Drawing.Point(8, 112);
			this.cbA1IsViewConnectMessage.Size = new System.Drawing.Size(560, 20);
			this.cbA1IsViewConnectMessage.Text = "Показывать сообщение о связи";
			this.tpA1.Controls.Add(this.cbA1IsViewConnectMessage);
			this.cbA1IsViewConnectMessageOneItem.Location = new System.Drawing.Point(8, 138);
			this.cbA1IsViewConnectMessageOneItem.Size = new System.Drawing.Size(560, 20);
			this.cbA1IsViewConnectMessageOneItem.Text = "Показывать сообщение о связи один раз";
			this.tpA1.Controls.Add(this.cbA1IsViewConnectMessageOneItem);
			this.tbA1IntervalCheckConnectLabel.Location = new System.Drawing.Point(8, 167);
			this.tbA1IntervalCheckConnectLabel.Size = new System.Drawing.Size(260, 20);
			this.tbA1IntervalCheckConnectLabel.Text = "Интервал проверки связи";
			this.tpA1.Controls.Add(this.tbA1IntervalCheckConnectLabel);
			this.tbA1IntervalCheckConnect.Location = new System.Drawing.Point(272, 164);
			this.tbA1IntervalCheckConnect.Size = new System.Drawing.Size(300, 20);
			this.tpA1.Controls.Add(this.tbA1IntervalCheckConnect);
			this.tbA1UrlLabel.Location = new System.Drawing.Point(8, 193);
			this.tbA1UrlLabel.Size = new System.Drawing.Size(260, 20);
			this.tbA1UrlLabel.Text = "Адрес службы";
			this.tpA1.Controls.Add(this.tbA1UrlLabel);
			this.tbA1Url.Location = new System.Drawing.Point(272, 190);
			this.tbA1Url.Size = new System.Drawing.Size(300, 20);
			this.tpA1.Controls.Add(this.tbA1Url);
			this.tbA1LicenceUrlLabel.Location = new System.Drawing.Point(8, 219);
			this.tbA1LicenceUrlLabel.Size = new System.Drawing.Size(260, 20);
			this.tbA1LicenceUrlLabel.Text = "Адрес лицензий";
			this.tpA1.Controls.Add(this.tbA1LicenceUrlLabel);
			this.tbA1LicenceUrl.Location = new System.Drawing.Point(272, 216);
			this.tbA1LicenceUrl.Size = new System.Drawing.Size(300, 20);
			this.tpA1.Controls.Add(this.tbA1LicenceUrl);
			this.tbA1LoginLabel.Location = new System.Drawing.Point(8, 245);
			this.tbA1LoginLabel.Size = new System.Drawing.Size(260, 20);
			this.tbA1LoginLabel.Text = "Логин";
			this.tpA1.Controls.Add(this.tbA1LoginLabel);
			this.tbA1Login.Location = new System.Drawing.Point(272, 242);
			this.tbA1Login.Size = new System.Drawing.Size(300, 20);
			this.tpA1.Controls.Add(this.tbA1Login);
			this.tbA1PasswordLabel.Location = new System.Drawing.Point(8, 271);
			this.tbA1PasswordLabel.Size = new System.Drawing.Size(260, 20);
			this.tbA1PasswordLabel.Text = "Пароль";
			this.tpA1.Controls.Add(this.tbA1PasswordLabel);
			this.tbA1Password.Location = new System.Drawing.Point(272, 268);
			this.tbA1Password.Size = new System.Drawing.Size(300, 20);
			this.tpA1.Controls.Add(this.tbA1Password);
			this.tbA1MessageExpDateLabel.Location = new System.Drawing.Point(8, 297);
			this.tbA1MessageExpDateLabel.Size = new System.Drawing.Size(260, 20);
			this.tbA1MessageExpDateLabel.Text = "Сообщение: истёк срок годности";
			this.tpA1.Controls.Add(this.tbA1MessageExpDateLabel);
			this.tbA1MessageExpDate.Location = new System.Drawing.Point(272, 294);
			this.tbA1MessageExpDate.Size = new System.Drawing.Size(300, 20);
			this.tpA1.Controls.Add(this.tbA1MessageExpDate);
			this.tbA1MessageConnectionLabel.Location = new System.Drawing.Point(8, 323);
			this.tbA1MessageConnectionLabel.Size = new System.Drawing.Size(260, 20);
			this.tbA1MessageConnectionLabel.Text = "Сообщение: нет связи";
			this.tpA1.Controls.Add(this.tbA1MessageConnectionLabel);
			this.tbA1MessageConnection.Location = new System.Drawing.Point(272, 320);
			this.tbA1MessageConnection.Size = new System.Drawing.Size(300, 20);
			this.tpA1.Controls.Add(this.tbA1MessageConnection);
			this.listOfLogicalGroupsPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.listOfLogicalGroupsPanel.Width = 220;
			this.propertiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tpParameters.Controls.Add(this.propertiesPanel);
			this.tpParameters.Controls.Add(this.listOfLogicalGroupsPanel);
			this.loyaltySystemCashParametersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.loyaltySystemCashParametersPanel.AutoScroll = true;
			this.propertiesPanel.Controls.Add(this.loyaltySystemCashParametersPanel);
			this.cbMainAccountLabel.Location = new System.Drawing.Point(8, 11);
			this.cbMainAccountLabel.Size = new System.Drawing.Size(260, 20);
			this.cbMainAccountLabel.Text = "Основной счёт";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.cbMainAccountLabel);
			this.cbMainAccount.Location = new System.Drawing.Point(272, 8);
			this.cbMainAccount.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.cbMainAccount);
			this.cbBonusAccountLabel.Location = new System.Drawing.Point(8, 37);
			this.cbBonusAccountLabel.Size = new System.Drawing.Size(260, 20);
			this.cbBonusAccountLabel.Text = "Бонусный счёт";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.cbBonusAccountLabel);
			this.cbBonusAccount.Location = new System.Drawing.Point(272, 34);
			this.cbBonusAccount.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.cbBonusAccount);
			this.cbPawningAccountLabel.Location = new System.Drawing.Point(8, 63);
			this.cbPawningAccountLabel.Size = new System.Drawing.Size(260, 20);
			this.cbPawningAccountLabel.Text = "Залоговый счёт";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.cbPawningAccountLabel);
			this.cbPawningAccount.Location = new System.Drawing.Point(272, 60);
			this.cbPawningAccount.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.cbPawningAccount);
			this.cbPaymentSchemeForSalesLabel.Location = new System.Drawing.Point(8, 89);
			this.cbPaymentSchemeForSalesLabel.Size = new System.Drawing.Size(260, 20);
			this.cbPaymentSchemeForSalesLabel.Text = "Платёжная схема для продаж";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.cbPaymentSchemeForSalesLabel);
			this.cbPaymentSchemeForSales.Location = new System.Drawing.Point(272, 86);
			this.cbPaymentSchemeForSales.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.cbPaymentSchemeForSales);
			this.tbNotFoundArtLabel.Location = new System.Drawing.Point(8, 115);
			this.tbNotFoundArtLabel.Size = new System.Drawing.Size(260, 20);
			this.tbNotFoundArtLabel.Text = "Товар для ненайденного товара";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbNotFoundArtLabel);
			this.tbNotFoundArt.Location = new System.Drawing.Point(272, 112);
			this.tbNotFoundArt.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbNotFoundArt);
			this.tbChargeAccountArtLabel.Location = new System.Drawing.Point(8, 141);
			this.tbChargeAccountArtLabel.Size = new System.Drawing.Size(260, 20);
			this.tbChargeAccountArtLabel.Text = "Товар для зачисления на счёт";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbChargeAccountArtLabel);
			this.tbChargeAccountArt.Location = new System.Drawing.Point(272, 138);
			this.tbChargeAccountArt.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbChargeAccountArt);
			this.tbPawningArtLabel.Location = new System.Drawing.Point(8, 167);
			this.tbPawningArtLabel.Size = new System.Drawing.Size(260, 20);
			this.tbPawningArtLabel.Text = "Товар для залога";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbPawningArtLabel);
			this.tbPawningArt.Location = new System.Drawing.Point(272, 164);
			this.tbPawningArt.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbPawningArt);
			this.tbExtGrpForSalesLabel.Location = new System.Drawing.Point(8, 193);
			this.tbExtGrpForSalesLabel.Size = new System.Drawing.Size(260, 20);
			this.tbExtGrpForSalesLabel.Text = "Внешняя группа для продаж";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbExtGrpForSalesLabel);
			this.tbExtGrpForSales.Location = new System.Drawing.Point(272, 190);
			this.tbExtGrpForSales.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbExtGrpForSales);
			this.tbInvoicePeriodForGlobalAccountsLabel.Location = new System.Drawing.Point(8, 219);
			this.tbInvoicePeriodForGlobalAccountsLabel.Size = new System.Drawing.Size(260, 20);
			this.tbInvoicePeriodForGlobalAccountsLabel.Text = "Интервал выставления глобальных счетов";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbInvoicePeriodForGlobalAccountsLabel);
			this.tbInvoicePeriodForGlobalAccounts.Location = new System.Drawing.Point(272, 216);
			this.tbInvoicePeriodForGlobalAccounts.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbInvoicePeriodForGlobalAccounts);
			this.tbLiveTimeLocalAccountLabel.Location = new System.Drawing.Point(8, 245);
			this.tbLiveTimeLocalAccountLabel.Size = new System.Drawing.Size(260, 20);
			this.tbLiveTimeLocalAccountLabel.Text = "Время жизни скидки локального счёта";
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbLiveTimeLocalAccountLabel);
			this.tbLiveTimeLocalAccount.Location = new System.Drawing.Point(272, 242);
			this.tbLiveTimeLocalAccount.Size = new System.Drawing.Size(300, 20);
			this.loyaltySystemCashParametersPanel.Controls.Add(this.tbLiveTimeLocalAccount);
			this.cbMainAccount.DataSource = this.bnsMainAccount;
			this.cbMainAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBonusAccount.DataSource = this.bnsBonusAccount;
			this.cbBonusAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPawningAccount.DataSource = this.bnsPawningAccount;
			this.cbPawningAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPaymentSchemeForSales.DataSource = this.bnsPaymentSchemeForSales;
			this.cbPaymentSchemeForSales.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMainAccount.DisplayMember = "Name";
			this.cbBonusAccount.DisplayMember = "Name";
			this.cbPawningAccount.DisplayMember = "Name";
			this.holderOfListOfColorEmentsPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.holderOfListOfColorEmentsPanel.Width = 260;
			this.backColorPanel.Location = new System.Drawing.Point(280, 16);
			this.backColorPanel.Size = new System.Drawing.Size(200, 60);
			this.backColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.exampleLabel.Location = new System.Drawing.Point(20, 20);
			this.exampleLabel.Size = new System.Drawing.Size(160, 20);
			this.exampleLabel.Text = "Пример текста";
			this.backColorPanel.Controls.Add(this.exampleLabel);
			this.chooseBackColorButton.Location = new System.Drawing.Point(280, 90);
			this.chooseBackColorButton.Size = new System.Drawing.Size(200, 24);
			this.chooseBackColorButton.Text = "Цвет фона...";
			this.chooseBackColorButton.Click += new System.EventHandler(this.chooseBackColorButton_Click);
			this.chooseTextColorButton.Location = new System.Drawing.Point(280, 120);
			this.chooseTextColorButton.Size = new System.Drawing.Size(200, 24);
			this.chooseTextColorButton.Text = "Цвет текста...";
			this.chooseTextColorButton.Click += new System.EventHandler(this.chooseTextColorButton_Click);
			this.tpColors.Controls.Add(this.backColorPanel);
			this.tpColors.Controls.Add(this.chooseBackColorButton);
			this.tpColors.Controls.Add(this.chooseTextColorButton);
			this.tpColors.Controls.Add(this.holderOfListOfColorEmentsPanel);
			this.keyGroupListComboBox.Location = new System.Drawing.Point(8, 8);
			this.keyGroupListComboBox.Size = new System.Drawing.Size(560, 21);
			this.keyGroupListComboBox.SelectionChangeCommitted += new System.EventHandler(this.keyGroupListComboBox_SelectionChangeCommitted);
			this.keysGroupDataGrid.Location = new System.Drawing.Point(8, 36);
			this.keysGroupDataGrid.Size = new System.Drawing.Size(620, 300);
			this.keysGroupDataGrid.CaptionVisible = false;
			this.keysGroupDataGrid.ReadOnly = true;
			this.keyCombinationTextBox.Location = new System.Drawing.Point(8, 344);
			this.keyCombinationTextBox.Size = new System.Drawing.Size(200, 20);
			this.keyCombinationTextBox.KeyCombinationChanged += new System.EventHandler(this.keyCombinationTextBox_KeyCombinationChanged);
			this.keysLongDescriptionLabel.Location = new System.Drawing.Point(8, 370);
			this.keysLongDescriptionLabel.Size = new System.Drawing.Size(620, 60);
			this.tpKeys.Controls.Add(this.keyGroupListComboBox);
			this.tpKeys.Controls.Add(this.keysGroupDataGrid);
			this.tpKeys.Controls.Add(this.keyCombinationTextBox);
			this.tpKeys.Controls.Add(this.keysLongDescriptionLabel);
			this.columnSizeListComboBox.Location = new System.Drawing.Point(8, 8);
			this.columnSizeListComboBox.Size = new System.Drawing.Size(560, 21);
			this.columnSizeListComboBox.SelectionChangeCommitted += new System.EventHandler(this.columnSizeListComboBox_SelectionChangeCommitted);
			this.columnSizeDataGrid.Location = new System.Drawing.Point(8, 36);
			this.columnSizeDataGrid.Size = new System.Drawing.Size(620, 300);
			this.columnSizeDataGrid.CaptionVisible = false;
			this.columnSizeDescriptionLabel.Location = new System.Drawing.Point(8, 344);
			this.columnSizeDescriptionLabel.Size = new System.Drawing.Size(620, 60);
			this.tpColumnSizes.Controls.Add(this.columnSizeListComboBox);
			this.tpColumnSizes.Controls.Add(this.columnSizeDataGrid);
			this.tpColumnSizes.Controls.Add(this.columnSizeDescriptionLabel);
			this.pnlVideoSurveillanceSystems.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlVideoSurveillanceSystems.Width = 220;
			this.pnlVideoSurveillanceSystemsCaptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tpVideoSurveillanceSystems.Controls.Add(this.pnlVideoSurveillanceSystemsCaptions);
			this.tpVideoSurveillanceSystems.Controls.Add(this.pnlVideoSurveillanceSystems);
			this.ctrlCash.Location = new System.Drawing.Point(8, 8);
			this.ctrlCash.Size = new System.Drawing.Size(600, 60);
			this.ctrlCash.PaymentName = "Наличные";
			this.ctrlCash.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlCash);
			this.ctrlCard.Location = new System.Drawing.Point(8, 72);
			this.ctrlCard.Size = new System.Drawing.Size(600, 60);
			this.ctrlCard.PaymentName = "Карта";
			this.ctrlCard.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlCard);
			this.ctrlBonus.Location = new System.Drawing.Point(8, 136);
			this.ctrlBonus.Size = new System.Drawing.Size(600, 60);
			this.ctrlBonus.PaymentName = "Бонусы";
			this.ctrlBonus.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlBonus);
			this.ctrlCredit.Location = new System.Drawing.Point(8, 200);
			this.ctrlCredit.Size = new System.Drawing.Size(600, 60);
			this.ctrlCredit.PaymentName = "Кредит";
			this.ctrlCredit.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlCredit);
			this.ctrlNoFiscal.Location = new System.Drawing.Point(8, 264);
			this.ctrlNoFiscal.Size = new System.Drawing.Size(600, 60);
			this.ctrlNoFiscal.PaymentName = "Нефискальная оплата";
			this.ctrlNoFiscal.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlNoFiscal);
			this.ctrlProcessing.Location = new System.Drawing.Point(8, 328);
			this.ctrlProcessing.Size = new System.Drawing.Size(600, 60);
			this.ctrlProcessing.PaymentName = "Процессинг";
			this.ctrlProcessing.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlProcessing);
			this.ctrlExt1.Location = new System.Drawing.Point(8, 392);
			this.ctrlExt1.Size = new System.Drawing.Size(600, 60);
			this.ctrlExt1.PaymentName = "Дополнительная оплата 1";
			this.ctrlExt1.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlExt1);
			this.ctrlExt2.Location = new System.Drawing.Point(8, 456);
			this.ctrlExt2.Size = new System.Drawing.Size(600, 60);
			this.ctrlExt2.PaymentName = "Дополнительная оплата 2";
			this.ctrlExt2.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlExt2);
			this.ctrlExt3.Location = new System.Drawing.Point(8, 520);
			this.ctrlExt3.Size = new System.Drawing.Size(600, 60);
			this.ctrlExt3.PaymentName = "Дополнительная оплата 3";
			this.ctrlExt3.SortKey = null;
			this.tabPage5.Controls.Add(this.ctrlExt3);
			this.pbLogoLabel.Location = new System.Drawing.Point(8, 587);
			this.pbLogoLabel.Size = new System.Drawing.Size(260, 20);
			this.pbLogoLabel.Text = "Логотип";
			this.pbLogo.Location = new System.Drawing.Point(272, 584);
			this.pbLogo.Size = new System.Drawing.Size(120, 60);
			this.pbLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.tabPage5.Controls.Add(this.pbLogoLabel);
			this.tabPage5.Controls.Add(this.pbLogo);
			this.pbAdditionalMonitorLogoLabel.Location = new System.Drawing.Point(8, 653);
			this.pbAdditionalMonitorLogoLabel.Size = new System.Drawing.Size(260, 20);
			this.pbAdditionalMonitorLogoLabel.Text = "Логотип дополнительного монитора";
			this.pbAdditionalMonitorLogo.Location = new System.Drawing.Point(272, 650);
			this.pbAdditionalMonitorLogo.Size = new System.Drawing.Size(120, 60);
			this.pbAdditionalMonitorLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbAdditionalMonitorLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.tabPage5.Controls.Add(this.pbAdditionalMonitorLogoLabel);
			this.tabPage5.Controls.Add(this.pbAdditionalMonitorLogo);
			this.pbAdditionalMonitorMediaLabel.Location = new System.Drawing.Point(8, 719);
			this.pbAdditionalMonitorMediaLabel.Size = new System.Drawing.Size(260, 20);
			this.pbAdditionalMonitorMediaLabel.Text = "Заставка дополнительного монитора";
			this.pbAdditionalMonitorMedia.Location = new System.Drawing.Point(272, 716);
			this.pbAdditionalMonitorMedia.Size = new System.Drawing.Size(120, 60);
			this.pbAdditionalMonitorMedia.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbAdditionalMonitorMedia.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.tabPage5.Controls.Add(this.pbAdditionalMonitorMediaLabel);
			this.tabPage5.Controls.Add(this.pbAdditionalMonitorMedia);
			this.btnConfigDiscount.Location = new System.Drawing.Point(8, 782);
			this.btnConfigDiscount.Size = new System.Drawing.Size(260, 24);
			this.btnConfigDiscount.Text = "Настройка скидок";
			this.tabPage5.Controls.Add(this.btnConfigDiscount);
			this.templateOrderCheckBox.Location = new System.Drawing.Point(8, 8);
			this.templateOrderCheckBox.Size = new System.Drawing.Size(260, 20);
			this.templateOrderCheckBox.Text = "Заказ";
			this.templateOrderCheckBox.CheckedChanged += new System.EventHandler(this.templateCheckBox_CheckedChanged);
			this.templateOrderPanel.Location = new System.Drawing.Point(272, 8);
			this.templateOrderPanel.Size = new System.Drawing.Size(300, 24);
			this.tpTemplates.Controls.Add(this.templateOrderCheckBox);
			this.tpTemplates.Controls.Add(this.templateOrderPanel);
			this.templateOnlinePrintCheckBox.Location = new System.Drawing.Point(8, 38);
			this.templateOnlinePrintCheckBox.Size = new System.Drawing.Size(260, 20);
			this.templateOnlinePrintCheckBox.Text = "Онлайн-печать";
			this.templateOnlinePrintCheckBox.CheckedChanged += new System.EventHandler(this.templateCheckBox_CheckedChanged);
			this.templateOnlinePrintPanel.Location = new System.Drawing.Point(272, 38);
			this.templateOnlinePrintPanel.Size = new System.Drawing.Size(300, 24);
			this.tpTemplates.Controls.Add(this.templateOnlinePrintCheckBox);
			this.tpTemplates.Controls.Add(this.templateOnlinePrintPanel);
			this.templateTicketCheckBox.Location = new System.Drawing.Point(8, 68);
			this.templateTicketCheckBox.Size = new System.Drawing.Size(260, 20);
			this.templateTicketCheckBox.Text = "Талон";
			this.templateTicketCheckBox.CheckedChanged += new System.EventHandler(this.templateCheckBox_CheckedChanged);
			this.templateTicketPanel.Location = new System.Drawing.Point(272, 68);
			this.templateTicketPanel.Size = new System.Drawing.Size(300, 24);
			this.tpTemplates.Controls.Add(this.templateTicketCheckBox);
			this.tpTemplates.Controls.Add(this.templateTicketPanel);
			this.templateWarrantyCheckBox.Location = new System.Drawing.Point(8, 98);
			this.templateWarrantyCheckBox.Size = new System.Drawing.Size(260, 20);
			this.templateWarrantyCheckBox.Text = "Гарантийный талон";
			this.templateWarrantyCheckBox.CheckedChanged += new System.EventHandler(this.templateCheckBox_CheckedChanged);
			this.templateWarrantyPanel.Location = new System.Drawing.Point(272, 98);
			this.templateWarrantyPanel.Size = new System.Drawing.Size(300, 24);
			this.tpTemplates.Controls.Add(this.templateWarrantyCheckBox);
			this.tpTemplates.Controls.Add(this.templateWarrantyPanel);
			this.templateAvansOutCheckBox.Location = new System.Drawing.Point(8, 128);
			this.templateAvansOutCheckBox.Size = new System.Drawing.Size(260, 20);
			this.templateAvansOutCheckBox.Text = "Аванс";
			this.templateAvansOutCheckBox.CheckedChanged += new System.EventHandler(this.templateCheckBox_CheckedChanged);
			this.templateAvansOutPanel.Location = new System.Drawing.Point(272, 128);
			this.templateAvansOutPanel.Size = new System.Drawing.Size(300, 24);
			this.tpTemplates.Controls.Add(this.templateAvansOutCheckBox);
			this.tpTemplates.Controls.Add(this.templateAvansOutPanel);
			this.templatePostEndCheckBox.Location = new System.Drawing.Point(8, 158);
			this.templatePostEndCheckBox.Size = new System.Drawing.Size(260, 20);
			this.templatePostEndCheckBox.Text = "После оплаты терминалом";
			this.templatePostEndCheckBox.CheckedChanged += new System.EventHandler(this.templateCheckBox_CheckedChanged);
			this.templatePostEndPanel.Location = new System.Drawing.Point(272, 158);
			this.templatePostEndPanel.Size = new System.Drawing.Size(300, 24);
			this.tpTemplates.Controls.Add(this.templatePostEndCheckBox);
			this.tpTemplates.Controls.Add(this.templatePostEndPanel);
			this.rbLogEverything.Location = new System.Drawing.Point(8, 8);
			this.rbLogEverything.Size = new System.Drawing.Size(300, 20);
			this.rbLogEverything.Text = "Записывать все события";
			this.tpSysLog.Controls.Add(this.rbLogEverything);
			this.rbLogNothing.Location = new System.Drawing.Point(8, 32);
			this.rbLogNothing.Size = new System.Drawing.Size(300, 20);
			this.rbLogNothing.Text = "Не записывать события";
			this.tpSysLog.Controls.Add(this.rbLogNothing);
			this.rbLogSomething.Location = new System.Drawing.Point(8, 56);
			this.rbLogSomething.Size = new System.Drawing.Size(300, 20);
			this.rbLogSomething.Text = "Записывать выбранные события";
			this.tpSysLog.Controls.Add(this.rbLogSomething);
			this.rbLogEverything.Checked = true;
			this.sysLogEventsDataGridView.Location = new System.Drawing.Point(8, 84);
			this.sysLogEventsDataGridView.Size = new System.Drawing.Size(620, 300);
			this.sysLogEventsDataGridView.AllowUserToAddRows = false;
			this.sysLogEventsDataGridView.AllowUserToDeleteRows = false;
			this.sysLogEventsDataGridView.DataSource = this.bnsSysLogEvents;
			this.tpSysLog.Controls.Add(this.sysLogEventsDataGridView);
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(680, 520);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonsPanel);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Профиль кассы";
			this.Load += new System.EventHandler(this.UpdateCashProfileForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateCashProfileForm_Closing);
		}

		#endregion

		#region Обработчики событий доменов

		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void cashProfileDomain_SourceUpdatingWasFinished()
		{
			this.Invoke(new MethodInvoker(this.ProcessEndingUpdatingCashProfileSource));
		}

		private void cashProfileDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void cashProfilePvgDomain_SourceUpdatingWasFinished()
		{
			this.Invoke(new MethodInvoker(this.ProcessEndingUpdatingCashProfilePvgSource));
		}

		private void cashProfilePvgDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void cashProfileSPvgDomain_SourceUpdatingWasFinished()
		{
			this.Invoke(new MethodInvoker(this.ProcessEndingUpdatingCashProfileSPvgSource));
		}

		private void cashProfileSPvgDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void cashProfileBPvgDomain_SourceUpdatingWasFinished()
		{
			this.Invoke(new MethodInvoker(this.ProcessEndingUpdatingCashProfileBPvgSource));
		}

		private void cashProfileBPvgDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void cashProfileColorDomain_SourceUpdatingWasFinished()
		{
			this.Invoke(new MethodInvoker(this.ProcessEndingUpdatingCashProfileColorSource));
		}

		private void cashProfileColorDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void cashProfileKeyDomain_SourceUpdatingWasFinished()
		{
			this.Invoke(new MethodInvoker(this.ProcessEndingUpdatingCashProfileKeySource));
		}

		private void cashProfileKeyDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void sysLogProfileDomain_SourceUpdatingWasFinished()
		{
			this.Invoke(new MethodInvoker(this.ProcessEndingUpdatingSysLogProfileSource));
		}

		private void sysLogProfileDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		#endregion

		#region Обработчики событий элементов окна

		private void UpdateCashProfileForm_InputCardNumberSubsystemMessageReceived(object sender, InputCardNumberSubsystemMessageEventArgs e)
		{
			InputCardNumberSubsystemMessageWasReceivedEventHandler handler = AutificationSubsystemMessageReceived;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>Карта авторизации, считанная в окне, - пароль администратора профиля.</summary>
		private void UpdateCashProfileForm_AutificationSubsystemMessageReceived(object sender, InputCardNumberSubsystemMessageEventArgs e)
		{
			MethodInvoker method = delegate { this.adminPasswordTextBox.Text = e.Message; };
			this.Invoke(method);
		}

		/// <summary>Группа параметров: на панели свойств виден только её элемент.</summary>
		private void listOfGroupsOfCashParameters_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ShowOnly(this.propertiesPanel, e.Node == null ? null : e.Node.Tag as Control);
		}

		/// <summary>Элемент экрана кассы: его цвета - на образце.</summary>
		private void listOfColorElements_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ElementsColor elementsColor = (ElementsColor)e.Node.Tag;
			this.backColorPanel.BackColor = elementsColor.BackColor;
			this.exampleLabel.BackColor = elementsColor.BackColor;
			this.exampleLabel.ForeColor = elementsColor.ForeColor;
		}

		private void chooseTextColorButton_Click(object sender, EventArgs e)
		{
			colorDialog.Color = exampleLabel.ForeColor;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				exampleLabel.ForeColor = colorDialog.Color;
				((ElementsColor)listOfColorElements.SelectedNode.Tag).ForeColor = colorDialog.Color;
			}
		}

		/// <summary>Система видеонаблюдения: видна таблица её свойств.</summary>
		private void listOfVideoSurveillanceSystemsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			VideoSurveillanceSystemsListItemTag itemTag = (VideoSurveillanceSystemsListItemTag)e.Node.Tag;
			ShowOnly(this.pnlVideoSurveillanceSystemsCaptions, itemTag.DataGridView);
		}

		/// <summary>Свойства системы видеонаблюдения меняются, только пока она отмечена.</summary>
		private void listOfVideoSurveillanceSystems_AfterCheck(object sender, TreeViewEventArgs e)
		{
			VideoSurveillanceSystemsListItemTag itemTag = (VideoSurveillanceSystemsListItemTag)e.Node.Tag;
			itemTag.DataGridView.Enabled = e.Node.Checked;
		}

		/// <summary>Строка группы быстрых клавиш: её клавиша и описание - под таблицей.</summary>
		private void cm_CurrentChanged(object sender, EventArgs e)
		{
			CurrencyManager cm = (CurrencyManager)sender;
			if (cm.Position >= 0)
				InitKeyGroupInfoElements(cm);
		}

		private void keyGroupListComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (keyGroupListComboBox.SelectedIndex == -1)
				return;
			DataTable keyGroup = (DataTable)keyGroupListComboBox.SelectedValue;
			keysGroupDataGrid.DataSource = keyGroup;
			InitKeysGroupDataGridStyles();
			InitKeyGroupInfoElements(GetCurrencyManager(keyGroup));
		}

		/// <summary>Клавиша, набранная в поле, - клавиша выбранной строки группы.</summary>
		private void keyCombinationTextBox_KeyCombinationChanged(object sender, EventArgs e)
		{
			DataTable keyGroup = keysGroupDataGrid.DataSource as DataTable;
			if (keyGroup == null)
				return;
			CurrencyManager cm = GetCurrencyManager(keyGroup);
			if (cm.Position < 0)
				return;
			DataRow row = ((DataRowView)cm.Current).Row;
			row[keyGroupValueColumnName] = (int)keyCombinationTextBox.KeyCombination;
		}

		/// <summary>Клавиша строки группы - её название.</summary>
		private void valueColumn_GetValue(object sender, GetValueEventArgs e)
		{
			e.Value = ((Keys)(int)e.Row[keyGroupValueColumnName]).ToString();
		}

		/// <summary>Шаблон отмечен - его панель доступна.</summary>
		private void templateCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkBox = (CheckBox)sender;
			Control panel = this.tpTemplates.Controls[checkBox.Name.Replace("CheckBox", "Panel")];
			if (panel != null)
				panel.Enabled = checkBox.Checked;
		}

		/// <summary>Настройка скидок задана (её байты - в Tag кнопки) - кнопка выделена.</summary>
		private void BtnConfigDiscount_IsCheked(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			button.Font = new Font(button.Font, button.Tag != null ? FontStyle.Bold : FontStyle.Regular);
		}

		#endregion

		#region Деревья групп параметров

		/// <summary>
		/// Дерево группы: узел (флажок) на каждый параметр; подпись и подсказка - строки ресурсов
		/// "CashPvg_" + имя параметра и "CashPvg_" + имя параметра + "_Long".
		/// </summary>
		private TreeView CreateCashParametersTreeView(CashPvg[] keys)
		{
			TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);
			foreach (CashPvg key in keys)
			{
				CashParameter cpPvg = new CashParameter(key, UIResourceManager.GetString("CashPvg_" + key),
					UIResourceManager.GetString("CashPvg_" + key + "_Long"));
				treeView.Nodes.Add(CreateTreeNode(cpPvg, cpPvg.ShortDescription));
			}
			return treeView;
		}

		private TreeView CreateCheckTypesCashParametersTreeView()
		{
			return CreateCashParametersTreeView(new CashPvg[] {
				CashPvg.RefundSearchByBarcodeActive,
				CashPvg.RefundSearchByCashDeskNumberActive,
				CashPvg.RefundSearchByDateActive,
				CashPvg.RefundSearchBySareaNumberActive,
				CashPvg.RefundSearchBySnumberActive,
				CashPvg.SearchRefundByFnumber,
				CashPvg.SearchRefundInWorkDayActive,
				CashPvg.ReturnAll });
		}

		private TreeView CreateRestaurantsCashParametersTreeView()
		{
			return CreateCashParametersTreeView(new CashPvg[] {
				CashPvg.DoesNotAllowRollbackMultipleOrderLines,
				CashPvg.RecalcItemIfDiscountHasPricelevel,
				CashPvg.OrderRecalcItemIfDiscountHasPricelevelAfterSorting,
				CashPvg.RecalcItemIfDiscountHavingPercentIsBigger });
		}

		private TreeView CreateInfoKioskCashParametersTreeView()
		{
			return CreateCashParametersTreeView(new CashPvg[] {
				CashPvg.DisplayArtImage,
				CashPvg.ClClientShowArtNameWithCode,
				CashPvg.SsoHideDefaultImage });
		}

		private TreeView CreateScoCashParametersTreeView()
		{
			return CreateCashParametersTreeView(new CashPvg[] {
				CashPvg.ScoIsAddBatchesName,
				CashPvg.ScoIsEditMpSum,
				CashPvg.ScoIsEnableArtConfirmation,
				CashPvg.ScoIsEnableWeightConfirmation,
				CashPvg.ScoIsEndAgeLimitCheck,
				CashPvg.ScoIsHideLanguage,
				CashPvg.ScoIsRequestDiscountBeforePayment,
				CashPvg.ScoIsSearchEntireCatalog,
				CashPvg.ScoIsSendReceiptToPhone,
				CashPvg.ScoIsShowKitsBeforePayment,
				CashPvg.ScoIsShowKitsInStart,
				CashPvg.SCO_REFUND_PAYMENT_BY_ONE });
		}

		private TreeView CreateInputFiltersCashParametersTreeView()
		{
			return CreateCashParametersTreeView(new CashPvg[] {
				CashPvg.EnableAgeCtrl,
				CashPvg.HideBarcode });
		}

		private TreeView CreateInterfaceCashParametersTreeView()
		{
			return CreateCashParametersTreeView(new CashPvg[] {
				CashPvg.ShowClientName,
				CashPvg.ShowClientGroup,
				CashPvg.ShowClientBarcode,
				CashPvg.ShowDCardCode,
				CashPvg.ShowDiscName,
				CashPvg.ShowDiscSum,
				CashPvg.ShowBonusBalance,
				CashPvg.ShowBonusName,
				CashPvg.ShowOperationSum,
				CashPvg.HideClientName,
				CashPvg.DoNotShowWorkDayStatusString });
		}
		#endregion

		private static void ShowOnly(Control host, Control shown)
		{
			foreach (Control control in host.Controls)
			{
				control.Visible = control == shown;
			}
		}

		/// <summary>Строки окна: строки ресурсов менеджера (UIResourceManager) по номеру и по имени.</summary>
		private ResourceStrings UIResourceManager
		{
			get { return ResourceStrings.Instance; }
		}

		private sealed class ResourceStrings
		{
			public static readonly ResourceStrings Instance = new ResourceStrings();

			public string GetString(int key)
			{
				return QuaneRen.MP2003.SAManager.GUI.UIResourceManager.GetString(key);
			}

			public string GetString(string key)
			{
				return QuaneRen.MP2003.SAManager.GUI.UIResourceManager.GetString(key);
			}
		}

		private delegate string StringDelegate();
		private delegate Hashtable HashtableDelegate();
		private delegate SysLogProfileType SysLogProfileTypeDelegate();
		private delegate List<SysLogEventInfo> SysLogProfileEventsDelegate();

		/// <summary>
		/// Система видеонаблюдения в списке: её параметр-признак (CashPvg) и таблица её свойств (CashSPvg).
		/// </summary>
		private class VideoSurveillanceSystemsListItemTag
		{
			private CashPvg cashPvg;
			private DataGridView dataGridView;

			public VideoSurveillanceSystemsListItemTag(CashPvg cashPvg, DataGridView dataGridView)
			{
				this.cashPvg = cashPvg;
				this.dataGridView = dataGridView;
			}

			public CashPvg CashPvg
			{
				get { return cashPvg; }
			}

			public DataGridView DataGridView
			{
				get { return dataGridView; }
			}
		}
	}
}
