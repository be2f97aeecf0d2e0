using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    /// <summary>
    /// Dialog for adding or editing one discount offer. Loading and saving run in the background,
    /// and every control is read or written only on the UI thread.
    /// </summary>
    public class UpdateDiscOfferForm : Form
    {
        #region Поля отображающие элементы интерфейса на форме
        private GroupBox groupBox5;
        private DataGrid timeDataGrid;
        private CheckBox twentyFourHoursCheckBox;
        private GroupBox groupBox6;
        private GroupBox groupBox4;
        private Button addValButton;
        private GroupBox groupBox3;
        private CheckBox sundayCheckBox;
        private CheckBox saturdayCheckBox;
        private CheckBox fridayCheckBox;
        private CheckBox thursdayCheckBox;
        private CheckBox wednesdayCheckBox;
        private CheckBox tuesdayCheckBox;
        private CheckBox mondayCheckBox;
        private CheckBox sinceCheckBox;
        private GroupBox actionGroupBox;
        private GroupBox infoGroupBox;
        private Button okButton;
        private Button cancelButton;
        private TextBox tbDiscOfferName;
        private Button modifyValButton;
        private Button deleteValButton;
        private CheckBox tillCheckBox;
        private DateTimePicker sinceDateTimePicker;
        private DateTimePicker tillDateTimePicker;
        private RadioButton dayRangeRadioButton;
        private RadioButton daysRadioButton;
        private RadioButton notLimitedRadioButton;
        private DataGrid valCondDataGrid;
        private Panel workWithTimePanel;
        private Button modifyTimeRangeButton;
        private Button deleteTimeRangeButton;
        private Button addTimeRangeButton;
        private CheckBox cbManualInput;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Ссылки на домены, которые были созданы на форме
        /// <summary>
        /// Source of the offer domains and of the dialog domain for values and conditions. It also
        /// saves and clears.
        /// </summary>
        private IUpdateDiscOfferFormDomain mainDomain;

        /// <summary>
        /// Ссылка на домен, который содержит логику по обновлению таблицы дисконтных предложений
        /// </summary>
        private IUpdateDiscOfferFormDiscOfferDomain discOfferDomain;

        /// <summary>
        //Cсылка на домен в котором реализована логика логика связанная с показом информации в таблице
        // дисконтных предложений
        /// </summary>
        private IUpdateDiscOfferFormShowDiscOfferDomain showDiscOfferDomain;
        #endregion

        #region Поля пользовательских событий

        int currentDiscOfferId;

        private UserActionType userActionType = UserActionType.Add;

        /// <summary>
        /// Объект класса Splash, который обеспечивает появление и отображение
        /// специальной формы, которая информирует пользователя в случае долгих операций
        /// </summary>
        private Splash splash;
        #endregion

        #region Вспомогательные поля
        
        /// <summary>
        /// Таблица со значеними и условиями, на которых действует дисконтное предложение
        /// </summary>
        private DataTable valCondTable;

        /// <summary>
        /// Свойство определяющие наименование колонки, в которой будет отображаться условие
        /// </summary>
        private string valCondConditionColumnName;

        /// <summary>
        /// Свойство определяющие наименование колонки, в которой будет отображаться значение
        /// </summary>
        private string valCondValueColumnName;

        /// <summary>
        /// Таблица содержит диапазоны времени, на которых действует дисконтное предложение
        /// </summary>
        private DataTable timeTable;

        /// <summary>
        /// Свойство определяющие наименование колонки, в которой будет отображаться диапазоны
        /// времени
        /// </summary>
        private string timeRangeColumnName;

        /// <summary>
        /// Представление таблицы со значениями и условиями
        /// </summary>
        private DataView valCondView;

        /// <summary>
        /// Представление таблицы с диапазонами времени
        /// </summary>
        private DataView timeView;

        #endregion

        #region Конструкторы

        public UpdateDiscOfferForm(Form owner,
                                    IUpdateDiscOfferFormDomain mainDomain,
                                    UserActionType userAction,
                                    int discOfferId)
        {
            InitializeComponent();

            //Объект класса Splash формируется именно здесь, а в InitializeComponent()
            //потому что при обновлении визуальных компонентов (для InitializeComponent в режиме
            //дизайнера, языочной локализации ресурсов) вызывался конструктор класса Splash.
            //Такой побочный эффект неприемлем, потому формирование объекта Split вынесено из
            //метода IntializeComponent()
            #region Инициализация объекта Splash
            Owner = owner;
            // Owner is assigned on the line above and must not be null. The form is placed 30
            // pixels right and down from the owner's client origin.
            this.Location = Owner.PointToScreen(new System.Drawing.Point(30, 30));
            this.userActionType = userAction;
            this.splash = new Splash(this);
            #endregion

            #region Установка заголовка формы и индификатора дисконтного предложения
            // в зависимости от типа операции
            switch (userActionType)
            {
                case UserActionType.Add:
                    Text = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_AddingFormHeader);
                    // -1 marks an offer not yet stored. The duplicate-name check compares found
                    // ids against it.
                    currentDiscOfferId = -1;
                    break;

                case UserActionType.Modify:
                    Text = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_ModificationFormHeader);
                    // Keeping the real id lets the duplicate-name check skip the offer's own
                    // record. Any action type other than these two leaves the header unchanged and
                    // the id at 0.
                    currentDiscOfferId = discOfferId;
                    break;
            }
            #endregion

            #region Подписка на доменные события
            this.mainDomain = mainDomain;

            //Подписка на события из главного домена
            mainDomain.NeedToUpdateDBOperationInformation += mainDomain_NeedToUpdateDBOperationInformation;
            
            // Получассылки на другие домены
            //
            //Получение ссылки на домен, который содержит логику по обновлению таблицы дисконтных
            // предложений
            discOfferDomain = mainDomain.IDiscOfferDomain;

            //Подписка на события из домена дисконтных предложений
            discOfferDomain.SourceUpdatingWasFinished += discOfferDomain_SourceUpdatingWasFinished;
            discOfferDomain.NeedToUpdateDBOperationInformation += discOfferDomain_NeedToUpdateDBOperationInformation;

            //Получение ссылки на домен, в котором реализована логика связанная с показом информации в
            // таблице дисконтных предложений
            showDiscOfferDomain = discOfferDomain.IShow;
            #endregion

        }

        #endregion

        /// <summary>
        /// Only designer components are released here. The domain subscriptions are removed when
        /// the form closes.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.cbManualInput = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.workWithTimePanel = new System.Windows.Forms.Panel();
            this.modifyTimeRangeButton = new System.Windows.Forms.Button();
            this.deleteTimeRangeButton = new System.Windows.Forms.Button();
            this.addTimeRangeButton = new System.Windows.Forms.Button();
            this.timeDataGrid = new System.Windows.Forms.DataGrid();
            this.twentyFourHoursCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.tbDiscOfferName = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.valCondDataGrid = new System.Windows.Forms.DataGrid();
            this.modifyValButton = new System.Windows.Forms.Button();
            this.deleteValButton = new System.Windows.Forms.Button();
            this.addValButton = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tillDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.sundayCheckBox = new System.Windows.Forms.CheckBox();
            this.saturdayCheckBox = new System.Windows.Forms.CheckBox();
            this.fridayCheckBox = new System.Windows.Forms.CheckBox();
            this.thursdayCheckBox = new System.Windows.Forms.CheckBox();
            this.wednesdayCheckBox = new System.Windows.Forms.CheckBox();
            this.tuesdayCheckBox = new System.Windows.Forms.CheckBox();
            this.mondayCheckBox = new System.Windows.Forms.CheckBox();
            this.tillCheckBox = new System.Windows.Forms.CheckBox();
            this.sinceCheckBox = new System.Windows.Forms.CheckBox();
            this.dayRangeRadioButton = new System.Windows.Forms.RadioButton();
            this.daysRadioButton = new System.Windows.Forms.RadioButton();
            this.notLimitedRadioButton = new System.Windows.Forms.RadioButton();
            this.sinceDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.workWithTimePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeDataGrid)).BeginInit();
            this.groupBox6.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.valCondDataGrid)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Location = new System.Drawing.Point(3, 431);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(529, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(336, 19);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(87, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Принять";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(430, 19);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(90, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.cbManualInput);
            this.infoGroupBox.Controls.Add(this.groupBox5);
            this.infoGroupBox.Controls.Add(this.groupBox6);
            this.infoGroupBox.Controls.Add(this.groupBox4);
            this.infoGroupBox.Controls.Add(this.groupBox3);
            this.infoGroupBox.Location = new System.Drawing.Point(3, -1);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(529, 404);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // cbManualInput
            // 
            this.cbManualInput.AutoSize = true;
            this.cbManualInput.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbManualInput.Location = new System.Drawing.Point(8, 379);
            this.cbManualInput.Name = "cbManualInput";
            this.cbManualInput.Size = new System.Drawing.Size(277, 19);
            this.cbManualInput.TabIndex = 4;
            this.cbManualInput.Text = "Значение скидки может вводиться вручную";
            this.cbManualInput.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.workWithTimePanel);
            this.groupBox5.Controls.Add(this.timeDataGrid);
            this.groupBox5.Controls.Add(this.twentyFourHoursCheckBox);
            this.groupBox5.Location = new System.Drawing.Point(8, 225);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(254, 148);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Время действия";
            // 
            // workWithTimePanel
            // 
            this.workWithTimePanel.Controls.Add(this.modifyTimeRangeButton);
            this.workWithTimePanel.Controls.Add(this.deleteTimeRangeButton);
            this.workWithTimePanel.Controls.Add(this.addTimeRangeButton);
            this.workWithTimePanel.Location = new System.Drawing.Point(162, 11);
            this.workWithTimePanel.Name = "workWithTimePanel";
            this.workWithTimePanel.Size = new System.Drawing.Size(92, 100);
            this.workWithTimePanel.TabIndex = 1;
            // 
            // modifyTimeRangeButton
            // 
            this.modifyTimeRangeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyTimeRangeButton.Location = new System.Drawing.Point(6, 69);
            this.modifyTimeRangeButton.Name = "modifyTimeRangeButton";
            this.modifyTimeRangeButton.Size = new System.Drawing.Size(79, 23);
            this.modifyTimeRangeButton.TabIndex = 2;
            this.modifyTimeRangeButton.Text = "Изменить";
            this.modifyTimeRangeButton.Click += new System.EventHandler(this.modifyTimeRangeButton_Click);
            // 
            // deleteTimeRangeButton
            // 
            this.deleteTimeRangeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteTimeRangeButton.Location = new System.Drawing.Point(6, 37);
            this.deleteTimeRangeButton.Name = "deleteTimeRangeButton";
            this.deleteTimeRangeButton.Size = new System.Drawing.Size(79, 23);
            this.deleteTimeRangeButton.TabIndex = 1;
            this.deleteTimeRangeButton.Text = "Удалить";
            this.deleteTimeRangeButton.Click += new System.EventHandler(this.deleteTimeRangeButton_Click);
            // 
            // addTimeRangeButton
            // 
            this.addTimeRangeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addTimeRangeButton.Location = new System.Drawing.Point(6, 5);
            this.addTimeRangeButton.Name = "addTimeRangeButton";
            this.addTimeRangeButton.Size = new System.Drawing.Size(80, 23);
            this.addTimeRangeButton.TabIndex = 0;
            this.addTimeRangeButton.Text = "Добавить";
            this.addTimeRangeButton.Click += new System.EventHandler(this.addTimeRangeButton_Click);
            // 
            // timeDataGrid
            // 
            this.timeDataGrid.AllowNavigation = false;
            this.timeDataGrid.CaptionVisible = false;
            this.timeDataGrid.DataMember = "";
            this.timeDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.timeDataGrid.Location = new System.Drawing.Point(8, 16);
            this.timeDataGrid.Name = "timeDataGrid";
            this.timeDataGrid.ParentRowsVisible = false;
            this.timeDataGrid.ReadOnly = true;
            this.timeDataGrid.RowHeadersVisible = false;
            this.timeDataGrid.Size = new System.Drawing.Size(152, 88);
            this.timeDataGrid.TabIndex = 0;
            this.timeDataGrid.DoubleClick += new System.EventHandler(this.timeDataGrid_DoubleClick);
            // 
            // twentyFourHoursCheckBox
            // 
            this.twentyFourHoursCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.twentyFourHoursCheckBox.Location = new System.Drawing.Point(8, 112);
            this.twentyFourHoursCheckBox.Name = "twentyFourHoursCheckBox";
            this.twentyFourHoursCheckBox.Size = new System.Drawing.Size(223, 25);
            this.twentyFourHoursCheckBox.TabIndex = 2;
            this.twentyFourHoursCheckBox.Text = "Скидка действует круглосуточно";
            this.twentyFourHoursCheckBox.CheckedChanged += new System.EventHandler(this.twentyFourHoursCheckBox_CheckedChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.tbDiscOfferName);
            this.groupBox6.Location = new System.Drawing.Point(276, 16);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(217, 48);
            this.groupBox6.TabIndex = 1;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Наименование";
            // 
            // tbDiscOfferName
            // 
            this.tbDiscOfferName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbDiscOfferName.Location = new System.Drawing.Point(11, 17);
            this.tbDiscOfferName.MaxLength = 30;
            this.tbDiscOfferName.Name = "tbDiscOfferName";
            this.tbDiscOfferName.Size = new System.Drawing.Size(181, 20);
            this.tbDiscOfferName.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.valCondDataGrid);
            this.groupBox4.Controls.Add(this.modifyValButton);
            this.groupBox4.Controls.Add(this.deleteValButton);
            this.groupBox4.Controls.Add(this.addValButton);
            this.groupBox4.Location = new System.Drawing.Point(8, 16);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.groupBox4.Size = new System.Drawing.Size(262, 207);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Значения";
            // 
            // valCondDataGrid
            // 
            this.valCondDataGrid.AllowNavigation = false;
            this.valCondDataGrid.CaptionVisible = false;
            this.valCondDataGrid.DataMember = "";
            this.valCondDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.valCondDataGrid.Location = new System.Drawing.Point(8, 16);
            this.valCondDataGrid.Name = "valCondDataGrid";
            this.valCondDataGrid.ParentRowsVisible = false;
            this.valCondDataGrid.ReadOnly = true;
            this.valCondDataGrid.RowHeadersVisible = false;
            this.valCondDataGrid.Size = new System.Drawing.Size(246, 151);
            this.valCondDataGrid.TabIndex = 0;
            this.valCondDataGrid.DoubleClick += new System.EventHandler(this.valCondDataGrid_DoubleClick);
            // 
            // modifyValButton
            // 
            this.modifyValButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyValButton.Location = new System.Drawing.Point(168, 174);
            this.modifyValButton.Name = "modifyValButton";
            this.modifyValButton.Size = new System.Drawing.Size(82, 23);
            this.modifyValButton.TabIndex = 3;
            this.modifyValButton.Text = "Изменить";
            this.modifyValButton.Click += new System.EventHandler(this.modifyValButton_Click);
            // 
            // deleteValButton
            // 
            this.deleteValButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteValButton.Location = new System.Drawing.Point(88, 174);
            this.deleteValButton.Name = "deleteValButton";
            this.deleteValButton.Size = new System.Drawing.Size(75, 23);
            this.deleteValButton.TabIndex = 2;
            this.deleteValButton.Text = "Удалить";
            this.deleteValButton.Click += new System.EventHandler(this.deleteValButton_Click);
            // 
            // addValButton
            // 
            this.addValButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addValButton.Location = new System.Drawing.Point(8, 174);
            this.addValButton.Name = "addValButton";
            this.addValButton.Size = new System.Drawing.Size(75, 23);
            this.addValButton.TabIndex = 1;
            this.addValButton.Text = "Добавить";
            this.addValButton.Click += new System.EventHandler(this.addValButton_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tillDateTimePicker);
            this.groupBox3.Controls.Add(this.sundayCheckBox);
            this.groupBox3.Controls.Add(this.saturdayCheckBox);
            this.groupBox3.Controls.Add(this.fridayCheckBox);
            this.groupBox3.Controls.Add(this.thursdayCheckBox);
            this.groupBox3.Controls.Add(this.wednesdayCheckBox);
            this.groupBox3.Controls.Add(this.tuesdayCheckBox);
            this.groupBox3.Controls.Add(this.mondayCheckBox);
            this.groupBox3.Controls.Add(this.tillCheckBox);
            this.groupBox3.Controls.Add(this.sinceCheckBox);
            this.groupBox3.Controls.Add(this.dayRangeRadioButton);
            this.groupBox3.Controls.Add(this.daysRadioButton);
            this.groupBox3.Controls.Add(this.notLimitedRadioButton);
            this.groupBox3.Controls.Add(this.sinceDateTimePicker);
            this.groupBox3.Location = new System.Drawing.Point(276, 66);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(229, 307);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Термин действия";
            // 
            // tillDateTimePicker
            // 
            this.tillDateTimePicker.Enabled = false;
            this.tillDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.tillDateTimePicker.Location = new System.Drawing.Point(72, 65);
            this.tillDateTimePicker.Name = "tillDateTimePicker";
            this.tillDateTimePicker.Size = new System.Drawing.Size(88, 20);
            this.tillDateTimePicker.TabIndex = 4;
            this.tillDateTimePicker.Value = new System.DateTime(2006, 6, 6, 0, 0, 0, 0);
            // 
            // sundayCheckBox
            // 
            this.sundayCheckBox.Enabled = false;
            this.sundayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sundayCheckBox.Location = new System.Drawing.Point(32, 259);
            this.sundayCheckBox.Name = "sundayCheckBox";
            this.sundayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.sundayCheckBox.TabIndex = 12;
            this.sundayCheckBox.Text = "Воскресенье";
            // 
            // saturdayCheckBox
            // 
            this.saturdayCheckBox.Enabled = false;
            this.saturdayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saturdayCheckBox.Location = new System.Drawing.Point(32, 235);
            this.saturdayCheckBox.Name = "saturdayCheckBox";
            this.saturdayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.saturdayCheckBox.TabIndex = 11;
            this.saturdayCheckBox.Text = "Суббота";
            // 
            // fridayCheckBox
            // 
            this.fridayCheckBox.Enabled = false;
            this.fridayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.fridayCheckBox.Location = new System.Drawing.Point(32, 211);
            this.fridayCheckBox.Name = "fridayCheckBox";
            this.fridayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.fridayCheckBox.TabIndex = 10;
            this.fridayCheckBox.Text = "Пятница";
            // 
            // thursdayCheckBox
            // 
            this.thursdayCheckBox.Enabled = false;
            this.thursdayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.thursdayCheckBox.Location = new System.Drawing.Point(32, 187);
            this.thursdayCheckBox.Name = "thursdayCheckBox";
            this.thursdayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.thursdayCheckBox.TabIndex = 9;
            this.thursdayCheckBox.Text = "Четверг";
            // 
            // wednesdayCheckBox
            // 
            this.wednesdayCheckBox.Enabled = false;
            this.wednesdayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.wednesdayCheckBox.Location = new System.Drawing.Point(32, 163);
            this.wednesdayCheckBox.Name = "wednesdayCheckBox";
            this.wednesdayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.wednesdayCheckBox.TabIndex = 8;
            this.wednesdayCheckBox.Text = "Среда";
            // 
            // tuesdayCheckBox
            // 
            this.tuesdayCheckBox.Enabled = false;
            this.tuesdayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tuesdayCheckBox.Location = new System.Drawing.Point(32, 139);
            this.tuesdayCheckBox.Name = "tuesdayCheckBox";
            this.tuesdayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.tuesdayCheckBox.TabIndex = 7;
            this.tuesdayCheckBox.Text = "Вторник";
            // 
            // mondayCheckBox
            // 
            this.mondayCheckBox.Enabled = false;
            this.mondayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mondayCheckBox.Location = new System.Drawing.Point(32, 115);
            this.mondayCheckBox.Name = "mondayCheckBox";
            this.mondayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.mondayCheckBox.TabIndex = 6;
            this.mondayCheckBox.Text = "Понедельник";
            // 
            // tillCheckBox
            // 
            this.tillCheckBox.Enabled = false;
            this.tillCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tillCheckBox.Location = new System.Drawing.Point(32, 67);
            this.tillCheckBox.Name = "tillCheckBox";
            this.tillCheckBox.Size = new System.Drawing.Size(40, 18);
            this.tillCheckBox.TabIndex = 3;
            this.tillCheckBox.Text = "по";
            this.tillCheckBox.CheckedChanged += new System.EventHandler(this.tillCheckBox_CheckedChanged);
            // 
            // sinceCheckBox
            // 
            this.sinceCheckBox.Enabled = false;
            this.sinceCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sinceCheckBox.Location = new System.Drawing.Point(32, 40);
            this.sinceCheckBox.Name = "sinceCheckBox";
            this.sinceCheckBox.Size = new System.Drawing.Size(40, 18);
            this.sinceCheckBox.TabIndex = 1;
            this.sinceCheckBox.Text = "с";
            this.sinceCheckBox.CheckedChanged += new System.EventHandler(this.sinceCheckBox_CheckedChanged);
            // 
            // dayRangeRadioButton
            // 
            this.dayRangeRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.dayRangeRadioButton.Location = new System.Drawing.Point(8, 14);
            this.dayRangeRadioButton.Name = "dayRangeRadioButton";
            this.dayRangeRadioButton.Size = new System.Drawing.Size(184, 27);
            this.dayRangeRadioButton.TabIndex = 0;
            this.dayRangeRadioButton.Text = "Действует на протяжении:";
            this.dayRangeRadioButton.CheckedChanged += new System.EventHandler(this.dayRangeRadioButton_CheckedChanged);
            // 
            // daysRadioButton
            // 
            this.daysRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.daysRadioButton.Location = new System.Drawing.Point(8, 86);
            this.daysRadioButton.Name = "daysRadioButton";
            this.daysRadioButton.Size = new System.Drawing.Size(215, 36);
            this.daysRadioButton.TabIndex = 5;
            this.daysRadioButton.Text = "Действует по указанным дням:";
            this.daysRadioButton.CheckedChanged += new System.EventHandler(this.daysRadioButton_CheckedChanged);
            // 
            // notLimitedRadioButton
            // 
            this.notLimitedRadioButton.Checked = true;
            this.notLimitedRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.notLimitedRadioButton.Location = new System.Drawing.Point(8, 284);
            this.notLimitedRadioButton.Name = "notLimitedRadioButton";
            this.notLimitedRadioButton.Size = new System.Drawing.Size(129, 18);
            this.notLimitedRadioButton.TabIndex = 13;
            this.notLimitedRadioButton.TabStop = true;
            this.notLimitedRadioButton.Text = "Не ограниченный";
            // 
            // sinceDateTimePicker
            // 
            this.sinceDateTimePicker.Enabled = false;
            this.sinceDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.sinceDateTimePicker.Location = new System.Drawing.Point(72, 38);
            this.sinceDateTimePicker.Name = "sinceDateTimePicker";
            this.sinceDateTimePicker.Size = new System.Drawing.Size(88, 20);
            this.sinceDateTimePicker.TabIndex = 2;
            this.sinceDateTimePicker.Value = new System.DateTime(2006, 6, 6, 0, 0, 0, 0);
            // 
            // UpdateDiscOfferForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(535, 491);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateDiscOfferForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.UpdateDiscOfferForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateDiscOfferForm_Closing);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            this.infoGroupBox.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.workWithTimePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.timeDataGrid)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.valCondDataGrid)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// Метод выполняет обработку события, успешно законченного обновления главной таблицы
        /// дисконтных предложений.
        /// Данный метод должен выполняться только в контексте главного потока форм.
        /// </summary>
        private void ProcessEndingUpdatingDiscOfferTable()
        {
            // Runs on the UI thread through Invoke from the completion handler. When no record was
            // found, every control keeps its default state.
            DiscOfferInfo info = showDiscOfferDomain.Source;

            //Если запись была найдена - заполнение визуальных компонентов 
            if (info.RecordWasFound)
            {
                //Установка текста в строку с указанием наименования дисконтного предложения
                tbDiscOfferName.Text = info.DiscOfferName;

                //Заполнение таблицы со значениями и условиями
                string conditionField = info.IsDiscOfferCondNull ? String.Empty : info.DiscOfferCond;
                string valueField = info.DiscOfferVal;
                PopulateDiscOfferValTable(conditionField, valueField);

                //Заполенеиие таблицы с диапазонами времени
                string timeField = info.IsDiscOfferTimeNull ? String.Empty : info.DiscOfferTime;
                PopulateDateTimeTable(timeField);

                //Состояние чеков и полей ввода, отвечающих за интервал дат, в котором действует
                // дисконт
                cbManualInput.Checked = info.DiscOfferManualInp;
                string dateField = info.IsDiscOfferDateNull ? string.Empty : info.DiscOfferDate;
                PopulateGbTermElements(dateField);
            }
        }

        /// <summary>
        /// Метод выполняет добавление новой записи в >таблицу дисконтных предложений <valCondTable.
        /// Информцация о новом добавляемом условии берется из формы UpdateDiscValAndCondForm,
        /// который вызывается данным методом.
        /// Метод может быть вызван как из контекста главного потока - любым другим
        /// </summary>
        private void AddValCondRecord()
        {
            UpdateDiscValAndCondForm frm = new UpdateDiscValAndCondForm(mainDomain.IUpdateDiscValAndCondFormDomain, this);
            frm.ShowInTaskbar = false;

            //Вызов функции для добавления нового условия
            string addedDiscValue = null;
            string addedDiscCondition = null;
            bool wasDiscondAdded = frm.AddDiscValCond(out addedDiscValue,
                                                      out addedDiscCondition);

            //Если было добавлено условие
            if (wasDiscondAdded == true)
            {
                //Проверяем жопустимо ли добавление нового условия к имеющемуся списку
                if(IsConditionAllowable(addedDiscCondition,UserActionType.Add) == false)
                {
                    //Если проверка выявила, что добавление нового условия невозможно - добавление условия 
                    // подменяется предупреждением
                    string warning = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferFormValuesGridBox_AddingConditionWarning);
                    SAMessage.ShowInformation(warning);
                    return;
                }

                // The row is attached only after the check above, so a rejected condition never
                // reaches the table.
                DataRow row = valCondTable.NewRow();
                row[this.valCondValueColumnName] = addedDiscValue;
                row[this.valCondConditionColumnName] = addedDiscCondition;
                valCondTable.Rows.Add(row);
                                
                //Обновление состояния кнопок
                TuneValCondButtonsState();
            }
        }

        /// <summary>
        /// Метод вызывает форму для изменения выделенного значения и условия данного
        /// дисконтного предложения. В случае принятия изменений - записывает их в текущую
        /// строку таблицы, которая является источником информации для главного DataGrid
        /// группы кантролов интефейса "Значения".
        /// </summary>
        private void ModifyValCondRecord()
        {
            UpdateDiscValAndCondForm frm = new UpdateDiscValAndCondForm(mainDomain.IUpdateDiscValAndCondFormDomain, this);
            frm.ShowInTaskbar = false;

            //Вызов функции для изменения информации об условиях
            DataRow currentRow = GetCurrentValCondRow();
            // A current row must exist. The modify button is disabled on an empty table, and the
            // double-click handler checks the row count first.
            string discValue = (string)currentRow[valCondValueColumnName];
            string dicsCond = (string)currentRow[valCondConditionColumnName];

            //Если по результатм вызова формы, ее результат == "Принять" - установить результат
            // в поля полученных ссылок-параметров
            bool wasChanged = frm.ModifyDiscValCond(ref discValue, ref dicsCond);
            // The ref parameters now hold the edited text. The row is written only after the check
            // passes, so a rejected edit leaves it as it was.
            if (wasChanged)
            {
                // Перед изменением существующего условия - проверяем жопустимо ли оно вообще
                if (IsConditionAllowable(dicsCond, UserActionType.Modify) == false)
                {
                    //Если проверка выявила, что изменение условия невозможно - изменение условия 
                    // подменяется предупреждением
                    string warning = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferFormValuesGridBox_AddingConditionWarning);
                    SAMessage.ShowInformation(warning);
                    return;
                }

                currentRow[valCondValueColumnName] = discValue;
                currentRow[valCondConditionColumnName] = dicsCond;

                //Обновление состояния кнопок
                TuneValCondButtonsState();
            }
        }

        /// <summary>
        /// Медот выполняет удаление выделенной записи из таблицы со значениями и требованиями
        /// для дисчонтных предложений.
        /// </summary>
        private void DeleteCurrentValCondRecord()
        {
            // Получеие текущей строки таблицы дисконтных предложений и ее удаление
            DataRow row = GetCurrentValCondRow();
            // The rows of this table are only ever added and never accepted, so they stay in the
            // Added state, and Delete removes them from Rows at once. Rows.Count and the save
            // readers therefore never see a deleted row.
            row.Delete();

            //Обновление состояния кнопок
            TuneValCondButtonsState();
        }

        /// <summary>
        /// Метод выполняет обработку события нажатия кнопки "Добавить" панели со временем.
        /// И вызывает форму для введения нового определения временного интервала.
        /// В случае успешного определения временного интервала - добавляет его в таблицу,
        /// которая является источником информации для главной таблицы DataGrid группы
        /// "Время действия"
        /// </summary>
        private void AddTimeRecord()
        {
            // NewRow is not yet part of the table. The dialog fills it, and it is attached only on
            // OK, so Cancel leaves the table unchanged.
            DataRow addedRow = timeTable.NewRow();

            //Вызов формы для получения значения нового временного интервала.
            UpdateDiscTimeForm frm = new UpdateDiscTimeForm(this, addedRow, timeRangeColumnName,
                                                          UserActionType.Add);
            frm.ShowInTaskbar = false;
            frm.Owner = this;

            //В результатет получения значения нового временного интервала - пробуем его добавить
            if (frm.ShowDialog() == DialogResult.OK)
            {
                timeTable.Rows.Add(addedRow);
            }
        }

        /// <summary>
        /// Метод выполняет обработку для нажатия кнопки "Изменить". При вызове данного
        /// обработчика событий - вызывается форма для изменения значения
        /// выделенного временного интервала.
        /// </summary>
        private void ModifyCurrentTimeRecord()
        {
            DataRow currentRow = GetCurrentTimeRow();

            //Вызов формы для изменения значения выделенного временного интервала.
            UpdateDiscTimeForm frm = new UpdateDiscTimeForm(this, currentRow, timeRangeColumnName,
                                                             UserActionType.Modify);
            frm.ShowInTaskbar = false;
            frm.Owner = this;
            // The dialog writes any change straight into the bound row. The result of ShowDialog
            // is not used here.
            frm.ShowDialog();
        }

        /// <summary>
        /// Метод выполняет удаление выделенной записи из таблицы со временными диапазоанми
        /// интервалами, на которых действует данное дисконтное предложение.
        /// </summary>
        private void DeleteCurrentTimeRecord()
        {
            DataRow currentRow = GetCurrentTimeRow();
            // This row is in the Added state, so Delete removes it from the table at once. The
            // ListChanged handler on the view then updates the delete and modify buttons.
            currentRow.Delete();
        }

        /// <summary>
        /// Проверка правильности значений элементов отображающих информацию о дисконтном
        /// предложении
        /// </summary>
        /// <returns>true - значения правильны, false - нет</returns>
        private bool VerificationValuesOfUIElements()
        {
            string warninig = null;

            //Проверка на наличие наименования
            string discOfferName = tbDiscOfferName.Text.Trim();
            if (discOfferName.Length == 0)
            {
                warninig = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_DiscountOfferNameWasNotDefinedMessage);
                SAMessage.ShowInformation(this, warninig);
                return false;
            }

            //Проверка на наличие записи с определенным именем дисконтного предложения и
            // наличие записи с таким же именем, но имеющей пометку на удаление
            DiscOfferInfo discOfferInfo = discOfferDomain.GetDiscOfferInfo(discOfferName);
            // A name clash is any found record whose id differs from this offer's. For a new offer
            // the id is -1, so any stored record with this name counts. A record marked as deleted
            // still blocks the name, but with its own message.
            if (discOfferInfo.RecordWasFound == true && discOfferInfo.DiscOfferId != currentDiscOfferId)
            {
                //Если запись с таким именем уже существует в базе данных - и у нее нет отметки на
                // удаление - нужно сообщить об этом
                if (discOfferInfo.Delflag == false)
                {
                    warninig = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_PresenceDiscountOfferMessage);
                    SAMessage.ShowInformation(this, warninig);
                    return false;
                }
                else
                {
                    //Если же такая запись есть, и у нее есть пометка на удаление - тогда необходимо
                    // сообщить об этом
                    warninig = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_PresenceDeletedDiscountOfferMessage);
                    SAMessage.ShowInformation(this, warninig);
                    return false;
                }
            }
            
            //Проверка на наличе значений и условий
            if (valCondTable.Rows.Count == 0)
            {
                warninig = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_ValuesAndConditionsDidnNotWasFound);
                SAMessage.ShowInformation(this, warninig);
                return false;
            }

            //Проверка на наличие времени действия дисконтного предложения
            if (timeTable.Rows.Count == 0 && twentyFourHoursCheckBox.Checked == false)
            {
                warninig = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_OfferActionTimeWasNotFoundMessage);
                SAMessage.ShowInformation(this, warninig);
                return false;
            }

            //Проверка на наличие действия дисконтного предложения на протяжении
            if (dayRangeRadioButton.Checked == true &&
                sinceCheckBox.Checked == false && tillCheckBox.Checked == false)
            {
                warninig = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_OfferActionDateWasNotFoundMessage);
                SAMessage.ShowInformation(this, warninig);
                return false;
            }

            //Проверка на наличие действия по дням недели
            if(daysRadioButton.Checked == true)
            {
                // The weekday mode needs at least one ticked day. It uses the same message key as
                // a range with no bounds.
                bool isDaysChecked = false;

                isDaysChecked |= mondayCheckBox.Checked;
                isDaysChecked |= tuesdayCheckBox.Checked;
                isDaysChecked |= wednesdayCheckBox.Checked;
                isDaysChecked |= thursdayCheckBox.Checked;
                isDaysChecked |= fridayCheckBox.Checked;
                isDaysChecked |= saturdayCheckBox.Checked;
                isDaysChecked |= sundayCheckBox.Checked;

                if (isDaysChecked == false)
                {
                    warninig = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_OfferActionDateWasNotFoundMessage);
                    SAMessage.ShowInformation(this, warninig);
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// A delegate's BeginInvoke runs _LoadData on a thread-pool thread. The Load handler
        /// returns at once and the form is shown while the data loads.
        /// </summary>
        private void LoadData()
        {
            // Вызов загрузки из не главного потока формы
            MethodInvoker dg = new MethodInvoker(_LoadData);
            dg.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs off the UI thread. Every access to a control goes through Invoke, either in the
        /// helpers or in the completion handler.
        /// </summary>
        private void _LoadData()
        {
            try
            {
                splash.Show();

                // The tables must exist before the record is loaded, because the completion
                // handler fills them.
                InitialiseBeforeFormLoad();

                //Если форма вызывается для изменения дисконтного предложения - целесообразно подготовить
                // его информацию для отображения
                if (userActionType == UserActionType.Modify)
                {
                    // Only Modify reads a stored record. Add starts with empty tables and the
                    // defaults from the designer.
                    showDiscOfferDomain.LoadRecordIntoDataSet(currentDiscOfferId);
                }
                // Styles, bindings and the 24-hour flag are set up only after the loaded rows are
                // in the tables. The flag is derived from the number of time rows, and styles need
                // the column names that are set when the tables are created.
                InitialiseAfterFormLoad();
            }
            catch (Exception exc)
            {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, exc);
            }
            finally
            {
                splash.Hide();
            }

            return;
        }

        /// <summary>
        /// Метод который запускает в отдельном потоке функцию собственно обновления данных в
        /// базе данных под управлением доменной логики.
        /// </summary>
        private void SaveData()
        {
            //Вызов обновления из не главного потока 
            MethodInvoker dg = new MethodInvoker(_SaveData);
            dg.BeginInvoke(null, null);
        }

        /// <summary>
        /// Метод обновления данных о дисконтном предложении в базе данных под управлением
        /// доменной логики
        /// </summary>
        private void _SaveData()
        {
            // Сбор переменных, определяющих условия дисконтов
            try
            {
                splash.Show();

                DiscOfferInfo info = new DiscOfferInfo();
                info.DiscOfferId = currentDiscOfferId;
                info.DiscOfferName = GetDiscOfferName();
                info.DiscOfferVal = GetDiscOfferValue();
                info.DiscOfferCond = GetDiscOfferCondition();
                info.DiscOfferTime = GetDiscOfferTime();
                info.DiscOfferDate = GetDiscOfferDate();
                info.DiscOfferManualInp = ControlHelper.GetPropertyValue<bool,CheckBox>(cbManualInput, "Checked");

                #region Выполнение действия с определенной записью в зависимости от выбранного пользователем действия
                switch (userActionType)
                {
                    case UserActionType.Add:
                        IUpdateDiscOfferFormAddDiscOfferDomain iAdd = discOfferDomain.IAdd;
                        iAdd.Add(info);

                        // Both branches save through the main domain right after the record
                        // change.
                        mainDomain.Save();

                        break;

                    case UserActionType.Modify:
                        IUpdateDiscOfferFormModifyDiscOfferDomain iModify = discOfferDomain.IModify;
                        iModify.Modify(info);

                        mainDomain.Save();

                        break;
                }
                #endregion

                // Reached only when Add or Modify and Save all succeed. Setting DialogResult on
                // the modal form closes it. After any exception the form stays open with the
                // user's input intact.
                SetFormOkDialogResult();
            }
            catch (ServerPolicyException exc)
            {
                splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, exc);
            }
            catch (Exception exc)
            {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, exc);
            }
            finally
            {
                splash.Hide();
            }

            return;
        }

        /// <summary>
        /// Метод устанавливает свойство DialogResult имеющее значение DialogResult.Ok
        /// </summary>
        private void SetFormOkDialogResult()
        {
            //Вызов необходим только при выполнении метода не в контексте __главной__ формы
            if (this.InvokeRequired == true)
            {
                MethodInvoker dg = new MethodInvoker(_SetFormOkDialogResult);
                this.Invoke(dg);
            }
            else
            {
                _SetFormOkDialogResult();
            }

            return;
        }

        /// <summary>
        /// Метод устанавливает свойство DialogResult имеющее значение DialogResult.Ok
        /// </summary>
        private void _SetFormOkDialogResult()
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Метод выполняет инициализацию значениями на соответствующих элементах интерфейса
        /// </summary>
        private void InitializeDataGridStiles()
        {
            #region Создание стилей для DataGrid c условиями и значениями
            // Создание стиля для таблицы
            DataGridTableStyle valCondTableStyle = new DataGridTableStyle();

            //Создание первой ячейки в строке таблицы
            SaManagerColoredTextBoxColumn conditionCell = new SaManagerColoredTextBoxColumn();
            conditionCell.HeaderText = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferFormValuesGridBoxConditionColumn);
            conditionCell.MappingName = valCondConditionColumnName;
            conditionCell.Width = 120;
            conditionCell.ShowSelect = true;
            conditionCell.GetValue += new GetValueEventHandler(this.conditionColumn_GetValue);
            valCondTableStyle.GridColumnStyles.Add(conditionCell);

            //Создание второй ячейки в строке таблицы
            SaManagerColoredTextBoxColumn valueCell = new SaManagerColoredTextBoxColumn();
            valueCell.HeaderText = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferFormValuesGridBoxValuesColumn);
            valueCell.MappingName = valCondValueColumnName;
            // With a grid of 246 pixels, a condition column of 120 and a 17-pixel scroll bar, the
            // value column is 246 - 120 - 17 - 4 = 105 pixels wide.
            valueCell.Width = valCondDataGrid.Width - conditionCell.Width -
                              SystemInformation.VerticalScrollBarWidth - 4;//Учитывая толщину границ.
            valueCell.ShowSelect = true;
            valueCell.GetValue += new GetValueEventHandler(this.valNameColumn_GetValue);

            valCondTableStyle.GridColumnStyles.Add(valueCell);

            // Настройка внешнего вида таблицы, на основе ранее созданного стиля
            valCondTableStyle.MappingName = valCondTable.TableName;
            valCondTableStyle.GridLineColor = System.Drawing.Color.Black;
            valCondTableStyle.AllowSorting = true;
            valCondTableStyle.RowHeadersVisible = false;

            valCondDataGrid.TableStyles.Clear();
            valCondDataGrid.ReadOnly = true;
            valCondDataGrid.CaptionVisible = false;
            valCondDataGrid.TableStyles.Add(valCondTableStyle);
            #endregion

            #region Создание стилей для DataGrid c временными диапазонами
            // Создание стиля для таблицы
            valCondTableStyle = new DataGridTableStyle();

            //Создание ячейки в строке таблицы
            SaManagerColoredTextBoxColumn timeRangeCell = new SaManagerColoredTextBoxColumn();
            timeRangeCell.HeaderText = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferFormTimeGridBoxTimeRangesColumn);
            timeRangeCell.MappingName = timeRangeColumnName;
            // With a grid of 152 pixels and a 17-pixel scroll bar, the column is 152 - 17 - 4 =
            // 131 pixels wide.
            timeRangeCell.Width = timeDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;//Учитывая толщину границ.
            timeRangeCell.ShowSelect = true;
            timeRangeCell.GetValue += new GetValueEventHandler(this.timeRangeColumn_GetValue);

            valCondTableStyle.GridColumnStyles.Add(timeRangeCell);

            // Настройка внешнего вида таблицы, на основе ранее созданного стиля
            valCondTableStyle.MappingName = timeTable.TableName;
            valCondTableStyle.GridLineColor = System.Drawing.Color.Black;
            valCondTableStyle.AllowSorting = true;
            valCondTableStyle.RowHeadersVisible = false;

            timeDataGrid.TableStyles.Clear();
            timeDataGrid.ReadOnly = true;
            timeDataGrid.CaptionVisible = false;
            timeDataGrid.TableStyles.Add(valCondTableStyle);
            #endregion
        }

        #region Методы, которые позволяют получить информацию о выбранных записях в таблицах
        /// <summary>
        /// Метод обеспечивает получение текущей (выделенной в данный момент) строки на
        /// экранной таблице со значениями и условиями
        /// </summary>
        /// <returns>Текущая строка на экранной таблице или null</returns>
        private DataRow GetCurrentValCondRow()
        {
            //Получение текущего положения на таблице
            BindingManagerBase binding = this.BindingContext[valCondTable];
            // Position is -1 when the list is empty.
            if (binding.Position == -1)
            {
                return null;
            }

            DataRow row = ((DataRowView)(binding.Current)).Row;
            return row;
        }

        /// <summary>
        /// Метод обеспечивает получение текущей (выделенной в данный момент) строки на
        /// экранной таблице со временными диапазонами
        /// </summary>
        /// <returns>Текущая строка на экранной таблице или null</returns>
        private DataRow GetCurrentTimeRow()
        {
            //Получение текущего положения на таблице
            CurrencyManager binding = (CurrencyManager)this.BindingContext[timeTable];
            if (binding.Position == -1)
            {
                return null;
            }

            DataRow row = ((DataRowView)(binding.Current)).Row;
            return row;
        }
        #endregion

        #region Методы, которые получают информацию из визуальных компонентов интерфейса
        /// <summary>
        ///  Метод, который выполняет синхронизацию с контекстом главной формы "получает" от нее
        ///  информацию об имени дисконтного предложения. 
        /// </summary>
        /// <returns>Имя дисконтного предложения</returns>
        private string GetDiscOfferName()
        {
            // Called from the saving thread. Invoke runs the reader on the UI thread and hands
            // back its return value, so no control is read off that thread.
            StringDelegate dg = new StringDelegate(_GetDiscOfferName);
            return (string)this.Invoke(dg);
        }

        /// <summary>
        /// Метод, который выполняет непосредственное извлечение информации из главной формы
        /// об имени дисконтного предложения. 
        /// </summary>
        /// <returns>Имя дисконтного предложения</returns>
        private string _GetDiscOfferName()
        {
            // Trimmed the same way as in the verification, so the name checked for duplicates is
            // exactly the name that gets saved.
            return tbDiscOfferName.Text.Trim();
        }

        /// <summary>
        /// Метод, который выполняет синхронизацию с контекстом главной формы и "получает" от нее
        /// строку со значением дисконтного предложения.
        /// </summary>
        /// <returns></returns>
        private string GetDiscOfferValue()
        {
            StringDelegate dg = new StringDelegate(_GetDiscOfferValue);
            return (string)this.Invoke(dg);
        }

        /// <summary>
        /// Метод, который выполняет непосредственное извлечение информации из главной формы и
        /// группирует полученные значения в строку по формату для последующей публикации в базе
        /// данных
        /// </summary>
        /// <returns></returns>
        private string _GetDiscOfferValue()
        {
            // Создание массива значений дисконтных предложений
            List<string> values = new List<string>();

            // Получение выборки
            foreach (DataRow row in valCondTable.Rows)
            {
                string value = (string)row[valCondValueColumnName];
                values.Add(value);
            }

            string valuesField = DiscDataConverter.AssembleValueFieldFromClauses(values.ToArray());
            return valuesField;
        }

        /// <summary>
        /// Метод, который выполняет синхронизацию с контекстом главной формы и "получает" 
        /// строку с условиями действия дисконтного предложения.
        /// </summary>
        /// <returns>Условия действия дисконтного предложения</returns>
        private string GetDiscOfferCondition()
        {
            StringDelegate dg = new StringDelegate(_GetDiscOfferCondition);
            return (string)this.Invoke(dg);
        }

        /// <summary>
        /// Метод, который выполняет непосредственное извлечение информации из главной формы и
        /// группирует полученные значения в строку по формату для последующей публикации в базе
        /// данных
        /// </summary>
        /// <returns>Условия действия дисконтного предложения</returns>
        private string _GetDiscOfferCondition()
        {
            // Создание массива условий действия дисконтного предложения
            List<string> conditions = new List<string>();

            // Получение выборки
            foreach (DataRow row in valCondTable.Rows)
            {
                string condition = (string)row[valCondConditionColumnName];
                conditions.Add(condition); ;
            }

            string conditionsField = DiscDataConverter.AssembleConditionaFieldFromClauses(conditions.ToArray());
            return conditionsField;
        }

        /// <summary>
        /// Метод, который выполняет синхронизацию с контекстом главной формы и "получает" 
        /// строку с интервалами времени действия дисконтного предложения.
        /// </summary>
        /// <returns>Время действия диконтного предложения</returns>
        private string GetDiscOfferTime()
        {
            StringDelegate dg = new StringDelegate(_GetDiscOfferTime);
            return (string)this.Invoke(dg);
        }

        /// <summary>
        /// Метод, который выполняет непосредственное извлечение информации из главной формы и
        /// группирует полученные значения в строку по формату для последующей публикации в базе
        /// данных
        /// </summary>
        /// <returns></returns>
        private string _GetDiscOfferTime()
        {
            ArrayList times = new ArrayList();

            // An empty table is possible only when the 24-hour flag is on, because verification
            // rejects it otherwise and switching the flag on clears the table.
            foreach (DataRow row in timeTable.Rows)
            {
                string timeField = (string)row[timeRangeColumnName];
                // Each stored range string is parsed and reassembled, so a string the converter
                // cannot parse makes the save fail.
                DiscTime time = DiscDataConverter.ParseTime(timeField);
                times.Add(time);
            }

            string field = DiscDataConverter.TimesToTimeField(times);
            return field;
        }

        /// <summary>
        /// Метод, который выполняет синхронизацию с контекстом главной формы и "получает" 
        /// строку с периодом действия дисконтного предложения.
        /// </summary>
        /// <returns>Период действия дисконтного предложения</returns>
        private string GetDiscOfferDate()
        {
            StringDelegate dg = new StringDelegate(_GetDiscOfferDate);
            return (string)this.Invoke(dg);
        }

        /// <summary>
        /// Метод, который выполняет непосредственное извлечение информации из главной формы и
        /// группирует полученные значения в строку по формату для последующей публикации в базе
        /// данных
        /// </summary>
        /// <returns></returns>
        private string _GetDiscOfferDate()
        {
            // Определеие состава строки, определяющей период действия дисконтного предложения
            string field = "";

            // Если відбрана область определения периода действия дисконта в виде диапазона дат
            // - формирование соответствующей настройки
            if (dayRangeRadioButton.Checked == true)
            {
                DateTime? startDate = new DateTime?();
                DateTime? endDate = new DateTime?();

                // An unticked bound becomes null and gives an open-ended range. The picker's own
                // value is then ignored.
                if (sinceCheckBox.Checked == true)
                {
                    startDate = sinceDateTimePicker.Value;
                }
                else
                {
                    startDate = null;
                }

                if (tillCheckBox.Checked == true)
                {
                    endDate = tillDateTimePicker.Value;
                }
                else
                {
                    endDate = null;
                }

                DiscDate value = new DiscDate(startDate, endDate);
                field = DiscDataConverter.DateToDateField(value);
            }

            //Если выбрана область определения периода действия дисконта по дням недели - формирование
            // соответствующей настройки
            if (daysRadioButton.Checked == true)
            {
                // The default Days value has no flags set. Each ticked day ORs its flag in.
                Days days = new Days();
                
                if(sundayCheckBox.Checked == true)
                {
                    days |= Days.Sunday;
                }

                if(mondayCheckBox.Checked == true)
                {
                    days |= Days.Monday;
                }

                if(tuesdayCheckBox.Checked == true)
                {
                    days |= Days.Tuesday;
                }

                if(wednesdayCheckBox.Checked == true)
                {
                    days |= Days.Wednesday;
                }

                if(thursdayCheckBox.Checked == true)
                {
                    days |= Days.Thursday;
                }

                if(fridayCheckBox.Checked == true)
                {
                    days |= Days.Friday;
                }

                if(saturdayCheckBox.Checked == true)
                {
                    days |= Days.Saturday;
                }

                DiscDate value = new DiscDate(days);
                field = DiscDataConverter.DateToDateField(value);
            }

            //Если период действия дисконта не ограничен - формирование соответствующей настройки
            if (notLimitedRadioButton.Checked == true)
            {
                DiscDate value = new DiscDate();
                field = DiscDataConverter.DateToDateField(value);
            }

            return field;
        }
        #endregion

        /// <summary>
        /// Метод, который инициализирует данные до начала загрузки формы
        /// </summary>
        private void InitialiseBeforeFormLoad()
        {
            // Blocks the loading thread until the tables exist on the UI thread.
            MethodInvoker dg = new MethodInvoker(_InitialiseBeforeFormLoad);
            this.Invoke(dg);
        }

        /// <summary>
        /// ! метод выполняется в контексте ГЛАВНОГО!!! потока
        /// Метод, который инициализирует данные до начала загрузки формы
        /// </summary>
        private void _InitialiseBeforeFormLoad()
        {
            //! Создание таблицы со значенями и условиями, на которых действует дисконт
            this.valCondTable = CreateDiscOfferCondValdTable();

            //! Создание таблицы с диапазонами времени, на которых действует дисконт
            this.timeTable = CreateDiscOfferTimeTable();

            // Создание представлений таблиц со значениями и условиями и с диапазонами времени
            this.valCondView = new DataView(this.valCondTable);
            this.timeView = new DataView(this.timeTable);
        }

        /// <summary>
        ///  Метод, который инициализирует данные после загрузки формы
        /// </summary>
        private void InitialiseAfterFormLoad()
        {
            // Blocks the loading thread until the grids are styled and bound.
            MethodInvoker dg = new MethodInvoker(_InitialiseAfterFormLoad);
            this.Invoke(dg);
        }

        /// <summary>
        /// ! метод выполняется в контексте ГЛАВНОГО!!! потока
        ///  Метод, который инициализирует данные после загрузки формы
        /// </summary>
        private void _InitialiseAfterFormLoad()
        {
            //Создание стилей для таблиц отображения даных
            InitializeDataGridStiles();

            //Настройка состояния кнопок изменения, добавления и удаления условий и значений
            TuneValCondButtonsState();

            //Настройка состояния флага круглосуточного действия дисконта
            TuneTwentyFourHoursCheckBoxState();

            //Настройка состояния кнопок изменения, добавления и удаления даты и времени
            TuneTimeButtonsState();

            //Устанавливаем для таблиц отображения определенные заранее источники данных
            valCondDataGrid.DataSource = this.valCondTable;
            timeDataGrid.DataSource = this.timeTable;

            //! Подписка на события представления таблицы, которое будет определять состояние кнопок
            //! должно быть последней операцией перед показом данных
            timeView.ListChanged += new ListChangedEventHandler(timeView_ListChanged);
        }

        /// <summary>
        /// Метод, который создает таблицу предназначенную для хранения информации о
        /// ограничениях, которые несет с собой дисконтное предложение.
        /// </summary>
        /// <returns>Ссылка на созданную таблицу</returns>
        private DataTable CreateDiscOfferCondValdTable()
        {
            // Создание колонок для таблицы данных о дисконтном предложении и установка их свойств
            // Определение колонок и их типов
            valCondConditionColumnName = "Condition";
            valCondValueColumnName = "Value";

            DataTable table = new DataTable("CondVal");
            table.Columns.Add(this.valCondConditionColumnName, typeof(String));
            table.Columns.Add(this.valCondValueColumnName, typeof(String));

            return table;
        }

        /// <summary>
        /// Метод, который создает таблицу предназначенную для хранения информации о
        /// диапазонах времени, в которых действует дисконтное предложение.
        /// </summary>
        /// <returns>Ссылка на созданную таблицу</returns>
        private DataTable CreateDiscOfferTimeTable()
        {
            //Определение колонок и их типов
            timeRangeColumnName = "Range";

            DataTable table = new DataTable("Times");
            table.Columns.Add(this.timeRangeColumnName, typeof(String));

            return table;
        }

        /// <summary>
        /// Метод для заполнения таблицы со значениями и условиями - по исходной информации.
        /// </summary>
        /// <param name="conditionField">Строка с записью информации о условиях
        /// действия дисконта</param>
        /// <param name="valueField">Строка с записью информации о значениях
        /// дисконтного предложения</param>
        private void PopulateDiscOfferValTable(string conditionField, string valueField)
        {
            // Распаковка строки с условиями
            string[] conditionClauses = DiscDataConverter.SplitConditionFieldToClauses(conditionField);

            //Распаковка строки со значенями
            string[] valueClauses = DiscDataConverter.SplitValueFieldToClauses(valueField);

            //Если в таблице есть хотя бы одно значение
            if (valueClauses.Length != 0)
            {
                //Вообще говоря каждое значение из таблицы со значениями должно соответствовать
                // какому-либо элементу из таблицы условий
                int valuesRowsCount = valueClauses.Length;
                int conditionsRowsCount = 0;//Количество действительных условий

                // Если таблица с условиями имеет только одну строку -
                // это может означать что дисконтное предлдожение имеет ровно одно значение или же 
                // таблица имеет только одну запись - для обеспечения безошибочной загрузки данных
                // в такой ситуации необходимо проверить - а является ли такое условие "ограничением"
                if (conditionClauses.Length == 1)
                {
                    try
                    {
                        DiscCondition condition = DiscDataConverter.ParseCondition(conditionClauses[0]);

                        if (condition.Type == DiscConditionType.None)
                        {
                            //Если условие - Всегда - т.е. фактически его нет - нужно обнулить
                            // проинициализированную условиями таблицу
                            conditionsRowsCount = 0;//0 - строк условий в таблице
                        }
                        else
                        {
                            //Присутствует одно определенное - не ограничивающее дисконт условие
                            conditionsRowsCount = conditionClauses.Length;
                        }
                    }
                    catch (DiscDataConverterException)
                    {
                        // Данный обработчик необходим для обеспечения того, чтобы было
                        // возможно корректное открытие записей - в которых в поле с
                        // условиями действия дисконта более одного значения - с случае -
                        // если количество условий действия дисконта нечетный тип не возможно
                        // определить - и приложение генерирует исключение.
                        conditionsRowsCount = conditionClauses.Length;
                    }
                }
                else
                {
                    conditionsRowsCount = conditionClauses.Length;
                }

                if ((conditionsRowsCount == 0) && (valuesRowsCount > 1) &&
                    (conditionsRowsCount != 0) && (conditionsRowsCount != valuesRowsCount))
                {
                    string warning = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_InvalidGateForDiscountingOfferMessage);
                    SAMessage.ShowInformation(this, warning);
                }

                //Добавление новых записей в таблицу с условиями и значениями
                for (int i = 0; i < valuesRowsCount; i++)
                {
                    // Выборка из массивов условий и значений
                    string value = valueClauses[i];
                    // When conditions are kept, each value takes the condition at the same index,
                    // so the condition field must hold at least as many clauses as the value
                    // field. When the single condition was of type None, every row gets an empty
                    // condition instead. For example, three values with one None condition give
                    // three rows, each with an empty condition.
                    string condition = (conditionsRowsCount == 0) ? String.Empty : conditionClauses[i];

                    DataRow newRow = valCondTable.NewRow();
                    newRow[valCondValueColumnName] = value;
                    newRow[valCondConditionColumnName] = condition;

                    valCondTable.Rows.Add(newRow);
                }
            }
        }

        /// <summary>
        /// Метод, который заполняет таблицу календарных диапазонов дат по исходной информации.
        /// </summary>
        /// <param name="timeField">Строка записью информации о календарных областях действия скидки</param>
        private void PopulateDateTimeTable(string timeField)
        {
            // Распаковка строки с информацией о временных диапазона
            ArrayList times = DiscDataConverter.ParseTimeField(timeField);

            for (int i = 0; i < times.Count; i++)
            {
                DiscTime time = (DiscTime)times[i];

                //Проверка на достижение конца "уникальных" записей
                if (time.Type == DiscTimeType.AllDayLong)
                {
                    break;
                }

                DataRow newRow = timeTable.NewRow();

                string timeString = DiscDataConverter.TimeToTimeField(time);
                newRow[timeRangeColumnName] = timeString;

                timeTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Метод для заполнения элементов UI, которые отображают информацию о календарных
        /// диапазонах действия дисконта - по исходной информации.
        /// </summary>
        /// <param name="dateField">Строка записью информации о календарных областях действия скидки</param>
        private void PopulateGbTermElements(string dateField)
        {
            // Получение информации о промежутках времени в которых действует дисконт
            DiscDate date = DiscDataConverter.ParseDateField(dateField);

            #region Установка в зависимости от типа информации значения элемента по его назначению
            switch (date.Type)
            {
                case DiscDateType.Ranges:
                    // The radio button is set first, so that its handler enables the bound
                    // checkboxes. Each picker value is then set before its checkbox, so the picker
                    // is enabled with the loaded date already in place.
                    dayRangeRadioButton.Checked = true;

                    if (date.StartDate != null)
                    {
                        sinceDateTimePicker.Value = (DateTime)date.StartDate;
                        sinceCheckBox.Checked = true;
                    }
                    else
                    {
                        sinceCheckBox.Checked = false;
                    }

                    if (date.EndDate != null)
                    {
                        tillDateTimePicker.Value = (DateTime)date.EndDate;
                        tillCheckBox.Checked = true;
                    }
                    else
                    {
                        tillCheckBox.Checked = false;
                    }

                    break;

                case DiscDateType.DaysOfWeak:
                    daysRadioButton.Checked = true;

                    Days days = date.Days;

                    //Установить стоят ли галочки на днях недели?
                    sundayCheckBox.Checked = ((days & Days.Sunday) != 0x00);
                    mondayCheckBox.Checked = ((days & Days.Monday) != 0x00);
                    tuesdayCheckBox.Checked = ((days & Days.Tuesday) != 0x00);
                    wednesdayCheckBox.Checked = ((days & Days.Wednesday) != 0x00);
                    thursdayCheckBox.Checked = ((days & Days.Thursday) != 0x00);
                    fridayCheckBox.Checked = ((days & Days.Friday) != 0x00);
                    saturdayCheckBox.Checked = ((days & Days.Saturday) != 0x00);

                    break;

                case DiscDateType.Never:
                    notLimitedRadioButton.Checked = true;
                    break;

                // Any other date type stops the filling of the controls with an exception.
                default:
                    string warning = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_InvalidDiscountDateTypeException);
                    throw new SaManagerException(warning);
            }
            #endregion
        }

        /// <summary>
        /// Метод для настройки состояния кнопок предназначенных для наделения дисконта определенными
        /// значениями и условиями.
        /// </summary>
        private void TuneValCondButtonsState()
        {
            //Если в таблице есть хотя бы одна запись - надо сделать активными кнопки
            // "Изменить" и "Удалить"
            bool flag = (valCondView.Count != 0);
            deleteValButton.Enabled = flag;
            modifyValButton.Enabled = flag;

            //Если в таблице только одна запись - тогда необходимо выполнить дополнительную прверку
            if (valCondView.Count == 1)
            {
                // When no current row can be found, the add button keeps its previous state.
                DataRow row = GetCurrentValCondRow();

                if (row != null)
                {
                    //Данная настройка необходима - чтобы можно было делать точные выводы относительно
                    // необходимости в запрещении добавления нового условия предложения
                    // - если в поле с условиями действия дисконтного предложения пользователь
                    // вносит одну запись - с условием "Всегда - т.е. в ней не содержится условия"
                    // можно делать вывод - что использование других условий - невозможно!
                    string condition = (string)row[valCondConditionColumnName];

                    try
                    {
                        DiscCondition cond = DiscDataConverter.ParseCondition(condition);

                        // A lone None condition means the offer has no conditions, so no other
                        // condition may be added. A condition that cannot be parsed leaves adding
                        // open.
                        addValButton.Enabled = (cond.Type == DiscConditionType.None) ? false : true;
                    }
                    catch (DiscDataConverterException)
                    {
                        addValButton.Enabled = true;
                    }
                }
            }
            else
            {
                //Если в таблице нет записей или их более одной - кнопка добавления всегда активна
                addValButton.Enabled = true;
            }
        }

        /// <summary>
        /// Метод для настройки состояния кнопок предназначенных для наделения дисконтного
        /// предложения определенным временем действия
        /// </summary>
        private void TuneTimeButtonsState()
        {
            // While the offer applies around the clock, no range can be added, edited or removed.
            if (twentyFourHoursCheckBox.Checked)
            {
                addTimeRangeButton.Enabled = false;
                deleteTimeRangeButton.Enabled = false;
                modifyTimeRangeButton.Enabled = false;
            }
            else
            {
                bool flag = (timeView.Count != 0);
                addTimeRangeButton.Enabled = true;
                deleteTimeRangeButton.Enabled = flag;
                modifyTimeRangeButton.Enabled = flag;
            }
        }

        /// <summary>
        /// Метод для настройки состояния чекбокса круглосуточного действия дисконтного предложения
        /// </summary>
        private void TuneTwentyFourHoursCheckBoxState()
        {
            // Setting Checked raises CheckedChanged when the value changes. The flag becomes true
            // only when there are no time rows, so no confirmation prompt appears during loading.
            twentyFourHoursCheckBox.Checked = (timeView.Count == 0);
        }

        /// <summary>
        /// Метод, определяющий является ли допустимым в зависимости от типа пользовательской
        /// операции введение/изменение переданного условия по дисконтному предложению
        /// </summary>
        /// <param name="condition">Условие в виду строки с условиями</param>
        /// <param name="userActionType">Тип пользовательского действия</param>
        /// <returns>true: действие возможно,
        /// false: действие невозможно</returns>
        private bool IsConditionAllowable(string condition, UserActionType userActionType)
        {
            // Количество строк в таблице значений и условий
            int valCondViewRowCount = valCondView.Count;

            //Если таблица пуста, то конечно изменение условия возможно
            if (valCondViewRowCount == 0)
            {
                return true;
            }

            // Получение текущего типа введенного потьзователем условия
            DiscConditionType conditionType;
            try
            {
                conditionType = DiscDataConverter.ParseCondition(condition).Type;
            }
            catch
            {
                conditionType = DiscConditionType.prvtInvalid;
            }

            // Если устанавливается новое добавляемое условие
            if (userActionType == UserActionType.Add)
            {
                // Если тип добавляемого условия не равен "Always" - значит попробуем добавить новое
                // значение - нет.
                return (conditionType != DiscConditionType.None);
            }

            // Если было пользователем было установлено управляющее условие, и в базе данных
            // существовали другие записи - тогда при любом их модификации - надо выдавать
            // предупреждение
            if (valCondViewRowCount == 1)
            {
                return true;
            }
            else
            {
                return (conditionType != DiscConditionType.None);
            }
        }

        #endregion

        #region Обработчики событий
        /// <summary>
        /// Closing is not cancelled here, so this runs once per close, after both OK and Cancel,
        /// and the domain is cleared each time.
        /// </summary>
        private void UpdateDiscOfferForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //Отписка от событий таблицы с диапазонами времени
            timeView.ListChanged -= new ListChangedEventHandler(this.timeView_ListChanged);

            //Отписка от ранее подписанных на события доменов

            //Отписка от событий главного домена
            mainDomain.NeedToUpdateDBOperationInformation -= mainDomain_NeedToUpdateDBOperationInformation;

            //Отписка от событий домена дисконтных предложений
            discOfferDomain.SourceUpdatingWasFinished -= discOfferDomain_SourceUpdatingWasFinished;
            discOfferDomain.NeedToUpdateDBOperationInformation -= discOfferDomain_NeedToUpdateDBOperationInformation;

            // Clear runs after the unsubscriptions, so no handler of this form sees events raised
            // while the domain clears.
            mainDomain.Clear();
        }

        private void UpdateDiscOfferForm_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Обработчик события обновления статусной строки из главного домена
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="info"></param>
        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// Обработчиy успешного окончания обновления главной лице дисконтных предложений.
        /// </summary>
        private void discOfferDomain_SourceUpdatingWasFinished()
        {
            // Invoke blocks the raising thread until the controls have been filled.
            MethodInvoker dg = new MethodInvoker(ProcessEndingUpdatingDiscOfferTable);
            this.Invoke(dg);
        }

        /// <summary>
        /// Обработчик события обновления статусной строки из домена дисконтных предложений
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="info"></param>
        private void discOfferDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// Обработчик события изменения показателя - действия дисконта на протяжении
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dayRangeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;

            // Both bound checkboxes are usable only while range mode is selected.
            sinceCheckBox.Enabled =
                tillCheckBox.Enabled = rb.Checked;

            if (rb.Checked)
            {
                // Each picker follows its own checkbox, but only while range mode is on.
                sinceDateTimePicker.Enabled = sinceCheckBox.Checked;
                tillDateTimePicker.Enabled = tillCheckBox.Checked;
            }
            else
            {
                sinceDateTimePicker.Enabled =
                    tillDateTimePicker.Enabled = false;
            }
        }

        /// <summary>
        /// Обработчик события изменения показателя - действия дисконта по дням недели
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void daysRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            bool flag = rb.Checked;

            mondayCheckBox.Enabled =
                tuesdayCheckBox.Enabled =
                wednesdayCheckBox.Enabled =
                thursdayCheckBox.Enabled =
                fridayCheckBox.Enabled =
                saturdayCheckBox.Enabled =
                sundayCheckBox.Enabled = flag;
        }

        /// <summary>
        /// Обработчик события изменения показателя - действия дисконта на протяжении
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sinceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            sinceDateTimePicker.Enabled = ((CheckBox)sender).Checked;
        }

        /// <summary>
        /// Обработчик события изменения показателя - действия дисконта на протяжении
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tillCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            tillDateTimePicker.Enabled = ((CheckBox)sender).Checked;
        }

        /// <summary>
        /// Обработчик события активации-деактивациизапрета на использование таблицы
        /// со временем действия
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void twentyFourHoursCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Clearing the time ranges needs confirmation, and No is the default button. Unticking
            // on refusal raises this handler again in the unchecked branch, which then adjusts the
            // buttons.
            CheckBox cb = (CheckBox)sender;
            if (cb.Checked)
            {
                if (timeTable.Rows.Count != 0)
                {
                    string warning = UIResourceManager.GetString(UIResourcesKeys.UpdateDiscOfferForm_DisapprovalOfDiscountTimeNarrowingMessage);

                    DialogResult d = MessageBox.Show(warning, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                                                     MessageBoxDefaultButton.Button2);

                    if (d == DialogResult.Yes)
                    {
                        // Clear also raises ListChanged on the view, and the call below then
                        // disables every time button while the flag is on.
                        timeTable.Clear();
                        TuneTimeButtonsState();
                    }
                    else
                    {
                        cb.Checked = false;
                    }
                }
                else
                {
                    TuneTimeButtonsState();
                }
            }
            else
            {
                TuneTimeButtonsState();
            }
        }

        /// <summary>
        /// Обработчик события изменения представления таблицы с диапазонами времени,
        /// в которых действует дисконт
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timeView_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only the delete and modify buttons follow the row count here. The add button is
            // governed by the 24-hour flag alone.
            DataView view = (DataView)sender;

            bool flag = (view.Count != 0);
            deleteTimeRangeButton.Enabled =
                modifyTimeRangeButton.Enabled = flag;
        }

        /// <summary>
        /// Обработчик события нажатия кнопки "Добавить" для записи информации о значениях
        /// дисконтного предложения и условиях - при котором оно от них зависит
        /// Метод может быть вызван как из контекста главного потока - любым другим
        /// </summary>
        private void addValButton_Click(object sender, EventArgs e)
        {
            AddValCondRecord();
        }

        /// <summary>
        /// Обработчик события нажатия кнопки "Удалить" для записи информации о значениях
        /// дисконтного предложения и условиях - при котором оно от них зависит
        /// </summary>
        private void deleteValButton_Click(object sender, EventArgs e)
        {
            DeleteCurrentValCondRecord();
        }

        /// <summary>
        /// Обработчик события нажатия кнопки "Изменить" для записи информации о значениях
        /// дисконтного предложения и условиях - при котором оно от них зависит
        /// </summary>
        private void modifyValButton_Click(object sender, EventArgs e)
        {
            ModifyValCondRecord();
        }

        /// <summary>
        /// Обработчик события нажатия кнопки "Добавить" для записи информации о времени
        /// действия дисконтного предложения
        /// </summary>
        private void addTimeRangeButton_Click(object sender, EventArgs e)
        {
            AddTimeRecord();
        }

        /// <summary>
        /// Обработчик события нажатия кнопки "Удалить" для записи информации о времени
        /// действия дисконтного предложения
        /// </summary>
        private void deleteTimeRangeButton_Click(object sender, EventArgs e)
        {
            DeleteCurrentTimeRecord();
        }

        /// <summary>
        /// Обработчик события нажатия кнопки "Изменить" для записи информации о времени
        /// действия дисконтного предложения
        /// </summary>
        private void modifyTimeRangeButton_Click(object sender, EventArgs e)
        {
            ModifyCurrentTimeRecord();
        }

        /// <summary>
        /// Обработчик события нажатия кнопки "Принять"
        /// </summary>
        /// <param name="sender">параметр описывающий источник событий</param>
        /// <param name="e"></param>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (VerificationValuesOfUIElements() == false)
            {
                return;
            }

            // Verification has already passed on the UI thread. The save now continues in the
            // background and the click returns immediately.
            SaveData();
            return;
        }

        /// <summary>
        /// Двойной щелчок по таблице со значениями и условиями
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void valCondDataGrid_DoubleClick(object sender, EventArgs e)
        {
            // The current-row lookup returns null on an empty table, so a double-click is ignored
            // then.
            if (valCondTable.Rows.Count != 0)
            {
                ModifyValCondRecord();
            }
        }

        /// <summary>
        /// Двойной щелчок по таблице с диапазонами времени
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timeDataGrid_DoubleClick(object sender, EventArgs e)
        {
            // The current-row lookup returns null on an empty table, so a double-click is ignored
            // then.
            if (timeTable.Rows.Count != 0)
            {
                ModifyCurrentTimeRecord();
            }
        }

        /// <summary>
        /// Данный обработчик события предназначен для обеспечения корректного отображения
        /// информации об условиях действия дисконтного предложения в таблице.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void conditionColumn_GetValue(object sender, GetValueEventArgs e)
        {
            string condition = (string)e.Row[valCondConditionColumnName];

            try
            {
                // A condition that cannot be converted shows the exception message in the cell
                // instead of breaking the painting of the grid.
                e.Value = DiscDataConverter.ConditionToInfoString(condition);
            }
            catch (Exception exc)
            {
                e.Value = exc.Message;
            }
        }

        /// <summary>
        /// Данный обработчик события предназначен для обеспечения корректного отображения
        /// информации о значении дисконтного предложения в таблице.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void valNameColumn_GetValue(object sender, GetValueEventArgs e)
        {
            try
            {
                string value = (string)e.Row[valCondValueColumnName];
                // A value that cannot be converted shows the exception message in the cell instead
                // of breaking the painting of the grid.
                e.Value = DiscDataConverter.ValueToInfoString(value);
            }
            catch (Exception exc)
            {
                e.Value = exc.Message;
            }
        }

        /// <summary>
        /// Данный обработчик события предназначен для обеспечения корректного отображения
        /// информации о диапазонах временени в таблице.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timeRangeColumn_GetValue(object sender, GetValueEventArgs e)
        {
            try
            {
                string timeField = (string)e.Row[this.timeRangeColumnName];
                e.Value = DiscDataConverter.TimeToInfoString(timeField);
            }
            catch (Exception exc)
            {
                e.Value = exc.Message;
            }
        }
        #endregion

        #region Делагаты, управляющие единственным наследуемым методом с целью возможности синхронизации с контекстом ГЛАВНОЙ формы
        private delegate int Int32Delegate();
        /// <summary>
        /// Lets Invoke hand a string read on the UI thread back to the calling thread.
        /// </summary>
        private delegate string StringDelegate();
        #endregion
    }
}
