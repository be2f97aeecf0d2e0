namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    partial class UpdateBinaryDataForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.pnlValue = new System.Windows.Forms.Panel();
            this.pnlFastReportValue = new System.Windows.Forms.Panel();
            this.btnLoadFastReport = new System.Windows.Forms.Button();
            this.btnSaveFastReport = new System.Windows.Forms.Button();
            this.btnEditFastReport = new System.Windows.Forms.Button();
            this.pnlImageValue = new System.Windows.Forms.Panel();
            this.lblPicture = new System.Windows.Forms.PictureBox();
            this.btnChoosePicture = new System.Windows.Forms.Button();
            this.pnlTemplateValue = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cbUsePicture = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.stringNameTextBox = new System.Windows.Forms.TextBox();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.pnlFileValue = new System.Windows.Forms.Panel();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.gbValueDataType = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.infoGroupBox.SuspendLayout();
            this.pnlValue.SuspendLayout();
            this.pnlFastReportValue.SuspendLayout();
            this.pnlImageValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lblPicture)).BeginInit();
            this.pnlTemplateValue.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.pnlFileValue.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.pnlValue);
            this.infoGroupBox.Controls.Add(this.label2);
            this.infoGroupBox.Controls.Add(this.gbValueDataType);
            this.infoGroupBox.Controls.Add(this.cbUsePicture);
            this.infoGroupBox.Controls.Add(this.label1);
            this.infoGroupBox.Controls.Add(this.stringNameTextBox);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(290, 240);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // pnlValue
            // 
            this.pnlValue.Controls.Add(this.pnlFastReportValue);
            this.pnlValue.Controls.Add(this.pnlImageValue);
            this.pnlValue.Controls.Add(this.pnlTemplateValue);
            this.pnlValue.Controls.Add(this.pnlFileValue);
            this.pnlValue.Enabled = false;
            this.pnlValue.Location = new System.Drawing.Point(6, 93);
            this.pnlValue.Name = "pnlValue";
            this.pnlValue.Size = new System.Drawing.Size(278, 142);
            this.pnlValue.TabIndex = 31;
            // 
            // pnlFastReportValue
            // 
            this.pnlFastReportValue.Controls.Add(this.btnLoadFastReport);
            this.pnlFastReportValue.Controls.Add(this.btnSaveFastReport);
            this.pnlFastReportValue.Controls.Add(this.btnEditFastReport);
            this.pnlFastReportValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFastReportValue.Location = new System.Drawing.Point(0, 0);
            this.pnlFastReportValue.Name = "pnlFastReportValue";
            this.pnlFastReportValue.Size = new System.Drawing.Size(278, 142);
            this.pnlFastReportValue.TabIndex = 23;
            // 
            // btnLoadFastReport
            // 
            this.btnLoadFastReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLoadFastReport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnLoadFastReport.Location = new System.Drawing.Point(5, 71);
            this.btnLoadFastReport.Name = "btnLoadFastReport";
            this.btnLoadFastReport.Size = new System.Drawing.Size(140, 32);
            this.btnLoadFastReport.TabIndex = 5;
            this.btnLoadFastReport.Text = "Загрузить из файла";
            this.btnLoadFastReport.Click += new System.EventHandler(this.btnLoadFastReport_Click);
            // 
            // btnSaveFastReport
            // 
            this.btnSaveFastReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveFastReport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSaveFastReport.Location = new System.Drawing.Point(5, 37);
            this.btnSaveFastReport.Name = "btnSaveFastReport";
            this.btnSaveFastReport.Size = new System.Drawing.Size(140, 32);
            this.btnSaveFastReport.TabIndex = 4;
            this.btnSaveFastReport.Text = "Сохранить в файл";
            this.btnSaveFastReport.Click += new System.EventHandler(this.btnSaveFastReport_Click);
            // 
            // btnEditFastReport
            // 
            this.btnEditFastReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditFastReport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnEditFastReport.Location = new System.Drawing.Point(5, 3);
            this.btnEditFastReport.Name = "btnEditFastReport";
            this.btnEditFastReport.Size = new System.Drawing.Size(139, 32);
            this.btnEditFastReport.TabIndex = 2;
            this.btnEditFastReport.Text = "Редактировать...";
            this.btnEditFastReport.Click += new System.EventHandler(this.btnEditFastReport_Click);
            // 
            // pnlImageValue
            // 
            this.pnlImageValue.Controls.Add(this.lblPicture);
            this.pnlImageValue.Controls.Add(this.btnChoosePicture);
            this.pnlImageValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlImageValue.Location = new System.Drawing.Point(0, 0);
            this.pnlImageValue.Name = "pnlImageValue";
            this.pnlImageValue.Size = new System.Drawing.Size(278, 142);
            this.pnlImageValue.TabIndex = 22;
            // 
            // lblPicture
            // 
            this.lblPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.lblPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblPicture.Location = new System.Drawing.Point(3, 3);
            this.lblPicture.Name = "lblPicture";
            this.lblPicture.Size = new System.Drawing.Size(271, 105);
            this.lblPicture.TabIndex = 21;
            this.lblPicture.TabStop = false;
            // 
            // btnChoosePicture
            // 
            this.btnChoosePicture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnChoosePicture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChoosePicture.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F);
            this.btnChoosePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnChoosePicture.Location = new System.Drawing.Point(221, 114);
            this.btnChoosePicture.Name = "btnChoosePicture";
            this.btnChoosePicture.Size = new System.Drawing.Size(53, 23);
            this.btnChoosePicture.TabIndex = 10;
            this.btnChoosePicture.Text = "...";
            this.btnChoosePicture.Click += new System.EventHandler(this.btnChoosePicture_Click);
            // 
            // pnlTemplateValue
            // 
            this.pnlTemplateValue.Controls.Add(this.button1);
            this.pnlTemplateValue.Controls.Add(this.button2);
            this.pnlTemplateValue.Controls.Add(this.button3);
            this.pnlTemplateValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTemplateValue.Location = new System.Drawing.Point(0, 0);
            this.pnlTemplateValue.Name = "pnlTemplateValue";
            this.pnlTemplateValue.Size = new System.Drawing.Size(278, 142);
            this.pnlTemplateValue.TabIndex = 24;
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button1.Location = new System.Drawing.Point(5, 61);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(123, 23);
            this.button1.TabIndex = 5;
            this.button1.Text = "Загрузить из файла";
            this.button1.Click += new System.EventHandler(this.btnLoadFastReport_Click);
            // 
            // button2
            // 
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button2.Location = new System.Drawing.Point(5, 32);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(122, 23);
            this.button2.TabIndex = 4;
            this.button2.Text = "Сохранить в файл";
            this.button2.Click += new System.EventHandler(this.btnSaveFastReport_Click);
            // 
            // button3
            // 
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button3.Location = new System.Drawing.Point(5, 3);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(122, 23);
            this.button3.TabIndex = 2;
            this.button3.Text = "Редактировать...";
            this.button3.Click += new System.EventHandler(this.btnEditFastReport_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 19);
            this.label2.TabIndex = 30;
            this.label2.Text = "Тип:";
            // 
            // cbUsePicture
            // 
            this.cbUsePicture.AutoSize = true;
            this.cbUsePicture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbUsePicture.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbUsePicture.Location = new System.Drawing.Point(11, 70);
            this.cbUsePicture.Name = "cbUsePicture";
            this.cbUsePicture.Size = new System.Drawing.Size(74, 17);
            this.cbUsePicture.TabIndex = 9;
            this.cbUsePicture.Text = "Значение:";
            this.cbUsePicture.UseVisualStyleBackColor = true;
            this.cbUsePicture.CheckedChanged += new System.EventHandler(this.cbUsePicture_CheckedChanged);
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(8, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 17);
            this.label1.TabIndex = 20;
            this.label1.Text = "Имя:";
            // 
            // stringNameTextBox
            // 
            this.stringNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.stringNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.stringNameTextBox.Location = new System.Drawing.Point(96, 19);
            this.stringNameTextBox.MaxLength = 50;
            this.stringNameTextBox.Name = "stringNameTextBox";
            this.stringNameTextBox.Size = new System.Drawing.Size(184, 20);
            this.stringNameTextBox.TabIndex = 0;
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 241);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(290, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(193, 20);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(87, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.okButton.Location = new System.Drawing.Point(112, 20);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Принять";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // pnlFileValue
            // 
            this.pnlFileValue.Controls.Add(this.button4);
            this.pnlFileValue.Controls.Add(this.button5);
            this.pnlFileValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFileValue.Location = new System.Drawing.Point(0, 0);
            this.pnlFileValue.Name = "pnlFileValue";
            this.pnlFileValue.Size = new System.Drawing.Size(278, 142);
            this.pnlFileValue.TabIndex = 25;
            // 
            // button4
            // 
            this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button4.Location = new System.Drawing.Point(3, 37);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(140, 32);
            this.button4.TabIndex = 5;
            this.button4.Text = "Загрузить из файла";
            this.button4.Click += new System.EventHandler(this.btnLoadFile_Click);
            // 
            // button5
            // 
            this.button5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button5.Location = new System.Drawing.Point(3, 3);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(140, 32);
            this.button5.TabIndex = 4;
            this.button5.Text = "Сохранить в файл";
            this.button5.Click += new System.EventHandler(this.btnSaveFile_Click);
            // 
            // gbValueDataType
            // 
            this.gbValueDataType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbValueDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gbValueDataType.DropDownWidth = 228;
            this.gbValueDataType.Location = new System.Drawing.Point(96, 45);
            this.gbValueDataType.Name = "gbValueDataType";
            this.gbValueDataType.Size = new System.Drawing.Size(184, 21);
            this.gbValueDataType.TabIndex = 29;
            this.gbValueDataType.SelectedIndexChanged += new System.EventHandler(this.gbValueDataType_SelectedIndexChanged);
            // 
            // UpdateBinaryDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(298, 302);
            this.Controls.Add(this.infoGroupBox);
            this.Controls.Add(this.actionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateBinaryDataForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateBinaryDataForm_FormClosing);
            this.Load += new System.EventHandler(this.UpdateBinaryDataForm_Load);
            this.infoGroupBox.ResumeLayout(false);
            this.infoGroupBox.PerformLayout();
            this.pnlValue.ResumeLayout(false);
            this.pnlFastReportValue.ResumeLayout(false);
            this.pnlImageValue.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lblPicture)).EndInit();
            this.pnlTemplateValue.ResumeLayout(false);
            this.actionGroupBox.ResumeLayout(false);
            this.pnlFileValue.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox infoGroupBox;
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox stringNameTextBox;
        private System.Windows.Forms.PictureBox lblPicture;
        private System.Windows.Forms.Button btnChoosePicture;
        private System.Windows.Forms.CheckBox cbUsePicture;
        private System.Windows.Forms.Panel pnlValue;
        private System.Windows.Forms.Label label2;
        private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox gbValueDataType;
        private System.Windows.Forms.Panel pnlImageValue;
        private System.Windows.Forms.Panel pnlFastReportValue;
        private System.Windows.Forms.Button btnLoadFastReport;
        private System.Windows.Forms.Button btnSaveFastReport;
        private System.Windows.Forms.Button btnEditFastReport;
        private System.Windows.Forms.Panel pnlTemplateValue;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Panel pnlFileValue;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
    }
}
