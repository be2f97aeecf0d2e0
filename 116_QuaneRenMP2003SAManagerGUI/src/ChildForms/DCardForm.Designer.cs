namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    partial class DCardForm
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DCardForm));
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.dischargeCardsDataGrid = new System.Windows.Forms.DataGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.sDiscChargeCardActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.modifyButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.tbCode = new System.Windows.Forms.TextBox();
            this.codeLabel = new System.Windows.Forms.Label();
            this.lookForButton = new System.Windows.Forms.Button();
            this.loadedRecordsTextBox = new System.Windows.Forms.TextBox();
            this.loadedRecordsLabel = new System.Windows.Forms.Label();
            this.recordsLabel = new System.Windows.Forms.Label();
            this.infoQuantitypanel = new System.Windows.Forms.Panel();
            this.totalQuantityTextBox = new System.Windows.Forms.TextBox();
            this.totalQuantityLabel = new System.Windows.Forms.Label();
            this.cbClient = new System.Windows.Forms.CheckBox();
            this.tbClient = new System.Windows.Forms.TextBox();
            this.btnClient = new System.Windows.Forms.Button();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dischargeCardsDataGrid)).BeginInit();
            this.actionGroupBox.SuspendLayout();
            this.infoQuantitypanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.dischargeCardsDataGrid);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(676, 224);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // dischargeCardsDataGrid
            // 
            this.dischargeCardsDataGrid.AllowNavigation = false;
            this.dischargeCardsDataGrid.ContextMenu = this.contextMenu;
            this.dischargeCardsDataGrid.DataMember = "";
            this.dischargeCardsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dischargeCardsDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dischargeCardsDataGrid.Location = new System.Drawing.Point(3, 16);
            this.dischargeCardsDataGrid.Name = "dischargeCardsDataGrid";
            this.dischargeCardsDataGrid.Size = new System.Drawing.Size(670, 205);
            this.dischargeCardsDataGrid.TabIndex = 0;
            this.dischargeCardsDataGrid.Resize += new System.EventHandler(this.dischargeCardsDataGrid_Resize);
            this.dischargeCardsDataGrid.DoubleClick += new System.EventHandler(this.dischargeCardsDataGrid_DoubleClick);
            this.dischargeCardsDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dischargeCardsDataGrid_MouseDown);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addMenuItem,
            this.deleteMenuItem,
            this.modifyMenuItem,
            this.sDiscChargeCardActionSeparatorMenuItem,
            this.showHideDeletedRecordsMenuItem,
            this.restoreMenuItem});
            // 
            // addMenuItem
            // 
            this.addMenuItem.Index = 0;
            this.addMenuItem.Text = "Добавить";
            this.addMenuItem.Click += new System.EventHandler(this.addMenuItem_Click);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Index = 1;
            this.deleteMenuItem.Text = "Удалить";
            this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
            // 
            // modifyMenuItem
            // 
            this.modifyMenuItem.Index = 2;
            this.modifyMenuItem.Text = "Изменить";
            this.modifyMenuItem.Click += new System.EventHandler(this.modifyMenuItem_Click);
            // 
            // sDiscChargeCardActionSeparatorMenuItem
            // 
            this.sDiscChargeCardActionSeparatorMenuItem.Index = 3;
            this.sDiscChargeCardActionSeparatorMenuItem.Text = "-";
            // 
            // showHideDeletedRecordsMenuItem
            // 
            this.showHideDeletedRecordsMenuItem.Index = 4;
            this.showHideDeletedRecordsMenuItem.Text = "Показать удалённые";
            this.showHideDeletedRecordsMenuItem.Click += new System.EventHandler(this.showHideDeletedRecordsMenuItem_Click);
            // 
            // restoreMenuItem
            // 
            this.restoreMenuItem.Index = 5;
            this.restoreMenuItem.Text = "Восстановить";
            this.restoreMenuItem.Click += new System.EventHandler(this.restoreMenuItem_Click);
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new System.Drawing.Point(7, 332);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(676, 56);
            this.actionGroupBox.TabIndex = 8;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.restoreButton.Location = new System.Drawing.Point(551, 20);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(110, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
            // 
            // showHideDeletedButton
            // 
            this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideDeletedButton.Location = new System.Drawing.Point(417, 20);
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Size = new System.Drawing.Size(128, 23);
            this.showHideDeletedButton.TabIndex = 3;
            this.showHideDeletedButton.Text = "Показать удалённые";
            this.showHideDeletedButton.Click += new System.EventHandler(this.showHideDeletedButton_Click);
            // 
            // modifyButton
            // 
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyButton.Location = new System.Drawing.Point(172, 20);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(76, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteButton.Location = new System.Drawing.Point(92, 20);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(76, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // addButton
            // 
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.Location = new System.Drawing.Point(13, 20);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // tbCode
            // 
            this.tbCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbCode.Location = new System.Drawing.Point(104, 230);
            this.tbCode.MaxLength = 30;
            this.tbCode.Name = "tbCode";
            this.tbCode.Size = new System.Drawing.Size(190, 20);
            this.tbCode.TabIndex = 2;
            this.tbCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.systemDateNCodeTextBox_KeyDown);
            // 
            // codeLabel
            // 
            this.codeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.codeLabel.Location = new System.Drawing.Point(9, 231);
            this.codeLabel.Name = "codeLabel";
            this.codeLabel.Size = new System.Drawing.Size(95, 19);
            this.codeLabel.TabIndex = 1;
            this.codeLabel.Text = "Код карточки:";
            // 
            // lookForButton
            // 
            this.lookForButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lookForButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lookForButton.Location = new System.Drawing.Point(339, 226);
            this.lookForButton.Name = "lookForButton";
            this.lookForButton.Size = new System.Drawing.Size(80, 27);
            this.lookForButton.TabIndex = 3;
            this.lookForButton.Text = "Искать";
            this.lookForButton.Click += new System.EventHandler(this.lookForButton_Click);
            // 
            // loadedRecordsTextBox
            // 
            this.loadedRecordsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.loadedRecordsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.loadedRecordsTextBox.Enabled = false;
            this.loadedRecordsTextBox.Location = new System.Drawing.Point(73, 6);
            this.loadedRecordsTextBox.MaxLength = 8;
            this.loadedRecordsTextBox.Name = "loadedRecordsTextBox";
            this.loadedRecordsTextBox.Size = new System.Drawing.Size(88, 20);
            this.loadedRecordsTextBox.TabIndex = 1;
            this.loadedRecordsTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.countRecordsTextBox_KeyDown);
            this.loadedRecordsTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.countRecordsTextBox_KeyPress);
            // 
            // loadedRecordsLabel
            // 
            this.loadedRecordsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.loadedRecordsLabel.ForeColor = System.Drawing.Color.Red;
            this.loadedRecordsLabel.Location = new System.Drawing.Point(3, 8);
            this.loadedRecordsLabel.Name = "loadedRecordsLabel";
            this.loadedRecordsLabel.Size = new System.Drawing.Size(70, 15);
            this.loadedRecordsLabel.TabIndex = 0;
            this.loadedRecordsLabel.Text = "Выведено";
            // 
            // recordsLabel
            // 
            this.recordsLabel.ForeColor = System.Drawing.Color.Red;
            this.recordsLabel.Location = new System.Drawing.Point(163, 6);
            this.recordsLabel.Name = "recordsLabel";
            this.recordsLabel.Size = new System.Drawing.Size(78, 18);
            this.recordsLabel.TabIndex = 2;
            this.recordsLabel.Text = "карточек из ";
            // 
            // infoQuantitypanel
            // 
            this.infoQuantitypanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.infoQuantitypanel.Controls.Add(this.totalQuantityTextBox);
            this.infoQuantitypanel.Controls.Add(this.totalQuantityLabel);
            this.infoQuantitypanel.Controls.Add(this.loadedRecordsLabel);
            this.infoQuantitypanel.Controls.Add(this.loadedRecordsTextBox);
            this.infoQuantitypanel.Controls.Add(this.recordsLabel);
            this.infoQuantitypanel.Location = new System.Drawing.Point(12, 296);
            this.infoQuantitypanel.Name = "infoQuantitypanel";
            this.infoQuantitypanel.Size = new System.Drawing.Size(411, 32);
            this.infoQuantitypanel.TabIndex = 7;
            // 
            // totalQuantityTextBox
            // 
            this.totalQuantityTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.totalQuantityTextBox.Enabled = false;
            this.totalQuantityTextBox.Location = new System.Drawing.Point(244, 6);
            this.totalQuantityTextBox.Name = "totalQuantityTextBox";
            this.totalQuantityTextBox.Size = new System.Drawing.Size(88, 20);
            this.totalQuantityTextBox.TabIndex = 3;
            // 
            // totalQuantityLabel
            // 
            this.totalQuantityLabel.ForeColor = System.Drawing.Color.Red;
            this.totalQuantityLabel.Location = new System.Drawing.Point(335, 7);
            this.totalQuantityLabel.Name = "totalQuantityLabel";
            this.totalQuantityLabel.Size = new System.Drawing.Size(69, 18);
            this.totalQuantityLabel.TabIndex = 4;
            this.totalQuantityLabel.Text = "доступных";
            // 
            // cbClient
            // 
            this.cbClient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbClient.AutoSize = true;
            this.cbClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbClient.Location = new System.Drawing.Point(15, 264);
            this.cbClient.Name = "cbClient";
            this.cbClient.Size = new System.Drawing.Size(66, 19);
            this.cbClient.TabIndex = 4;
            this.cbClient.Text = "Клиент";
            this.cbClient.UseVisualStyleBackColor = true;
            this.cbClient.CheckedChanged += new System.EventHandler(this.cbClient_CheckedChanged);
            // 
            // tbClient
            // 
            this.tbClient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbClient.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbClient.Enabled = false;
            this.tbClient.Location = new System.Drawing.Point(104, 265);
            this.tbClient.MaxLength = 30;
            this.tbClient.Name = "tbClient";
            this.tbClient.Size = new System.Drawing.Size(190, 20);
            this.tbClient.TabIndex = 5;
            // 
            // btnClient
            // 
            this.btnClient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClient.Enabled = false;
            this.btnClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClient.Location = new System.Drawing.Point(339, 259);
            this.btnClient.Name = "btnClient";
            this.btnClient.Size = new System.Drawing.Size(80, 31);
            this.btnClient.TabIndex = 6;
            this.btnClient.Text = "...";
            this.btnClient.Click += new System.EventHandler(this.btnClient_Click);
            // 
            // DCardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(684, 400);
            this.Controls.Add(this.btnClient);
            this.Controls.Add(this.infoQuantitypanel);
            this.Controls.Add(this.tbClient);
            this.Controls.Add(this.cbClient);
            this.Controls.Add(this.lookForButton);
            this.Controls.Add(this.codeLabel);
            this.Controls.Add(this.tbCode);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(600, 440);
            this.Name = "DCardForm";
            this.Text = "Дисконтные карточки";
            this.Load += new System.EventHandler(this.DCardForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DCardForm_Closing);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dischargeCardsDataGrid)).EndInit();
            this.actionGroupBox.ResumeLayout(false);
            this.infoQuantitypanel.ResumeLayout(false);
            this.infoQuantitypanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox infoGroupBox;
        private System.Windows.Forms.DataGrid dischargeCardsDataGrid;
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button restoreButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Label codeLabel;
        private System.Windows.Forms.TextBox tbCode;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button showHideDeletedButton;
        private System.Windows.Forms.Button modifyButton;
        private System.Windows.Forms.Button lookForButton;
        private System.Windows.Forms.Label loadedRecordsLabel;
        private System.Windows.Forms.MenuItem addMenuItem;
        private System.Windows.Forms.MenuItem deleteMenuItem;
        private System.Windows.Forms.MenuItem modifyMenuItem;
        private System.Windows.Forms.MenuItem sDiscChargeCardActionSeparatorMenuItem;
        private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
        private System.Windows.Forms.MenuItem restoreMenuItem;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.Label recordsLabel;
        private System.Windows.Forms.Panel infoQuantitypanel;
        private System.Windows.Forms.Label totalQuantityLabel;
        private System.Windows.Forms.TextBox loadedRecordsTextBox;
        private System.Windows.Forms.TextBox totalQuantityTextBox;
        private System.Windows.Forms.CheckBox cbClient;
        private System.Windows.Forms.TextBox tbClient;
        private System.Windows.Forms.Button btnClient;

    }
}
