/*
 * Drives a modal dialog that adds, edits or restores a hall record: its name, sort key, hot key,
 * trading area, optional print scheme, two optional pictures and its list of places. The
 * constructor takes the domain interfaces from mainDomain and subscribes to their progress and
 * completion events. Load runs _LoadData on a background thread, and each completion event is
 * marshaled back through Invoke to fill the matching controls. OK checks the controls, then
 * _SaveData builds a HallInfo, hands it to the hall domain and calls mainDomain.Save. FormClosing
 * removes every subscription and clears the shared domain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Обеспечивает дочернюю экранную форму, используемую для отображения деталей обновления зала.
	/// </summary>
	public class UpdateHallForm : Form
	{
		/// <summary>
		/// Обеспечивает новый экземпляр QuaneRen.MP2003.SAManager.GUI.ChildForms.UpdateHallForm используемый для отображения деталей обновления зала.
		/// </summary>
		/// <param name="owner">
		/// Владелец формы. Implicit. Не может быть равным null.
		/// </param>
		/// <param name="mainDomain">
		/// Домен приложения. Implicit. Не может быть равным null.
		/// </param>
		/// <param name="userAction">
		/// Действие пользователя. Implicit.
		/// </param>
		/// <param name="hallId">
		/// Идентификатор зала. Implicit. Используется только при редактировании или восстановлении.
		/// Иначе должен быть равен значению по умолчанию.
		/// </param>
		public UpdateHallForm(Form owner, IUpdateHallFormDomain mainDomain, UserActionType userAction, int? hallId)
		{
			// The controls must exist before the constructor touches them and before the domain
			// events, which write into them, can fire.
			InitializeComponent();

			Owner = owner;
			Location = Owner.PointToScreen(new Point(30, 30));

			this.userAction = userAction;
			this.mainDomain = mainDomain;
			// Subscriptions are made here rather than in Load, so they are already in place when
			// LoadData starts and the completion events reach the form.
			this.mainDomain.NeedToUpdateDBOperationInformation +=
				new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			hallDomain = mainDomain.IHallDomain;
			hallDomain.NeedToUpdateDBOperationInformation +=
				new InfoEventHandler(hallDomain_NeedToUpdateDBOperationInformation);
			hallDomain.SourceUpdatingWasFinished +=
				new MethodInvoker(hallDomain_SourceUpdatingWasFinished);
			showHallDomain = hallDomain.IShowDomain;

			sareaDomain = mainDomain.ISareaDomain;
			sareaDomain.NeedToUpdateDBOperationInformation +=
				new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);
			sareaDomain.SourceUpdatingWasFinished +=
				new MethodInvoker(sareaDomain_SourceUpdatingWasFinished);
			showSareaDomain = sareaDomain.IShowDomain;

			placeDomain = mainDomain.IPlaceDomain;
			placeDomain.NeedToUpdateDBOperationInformation +=
				new InfoEventHandler(placeDomain_NeedToUpdateDBOperationInformation);
			placeDomain.SourceUpdatingWasFinished +=
				new MethodInvoker(placeDomain_SourceUpdatingWasFinished);
			showPlaceDomain = placeDomain.IShowDomain;

			prnSchemeDomain = mainDomain.IPrnSchemeDomain;
			prnSchemeDomain.NeedToUpdateDBOperationInformation +=
				new InfoEventHandler(prnSchemeDomain_NeedToUpdateDBOperationInformation);
			prnSchemeDomain.SourceUpdatingWasFinished +=
				new MethodInvoker(prnSchemeDomain_SourceUpdatingWasFinished);
			showPrnSchemeDomain = prnSchemeDomain.IShowDomain;

			// Add takes a fresh id from the domain, while Edit and Restore need a caller-supplied
			// hallId; the cast from int? throws InvalidOperationException if it is null.
			switch (userAction)
			{
				case UserActionType.AddActionType:
					this.hallId = hallDomain.IUpdateDomain.GetLatestHallId();
					Text = UIResourceManager.GetString("UpdateHallForm_HallAddingTitle");
					break;
				case UserActionType.EditActionType:
					this.hallId = (int)hallId;
					Text = UIResourceManager.GetString("UpdateHallForm_HallModifyingTitle");
					break;
				case UserActionType.RestoreActionType:
					this.hallId = (int)hallId;
					Text = UIResourceManager.GetString("UpdateHallForm_HallRestoringTitle");
					break;
			}

			// The Places tab is bound lazily on first selection; see
			// tabControl_SelectedIndexChanged.
			placeTabPageHasBeenInitialized = false;

			// The converter turns stored picture bytes into images and back, and its resources are
			// released in UpdateHallForm_FormClosing.
			imageConverter = new ImageConverter();
			splash = new Splash(this);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage commonSettingsTabPage;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TabPage placesTabPage;
		/// <summary>
		/// Limited to 50 characters by the designer; VerifyValuesOfUiElements rejects it when
		/// empty.
		/// </summary>
		private System.Windows.Forms.TextBox tbHallName;
		private System.Windows.Forms.Label lblPicture;
		private System.Windows.Forms.Button btnChoosePicture;
		private System.Windows.Forms.CheckBox cbUsePicture;
		private System.Windows.Forms.Label lblMiniPicture;
		private System.Windows.Forms.Button btnChooseMiniPicture;
		private System.Windows.Forms.CheckBox cbUseMiniPictire;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// MaxLength is 9, so any all-digit entry, at most 999999999, fits below int.MaxValue
		/// (2147483647).
		/// </summary>
		private System.Windows.Forms.TextBox tbHallSortKey;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// MaxLength is 1, so the hot key is a single character or empty; empty is saved as null.
		/// </summary>
		private System.Windows.Forms.TextBox tbHallFastKey;
		private System.Windows.Forms.Label offerLabel;
		private System.Windows.Forms.DataGridView dgvPlaces;
		private System.Windows.Forms.Button modifyPlaceButton;
		private System.Windows.Forms.Button deletePlaceButton;
		private System.Windows.Forms.Button addPlaceButton;
		private System.Windows.Forms.BindingSource bindingSource;
		private System.Windows.Forms.Button showHallButton;
		private System.Windows.Forms.CheckBox cbUsePrnScheme;
		/// <summary>
		/// Disabled until cbUsePrnScheme is checked.
		/// </summary>
		private FixedSingleComboBox cbPrnScheme;
		private System.Windows.Forms.DataGridViewTextBoxColumn PlaceIdColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn PlaceNameColumn;
		/// <summary>
		/// Bound to the trading area table, and every item is shown as "id | name" by
		/// sAreaComboBox_Format.
		/// </summary>
		private FixedSingleComboBox sAreaComboBox;
		/// <summary>
		/// Sits over sAreaComboBox at the same point (138,105) with the same TabIndex, but is 311
		/// px wide against the combo's 329, so the right 18 px of the combo, its drop-down arrow,
		/// stays visible and clickable.
		/// </summary>
		private System.Windows.Forms.TextBox sareaSearchTextBox;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this wires every event handler used below, sets okButton as
		/// AcceptButton, gives cancelButton DialogResult.Cancel, and starts the pictures, their
		/// choose buttons and cbPrnScheme disabled until their check boxes are ticked.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			actionGroupBox = new System.Windows.Forms.GroupBox();
			showHallButton = new System.Windows.Forms.Button();
			okButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			tabControl = new System.Windows.Forms.TabControl();
			commonSettingsTabPage = new System.Windows.Forms.TabPage();
			sareaSearchTextBox = new System.Windows.Forms.TextBox();
			cbUsePrnScheme = new System.Windows.Forms.CheckBox();
			offerLabel = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			tbHallFastKey = new System.Windows.Forms.TextBox();
			label2 = new System.Windows.Forms.Label();
			tbHallSortKey = new System.Windows.Forms.TextBox();
			lblMiniPicture = new System.Windows.Forms.Label();
			btnChooseMiniPicture = new System.Windows.Forms.Button();
			cbUseMiniPictire = new System.Windows.Forms.CheckBox();
			lblPicture = new System.Windows.Forms.Label();
			btnChoosePicture = new System.Windows.Forms.Button();
			cbUsePicture = new System.Windows.Forms.CheckBox();
			label3 = new System.Windows.Forms.Label();
			tbHallName = new System.Windows.Forms.TextBox();
			placesTabPage = new System.Windows.Forms.TabPage();
			modifyPlaceButton = new System.Windows.Forms.Button();
			deletePlaceButton = new System.Windows.Forms.Button();
			addPlaceButton = new System.Windows.Forms.Button();
			dgvPlaces = new System.Windows.Forms.DataGridView();
			PlaceIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			PlaceNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			bindingSource = new System.Windows.Forms.BindingSource(components);
			sAreaComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			cbPrnScheme = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			actionGroupBox.SuspendLayout();
			groupBox1.SuspendLayout();
			tabControl.SuspendLayout();
			commonSettingsTabPage.SuspendLayout();
			placesTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(dgvPlaces)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(bindingSource)).BeginInit();
			SuspendLayout();
			// 
			// actionGroupBox
			// 
			actionGroupBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			actionGroupBox.Controls.Add(showHallButton);
			actionGroupBox.Controls.Add(okButton);
			actionGroupBox.Controls.Add(cancelButton);
			actionGroupBox.Location = new System.Drawing.Point(4, 354);
			actionGroupBox.Name = "actionGroupBox";
			actionGroupBox.Size = new System.Drawing.Size(494, 56);
			actionGroupBox.TabIndex = 1;
			actionGroupBox.TabStop = false;
			actionGroupBox.Text = "Действия";
			// 
			// showHallButton
			// 
			showHallButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			showHallButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			showHallButton.Location = new System.Drawing.Point(6, 19);
			showHallButton.Name = "showHallButton";
			showHallButton.Size = new System.Drawing.Size(102, 23);
			showHallButton.TabIndex = 0;
			showHallButton.Text = "Показать зал...";
			showHallButton.Click += new System.EventHandler(showHallButton_Click);
			// 
			// okButton
			// 
			okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			okButton.Location = new System.Drawing.Point(324, 19);
			okButton.Name = "okButton";
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 1;
			okButton.Text = "Принять";
			okButton.Click += new System.EventHandler(okButton_Click);
			// 
			// cancelButton
			// 
			cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			cancelButton.Location = new System.Drawing.Point(404, 19);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(82, 23);
			cancelButton.TabIndex = 2;
			cancelButton.Text = "Отменить";
			cancelButton.Click += new System.EventHandler(cancelButton_Click);
			// 
			// groupBox1
			// 
			groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			groupBox1.Controls.Add(tabControl);
			groupBox1.Location = new System.Drawing.Point(4, 0);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(494, 353);
			groupBox1.TabIndex = 0;
			groupBox1.TabStop = false;
			groupBox1.Text = "Информация";
			// 
			// tabControl
			// 
			tabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			tabControl.Controls.Add(commonSettingsTabPage);
			tabControl.Controls.Add(placesTabPage);
			tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			tabControl.Location = new System.Drawing.Point(3, 16);
			tabControl.Name = "tabControl";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new System.Drawing.Size(488, 334);
			tabControl.TabIndex = 0;
			tabControl.SelectedIndexChanged += new System.EventHandler(tabControl_SelectedIndexChanged);
			// 
			// commonSettingsTabPage
			// 
			commonSettingsTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			commonSettingsTabPage.Controls.Add(sareaSearchTextBox);
			commonSettingsTabPage.Controls.Add(sAreaComboBox);
			commonSettingsTabPage.Controls.Add(cbUsePrnScheme);
			commonSettingsTabPage.Controls.Add(cbPrnScheme);
			commonSettingsTabPage.Controls.Add(offerLabel);
			commonSettingsTabPage.Controls.Add(label5);
			commonSettingsTabPage.Controls.Add(tbHallFastKey);
			commonSettingsTabPage.Controls.Add(label2);
			commonSettingsTabPage.Controls.Add(tbHallSortKey);
			commonSettingsTabPage.Controls.Add(lblMiniPicture);
			commonSettingsTabPage.Controls.Add(btnChooseMiniPicture);
			commonSettingsTabPage.Controls.Add(cbUseMiniPictire);
			commonSettingsTabPage.Controls.Add(lblPicture);
			commonSettingsTabPage.Controls.Add(btnChoosePicture);
			commonSettingsTabPage.Controls.Add(cbUsePicture);
			commonSettingsTabPage.Controls.Add(label3);
			commonSettingsTabPage.Controls.Add(tbHallName);
			commonSettingsTabPage.Location = new System.Drawing.Point(4, 25);
			commonSettingsTabPage.Name = "commonSettingsTabPage";
			commonSettingsTabPage.Size = new System.Drawing.Size(480, 305);
			commonSettingsTabPage.TabIndex = 0;
			commonSettingsTabPage.Text = "Общие";
			commonSettingsTabPage.UseVisualStyleBackColor = true;
			// 
			// sareaSearchTextBox
			// 
			sareaSearchTextBox.Location = new System.Drawing.Point(138, 105);
			sareaSearchTextBox.Multiline = true;
			sareaSearchTextBox.Name = "sareaSearchTextBox";
			sareaSearchTextBox.Size = new System.Drawing.Size(311, 21);
			sareaSearchTextBox.TabIndex = 6;
			sareaSearchTextBox.TextChanged += new System.EventHandler(sareaSearchTextBox_TextChanged);
			sareaSearchTextBox.GotFocus += new System.EventHandler(sareaSearchTextBox_GotFocus);
			sareaSearchTextBox.KeyDown += new KeyEventHandler(sareaSearchTextBox_KeyDown);
			sareaSearchTextBox.Leave += new System.EventHandler(sareaSearchTextBox_Leave);
			sareaSearchTextBox.MouseUp += new MouseEventHandler(sareaSearchTextBox_MouseUp);
			// 
			// cbUsePrnScheme
			// 
			cbUsePrnScheme.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			cbUsePrnScheme.Location = new System.Drawing.Point(7, 137);
			cbUsePrnScheme.Name = "cbUsePrnScheme";
			cbUsePrnScheme.Size = new System.Drawing.Size(116, 19);
			cbUsePrnScheme.TabIndex = 8;
			cbUsePrnScheme.Text = "Схема печати:";
			cbUsePrnScheme.CheckedChanged += new System.EventHandler(cbUsePrnScheme_CheckedChanged);
			// 
			// offerLabel
			// 
			offerLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			offerLabel.Location = new System.Drawing.Point(5, 108);
			offerLabel.Name = "offerLabel";
			offerLabel.Size = new System.Drawing.Size(126, 18);
			offerLabel.TabIndex = 6;
			offerLabel.Text = "Торговая площадка:";
			// 
			// label5
			// 
			label5.Location = new System.Drawing.Point(5, 76);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(126, 18);
			label5.TabIndex = 4;
			label5.Text = "Горячая клавиша:";
			// 
			// tbHallFastKey
			// 
			tbHallFastKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			tbHallFastKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tbHallFastKey.Location = new System.Drawing.Point(138, 74);
			tbHallFastKey.MaxLength = 1;
			tbHallFastKey.Name = "tbHallFastKey";
			tbHallFastKey.Size = new System.Drawing.Size(329, 20);
			tbHallFastKey.TabIndex = 5;
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(4, 45);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(128, 18);
			label2.TabIndex = 2;
			label2.Text = "Индекс сортировки:";
			// 
			// tbHallSortKey
			// 
			tbHallSortKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			tbHallSortKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tbHallSortKey.Location = new System.Drawing.Point(138, 43);
			tbHallSortKey.MaxLength = 9;
			tbHallSortKey.Name = "tbHallSortKey";
			tbHallSortKey.Size = new System.Drawing.Size(329, 20);
			tbHallSortKey.TabIndex = 3;
			// 
			// lblMiniPicture
			// 
			lblMiniPicture.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			lblMiniPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			lblMiniPicture.Enabled = false;
			lblMiniPicture.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			lblMiniPicture.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblMiniPicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			lblMiniPicture.Location = new System.Drawing.Point(167, 239);
			lblMiniPicture.Name = "lblMiniPicture";
			lblMiniPicture.Size = new System.Drawing.Size(242, 55);
			lblMiniPicture.TabIndex = 14;
			// 
			// btnChooseMiniPicture
			// 
			btnChooseMiniPicture.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			btnChooseMiniPicture.Enabled = false;
			btnChooseMiniPicture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnChooseMiniPicture.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
			btnChooseMiniPicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			btnChooseMiniPicture.Location = new System.Drawing.Point(419, 274);
			btnChooseMiniPicture.Name = "btnChooseMiniPicture";
			btnChooseMiniPicture.Size = new System.Drawing.Size(24, 20);
			btnChooseMiniPicture.TabIndex = 15;
			btnChooseMiniPicture.Text = "...";
			btnChooseMiniPicture.Click += new System.EventHandler(btnChooseMiniPicture_Click);
			// 
			// cbUseMiniPictire
			// 
			cbUseMiniPictire.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			cbUseMiniPictire.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			cbUseMiniPictire.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			cbUseMiniPictire.Location = new System.Drawing.Point(7, 239);
			cbUseMiniPictire.Name = "cbUseMiniPictire";
			cbUseMiniPictire.Size = new System.Drawing.Size(155, 21);
			cbUseMiniPictire.TabIndex = 13;
			cbUseMiniPictire.Text = "Изображение кнопки:";
			cbUseMiniPictire.UseVisualStyleBackColor = true;
			cbUseMiniPictire.CheckedChanged += new System.EventHandler(cbUseMiniPictire_CheckedChanged);
			// 
			// lblPicture
			// 
			lblPicture.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			lblPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			lblPicture.Enabled = false;
			lblPicture.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			lblPicture.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblPicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			lblPicture.Location = new System.Drawing.Point(167, 170);
			lblPicture.Name = "lblPicture";
			lblPicture.Size = new System.Drawing.Size(242, 55);
			lblPicture.TabIndex = 11;
			// 
			// btnChoosePicture
			// 
			btnChoosePicture.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			btnChoosePicture.Enabled = false;
			btnChoosePicture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			btnChoosePicture.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
			btnChoosePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			btnChoosePicture.Location = new System.Drawing.Point(417, 205);
			btnChoosePicture.Name = "btnChoosePicture";
			btnChoosePicture.Size = new System.Drawing.Size(24, 20);
			btnChoosePicture.TabIndex = 12;
			btnChoosePicture.Text = "...";
			btnChoosePicture.Click += new System.EventHandler(btnChoosePicture_Click);
			// 
			// cbUsePicture
			// 
			cbUsePicture.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			cbUsePicture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			cbUsePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			cbUsePicture.Location = new System.Drawing.Point(7, 170);
			cbUsePicture.Name = "cbUsePicture";
			cbUsePicture.Size = new System.Drawing.Size(138, 20);
			cbUsePicture.TabIndex = 10;
			cbUsePicture.Text = "Изображение зала:";
			cbUsePicture.UseVisualStyleBackColor = true;
			cbUsePicture.CheckedChanged += new System.EventHandler(cbUsePicture_CheckedChanged);
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(5, 16);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(88, 16);
			label3.TabIndex = 0;
			label3.Text = "Название:";
			// 
			// tbHallName
			// 
			tbHallName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			tbHallName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tbHallName.Location = new System.Drawing.Point(138, 12);
			tbHallName.MaxLength = 50;
			tbHallName.Name = "tbHallName";
			tbHallName.Size = new System.Drawing.Size(330, 20);
			tbHallName.TabIndex = 1;
			// 
			// placesTabPage
			// 
			placesTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			placesTabPage.Controls.Add(modifyPlaceButton);
			placesTabPage.Controls.Add(deletePlaceButton);
			placesTabPage.Controls.Add(addPlaceButton);
			placesTabPage.Controls.Add(dgvPlaces);
			placesTabPage.Location = new System.Drawing.Point(4, 25);
			placesTabPage.Name = "placesTabPage";
			placesTabPage.Size = new System.Drawing.Size(480, 305);
			placesTabPage.TabIndex = 1;
			placesTabPage.Text = "Столик";
			placesTabPage.UseVisualStyleBackColor = true;
			placesTabPage.Visible = false;
			// 
			// modifyPlaceButton
			// 
			modifyPlaceButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			modifyPlaceButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			modifyPlaceButton.Location = new System.Drawing.Point(397, 270);
			modifyPlaceButton.Name = "modifyPlaceButton";
			modifyPlaceButton.Size = new System.Drawing.Size(73, 23);
			modifyPlaceButton.TabIndex = 3;
			modifyPlaceButton.Text = "Изменить";
			modifyPlaceButton.Click += new System.EventHandler(modifyPlaceButton_Click);
			// 
			// deletePlaceButton
			// 
			deletePlaceButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			deletePlaceButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			deletePlaceButton.Location = new System.Drawing.Point(317, 270);
			deletePlaceButton.Name = "deletePlaceButton";
			deletePlaceButton.Size = new System.Drawing.Size(75, 23);
			deletePlaceButton.TabIndex = 2;
			deletePlaceButton.Text = "Удалить";
			deletePlaceButton.Click += new System.EventHandler(deletePlaceButton_Click);
			// 
			// addPlaceButton
			// 
			addPlaceButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			addPlaceButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			addPlaceButton.Location = new System.Drawing.Point(237, 270);
			addPlaceButton.Name = "addPlaceButton";
			addPlaceButton.Size = new System.Drawing.Size(75, 23);
			addPlaceButton.TabIndex = 1;
			addPlaceButton.Text = "Добавить";
			addPlaceButton.Click += new System.EventHandler(addPlaceButton_Click);
			// 
			// dgvPlaces
			// 
			dgvPlaces.AllowUserToAddRows = false;
			dgvPlaces.AllowUserToDeleteRows = false;
			dgvPlaces.AllowUserToOrderColumns = true;
			dgvPlaces.AllowUserToResizeRows = false;
			dgvPlaces.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dgvPlaces.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            PlaceIdColumn,
            PlaceNameColumn});
			dgvPlaces.Dock = System.Windows.Forms.DockStyle.Top;
			dgvPlaces.Location = new System.Drawing.Point(0, 0);
			dgvPlaces.MultiSelect = false;
			dgvPlaces.Name = "dgvPlaces";
			dgvPlaces.ReadOnly = true;
			dgvPlaces.RowHeadersVisible = false;
			dgvPlaces.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			dgvPlaces.ShowCellErrors = false;
			dgvPlaces.ShowCellToolTips = false;
			dgvPlaces.ShowEditingIcon = false;
			dgvPlaces.ShowRowErrors = false;
			dgvPlaces.Size = new System.Drawing.Size(478, 237);
			dgvPlaces.TabIndex = 0;
			dgvPlaces.DoubleClick += new System.EventHandler(dgvPlaces_DoubleClick);
			// 
			// PlaceIdColumn
			// 
			PlaceIdColumn.HeaderText = "Номер столика";
			PlaceIdColumn.Name = "PlaceIdColumn";
			PlaceIdColumn.ReadOnly = true;
			PlaceIdColumn.Width = 110;
			// 
			// PlaceNameColumn
			// 
			PlaceNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			PlaceNameColumn.HeaderText = "Название столика";
			PlaceNameColumn.Name = "PlaceNameColumn";
			PlaceNameColumn.ReadOnly = true;
			// 
			// sAreaComboBox
			// 
			sAreaComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			sAreaComboBox.FormattingEnabled = true;
			sAreaComboBox.Location = new System.Drawing.Point(138, 105);
			sAreaComboBox.Name = "sAreaComboBox";
			sAreaComboBox.Size = new System.Drawing.Size(329, 21);
			sAreaComboBox.TabIndex = 6;
			sAreaComboBox.SelectedIndexChanged += new System.EventHandler(sAreaComboBox_SelectedValueChanged);
			sAreaComboBox.SelectionChangeCommitted += new System.EventHandler(sAreaComboBox_SelectionChangeCommitted);
			sAreaComboBox.DropDownClosed += new System.EventHandler(sAreaComboBox_DropDownClosed);
			sAreaComboBox.Format += new ListControlConvertEventHandler(sAreaComboBox_Format);
			// 
			// cbPrnScheme
			// 
			cbPrnScheme.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			cbPrnScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbPrnScheme.Enabled = false;
			cbPrnScheme.Location = new System.Drawing.Point(138, 137);
			cbPrnScheme.Name = "cbPrnScheme";
			cbPrnScheme.Size = new System.Drawing.Size(330, 21);
			cbPrnScheme.TabIndex = 9;
			// 
			// UpdateHallForm
			// 
			AcceptButton = okButton;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			CancelButton = cancelButton;
			ClientSize = new System.Drawing.Size(502, 414);
			Controls.Add(actionGroupBox);
			Controls.Add(groupBox1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "UpdateHallForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(UpdateHallForm_FormClosing);
			Load += new System.EventHandler(UpdateHallForm_Load);
			actionGroupBox.ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			tabControl.ResumeLayout(false);
			commonSettingsTabPage.ResumeLayout(false);
			commonSettingsTabPage.PerformLayout();
			placesTabPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(dgvPlaces)).EndInit();
			((System.ComponentModel.ISupportInitialize)(bindingSource)).EndInit();
			ResumeLayout(false);
		}

		#endregion

		private IUpdateHallFormDomain mainDomain;
		private IUpdateHallFormHallDomain hallDomain;
		private IUpdateHallFormShowHallDomain showHallDomain;
		private IUpdateHallFormSareaDomain sareaDomain;
		private IUpdateHallFormShowSareaDomain showSareaDomain;
		private IUpdateHallFormPlaceDomain placeDomain;
		private IUpdateHallFormShowPlaceDomain showPlaceDomain;
		private IUpdateHallFormPrnSchemeDomain prnSchemeDomain;
		private IUpdateHallFormShowPrnSchemeDomain showPrnSchemeDomain;
		/// <summary>
		/// Set once the Places grid has been bound, so the binding is done only once.
		/// </summary>
		private bool placeTabPageHasBeenInitialized;
		private UserActionType userAction;
		private ImageConverter imageConverter;
		private int hallId;
		private Splash splash;
		/// <summary>
		/// True while SetSareaSearchTextBoxIfValueComboboxChangedOrClosed writes the search text,
		/// so the TextChanged it raises does not filter the list again.
		/// </summary>
		private bool isSetFromSelectedValueChanged;
		/// <summary>
		/// True while sareaSearchTextBox_TextChanged rebinds the combo, so the index changes it
		/// raises do not overwrite the text being typed.
		/// </summary>
		private bool isSetFromSearchTextBox;
		/// <summary>
		/// Records that the search box has already selected all its text for the current focus; it
		/// is reset on Leave.
		/// </summary>
		private bool alreadyFocused;

		/// <summary>
		/// Обрабатывает событие формы о завершении операции обновления таблицы Hall в БД.
		/// </summary>
		private void ProcessEndingUpdatingHallTable()
		{
			// Runs on the UI thread via Invoke; if no record was loaded, which is the case in add
			// mode, the controls keep their defaults.
			HallInfo source = showHallDomain.Source;
			if (source == null)
				return;
			tbHallName.Text = source.HallName;
			tbHallSortKey.Text = !source.HallSortKey.HasValue ? string.Empty : source.HallSortKey.ToString();
			tbHallFastKey.Text = source.HallFastKey == null ? string.Empty : source.HallFastKey;
			// _LoadData loads the area and print scheme lists before the hall record, so these
			// combos are already bound when their values are set here.
			sAreaComboBox.SelectedValue = source.SareaId;
			if (source.PrnSchemeId == null)
				this.cbUsePrnScheme.Checked = false;
			else
			{
				// Checking the box raises cbUsePrnScheme_CheckedChanged, which enables cbPrnScheme
				// before its value is set.
				this.cbUsePrnScheme.Checked = true;
				cbPrnScheme.SelectedValue = source.PrnSchemeId;
			}
			if (source.HallPicture != null)
			{
				// Checking the box also enables the picture label and its choose button through
				// cbUsePicture_CheckedChanged.
				cbUsePicture.Checked = true;
				lblPicture.Image = this.imageConverter.BytesToImage(source.HallPicture);
			}
			if (source.HallMiniPicture != null)
			{
				cbUseMiniPictire.Checked = true;
				lblMiniPicture.Image = this.imageConverter.BytesToImage(source.HallMiniPicture);
			}
		}

		/// <summary>
		/// Обрабатывает событие формы о завершении операции обновления таблицы Sarea в БД.
		/// </summary>
		private void ProcessEndingUpdatingSareaTable()
		{
			sAreaComboBox.ValueMember = showSareaDomain.SareaIdColumnName;
			sAreaComboBox.DisplayMember = showSareaDomain.SareaNameColumnName;
			// The combo is bound to a new DataView over the loaded table; the search and drop-down
			// handlers later rebind it to views over copies of that table.
			sAreaComboBox.DataSource = new DataView(showSareaDomain.Source);
		}

		/// <summary>
		/// Обрабатывает событие формы о завершении операции обновления таблицы Place в БД.
		/// </summary>
		private void ProcessEndingUpdatingPlaceTable()
		{
		}

		/// <summary>
		/// Обрабатывает событие формы о завершении операции обновления таблицы PrnScheme в БД.
		/// </summary>
		private void ProcessEndingUpdatingPrnSchemeTable()
		{
			cbPrnScheme.ValueMember = showPrnSchemeDomain.PrnSchemeIdColumnName;
			cbPrnScheme.DisplayMember = showPrnSchemeDomain.PrnSchemeNameColumnName;
			cbPrnScheme.DataSource = showPrnSchemeDomain.Source;
		}

		/// <summary>
		/// Добавляет столик.
		/// </summary>
		private void AddPlace()
		{
			// The child form gets this form as owner and the hall id, so the places it returns
			// belong to this hall.
			UpdatePlaceForm updatePlaceForm = new UpdatePlaceForm(this, mainDomain.IUpdatePlaceFormDomain);
			List<PlaceInfo> places = null;
			if (updatePlaceForm.Add(hallId, out places) == DialogResult.OK)
			{
				// Places go straight to placeDomain; this form saves nothing else until OK leads
				// to _SaveData and mainDomain.Save.
				placeDomain.IUpdateDomain.Add(places);
				UpdateButtonState();
			}
		}

		/// <summary>
		/// Изменяет столик.
		/// </summary>
		private void ModifyPlace()
		{
			UpdatePlaceForm updatePlaceForm = new UpdatePlaceForm(this, mainDomain.IUpdatePlaceFormDomain);
			// Null when the grid has no current row, and then nothing is opened.
			PlaceInfo currentPlaceInfo = GetCurrentPlaceInfo();
			if (currentPlaceInfo == null)
				return;
			// The place is passed by ref, so the child form can hand back the edited object that
			// is then sent to the domain.
			if (updatePlaceForm.Modify(ref currentPlaceInfo) == DialogResult.OK)
			{
				placeDomain.IUpdateDomain.Modify(currentPlaceInfo);
				UpdateButtonState();
			}
		}

		/// <summary>
		/// Удаляет столик.
		/// </summary>
		private void DeletePlace()
		{
			PlaceInfo currentPlaceInfo = GetCurrentPlaceInfo();
			if (currentPlaceInfo == null)
				return;
			placeDomain.IUpdateDomain.Delete(currentPlaceInfo);
			UpdateButtonState();
		}

		/// <summary>
		/// Отображает дочернюю экранную форму, используемую для отображения подробностей обновления зала.
		/// </summary>
		private void ShowHall()
		{
			try
			{
				// Opened modally with the current hallId; any exception is reported with a
				// resource message instead of propagating.
				ShowHallForm showHallForm = new ShowHallForm(this, mainDomain, hallId);
                showHallForm.ShowInTaskbar = false;
				showHallForm.ShowDialog();
			}
			catch (Exception e)
			{
				string msg = UIResourceManager.GetString("Error_NotSupportPlaceSchemeFileFormat");
				SAMessage.ShowAndLogApplicationErrorEx(this, msg, e);
			}
		}

		/// <summary>
		/// Загружает данные. См. _LoadData().
		/// </summary>
		private void LoadData()
		{
			MethodInvoker invoker = new MethodInvoker(_LoadData);
			// BeginInvoke on the delegate runs _LoadData on a thread pool thread, so Load returns
			// at once and the splash can show progress while the domain loads.
			invoker.BeginInvoke(null, null);
		}

		/// <summary>
		/// Загружает данные.
		/// </summary>
		private void _LoadData()
		{
			try
			{
				splash.Show();

				// Both lookup lists are loaded in all modes; only Edit and Restore load the hall
				// record and its places, both keyed by hallId.
				showSareaDomain.LoadNotDeletedData();
				showPrnSchemeDomain.LoadNotDeletedData();
				switch (userAction)
				{
					case UserActionType.EditActionType:
					case UserActionType.RestoreActionType:
						showHallDomain.LoadRecordIntoDataSet(hallId);
						showPlaceDomain.LoadRecordsIntoDataSet(hallId, userAction);
						break;
				}
			}
			catch (Exception e)
			{
				// On failure the splash is hidden before the error box so the message is not
				// covered.
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, e);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// Сохраняет данные. См. _SaveData().
		/// </summary>
		private void SaveData()
		{
			MethodInvoker invoker = new MethodInvoker(_SaveData);
			// Same pattern as LoadData: the save runs off the UI thread and the form stays
			// responsive behind the splash.
			invoker.BeginInvoke(null, null);
		}

		/// <summary>
		/// Сохраняет данные.
		/// </summary>
		private void _SaveData()
		{
			try
			{
				splash.Show();

				// Despite its name, this flag reads cbUsePicture and decides whether HallPicture
				// is stored.
				bool usePrnScheme = ControlHelper.GetPropertyValue<bool, CheckBox>(cbUsePicture, "Checked");
				bool useMiniPicture = ControlHelper.GetPropertyValue<bool, CheckBox>(cbUseMiniPictire, "Checked");
				string hallName = ControlHelper.GetPropertyValue<string, TextBox>(tbHallName, "Text");
				// The cast from int? assumes an area is selected, which VerifyValuesOfUiElements
				// has checked before SaveData is reached.
				int sareaId = (int)ControlHelper.GetComboBoxSelectedValue(sAreaComboBox);
				string hallSortKey = ControlHelper.GetPropertyValue<string, TextBox>(tbHallSortKey, "Text");
				string hallFastKey = ControlHelper.GetPropertyValue<string, TextBox>(tbHallFastKey, "Text");
				bool usePrnSchemeFlag = ControlHelper.GetPropertyValue<bool, CheckBox>(cbUsePrnScheme, "Checked");
				int? prnSchemeId = ControlHelper.GetComboBoxSelectedValue(cbPrnScheme);
                // Unchecked options and blank fields become null: for example, a sort key of ""
                // gives HallSortKey null and "42" gives 42, and an unchecked print scheme stores
                // null even when a scheme is selected.
                HallInfo info = new HallInfo
				{
					HallId = hallId,
					SareaId = sareaId,
					HallName = hallName,
					HallPicture = usePrnScheme ? imageConverter.ImageToBytes(lblPicture.Image) : null,
					HallMiniPicture = useMiniPicture ? imageConverter.ImageToBytes(lblMiniPicture.Image) : null,
					HallSortKey = hallSortKey.Length == 0 ? (int?)null : Convert.ToInt32(hallSortKey),
					HallFastKey = hallFastKey.Length == 0 ? null : hallFastKey,
					PrnSchemeId = usePrnSchemeFlag ? prnSchemeId : null
				};

				IUpdateHallFormUpdateHallDomain updateHallDomain = hallDomain.IUpdateDomain;
				// The mode chosen in the constructor picks the domain call; after it,
				// mainDomain.Save commits and DialogResult OK closes the dialog.
				switch (userAction)
				{
					case UserActionType.AddActionType:
						updateHallDomain.Add(info);
						break;
					case UserActionType.EditActionType:
						updateHallDomain.Modify(info);
						break;
					case UserActionType.RestoreActionType:
						updateHallDomain.Restore(info);
						break;
				}
				mainDomain.Save();
				ControlHelper.SetPropertyValue<Form, DialogResult>(this, "DialogResult", DialogResult.OK);
			}
			catch (ServerPolicyException e)
			{
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, e);
			}
			catch (Exception e)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, e);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// Проверяет правильность значений элементов пользовательского интерфейса
		/// в соответствии с бизнес-правилами подсистемы. 
		/// </summary>
		/// <returns>
		/// Возвращет TRUE, если значения элементов пользовательского интерфейса 
		/// прошли проверку, иначе FALSE.
		/// </returns>
		private bool VerifyValuesOfUiElements()
		{
			// Checks run in a fixed order and stop at the first failure, showing one message per
			// attempt.
			string messageView;

			//-- Проверка значения элемента hallNameTextBox.
			string hallName = ControlHelper.GetPropertyValue<string, TextBox>(tbHallName, "Text");
			if (hallName.Length == 0)
			{
				messageView = UIResourceManager.GetString("CheckVal_HallNameIsEmpty");
				SAMessage.ShowInformation(this, messageView);
				return false;
			}

			//-- Проверка значения элемента hallSortKeyTextBox.
			string hallSortKey = ControlHelper.GetPropertyValue<string, TextBox>(tbHallSortKey, "Text");
			if (hallSortKey.Length != 0)
			{
				int temp;
				// Blank is allowed and means no sort key; otherwise the text must parse as Int32,
				// and the message is formatted with the range 0 to int.MaxValue.
				if (!Int32.TryParse(hallSortKey, out temp))
				{
					messageView = UIResourceManager.GetString("CheckVal_HallSortKeyIsInvalid");
					messageView = string.Format(messageView, 0, int.MaxValue);
					SAMessage.ShowInformation(this, messageView);
					return false;							
				}
			}

			//-- Проверка значения элемента sareaNameComboBox.
			int? sareaId = ControlHelper.GetComboBoxSelectedValue(sAreaComboBox);
			if (sareaId == null)
			{
				messageView = UIResourceManager.GetString("CheckVal_SareaNameIsEmpty");
				SAMessage.ShowInformation(this, messageView);
				return false;
			}

			//-- Проверка значения элемента prnSchemeComboBox.
			int? prnSchemeId = ControlHelper.GetComboBoxSelectedValue(cbPrnScheme);
			// A print scheme is required only when its check box is ticked, and the same rule
			// holds for each picture below.
			if (cbUsePrnScheme.Checked && prnSchemeId == null)
			{
				messageView = UIResourceManager.GetString("CheckVal_PrnSchemeIsEmpty");
				SAMessage.ShowInformation(this, messageView);
				return false;
			}

			//-- Проверка значения элемента picture.
			if (cbUsePicture.Checked && lblPicture.Image == null)
			{
				messageView = UIResourceManager.GetString("CheckVal_HallPictureIsEmpty");
				SAMessage.ShowInformation(this, messageView);
				return false;
			}

			//-- Проверка значения элемента miniPicture.
			if (cbUseMiniPictire.Checked && lblMiniPicture.Image == null)
			{
				messageView = UIResourceManager.GetString("CheckVal_HallMiniPictureIsEmpty");
				SAMessage.ShowInformation(this, messageView);
				return false;
			}

			//-- Проверка значения элемента dgvPlaces.
			if (showPlaceDomain.Source.Count == 0)
			{
				messageView = UIResourceManager.GetString("CheckVal_PlaceListIsEmpty");
				SAMessage.ShowInformation(this, messageView);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Возвращает текущую информацию о столике.
		/// </summary>
		private PlaceInfo GetCurrentPlaceInfo()
		{
			// Current is null when the binding source has no rows, which is why the callers check
			// for null.
			return (PlaceInfo) bindingSource.Current;
		}

		/// <summary>
		/// Инициализирует вкладку Places.
		/// </summary>
		private void InitializePlacesTabPage()
		{
			//-- Register Columns.
			PlaceIdColumn.DataPropertyName = "PlaceId";
			PlaceNameColumn.DataPropertyName = "PlaceName";
			//-- Setup dgvPlaces.
			dgvPlaces.AutoGenerateColumns = false;
			// Columns are mapped by DataPropertyName with AutoGenerateColumns off, so only the id
			// and name columns appear.
			dgvPlaces.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
			dgvPlaces.RowTemplate.Height = 18;
			dgvPlaces.DataSource = bindingSource;
			bindingSource.DataSource = showPlaceDomain.Source;
		}

		/// <summary>
		/// Обновляет state кнопок в placesTabPage.
		/// </summary>
		private void UpdateButtonState()
		{
			// Modify and Delete are enabled only while the hall has at least one place.
			bool m_isEnabled = showPlaceDomain.Source.Count > 0;
			deletePlaceButton.Enabled = m_isEnabled;
			modifyPlaceButton.Enabled = m_isEnabled;
		}

		//---------------------------------------------------------------------------
		//                 Обработчики событий формы и элементов.
		//---------------------------------------------------------------------------

		private void UpdateHallForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			//-- Unsubscribe events.
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			// Removing a new delegate instance works because delegate equality compares target and
			// method, so each matches the one added in the constructor.
			hallDomain.SourceUpdatingWasFinished -= new MethodInvoker(hallDomain_SourceUpdatingWasFinished);
			hallDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(hallDomain_NeedToUpdateDBOperationInformation);
			sareaDomain.SourceUpdatingWasFinished -= new MethodInvoker(sareaDomain_SourceUpdatingWasFinished);
			sareaDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);
			placeDomain.SourceUpdatingWasFinished -= new MethodInvoker(placeDomain_SourceUpdatingWasFinished);
			placeDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(placeDomain_NeedToUpdateDBOperationInformation);
			prnSchemeDomain.SourceUpdatingWasFinished -= new MethodInvoker(prnSchemeDomain_SourceUpdatingWasFinished);
			prnSchemeDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(prnSchemeDomain_NeedToUpdateDBOperationInformation);
			//-- Free all PictureBox controls.
			imageConverter.ReleaseAllResources();
			//-- Clear information.
			mainDomain.Clear();
		}

		/// <summary>
		/// Loading starts here and not in the constructor, so the form handle exists before the
		/// completion events call Invoke.
		/// </summary>
		private void UpdateHallForm_Load(object sender, EventArgs e)
		{
			LoadData();
		}

		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}
		
		private void hallDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingHallTable);
			// Invoke blocks the loading thread until the controls are filled, so each table is
			// applied before the next load step continues.
			Invoke(invoker);
		}

		private void hallDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		private void sareaDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
		{
			splash.SetText(e.message);
		}

		private void sareaDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingSareaTable);
			Invoke(invoker);
		}

		private void placeDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
		{
			splash.SetText(e.message);
		}

		private void placeDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingPlaceTable);
			Invoke(invoker);
		}
		
		private void prnSchemeDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
		{
			splash.SetText(e.message);
		}

		private void prnSchemeDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingPrnSchemeTable);
			Invoke(invoker);
		}
		
		private void okButton_Click(object sender, EventArgs e)
		{
			// Saving starts only when every check passes; otherwise the dialog stays open.
			if (!VerifyValuesOfUiElements())
				return;
			SaveData();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void btnChoosePicture_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlgOpen = new OpenFileDialog();
			dlgOpen.Filter = "Image files(*.gif;*.jpg;*.jpeg;*.bmp;*.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.png";
			dlgOpen.FilterIndex = 1;
			dlgOpen.InitialDirectory = Consts.HallPicPath;
			dlgOpen.RestoreDirectory = true;
			// The image is loaded straight from the chosen file; it is converted to bytes only on
			// save.
			if (dlgOpen.ShowDialog() == DialogResult.OK)
				lblPicture.Image = Image.FromFile(dlgOpen.FileName);
		}

		private void btnChooseMiniPicture_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlgOpen = new OpenFileDialog();
			dlgOpen.Filter = "Image files(*.gif;*.jpg;*.jpeg;*.bmp;*.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.png";
			dlgOpen.FilterIndex = 1;
			dlgOpen.InitialDirectory = Consts.HallPicPath;
			dlgOpen.RestoreDirectory = true;
			if (dlgOpen.ShowDialog() == DialogResult.OK)
				lblMiniPicture.Image = Image.FromFile(dlgOpen.FileName);
		}

		private void addPlaceButton_Click(object sender, EventArgs e)
		{
			AddPlace();
		}

		private void showHallButton_Click(object sender, EventArgs e)
		{
			ShowHall();
		}

		private void deletePlaceButton_Click(object sender, EventArgs e)
		{
			DeletePlace();
		}

		private void modifyPlaceButton_Click(object sender, EventArgs e)
		{
			ModifyPlace();
		}

		private void cbUsePicture_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = (CheckBox)sender;
			// The label and its button are enabled together, following the check box.
			lblPicture.Enabled = btnChoosePicture.Enabled = cb.Checked;
		}

		private void cbUseMiniPictire_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = (CheckBox)sender;
			lblMiniPicture.Enabled = btnChooseMiniPicture.Enabled = cb.Checked;
		}

		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			TabControl tabControl = (TabControl)sender;
			// Binding happens on the first visit to the Places tab, when the place records from
			// _LoadData are already present.
			if (!placeTabPageHasBeenInitialized && tabControl.SelectedTab == placesTabPage)
			{
				InitializePlacesTabPage();
				placeTabPageHasBeenInitialized = true;
				UpdateButtonState();
			}
		}

		private void dgvPlaces_DoubleClick(object sender, EventArgs e)
		{
			ModifyPlace();
		}

		private void cbUsePrnScheme_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = (CheckBox)sender;
			cbPrnScheme.Enabled = cb.Checked;
		}

		private void sareaSearchTextBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// Skips the filter when the text was written by the combo handlers and not typed.
				if (isSetFromSelectedValueChanged)
					return;

				isSetFromSearchTextBox = true;
				string searchedValue = sareaSearchTextBox.Text;

				//-- фильтрация выполняем по id и по наименованию.
				DataView dv1 = new DataView(showSareaDomain.Source.Copy());
				// Matches the typed text against the name column or the id converted to text; for
				// example "12" keeps ids 12 and 112 and any name containing "12".
				dv1.RowFilter = showSareaDomain.SareaNameColumnName + " like '%" + FilterDataView.EscapeLikeValue(searchedValue) + "%' OR Convert([" + showSareaDomain.SareaIdColumnName + "], System.String) like '%" + FilterDataView.EscapeLikeValue(searchedValue) + "%'";
				// Empty text shows the whole list instead of the filter.
				if (string.IsNullOrEmpty(searchedValue))
				{
					dv1 = new DataView(showSareaDomain.Source.Copy());
				}
				this.sAreaComboBox.DataSource = dv1;
				//-- Выполняем перерисовку.
				sAreaComboBox.IntegralHeight = false;
				// Switching IntegralHeight off and on makes the drop-down resize to the new number
				// of items.
				sAreaComboBox.IntegralHeight = true;

				sAreaComboBox.DroppedDown = true;
				// Clearing the selection keeps a filtered match from being chosen on its own, and
				// the combo's text is set back to what was typed.
				sAreaComboBox.SelectedIndex = -1;
				sAreaComboBox.Text = searchedValue;

				Cursor.Current = Cursors.Default;
			}
			finally
			{
				isSetFromSearchTextBox = false;
			}
		}

		private void sAreaComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			if (isSetFromSearchTextBox)
				return;

			SetSareaSearchTextBoxIfValueComboboxChangedOrClosed();
		}

		private void SetSareaSearchTextBoxIfValueComboboxChangedOrClosed()
		{
			try
			{
				isSetFromSelectedValueChanged = true;
				// Nothing is written while no item is selected; otherwise the text shows the same
				// "id | name" form as the list.
				if (sAreaComboBox.SelectedIndex != -1)
				{
					sareaSearchTextBox.Text = this.CreateComboBoxText((DataRowView)sAreaComboBox.Items[sAreaComboBox.SelectedIndex]);
				}
			}
			finally
			{
				isSetFromSelectedValueChanged = false;
			}
		}

		private void sAreaComboBox_DropDownClosed(object sender, EventArgs e)
		{
			SetSareaSearchTextBoxIfValueComboboxChangedOrClosed();

			//-- Для ComboBox, который используется как фильтр нужно выполнить перерисовку, чтобы
			//-- отображить источник данных в первоначальной позиции.
			//-- Сохраняем изменения.
			object value = sAreaComboBox.SelectedValue;

			//-- Восстанавливаем исходный порядок в списке.
			sAreaComboBox.DataSource = new DataView(showSareaDomain.Source.Copy());

			if (value != null)
			{
				// Restores the choice by id; for example, picking id 12 from a list narrowed by
				// "12" leaves the full list with id 12 selected.
				sAreaComboBox.SelectedValue = value;
			}
			else
			{
				sAreaComboBox.SelectedIndex = -1;
			}
		}

		private void sAreaComboBox_Format(object sender, ListControlConvertEventArgs e)
		{
			e.Value = this.CreateComboBoxText((DataRowView)e.ListItem);
		}

		private string CreateComboBoxText(DataRowView dataRowView)
		{
			// Reads the columns by position: column 0 as id and column 1 as name, so a row 7,
			// "North" gives "7 | North".
			string idValue = dataRowView[0].ToString();
			string nameValue = dataRowView[1].ToString();
			string comboBoxText = ($"{idValue} | {nameValue}");

			return comboBoxText;
		}

		//--  sareaSearchTextBox.
		private void sareaSearchTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter is suppressed so the multiline search box never receives a line break.
			if (e.KeyData == Keys.Enter)
			{
				//-- Запрещаем обработку данного нажатия.
				e.SuppressKeyPress = true;
			}
		}
		private void sareaSearchTextBox_Leave(object sender, EventArgs e)
		{
			this.alreadyFocused = false;
		}

		private void sareaSearchTextBox_GotFocus(object sender, EventArgs e)
		{
			//-- При использовании кнопок "Назад" или "Вперед" поле TextBox не перехватывает фокус, поэтому дополнительная проверка на нажатие клавиши.
			if (Control.MouseButtons == MouseButtons.None)
			{
			    this.sareaSearchTextBox.SelectAll();
			    this.alreadyFocused = true;
			}
		}

		private void sareaSearchTextBox_MouseUp(object sender, MouseEventArgs e)
		{
			// On the first click into the box all text is selected, unless the user dragged to
			// select part of it.
			if (!this.alreadyFocused && this.sareaSearchTextBox.SelectionLength == 0)
			{
			    this.alreadyFocused = true;
			    this.sareaSearchTextBox.SelectAll();
			}
		}

		private void sAreaComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{

		}
	}
}
