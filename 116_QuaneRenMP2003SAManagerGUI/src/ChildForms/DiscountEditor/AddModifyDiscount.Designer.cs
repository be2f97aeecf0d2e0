namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    partial class AddModifyDiscount
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddModifyDiscount));
            this.pnlDiscParts = new System.Windows.Forms.Panel();
            this.dgvDiscInfo = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmDiscInfo = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmDiscInfoAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDiscInfoDel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmDiscInfoDown = new System.Windows.Forms.ToolStripMenuItem();
            this.cmDiscInfoUp = new System.Windows.Forms.ToolStripMenuItem();
            this.discInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsDiscInfoAdd = new System.Windows.Forms.ToolStripButton();
            this.tsDiscInfoDel = new System.Windows.Forms.ToolStripButton();
            this.tsDiscInfoDown = new System.Windows.Forms.ToolStripButton();
            this.tsDiscInfoUp = new System.Windows.Forms.ToolStripButton();
            this.tbCondition = new System.Windows.Forms.TextBox();
            this.gbCondition = new System.Windows.Forms.GroupBox();
            this.btnAddCondition = new System.Windows.Forms.Button();
            this.btnAcceptConditionText = new System.Windows.Forms.Button();
            this.pnlCondition = new DiscConditionPanel(_isBonus);
            this.gbValue = new System.Windows.Forms.GroupBox();
            this.pnlValue = new System.Windows.Forms.Panel();
            this.pnlValuePrcLevel = new System.Windows.Forms.Panel();
            this.cbPrcLevel = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.pnlValueMoney = new System.Windows.Forms.Panel();
            this.label11 = new System.Windows.Forms.Label();
            this.tbValueMoney = new QuaneRen.MP2003.Globals.Forms.MoneyTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pnlValuePercent = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tbValuePercent = new QuaneRen.MP2003.Globals.Forms.PercentTextBox();
            this.cbManualInput = new System.Windows.Forms.CheckBox();
            this.cbValueType = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.gbTime = new System.Windows.Forms.GroupBox();
            this.pnlTimeParam = new System.Windows.Forms.Panel();
            this.dtpTimeBegin = new System.Windows.Forms.DateTimePicker();
            this.infoLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dtpTimeEnd = new System.Windows.Forms.DateTimePicker();
            this.cbTimeUnlimited = new System.Windows.Forms.CheckBox();
            this.gbDate = new System.Windows.Forms.GroupBox();
            this.pnlDayRange = new System.Windows.Forms.Panel();
            this.cbDateBegin = new System.Windows.Forms.CheckBox();
            this.dtpDateBegin = new System.Windows.Forms.DateTimePicker();
            this.dtpDateEnd = new System.Windows.Forms.DateTimePicker();
            this.cbDateEnd = new System.Windows.Forms.CheckBox();
            this.pnlDaysOfWeek = new System.Windows.Forms.Panel();
            this.cbTuesday = new System.Windows.Forms.CheckBox();
            this.cbMonday = new System.Windows.Forms.CheckBox();
            this.cbWednesday = new System.Windows.Forms.CheckBox();
            this.cbSunday = new System.Windows.Forms.CheckBox();
            this.cbThursday = new System.Windows.Forms.CheckBox();
            this.cbSaturday = new System.Windows.Forms.CheckBox();
            this.cbFriday = new System.Windows.Forms.CheckBox();
            this.rbDayRange = new System.Windows.Forms.RadioButton();
            this.rbDaysOfWeek = new System.Windows.Forms.RadioButton();
            this.rbDaysNoLimit = new System.Windows.Forms.RadioButton();
            this.gbName = new System.Windows.Forms.GroupBox();
            this.tbName = new System.Windows.Forms.TextBox();
            this.gbDiscInfo = new System.Windows.Forms.GroupBox();
            this.infoGroupBox.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlDiscParts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDiscInfo)).BeginInit();
            this.cmDiscInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.discInfoBindingSource)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.gbCondition.SuspendLayout();
            this.gbValue.SuspendLayout();
            this.pnlValue.SuspendLayout();
            this.pnlValuePrcLevel.SuspendLayout();
            this.pnlValueMoney.SuspendLayout();
            this.pnlValuePercent.SuspendLayout();
            this.gbTime.SuspendLayout();
            this.pnlTimeParam.SuspendLayout();
            this.gbDate.SuspendLayout();
            this.pnlDayRange.SuspendLayout();
            this.pnlDaysOfWeek.SuspendLayout();
            this.gbName.SuspendLayout();
            this.gbDiscInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Size = new System.Drawing.Size(715, 532);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.gbDiscInfo);
            this.panel2.Controls.Add(this.gbName);
            this.panel2.Controls.Add(this.gbDate);
            this.panel2.Controls.Add(this.gbTime);
            this.panel2.Controls.Add(this.gbValue);
            this.panel2.Controls.Add(this.gbCondition);
            this.panel2.Size = new System.Drawing.Size(709, 513);
            // 
            // pnlDiscParts
            // 
            this.pnlDiscParts.Controls.Add(this.dgvDiscInfo);
            this.pnlDiscParts.Controls.Add(this.toolStrip1);
            this.pnlDiscParts.Location = new System.Drawing.Point(3, 16);
            this.pnlDiscParts.Name = "pnlDiscParts";
            this.pnlDiscParts.Size = new System.Drawing.Size(200, 485);
            this.pnlDiscParts.TabIndex = 0;
            // 
            // dgvDiscInfo
            // 
            this.dgvDiscInfo.AllowUserToAddRows = false;
            this.dgvDiscInfo.AllowUserToDeleteRows = false;
            this.dgvDiscInfo.AllowUserToResizeColumns = false;
            this.dgvDiscInfo.AllowUserToResizeRows = false;
            this.dgvDiscInfo.AutoGenerateColumns = false;
            this.dgvDiscInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDiscInfo.ColumnHeadersVisible = false;
            this.dgvDiscInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn});
            this.dgvDiscInfo.ContextMenuStrip = this.cmDiscInfo;
            this.dgvDiscInfo.DataSource = this.discInfoBindingSource;
            this.dgvDiscInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvDiscInfo.Location = new System.Drawing.Point(0, 25);
            this.dgvDiscInfo.MultiSelect = false;
            this.dgvDiscInfo.Name = "dgvDiscInfo";
            this.dgvDiscInfo.ReadOnly = true;
            this.dgvDiscInfo.RowHeadersVisible = false;
            this.dgvDiscInfo.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgvDiscInfo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDiscInfo.Size = new System.Drawing.Size(200, 460);
            this.dgvDiscInfo.TabIndex = 1;
            this.dgvDiscInfo.Enter += new System.EventHandler(this.dgvDiscInfo_Enter);
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            this.nameDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.nameDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cmDiscInfo
            // 
            this.cmDiscInfo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmDiscInfoAdd,
            this.cmDiscInfoDel,
            this.toolStripMenuItem1,
            this.cmDiscInfoDown,
            this.cmDiscInfoUp});
            this.cmDiscInfo.Name = "cmDiscInfo";
            this.cmDiscInfo.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cmDiscInfo.Size = new System.Drawing.Size(160, 98);
            // 
            // cmDiscInfoAdd
            // 
            this.cmDiscInfoAdd.Image = ((System.Drawing.Image)(resources.GetObject("cmDiscInfoAdd.Image")));
            this.cmDiscInfoAdd.Name = "cmDiscInfoAdd";
            this.cmDiscInfoAdd.Size = new System.Drawing.Size(159, 22);
            this.cmDiscInfoAdd.Text = "Добавить";
            this.cmDiscInfoAdd.Click += new System.EventHandler(this.cmDiscInfoAdd_Click);
            // 
            // cmDiscInfoDel
            // 
            this.cmDiscInfoDel.Image = ((System.Drawing.Image)(resources.GetObject("cmDiscInfoDel.Image")));
            this.cmDiscInfoDel.Name = "cmDiscInfoDel";
            this.cmDiscInfoDel.Size = new System.Drawing.Size(159, 22);
            this.cmDiscInfoDel.Text = "Удалить";
            this.cmDiscInfoDel.Click += new System.EventHandler(this.cmDiscInfoDel_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(156, 6);
            // 
            // cmDiscInfoDown
            // 
            this.cmDiscInfoDown.Image = ((System.Drawing.Image)(resources.GetObject("cmDiscInfoDown.Image")));
            this.cmDiscInfoDown.Name = "cmDiscInfoDown";
            this.cmDiscInfoDown.Size = new System.Drawing.Size(159, 22);
            this.cmDiscInfoDown.Text = "Сместить вниз";
            this.cmDiscInfoDown.Click += new System.EventHandler(this.cmDiscInfoDown_Click);
            // 
            // cmDiscInfoUp
            // 
            this.cmDiscInfoUp.Image = ((System.Drawing.Image)(resources.GetObject("cmDiscInfoUp.Image")));
            this.cmDiscInfoUp.Name = "cmDiscInfoUp";
            this.cmDiscInfoUp.Size = new System.Drawing.Size(159, 22);
            this.cmDiscInfoUp.Text = "Сместить вверх";
            this.cmDiscInfoUp.Click += new System.EventHandler(this.cmDiscInfoUp_Click);
            // 
            // discInfoBindingSource
            // 
            this.discInfoBindingSource.DataSource = typeof(QuaneRen.MP2003.CashDesk.Discount.DiscParser.DiscInfo);
            this.discInfoBindingSource.CurrentChanged += new System.EventHandler(this.discInfoBindingSource_CurrentChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsDiscInfoAdd,
            this.tsDiscInfoDel,
            this.tsDiscInfoDown,
            this.tsDiscInfoUp});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(200, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsDiscInfoAdd
            // 
            this.tsDiscInfoAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsDiscInfoAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsDiscInfoAdd.Image")));
            this.tsDiscInfoAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsDiscInfoAdd.Name = "tsDiscInfoAdd";
            this.tsDiscInfoAdd.Size = new System.Drawing.Size(23, 22);
            this.tsDiscInfoAdd.Text = "toolStripButton1";
            this.tsDiscInfoAdd.ToolTipText = "Добавить условие";
            this.tsDiscInfoAdd.Click += new System.EventHandler(this.tsDiscInfoAdd_Click);
            // 
            // tsDiscInfoDel
            // 
            this.tsDiscInfoDel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsDiscInfoDel.Image = ((System.Drawing.Image)(resources.GetObject("tsDiscInfoDel.Image")));
            this.tsDiscInfoDel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsDiscInfoDel.Name = "tsDiscInfoDel";
            this.tsDiscInfoDel.Size = new System.Drawing.Size(23, 22);
            this.tsDiscInfoDel.Text = "toolStripButton2";
            this.tsDiscInfoDel.ToolTipText = "Удалить условие";
            this.tsDiscInfoDel.Click += new System.EventHandler(this.tsDiscInfoDel_Click);
            // 
            // tsDiscInfoDown
            // 
            this.tsDiscInfoDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsDiscInfoDown.Image = ((System.Drawing.Image)(resources.GetObject("tsDiscInfoDown.Image")));
            this.tsDiscInfoDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsDiscInfoDown.Name = "tsDiscInfoDown";
            this.tsDiscInfoDown.Size = new System.Drawing.Size(23, 22);
            this.tsDiscInfoDown.Text = "toolStripButton3";
            this.tsDiscInfoDown.ToolTipText = "Сместить вниз";
            this.tsDiscInfoDown.Click += new System.EventHandler(this.tsDiscInfoDown_Click);
            // 
            // tsDiscInfoUp
            // 
            this.tsDiscInfoUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsDiscInfoUp.Image = ((System.Drawing.Image)(resources.GetObject("tsDiscInfoUp.Image")));
            this.tsDiscInfoUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsDiscInfoUp.Name = "tsDiscInfoUp";
            this.tsDiscInfoUp.Size = new System.Drawing.Size(23, 22);
            this.tsDiscInfoUp.Text = "toolStripButton4";
            this.tsDiscInfoUp.ToolTipText = "Сместить вверх";
            this.tsDiscInfoUp.Click += new System.EventHandler(this.tsDiscInfoUp_Click);
            // 
            // tbCondition
            // 
            this.tbCondition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbCondition.Location = new System.Drawing.Point(9, 180);
            this.tbCondition.Name = "tbCondition";
            this.tbCondition.Size = new System.Drawing.Size(377, 20);
            this.tbCondition.TabIndex = 1;
            this.tbCondition.Leave += new System.EventHandler(this.tbCondition_Leave);
            this.tbCondition.Validating += new System.ComponentModel.CancelEventHandler(this.tbCondition_Validating);
            // 
            // gbCondition
            // 
            this.gbCondition.Controls.Add(this.btnAddCondition);
            this.gbCondition.Controls.Add(this.btnAcceptConditionText);
            this.gbCondition.Controls.Add(this.pnlCondition);
            this.gbCondition.Controls.Add(this.tbCondition);
            this.gbCondition.Location = new System.Drawing.Point(222, 304);
            this.gbCondition.Name = "gbCondition";
            this.gbCondition.Size = new System.Drawing.Size(476, 206);
            this.gbCondition.TabIndex = 5;
            this.gbCondition.TabStop = false;
            this.gbCondition.Text = "Условие";
            // 
            // btnAddCondition
            // 
            this.btnAddCondition.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddCondition.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnAddCondition.Location = new System.Drawing.Point(430, 180);
            this.btnAddCondition.Margin = new System.Windows.Forms.Padding(0);
            this.btnAddCondition.Name = "btnAddCondition";
            this.btnAddCondition.Size = new System.Drawing.Size(36, 20);
            this.btnAddCondition.TabIndex = 3;
            this.btnAddCondition.Text = "...";
            this.btnAddCondition.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnAddCondition.UseVisualStyleBackColor = true;
            this.btnAddCondition.Click += new System.EventHandler(this.btnAddCondition_Click);
            // 
            // btnAcceptConditionText
            // 
            this.btnAcceptConditionText.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAcceptConditionText.Image = ((System.Drawing.Image)(resources.GetObject("btnAcceptConditionText.Image")));
            this.btnAcceptConditionText.Location = new System.Drawing.Point(389, 180);
            this.btnAcceptConditionText.Name = "btnAcceptConditionText";
            this.btnAcceptConditionText.Size = new System.Drawing.Size(35, 20);
            this.btnAcceptConditionText.TabIndex = 2;
            this.btnAcceptConditionText.UseVisualStyleBackColor = true;
            this.btnAcceptConditionText.Click += new System.EventHandler(this.btnAcceptConditionText_Click);
            // 
            // pnlCondition
            // 
            this.pnlCondition.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCondition.ExpressionObject = null;
            this.pnlCondition.Location = new System.Drawing.Point(3, 16);
            this.pnlCondition.Name = "pnlCondition";
            this.pnlCondition.Size = new System.Drawing.Size(470, 158);
            this.pnlCondition.TabIndex = 0;
            this.pnlCondition.ExpressionObjectChanged += new System.EventHandler(this.pnlCondition_ExpressionObjectChanged);
            this.pnlCondition.NeedArticleInfo += new System.EventHandler<NeedArticleInfoEventArgs>(this.pnlCondition_NeedArticleInfo);
            this.pnlCondition.NeedArticleGroupInfo += new System.EventHandler<NeedArticleGroupInfoEventArgs>(this.pnlCondition_NeedArticleGroupInfo);
            this.pnlCondition.NeedClientGroupInfo += new System.EventHandler<NeedClientGroupInfoEventArgs>(this.pnlCondition_NeedClientGroupInfo);
            this.pnlCondition.NeedSareaInfoList += new System.EventHandler<NeedSareaInfoListEventArgs>(this.pnlCondition_NeedSareaInfoList);
            this.pnlCondition.NeedAddArticle += new System.EventHandler<NeedAddArticleEventArgs>(this.pnlCondition_NeedAddArticle);
            this.pnlCondition.NeedAddArticleGroup += new System.EventHandler<NeedAddArticleGroupEventArgs>(this.pnlCondition_NeedAddArticleGroup);
            this.pnlCondition.NeedAddClientGroup += new System.EventHandler<NeedAddClientGroupEventArgs>(this.pnlCondition_NeedAddClientGroup);
            this.pnlCondition.NeedPriceLevelList += new System.EventHandler<NeedPriceLevelInfoListEventArgs>(this.pnlCondition_NeedPriceLevelList);
            this.pnlCondition.NeedDiscountArtInfo += new System.EventHandler<NeedDiscountArtInfoEventArgs>(this.pnlCondition_NeedDiscountArtInfo);
            this.pnlCondition.NeedDiscountClientInfo += new System.EventHandler<NeedDiscountClientInfoEventArgs>(this.pnlCondition_NeedDiscountClientInfo);
            this.pnlCondition.NeedAddDiscountArt += new System.EventHandler<NeedAddDiscountArtEventArgs>(this.pnlCondition_NeedAddDiscountArt);
            this.pnlCondition.NeedAddDiscountClient += new System.EventHandler<NeedAddDiscountClientEventArgs>(this.pnlCondition_NeedAddDiscountClient);
            this.pnlCondition.NeedAddLoyExtValue += new System.EventHandler<NeedAddLoyExtValueEventArgs>(this.pnlCondition_NeedAddLoyExtValues);
            // 
            // gbValue
            // 
            this.gbValue.Controls.Add(this.pnlValue);
            this.gbValue.Controls.Add(this.cbManualInput);
            this.gbValue.Controls.Add(this.cbValueType);
            this.gbValue.Location = new System.Drawing.Point(222, 68);
            this.gbValue.Name = "gbValue";
            this.gbValue.Size = new System.Drawing.Size(259, 117);
            this.gbValue.TabIndex = 2;
            this.gbValue.TabStop = false;
            this.gbValue.Text = "Значение";
            // 
            // pnlValue
            // 
            this.pnlValue.Controls.Add(this.pnlValuePrcLevel);
            this.pnlValue.Controls.Add(this.pnlValueMoney);
            this.pnlValue.Controls.Add(this.pnlValuePercent);
            this.pnlValue.Location = new System.Drawing.Point(4, 46);
            this.pnlValue.Name = "pnlValue";
            this.pnlValue.Size = new System.Drawing.Size(245, 41);
            this.pnlValue.TabIndex = 1;
            // 
            // pnlValuePrcLevel
            // 
            this.pnlValuePrcLevel.Controls.Add(this.cbPrcLevel);
            this.pnlValuePrcLevel.Controls.Add(this.label4);
            this.pnlValuePrcLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlValuePrcLevel.Location = new System.Drawing.Point(0, 0);
            this.pnlValuePrcLevel.Name = "pnlValuePrcLevel";
            this.pnlValuePrcLevel.Size = new System.Drawing.Size(245, 41);
            this.pnlValuePrcLevel.TabIndex = 0;
            this.pnlValuePrcLevel.Visible = false;
            // 
            // cbPrcLevel
            // 
            this.cbPrcLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPrcLevel.FormattingEnabled = true;
            this.cbPrcLevel.Location = new System.Drawing.Point(87, 7);
            this.cbPrcLevel.Name = "cbPrcLevel";
            this.cbPrcLevel.Size = new System.Drawing.Size(149, 21);
            this.cbPrcLevel.TabIndex = 0;
            this.cbPrcLevel.SelectionChangeCommitted += new System.EventHandler(this.cbPrcLevel_SelectionChangeCommitted);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(75, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Уровень цен:";
            // 
            // pnlValueMoney
            // 
            this.pnlValueMoney.Controls.Add(this.label11);
            this.pnlValueMoney.Controls.Add(this.tbValueMoney);
            this.pnlValueMoney.Controls.Add(this.label3);
            this.pnlValueMoney.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlValueMoney.Location = new System.Drawing.Point(0, 0);
            this.pnlValueMoney.Name = "pnlValueMoney";
            this.pnlValueMoney.Size = new System.Drawing.Size(245, 41);
            this.pnlValueMoney.TabIndex = 1;
            this.pnlValueMoney.Visible = false;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(198, 10);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(0, 13);
            this.label11.TabIndex = 2;
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbValueMoney
            // 
            this.tbValueMoney.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbValueMoney.Location = new System.Drawing.Point(78, 7);
            this.tbValueMoney.MaxValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("tbValueMoney.MaxValue")));
            this.tbValueMoney.MinValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("tbValueMoney.MinValue")));
            this.tbValueMoney.Money = ((QuaneRen.Globals.Units.Money)(resources.GetObject("tbValueMoney.Money")));
            this.tbValueMoney.Name = "tbValueMoney";
            this.tbValueMoney.Size = new System.Drawing.Size(113, 20);
            this.tbValueMoney.TabIndex = 1;
            this.tbValueMoney.Text = "0,00";
            this.tbValueMoney.TextChanged += new System.EventHandler(this.tbValueMoney_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(2, 10);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Значение:";
            // 
            // pnlValuePercent
            // 
            this.pnlValuePercent.Controls.Add(this.label1);
            this.pnlValuePercent.Controls.Add(this.label5);
            this.pnlValuePercent.Controls.Add(this.tbValuePercent);
            this.pnlValuePercent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlValuePercent.Location = new System.Drawing.Point(0, 0);
            this.pnlValuePercent.Name = "pnlValuePercent";
            this.pnlValuePercent.Size = new System.Drawing.Size(245, 41);
            this.pnlValuePercent.TabIndex = 2;
            this.pnlValuePercent.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(198, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(15, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "%";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(2, 10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(58, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Значение:";
            // 
            // tbValuePercent
            // 
            this.tbValuePercent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbValuePercent.Location = new System.Drawing.Point(78, 7);
            this.tbValuePercent.MaxValue = ((QuaneRen.Globals.Units.Percent)(resources.GetObject("tbValuePercent.MaxValue")));
            this.tbValuePercent.MinValue = ((QuaneRen.Globals.Units.Percent)(resources.GetObject("tbValuePercent.MinValue")));
            this.tbValuePercent.Name = "tbValuePercent";
            this.tbValuePercent.Percent = ((QuaneRen.Globals.Units.Percent)(resources.GetObject("tbValuePercent.Percent")));
            this.tbValuePercent.Size = new System.Drawing.Size(113, 20);
            this.tbValuePercent.TabIndex = 1;
            this.tbValuePercent.Text = "0,00";
            this.tbValuePercent.TextChanged += new System.EventHandler(this.tbValuePercent_TextChanged);
            // 
            // cbManualInput
            // 
            this.cbManualInput.AutoSize = true;
            this.cbManualInput.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbManualInput.Location = new System.Drawing.Point(11, 89);
            this.cbManualInput.Name = "cbManualInput";
            this.cbManualInput.Size = new System.Drawing.Size(204, 17);
            this.cbManualInput.TabIndex = 2;
            this.cbManualInput.Text = "Значение скидки вводится вручную";
            this.cbManualInput.UseVisualStyleBackColor = true;
            this.cbManualInput.CheckedChanged += new System.EventHandler(this.cbManualInput_CheckedChanged);
            this.cbManualInput.Click += new System.EventHandler(this.cbManualInput_Click);
            // 
            // cbValueType
            // 
            this.cbValueType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbValueType.FormattingEnabled = true;
            this.cbValueType.Items.AddRange(new object[] {
            "процентах",
            "гривнах (на цену)",
            "уровень цен",
            "гривнах (на сумму)"});
            this.cbValueType.Location = new System.Drawing.Point(11, 19);
            this.cbValueType.Name = "cbValueType";
            this.cbValueType.Size = new System.Drawing.Size(229, 21);
            this.cbValueType.TabIndex = 0;
            this.cbValueType.SelectedIndexChanged += new System.EventHandler(this.cbValueType_SelectedIndexChanged);
            this.cbValueType.SelectionChangeCommitted += new System.EventHandler(this.cbValueType_SelectionChangeCommitted);
            // 
            // gbTime
            // 
            this.gbTime.Controls.Add(this.pnlTimeParam);
            this.gbTime.Controls.Add(this.cbTimeUnlimited);
            this.gbTime.Location = new System.Drawing.Point(222, 205);
            this.gbTime.Name = "gbTime";
            this.gbTime.Size = new System.Drawing.Size(259, 94);
            this.gbTime.TabIndex = 3;
            this.gbTime.TabStop = false;
            this.gbTime.Text = "Время действия";
            // 
            // pnlTimeParam
            // 
            this.pnlTimeParam.Controls.Add(this.dtpTimeBegin);
            this.pnlTimeParam.Controls.Add(this.infoLabel);
            this.pnlTimeParam.Controls.Add(this.label2);
            this.pnlTimeParam.Controls.Add(this.dtpTimeEnd);
            this.pnlTimeParam.Location = new System.Drawing.Point(2, 23);
            this.pnlTimeParam.Name = "pnlTimeParam";
            this.pnlTimeParam.Size = new System.Drawing.Size(247, 32);
            this.pnlTimeParam.TabIndex = 0;
            // 
            // dtpTimeBegin
            // 
            this.dtpTimeBegin.CustomFormat = "HH:mm:ss";
            this.dtpTimeBegin.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTimeBegin.Location = new System.Drawing.Point(85, 3);
            this.dtpTimeBegin.Name = "dtpTimeBegin";
            this.dtpTimeBegin.ShowUpDown = true;
            this.dtpTimeBegin.Size = new System.Drawing.Size(68, 20);
            this.dtpTimeBegin.TabIndex = 0;
            this.dtpTimeBegin.Value = new System.DateTime(2006, 6, 7, 0, 0, 0, 0);
            this.dtpTimeBegin.ValueChanged += new System.EventHandler(this.dtpTimeBegin_ValueChanged);
            // 
            // infoLabel
            // 
            this.infoLabel.Location = new System.Drawing.Point(6, 7);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(114, 16);
            this.infoLabel.TabIndex = 2;
            this.infoLabel.Text = "Действует с :";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(156, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "до";
            // 
            // dtpTimeEnd
            // 
            this.dtpTimeEnd.CustomFormat = "HH:mm:ss";
            this.dtpTimeEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpTimeEnd.Location = new System.Drawing.Point(176, 3);
            this.dtpTimeEnd.Name = "dtpTimeEnd";
            this.dtpTimeEnd.ShowUpDown = true;
            this.dtpTimeEnd.Size = new System.Drawing.Size(68, 20);
            this.dtpTimeEnd.TabIndex = 3;
            this.dtpTimeEnd.Value = new System.DateTime(2006, 6, 7, 23, 59, 59, 0);
            this.dtpTimeEnd.ValueChanged += new System.EventHandler(this.dtpTimeEnd_ValueChanged);
            // 
            // cbTimeUnlimited
            // 
            this.cbTimeUnlimited.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbTimeUnlimited.Location = new System.Drawing.Point(11, 61);
            this.cbTimeUnlimited.Name = "cbTimeUnlimited";
            this.cbTimeUnlimited.Size = new System.Drawing.Size(229, 25);
            this.cbTimeUnlimited.TabIndex = 1;
            this.cbTimeUnlimited.Text = "Ограничение по времени отсутствует";
            this.cbTimeUnlimited.CheckedChanged += new System.EventHandler(this.cbTimeUnlimited_CheckedChanged);
            this.cbTimeUnlimited.Click += new System.EventHandler(this.cbTimeUnlimited_Click);
            // 
            // gbDate
            // 
            this.gbDate.Controls.Add(this.pnlDayRange);
            this.gbDate.Controls.Add(this.pnlDaysOfWeek);
            this.gbDate.Controls.Add(this.rbDayRange);
            this.gbDate.Controls.Add(this.rbDaysOfWeek);
            this.gbDate.Controls.Add(this.rbDaysNoLimit);
            this.gbDate.Location = new System.Drawing.Point(496, 3);
            this.gbDate.Name = "gbDate";
            this.gbDate.Size = new System.Drawing.Size(202, 296);
            this.gbDate.TabIndex = 4;
            this.gbDate.TabStop = false;
            this.gbDate.Text = "Термин действия";
            // 
            // pnlDayRange
            // 
            this.pnlDayRange.Controls.Add(this.cbDateBegin);
            this.pnlDayRange.Controls.Add(this.dtpDateBegin);
            this.pnlDayRange.Controls.Add(this.dtpDateEnd);
            this.pnlDayRange.Controls.Add(this.cbDateEnd);
            this.pnlDayRange.Location = new System.Drawing.Point(32, 32);
            this.pnlDayRange.Name = "pnlDayRange";
            this.pnlDayRange.Size = new System.Drawing.Size(147, 54);
            this.pnlDayRange.TabIndex = 1;
            // 
            // cbDateBegin
            // 
            this.cbDateBegin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbDateBegin.Location = new System.Drawing.Point(3, 6);
            this.cbDateBegin.Name = "cbDateBegin";
            this.cbDateBegin.Size = new System.Drawing.Size(32, 16);
            this.cbDateBegin.TabIndex = 0;
            this.cbDateBegin.Text = "с";
            this.cbDateBegin.CheckedChanged += new System.EventHandler(this.cbDateBegin_CheckedChanged);
            this.cbDateBegin.Click += new System.EventHandler(this.cbDateBegin_Click);
            // 
            // dtpDateBegin
            // 
            this.dtpDateBegin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDateBegin.Location = new System.Drawing.Point(43, 4);
            this.dtpDateBegin.Name = "dtpDateBegin";
            this.dtpDateBegin.Size = new System.Drawing.Size(88, 20);
            this.dtpDateBegin.TabIndex = 1;
            this.dtpDateBegin.Value = new System.DateTime(2006, 6, 6, 0, 0, 0, 0);
            this.dtpDateBegin.ValueChanged += new System.EventHandler(this.dtpDateBegin_ValueChanged);
            // 
            // dtpDateEnd
            // 
            this.dtpDateEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDateEnd.Location = new System.Drawing.Point(43, 31);
            this.dtpDateEnd.Name = "dtpDateEnd";
            this.dtpDateEnd.Size = new System.Drawing.Size(88, 20);
            this.dtpDateEnd.TabIndex = 3;
            this.dtpDateEnd.Value = new System.DateTime(2006, 6, 6, 0, 0, 0, 0);
            this.dtpDateEnd.ValueChanged += new System.EventHandler(this.dtpDateEnd_ValueChanged);
            // 
            // cbDateEnd
            // 
            this.cbDateEnd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbDateEnd.Location = new System.Drawing.Point(3, 33);
            this.cbDateEnd.Name = "cbDateEnd";
            this.cbDateEnd.Size = new System.Drawing.Size(40, 16);
            this.cbDateEnd.TabIndex = 2;
            this.cbDateEnd.Text = "по";
            this.cbDateEnd.CheckedChanged += new System.EventHandler(this.cbDateEnd_CheckedChanged);
            this.cbDateEnd.Click += new System.EventHandler(this.cbDateEnd_Click);
            // 
            // pnlDaysOfWeek
            // 
            this.pnlDaysOfWeek.Controls.Add(this.cbTuesday);
            this.pnlDaysOfWeek.Controls.Add(this.cbMonday);
            this.pnlDaysOfWeek.Controls.Add(this.cbWednesday);
            this.pnlDaysOfWeek.Controls.Add(this.cbSunday);
            this.pnlDaysOfWeek.Controls.Add(this.cbThursday);
            this.pnlDaysOfWeek.Controls.Add(this.cbSaturday);
            this.pnlDaysOfWeek.Controls.Add(this.cbFriday);
            this.pnlDaysOfWeek.Location = new System.Drawing.Point(32, 103);
            this.pnlDaysOfWeek.Name = "pnlDaysOfWeek";
            this.pnlDaysOfWeek.Size = new System.Drawing.Size(135, 171);
            this.pnlDaysOfWeek.TabIndex = 3;
            // 
            // cbTuesday
            // 
            this.cbTuesday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbTuesday.Location = new System.Drawing.Point(3, 26);
            this.cbTuesday.Name = "cbTuesday";
            this.cbTuesday.Size = new System.Drawing.Size(104, 24);
            this.cbTuesday.TabIndex = 1;
            this.cbTuesday.Text = "Вторник";
            this.cbTuesday.CheckStateChanged += new System.EventHandler(this.cbTuesday_CheckStateChanged);
            // 
            // cbMonday
            // 
            this.cbMonday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbMonday.Location = new System.Drawing.Point(3, 2);
            this.cbMonday.Name = "cbMonday";
            this.cbMonday.Size = new System.Drawing.Size(104, 24);
            this.cbMonday.TabIndex = 0;
            this.cbMonday.Text = "Понедельник";
            this.cbMonday.CheckStateChanged += new System.EventHandler(this.cbMonday_CheckStateChanged);
            // 
            // cbWednesday
            // 
            this.cbWednesday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbWednesday.Location = new System.Drawing.Point(3, 50);
            this.cbWednesday.Name = "cbWednesday";
            this.cbWednesday.Size = new System.Drawing.Size(104, 24);
            this.cbWednesday.TabIndex = 2;
            this.cbWednesday.Text = "Среда";
            this.cbWednesday.CheckStateChanged += new System.EventHandler(this.cbWednesday_CheckStateChanged);
            // 
            // cbSunday
            // 
            this.cbSunday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSunday.Location = new System.Drawing.Point(3, 146);
            this.cbSunday.Name = "cbSunday";
            this.cbSunday.Size = new System.Drawing.Size(104, 24);
            this.cbSunday.TabIndex = 6;
            this.cbSunday.Text = "Воскресенье";
            this.cbSunday.CheckStateChanged += new System.EventHandler(this.cbSunday_CheckStateChanged);
            // 
            // cbThursday
            // 
            this.cbThursday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbThursday.Location = new System.Drawing.Point(3, 74);
            this.cbThursday.Name = "cbThursday";
            this.cbThursday.Size = new System.Drawing.Size(104, 24);
            this.cbThursday.TabIndex = 3;
            this.cbThursday.Text = "Четверг";
            this.cbThursday.CheckStateChanged += new System.EventHandler(this.cbThursday_CheckStateChanged);
            // 
            // cbSaturday
            // 
            this.cbSaturday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSaturday.Location = new System.Drawing.Point(3, 122);
            this.cbSaturday.Name = "cbSaturday";
            this.cbSaturday.Size = new System.Drawing.Size(104, 24);
            this.cbSaturday.TabIndex = 5;
            this.cbSaturday.Text = "Суббота";
            this.cbSaturday.CheckStateChanged += new System.EventHandler(this.cbSaturday_CheckStateChanged);
            // 
            // cbFriday
            // 
            this.cbFriday.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbFriday.Location = new System.Drawing.Point(3, 98);
            this.cbFriday.Name = "cbFriday";
            this.cbFriday.Size = new System.Drawing.Size(104, 24);
            this.cbFriday.TabIndex = 4;
            this.cbFriday.Text = "Пятница";
            this.cbFriday.CheckStateChanged += new System.EventHandler(this.cbFriday_CheckStateChanged);
            // 
            // rbDayRange
            // 
            this.rbDayRange.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbDayRange.Location = new System.Drawing.Point(8, 14);
            this.rbDayRange.Name = "rbDayRange";
            this.rbDayRange.Size = new System.Drawing.Size(184, 16);
            this.rbDayRange.TabIndex = 0;
            this.rbDayRange.Text = "Действует на протяжении:";
            this.rbDayRange.CheckedChanged += new System.EventHandler(this.rbDaysOfWeek_CheckedChanged);
            this.rbDayRange.Click += new System.EventHandler(this.rbDaysNoLimit_Click);
            // 
            // rbDaysOfWeek
            // 
            this.rbDaysOfWeek.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbDaysOfWeek.Location = new System.Drawing.Point(8, 85);
            this.rbDaysOfWeek.Name = "rbDaysOfWeek";
            this.rbDaysOfWeek.Size = new System.Drawing.Size(192, 16);
            this.rbDaysOfWeek.TabIndex = 2;
            this.rbDaysOfWeek.Text = "Действует по указанным дням:";
            this.rbDaysOfWeek.CheckedChanged += new System.EventHandler(this.rbDaysOfWeek_CheckedChanged);
            this.rbDaysOfWeek.Click += new System.EventHandler(this.rbDaysNoLimit_Click);
            // 
            // rbDaysNoLimit
            // 
            this.rbDaysNoLimit.Checked = true;
            this.rbDaysNoLimit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbDaysNoLimit.Location = new System.Drawing.Point(8, 272);
            this.rbDaysNoLimit.Name = "rbDaysNoLimit";
            this.rbDaysNoLimit.Size = new System.Drawing.Size(120, 16);
            this.rbDaysNoLimit.TabIndex = 4;
            this.rbDaysNoLimit.TabStop = true;
            this.rbDaysNoLimit.Text = "Не ограниченный";
            this.rbDaysNoLimit.CheckedChanged += new System.EventHandler(this.rbDaysOfWeek_CheckedChanged);
            this.rbDaysNoLimit.Click += new System.EventHandler(this.rbDaysNoLimit_Click);
            // 
            // gbName
            // 
            this.gbName.Controls.Add(this.tbName);
            this.gbName.Location = new System.Drawing.Point(222, 3);
            this.gbName.Name = "gbName";
            this.gbName.Size = new System.Drawing.Size(260, 48);
            this.gbName.TabIndex = 1;
            this.gbName.TabStop = false;
            this.gbName.Text = "Наименование";
            // 
            // tbName
            // 
            this.tbName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbName.Location = new System.Drawing.Point(11, 17);
            this.tbName.MaxLength = 30;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(230, 20);
            this.tbName.TabIndex = 0;
            // 
            // gbDiscInfo
            // 
            this.gbDiscInfo.Controls.Add(this.pnlDiscParts);
            this.gbDiscInfo.Location = new System.Drawing.Point(3, 3);
            this.gbDiscInfo.Name = "gbDiscInfo";
            this.gbDiscInfo.Size = new System.Drawing.Size(209, 507);
            this.gbDiscInfo.TabIndex = 0;
            this.gbDiscInfo.TabStop = false;
            this.gbDiscInfo.Text = "Логические части";
            // 
            // AddModifyDiscount
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(725, 595);
            this.Name = "AddModifyDiscount";
            this.Controls.SetChildIndex(this.infoGroupBox, 0);
            this.infoGroupBox.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlDiscParts.ResumeLayout(false);
            this.pnlDiscParts.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDiscInfo)).EndInit();
            this.cmDiscInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.discInfoBindingSource)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.gbCondition.ResumeLayout(false);
            this.gbCondition.PerformLayout();
            this.gbValue.ResumeLayout(false);
            this.gbValue.PerformLayout();
            this.pnlValue.ResumeLayout(false);
            this.pnlValuePrcLevel.ResumeLayout(false);
            this.pnlValuePrcLevel.PerformLayout();
            this.pnlValueMoney.ResumeLayout(false);
            this.pnlValueMoney.PerformLayout();
            this.pnlValuePercent.ResumeLayout(false);
            this.pnlValuePercent.PerformLayout();
            this.gbTime.ResumeLayout(false);
            this.pnlTimeParam.ResumeLayout(false);
            this.gbDate.ResumeLayout(false);
            this.pnlDayRange.ResumeLayout(false);
            this.pnlDaysOfWeek.ResumeLayout(false);
            this.gbName.ResumeLayout(false);
            this.gbName.PerformLayout();
            this.gbDiscInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlDiscParts;
        private System.Windows.Forms.DataGridView dgvDiscInfo;
        private System.Windows.Forms.BindingSource discInfoBindingSource;
        private System.Windows.Forms.TextBox tbCondition;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.GroupBox gbTime;
        private System.Windows.Forms.GroupBox gbValue;
        private System.Windows.Forms.GroupBox gbCondition;
        private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cbValueType;
        private System.Windows.Forms.GroupBox gbDate;
        private System.Windows.Forms.DateTimePicker dtpDateEnd;
        private System.Windows.Forms.CheckBox cbSunday;
        private System.Windows.Forms.CheckBox cbSaturday;
        private System.Windows.Forms.CheckBox cbFriday;
        private System.Windows.Forms.CheckBox cbThursday;
        private System.Windows.Forms.CheckBox cbWednesday;
        private System.Windows.Forms.CheckBox cbTuesday;
        private System.Windows.Forms.CheckBox cbMonday;
        private System.Windows.Forms.CheckBox cbDateEnd;
        private System.Windows.Forms.CheckBox cbDateBegin;
        private System.Windows.Forms.RadioButton rbDayRange;
        private System.Windows.Forms.RadioButton rbDaysOfWeek;
        private System.Windows.Forms.RadioButton rbDaysNoLimit;
        private System.Windows.Forms.DateTimePicker dtpDateBegin;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dtpTimeEnd;
        private System.Windows.Forms.DateTimePicker dtpTimeBegin;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.GroupBox gbName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.CheckBox cbManualInput;
        private System.Windows.Forms.CheckBox cbTimeUnlimited;
        private System.Windows.Forms.Panel pnlDayRange;
        private System.Windows.Forms.Panel pnlDaysOfWeek;
        private System.Windows.Forms.Panel pnlTimeParam;
        private System.Windows.Forms.Panel pnlValuePrcLevel;
        private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cbPrcLevel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel pnlValueMoney;
        private System.Windows.Forms.Label label11;
        private QuaneRen.MP2003.Globals.Forms.MoneyTextBox tbValueMoney;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsDiscInfoAdd;
        private System.Windows.Forms.ToolStripButton tsDiscInfoDel;
        private System.Windows.Forms.ToolStripButton tsDiscInfoDown;
        private System.Windows.Forms.ToolStripButton tsDiscInfoUp;
        private System.Windows.Forms.GroupBox gbDiscInfo;
        private System.Windows.Forms.ContextMenuStrip cmDiscInfo;
        private System.Windows.Forms.ToolStripMenuItem cmDiscInfoAdd;
        private System.Windows.Forms.ToolStripMenuItem cmDiscInfoDel;
        private System.Windows.Forms.ToolStripMenuItem cmDiscInfoUp;
        private System.Windows.Forms.ToolStripMenuItem cmDiscInfoDown;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.Panel pnlValuePercent;
        private System.Windows.Forms.Label label1;
        private QuaneRen.MP2003.Globals.Forms.PercentTextBox tbValuePercent;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel pnlValue;
        private DiscConditionPanel pnlCondition;
        private System.Windows.Forms.Button btnAcceptConditionText;
        private System.Windows.Forms.Button btnAddCondition;
    }
}
