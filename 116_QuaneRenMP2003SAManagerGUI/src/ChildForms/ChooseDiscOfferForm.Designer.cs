namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
  partial class ChooseDiscOfferForm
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
      this.actionGroupBox = new System.Windows.Forms.GroupBox();
      this.btnCancel = new System.Windows.Forms.Button();
      this.okButton = new System.Windows.Forms.Button();
      this.infoGroupBox = new System.Windows.Forms.GroupBox();
      this.dgvDiscountArt = new System.Windows.Forms.DataGridView();
      this.DiscountArtIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.DiscountArtNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.actionGroupBox.SuspendLayout();
      this.infoGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvDiscountArt)).BeginInit();
      this.SuspendLayout();
      // 
      // actionGroupBox
      // 
      this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.actionGroupBox.Controls.Add(this.btnCancel);
      this.actionGroupBox.Controls.Add(this.okButton);
      this.actionGroupBox.Location = new System.Drawing.Point(3, 224);
      this.actionGroupBox.Name = "actionGroupBox";
      this.actionGroupBox.Size = new System.Drawing.Size(366, 56);
      this.actionGroupBox.TabIndex = 3;
      this.actionGroupBox.TabStop = false;
      this.actionGroupBox.Text = "Действия";
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnCancel.Location = new System.Drawing.Point(264, 20);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(88, 23);
      this.btnCancel.TabIndex = 1;
      this.btnCancel.Text = "Отменить";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // okButton
      // 
      this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.okButton.Location = new System.Drawing.Point(171, 20);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(88, 23);
      this.okButton.TabIndex = 0;
      this.okButton.Text = "Выбрать";
      this.okButton.Click += new System.EventHandler(this.okButton_Click);
      // 
      // infoGroupBox
      // 
      this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.infoGroupBox.Controls.Add(this.dgvDiscountArt);
      this.infoGroupBox.Location = new System.Drawing.Point(3, 3);
      this.infoGroupBox.Name = "infoGroupBox";
      this.infoGroupBox.Size = new System.Drawing.Size(366, 220);
      this.infoGroupBox.TabIndex = 2;
      this.infoGroupBox.TabStop = false;
      this.infoGroupBox.Text = "Информация";
      // 
      // dgvDiscountArt
      // 
      this.dgvDiscountArt.AllowUserToAddRows = false;
      this.dgvDiscountArt.AllowUserToDeleteRows = false;
      this.dgvDiscountArt.AllowUserToResizeRows = false;
      this.dgvDiscountArt.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgvDiscountArt.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DiscountArtIdColumn,
            this.DiscountArtNameColumn});
      this.dgvDiscountArt.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgvDiscountArt.Location = new System.Drawing.Point(3, 16);
      this.dgvDiscountArt.Name = "dgvDiscountArt";
      this.dgvDiscountArt.ReadOnly = true;
      this.dgvDiscountArt.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
      this.dgvDiscountArt.RowHeadersVisible = false;
      this.dgvDiscountArt.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.dgvDiscountArt.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvDiscountArt.ShowCellErrors = false;
      this.dgvDiscountArt.ShowCellToolTips = false;
      this.dgvDiscountArt.ShowEditingIcon = false;
      this.dgvDiscountArt.ShowRowErrors = false;
      this.dgvDiscountArt.Size = new System.Drawing.Size(360, 201);
      this.dgvDiscountArt.TabIndex = 0;
      this.dgvDiscountArt.DoubleClick += new System.EventHandler(this.dgvDiscountArt_DoubleClick);
      // 
      // DiscountArtIdColumn
      // 
      this.DiscountArtIdColumn.Frozen = true;
      this.DiscountArtIdColumn.HeaderText = "Id";
      this.DiscountArtIdColumn.Name = "DiscountArtIdColumn";
      this.DiscountArtIdColumn.ReadOnly = true;
      this.DiscountArtIdColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      // 
      // DiscountArtNameColumn
      // 
      this.DiscountArtNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.DiscountArtNameColumn.HeaderText = "Имя скидки";
      this.DiscountArtNameColumn.Name = "DiscountArtNameColumn";
      this.DiscountArtNameColumn.ReadOnly = true;
      // 
      // ChooseDiscOfferForm
      // 
      this.AcceptButton = this.okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(372, 282);
      this.Controls.Add(this.actionGroupBox);
      this.Controls.Add(this.infoGroupBox);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ChooseDiscOfferForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "Выбор скидки по товарам";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChooseDiscountArtForm_FormClosing);
      this.Load += new System.EventHandler(this.ChooseDiscountArtForm_Load);
      this.actionGroupBox.ResumeLayout(false);
      this.infoGroupBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dgvDiscountArt)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox actionGroupBox;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.GroupBox infoGroupBox;
    private System.Windows.Forms.DataGridView dgvDiscountArt;
    private System.Windows.Forms.DataGridViewTextBoxColumn DiscountArtIdColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn DiscountArtNameColumn;
  }
}
