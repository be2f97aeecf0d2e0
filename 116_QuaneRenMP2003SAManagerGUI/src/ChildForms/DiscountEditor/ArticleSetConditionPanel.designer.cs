namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor
{
    partial class ArticleSetConditionPanel
    {
        /// <summary>
        /// Необходимая переменная конструктора.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArticleSetConditionPanel));
            this.dgvSubSet = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.subSetBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dgvArt = new System.Windows.Forms.DataGridView();
            this.convertedArtCoefficientDataGridViewTextBoxColumn = new QuaneRen.MP2003.Globals.Forms.DataGridViewQuantityColumn();
            this.artNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.articlesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.btnDeleteSubSet = new System.Windows.Forms.Button();
            this.btnAddSubSet = new System.Windows.Forms.Button();
            this.btnDeleteArt = new System.Windows.Forms.Button();
            this.btnAddArt = new System.Windows.Forms.Button();
            this.cbSubSetType = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.tbArtSetCoeffitient = new QuaneRen.MP2003.Globals.Forms.QuantityTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.rbTypeArt = new System.Windows.Forms.RadioButton();
            this.rbTypeGroup = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSubSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.subSetBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvArt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.articlesBindingSource)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvSubSet
            // 
            this.dgvSubSet.AllowUserToAddRows = false;
            this.dgvSubSet.AllowUserToDeleteRows = false;
            this.dgvSubSet.AllowUserToResizeRows = false;
            this.dgvSubSet.AutoGenerateColumns = false;
            this.dgvSubSet.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSubSet.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn});
            this.dgvSubSet.DataSource = this.subSetBindingSource;
            this.dgvSubSet.Location = new System.Drawing.Point(3, 3);
            this.dgvSubSet.MultiSelect = false;
            this.dgvSubSet.Name = "dgvSubSet";
            this.dgvSubSet.ReadOnly = true;
            this.dgvSubSet.RowHeadersVisible = false;
            this.dgvSubSet.Size = new System.Drawing.Size(98, 117);
            this.dgvSubSet.TabIndex = 0;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Наименование";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // subSetBindingSource
            // 
            this.subSetBindingSource.DataSource = typeof(QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode.ArticleSubSet);
            this.subSetBindingSource.CurrentChanged += new System.EventHandler(this.subSetBindingSource_CurrentChanged);
            // 
            // dgvArt
            // 
            this.dgvArt.AllowUserToAddRows = false;
            this.dgvArt.AllowUserToDeleteRows = false;
            this.dgvArt.AllowUserToResizeRows = false;
            this.dgvArt.AutoGenerateColumns = false;
            this.dgvArt.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvArt.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.convertedArtCoefficientDataGridViewTextBoxColumn,
            this.artNameDataGridViewTextBoxColumn});
            this.dgvArt.DataSource = this.articlesBindingSource;
            this.dgvArt.Location = new System.Drawing.Point(195, 3);
            this.dgvArt.MultiSelect = false;
            this.dgvArt.Name = "dgvArt";
            this.dgvArt.RowHeadersVisible = false;
            this.dgvArt.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvArt.Size = new System.Drawing.Size(194, 117);
            this.dgvArt.TabIndex = 7;
            // 
            // convertedArtCoefficientDataGridViewTextBoxColumn
            // 
            this.convertedArtCoefficientDataGridViewTextBoxColumn.DataPropertyName = "ConvertedArtCoefficient";
            this.convertedArtCoefficientDataGridViewTextBoxColumn.FillWeight = 50F;
            this.convertedArtCoefficientDataGridViewTextBoxColumn.HeaderText = "Коэфф.";
            this.convertedArtCoefficientDataGridViewTextBoxColumn.Name = "convertedArtCoefficientDataGridViewTextBoxColumn";
            this.convertedArtCoefficientDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.convertedArtCoefficientDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.convertedArtCoefficientDataGridViewTextBoxColumn.Width = 50;
            // 
            // artNameDataGridViewTextBoxColumn
            // 
            this.artNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.artNameDataGridViewTextBoxColumn.DataPropertyName = "ArtName";
            this.artNameDataGridViewTextBoxColumn.HeaderText = "Имя";
            this.artNameDataGridViewTextBoxColumn.Name = "artNameDataGridViewTextBoxColumn";
            this.artNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // articlesBindingSource
            // 
            this.articlesBindingSource.DataMember = "Articles";
            this.articlesBindingSource.DataSource = this.subSetBindingSource;
            this.articlesBindingSource.CurrentItemChanged += new System.EventHandler(this.articlesBindingSource_CurrentItemChanged);
            // 
            // btnDeleteSubSet
            // 
            this.btnDeleteSubSet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSubSet.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteSubSet.Image")));
            this.btnDeleteSubSet.Location = new System.Drawing.Point(145, 97);
            this.btnDeleteSubSet.Name = "btnDeleteSubSet";
            this.btnDeleteSubSet.Size = new System.Drawing.Size(37, 23);
            this.btnDeleteSubSet.TabIndex = 6;
            this.btnDeleteSubSet.UseVisualStyleBackColor = true;
            this.btnDeleteSubSet.Click += new System.EventHandler(this.btnDeleteSubSet_Click);
            // 
            // btnAddSubSet
            // 
            this.btnAddSubSet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSubSet.Image = ((System.Drawing.Image)(resources.GetObject("btnAddSubSet.Image")));
            this.btnAddSubSet.Location = new System.Drawing.Point(104, 97);
            this.btnAddSubSet.Name = "btnAddSubSet";
            this.btnAddSubSet.Size = new System.Drawing.Size(37, 23);
            this.btnAddSubSet.TabIndex = 5;
            this.btnAddSubSet.UseVisualStyleBackColor = true;
            this.btnAddSubSet.Click += new System.EventHandler(this.btnAddSubSet_Click);
            // 
            // btnDeleteArt
            // 
            this.btnDeleteArt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteArt.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteArt.Image")));
            this.btnDeleteArt.Location = new System.Drawing.Point(433, 97);
            this.btnDeleteArt.Name = "btnDeleteArt";
            this.btnDeleteArt.Size = new System.Drawing.Size(37, 23);
            this.btnDeleteArt.TabIndex = 10;
            this.btnDeleteArt.UseVisualStyleBackColor = true;
            this.btnDeleteArt.Click += new System.EventHandler(this.btnDeleteArt_Click);
            // 
            // btnAddArt
            // 
            this.btnAddArt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddArt.Image = ((System.Drawing.Image)(resources.GetObject("btnAddArt.Image")));
            this.btnAddArt.Location = new System.Drawing.Point(392, 97);
            this.btnAddArt.Name = "btnAddArt";
            this.btnAddArt.Size = new System.Drawing.Size(37, 23);
            this.btnAddArt.TabIndex = 9;
            this.btnAddArt.UseVisualStyleBackColor = true;
            this.btnAddArt.Click += new System.EventHandler(this.btnAddArt_Click);
            // 
            // cbSubSetType
            // 
            this.cbSubSetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSubSetType.FormattingEnabled = true;
            this.cbSubSetType.Location = new System.Drawing.Point(105, 20);
            this.cbSubSetType.Name = "cbSubSetType";
            this.cbSubSetType.Size = new System.Drawing.Size(84, 21);
            this.cbSubSetType.TabIndex = 2;
            this.cbSubSetType.SelectionChangeCommitted += new System.EventHandler(this.cbSubSetType_SelectionChangeCommitted);
            // 
            // tbArtSetCoeffitient
            // 
            this.tbArtSetCoeffitient.Location = new System.Drawing.Point(105, 65);
            this.tbArtSetCoeffitient.Name = "tbArtSetCoeffitient";
            this.tbArtSetCoeffitient.Quantity = ((QuaneRen.Globals.Units.Quantity)(resources.GetObject("tbArtSetCoeffitient.Quantity")));
            this.tbArtSetCoeffitient.Size = new System.Drawing.Size(84, 20);
            this.tbArtSetCoeffitient.TabIndex = 4;
            this.tbArtSetCoeffitient.Text = "0,000";
            this.tbArtSetCoeffitient.TextChanged += new System.EventHandler(this.tbArtSetCoeffitient_TextChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(102, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Тип вхождения:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(102, 47);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(84, 17);
            this.label4.TabIndex = 3;
            this.label4.Text = "Коэффициент:";
            // 
            // rbTypeArt
            // 
            this.rbTypeArt.AutoSize = true;
            this.rbTypeArt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbTypeArt.Location = new System.Drawing.Point(7, 19);
            this.rbTypeArt.Name = "rbTypeArt";
            this.rbTypeArt.Size = new System.Drawing.Size(59, 19);
            this.rbTypeArt.TabIndex = 0;
            this.rbTypeArt.TabStop = true;
            this.rbTypeArt.Text = "Товар";
            this.rbTypeArt.UseVisualStyleBackColor = true;
            // 
            // rbTypeGroup
            // 
            this.rbTypeGroup.AutoSize = true;
            this.rbTypeGroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbTypeGroup.Location = new System.Drawing.Point(7, 42);
            this.rbTypeGroup.Name = "rbTypeGroup";
            this.rbTypeGroup.Size = new System.Drawing.Size(64, 19);
            this.rbTypeGroup.TabIndex = 1;
            this.rbTypeGroup.TabStop = true;
            this.rbTypeGroup.Text = "Группа";
            this.rbTypeGroup.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbTypeArt);
            this.groupBox1.Controls.Add(this.rbTypeGroup);
            this.groupBox1.DataBindings.Add(new System.Windows.Forms.Binding("Tag", this.articlesBindingSource, "CodeType", true));
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox1.Location = new System.Drawing.Point(392, -1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(78, 85);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Тип";
            // 
            // ArticleSetConditionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbArtSetCoeffitient);
            this.Controls.Add(this.cbSubSetType);
            this.Controls.Add(this.btnAddArt);
            this.Controls.Add(this.btnDeleteArt);
            this.Controls.Add(this.btnAddSubSet);
            this.Controls.Add(this.btnDeleteSubSet);
            this.Controls.Add(this.dgvArt);
            this.Controls.Add(this.dgvSubSet);
            this.Name = "ArticleSetConditionPanel";
            this.Size = new System.Drawing.Size(477, 271);
            ((System.ComponentModel.ISupportInitialize)(this.dgvSubSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.subSetBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvArt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.articlesBindingSource)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BindingGroupBox bindingGroupBox;
        private System.Windows.Forms.DataGridView dgvSubSet;
        private System.Windows.Forms.DataGridView dgvArt;
        private System.Windows.Forms.Button btnAddSubSet;
        private System.Windows.Forms.Button btnDeleteArt;
        private System.Windows.Forms.Button btnAddArt;        
        private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cbSubSetType;
        private QuaneRen.MP2003.Globals.Forms.QuantityTextBox tbArtSetCoeffitient;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnDeleteSubSet;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.BindingSource subSetBindingSource;
        private System.Windows.Forms.BindingSource articlesBindingSource;
        private QuaneRen.MP2003.Globals.Forms.DataGridViewQuantityColumn convertedArtCoefficientDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn artNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.RadioButton rbTypeArt;
        private System.Windows.Forms.RadioButton rbTypeGroup;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
