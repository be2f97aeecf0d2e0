/*
 * Shows a read-only dialog with the details of one problem request on two tabs. On the first tab,
 * text boxes are bound to the request's properties through bindingSource. On the second tab, a
 * grid lists request.Items through itemsBindingSource. Only the constructor that takes a request
 * fills the bindings; the parameterless one leaves every field empty. The close button is also the
 * form's CancelButton, so Escape closes the dialog with DialogResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ClientFormDivision
{
    /// <summary>
    /// Представляет диалоговое окно с информацией о
    /// проблемной анкете
    /// </summary>		
    internal class ProblemRequestItemInfo : Form
    {
        /// <summary>
        /// Holds the request given to the constructor; stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private SAMClientFormProblemRequest request;
        /// <summary>
        /// Owns both binding sources, so disposing it in Dispose releases them.
        /// </summary>
        private IContainer components;
        private PictureBox pictureBox;
        private Button closeButton;
        private Label requestIdLabel;
        private Label systemIdLabel;
        private Label areaIdLabel;
        private Label itemsCountLabel;
        private Label creationTimeLabel;
        private Label problemTypeLabel;
        private Label parseTimeLabel;
        private TextBox systemIdTextBox;
        private TextBox areaIdTextBox;        
        private TextBox requestIdtextBox;
        private TextBox creationTimeTextBox;
        private TextBox itemsCountTextBox;
        private TextBox problemTypetextBox;
        private TextBox parseTimeTextBox;
        private TabControl tabControl;
        private TabPage infoPage;
        private TabPage itemsPage;
        private TextBox messageTextBox;
        private Label messageLabel;
        private DataGridView itemsDataGridView;
        /// <summary>
        /// The info-page bindings name properties such as SystemId and SAreaId as strings, so those
        /// names must stay in step with the request type.
        /// </summary>
        private BindingSource bindingSource;
        /// <summary>
        /// AutoGenerateColumns is off, so the grid shows only the ItemId and ItemValue of each
        /// item.
        /// </summary>
        private BindingSource itemsBindingSource;
        private DataGridViewTextBoxColumn requestTypeColumn;
        private DataGridViewTextBoxColumn descriptionColumn;
        private TextBox clientIdTextBox;
        private Label clientIdLabel;
        private TextBox clientFormIdTextBox;
        private Label clientFormIdLabel;

        /// <summary>
        /// Создаёт новый экземпляр класса <see cref="ProblemRequestItemInfo"/>.
        /// </summary>
        public ProblemRequestItemInfo()
        {
            // Creates the binding sources, which must exist before the other constructor assigns
            // their DataSource.
            InitializeComponent();
        }        

        /// <summary>
        /// Создаёт новый экземпляр класса <see cref="ProblemRequestItemInfo"/>.
        /// </summary>
        /// <param name="request">Запрос, по которому производится запись.</param>
        public ProblemRequestItemInfo(SAMClientFormProblemRequest request)
            : this()
        {
            if (request == null)
                throw new ArgumentNullException("request");

            this.request = request;
            // Assigning the source updates every bound text box at once.
            this.bindingSource.DataSource = request;
            this.itemsBindingSource.DataSource = request.Items;
        }  
      
        /// <summary>
        /// Освобождает все ресурсы, используемые <see cref="ProblemRequestItemInfo" />.
        /// </summary>
        /// <param name="disposing">Значение <b>true</b> позволяет освободить как
        /// управляемые, так и неуправляемые ресурсы, <b>false</b> - только неуправляемые.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProblemRequestItemInfo));
            this.requestIdLabel = new System.Windows.Forms.Label();
            this.systemIdLabel = new System.Windows.Forms.Label();
            this.areaIdLabel = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.closeButton = new System.Windows.Forms.Button();
            this.creationTimeLabel = new System.Windows.Forms.Label();
            this.itemsCountLabel = new System.Windows.Forms.Label();
            this.problemTypeLabel = new System.Windows.Forms.Label();
            this.parseTimeLabel = new System.Windows.Forms.Label();
            this.systemIdTextBox = new System.Windows.Forms.TextBox();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.areaIdTextBox = new System.Windows.Forms.TextBox();            
            this.requestIdtextBox = new System.Windows.Forms.TextBox();
            this.creationTimeTextBox = new System.Windows.Forms.TextBox();
            this.itemsCountTextBox = new System.Windows.Forms.TextBox();
            this.problemTypetextBox = new System.Windows.Forms.TextBox();
            this.parseTimeTextBox = new System.Windows.Forms.TextBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.infoPage = new System.Windows.Forms.TabPage();
            this.messageTextBox = new System.Windows.Forms.TextBox();
            this.messageLabel = new System.Windows.Forms.Label();
            this.itemsPage = new System.Windows.Forms.TabPage();
            this.itemsDataGridView = new System.Windows.Forms.DataGridView();
            this.itemsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.requestTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clientFormIdTextBox = new System.Windows.Forms.TextBox();
            this.clientFormIdLabel = new System.Windows.Forms.Label();
            this.clientIdTextBox = new System.Windows.Forms.TextBox();
            this.clientIdLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.tabControl.SuspendLayout();
            this.infoPage.SuspendLayout();
            this.itemsPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.itemsDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // requestIdLabel
            // 
            this.requestIdLabel.Location = new System.Drawing.Point(53, 66);
            this.requestIdLabel.Name = "requestIdLabel";
            this.requestIdLabel.Size = new System.Drawing.Size(145, 13);
            this.requestIdLabel.TabIndex = 5;
            this.requestIdLabel.Text = "Идентификатор заявки:";
            this.requestIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // systemIdLabel
            // 
            this.systemIdLabel.Location = new System.Drawing.Point(60, 40);
            this.systemIdLabel.Name = "systemIdLabel";
            this.systemIdLabel.Size = new System.Drawing.Size(138, 13);
            this.systemIdLabel.TabIndex = 3;
            this.systemIdLabel.Text = "Идентификатор системы:";
            this.systemIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // areaIdLabel
            // 
            this.areaIdLabel.Location = new System.Drawing.Point(83, 14);
            this.areaIdLabel.Name = "areaIdLabel";
            this.areaIdLabel.Size = new System.Drawing.Size(115, 13);
            this.areaIdLabel.TabIndex = 1;
            this.areaIdLabel.Text = "Идентификатор т.п.:";
            this.areaIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pictureBox
            // 
            this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
            this.pictureBox.Location = new System.Drawing.Point(6, 15);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(48, 48);
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(332, 455);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 1;
            this.closeButton.Text = "Закрыть";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // creationTimeLabel
            // 
            this.creationTimeLabel.Location = new System.Drawing.Point(53, 144);
            this.creationTimeLabel.Name = "creationTimeLabel";
            this.creationTimeLabel.Size = new System.Drawing.Size(145, 13);
            this.creationTimeLabel.TabIndex = 9;
            this.creationTimeLabel.Text = "Время создания заявки:";
            this.creationTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // itemsCountLabel
            // 
            this.itemsCountLabel.Location = new System.Drawing.Point(6, 170);
            this.itemsCountLabel.Name = "itemsCountLabel";
            this.itemsCountLabel.Size = new System.Drawing.Size(192, 13);
            this.itemsCountLabel.TabIndex = 11;
            this.itemsCountLabel.Text = "Количество элементов заявки:";
            this.itemsCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // problemTypeLabel
            // 
            this.problemTypeLabel.Location = new System.Drawing.Point(234, 229);
            this.problemTypeLabel.Name = "problemTypeLabel";
            this.problemTypeLabel.Size = new System.Drawing.Size(145, 13);
            this.problemTypeLabel.TabIndex = 15;
            this.problemTypeLabel.Text = "Тип проблемы:";
            this.problemTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // parseTimeLabel
            // 
            this.parseTimeLabel.Location = new System.Drawing.Point(53, 196);
            this.parseTimeLabel.Name = "parseTimeLabel";
            this.parseTimeLabel.Size = new System.Drawing.Size(145, 13);
            this.parseTimeLabel.TabIndex = 13;
            this.parseTimeLabel.Text = "Время обработки:";
            this.parseTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // systemIdTextBox
            // 
            this.systemIdTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "SystemId", true));
            this.systemIdTextBox.Location = new System.Drawing.Point(204, 37);
            this.systemIdTextBox.Name = "systemIdTextBox";
            this.systemIdTextBox.ReadOnly = true;
            this.systemIdTextBox.Size = new System.Drawing.Size(172, 20);
            this.systemIdTextBox.TabIndex = 4;
            // 
            // areaIdTextBox
            // 
            this.areaIdTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "SAreaId", true));
            this.areaIdTextBox.Location = new System.Drawing.Point(204, 11);
            this.areaIdTextBox.Name = "areaIdTextBox";
            this.areaIdTextBox.ReadOnly = true;
            this.areaIdTextBox.Size = new System.Drawing.Size(172, 20);
            this.areaIdTextBox.TabIndex = 2;            
            // 
            // requestIdtextBox
            // 
            this.requestIdtextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "ClientFormResultId", true));
            this.requestIdtextBox.Location = new System.Drawing.Point(204, 63);
            this.requestIdtextBox.Name = "requestIdtextBox";
            this.requestIdtextBox.ReadOnly = true;
            this.requestIdtextBox.Size = new System.Drawing.Size(172, 20);
            this.requestIdtextBox.TabIndex = 6;
            // 
            // creationTimeTextBox
            // 
            this.creationTimeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "CreateTimeString", true));
            this.creationTimeTextBox.Location = new System.Drawing.Point(204, 141);
            this.creationTimeTextBox.Name = "creationTimeTextBox";
            this.creationTimeTextBox.ReadOnly = true;
            this.creationTimeTextBox.Size = new System.Drawing.Size(172, 20);
            this.creationTimeTextBox.TabIndex = 10;
            // 
            // itemsCountTextBox
            // 
            this.itemsCountTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "ItemsCount", true));
            this.itemsCountTextBox.Location = new System.Drawing.Point(204, 167);
            this.itemsCountTextBox.Name = "itemsCountTextBox";
            this.itemsCountTextBox.ReadOnly = true;
            this.itemsCountTextBox.Size = new System.Drawing.Size(172, 20);
            this.itemsCountTextBox.TabIndex = 12;
            // 
            // problemTypetextBox
            // 
            this.problemTypetextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "ProblemTypeDescription", true));
            this.problemTypetextBox.Location = new System.Drawing.Point(9, 245);
            this.problemTypetextBox.Multiline = true;
            this.problemTypetextBox.Name = "problemTypetextBox";
            this.problemTypetextBox.ReadOnly = true;
            this.problemTypetextBox.Size = new System.Drawing.Size(370, 45);
            this.problemTypetextBox.TabIndex = 16;            
            // 
            // parseTimeTextBox
            // 
            this.parseTimeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "ParseTimeString", true));
            this.parseTimeTextBox.Location = new System.Drawing.Point(204, 193);
            this.parseTimeTextBox.Name = "parseTimeTextBox";
            this.parseTimeTextBox.ReadOnly = true;
            this.parseTimeTextBox.Size = new System.Drawing.Size(172, 20);
            this.parseTimeTextBox.TabIndex = 14;            
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.infoPage);
            this.tabControl.Controls.Add(this.itemsPage);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(395, 437);
            this.tabControl.TabIndex = 0;
            // 
            // infoPage
            // 
            this.infoPage.Controls.Add(this.clientIdTextBox);
            this.infoPage.Controls.Add(this.clientIdLabel);
            this.infoPage.Controls.Add(this.clientFormIdTextBox);
            this.infoPage.Controls.Add(this.clientFormIdLabel);
            this.infoPage.Controls.Add(this.messageTextBox);
            this.infoPage.Controls.Add(this.messageLabel);
            this.infoPage.Controls.Add(this.parseTimeTextBox);
            this.infoPage.Controls.Add(this.pictureBox);
            this.infoPage.Controls.Add(this.problemTypetextBox);
            this.infoPage.Controls.Add(this.areaIdLabel);
            this.infoPage.Controls.Add(this.itemsCountTextBox);
            this.infoPage.Controls.Add(this.systemIdLabel);
            this.infoPage.Controls.Add(this.creationTimeTextBox);
            this.infoPage.Controls.Add(this.requestIdLabel);
            this.infoPage.Controls.Add(this.requestIdtextBox);
            this.infoPage.Controls.Add(this.creationTimeLabel);
            this.infoPage.Controls.Add(this.areaIdTextBox);
            this.infoPage.Controls.Add(this.itemsCountLabel);
            this.infoPage.Controls.Add(this.systemIdTextBox);
            this.infoPage.Controls.Add(this.problemTypeLabel);
            this.infoPage.Controls.Add(this.parseTimeLabel);
            this.infoPage.Location = new System.Drawing.Point(4, 22);
            this.infoPage.Name = "infoPage";
            this.infoPage.Padding = new System.Windows.Forms.Padding(3);
            this.infoPage.Size = new System.Drawing.Size(387, 411);
            this.infoPage.TabIndex = 0;
            this.infoPage.Text = "Информация о заявке";
            this.infoPage.UseVisualStyleBackColor = true;
            // 
            // messageTextBox
            // 
            this.messageTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "Message", true));
            this.messageTextBox.Location = new System.Drawing.Point(6, 329);
            this.messageTextBox.Multiline = true;
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.ReadOnly = true;
            this.messageTextBox.Size = new System.Drawing.Size(370, 76);
            this.messageTextBox.TabIndex = 0;
            // 
            // messageLabel
            // 
            this.messageLabel.Location = new System.Drawing.Point(231, 313);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(145, 13);
            this.messageLabel.TabIndex = 17;
            this.messageLabel.Text = "Описание ошибки:";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // itemsPage
            // 
            this.itemsPage.Controls.Add(this.itemsDataGridView);
            this.itemsPage.Location = new System.Drawing.Point(4, 22);
            this.itemsPage.Name = "itemsPage";
            this.itemsPage.Padding = new System.Windows.Forms.Padding(3);
            this.itemsPage.Size = new System.Drawing.Size(387, 411);
            this.itemsPage.TabIndex = 1;
            this.itemsPage.Text = "Элементы";
            this.itemsPage.UseVisualStyleBackColor = true;
            // 
            // itemsDataGridView
            // 
            this.itemsDataGridView.AllowUserToAddRows = false;
            this.itemsDataGridView.AllowUserToResizeRows = false;
            this.itemsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.itemsDataGridView.AutoGenerateColumns = false;
            this.itemsDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.itemsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.itemsDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.itemsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.itemsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.requestTypeColumn,
            this.descriptionColumn});
            this.itemsDataGridView.DataSource = this.itemsBindingSource;
            this.itemsDataGridView.Location = new System.Drawing.Point(6, 6);
            this.itemsDataGridView.MultiSelect = false;
            this.itemsDataGridView.Name = "itemsDataGridView";
            this.itemsDataGridView.ReadOnly = true;
            this.itemsDataGridView.RowHeadersVisible = false;
            this.itemsDataGridView.RowTemplate.Height = 20;
            this.itemsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.itemsDataGridView.Size = new System.Drawing.Size(375, 399);
            this.itemsDataGridView.TabIndex = 6;
            // 
            // requestTypeColumn
            // 
            this.requestTypeColumn.DataPropertyName = "ItemId";
            this.requestTypeColumn.HeaderText = "Ключ";
            this.requestTypeColumn.Name = "requestTypeColumn";
            this.requestTypeColumn.ReadOnly = true;
            this.requestTypeColumn.ToolTipText = "CLNTFORMITEMID";
            this.requestTypeColumn.Width = 150;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descriptionColumn.DataPropertyName = "ItemValue";
            this.descriptionColumn.HeaderText = "Значение";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.ReadOnly = true;
            // 
            // clientFormIdTextBox
            // 
            this.clientFormIdTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "ClientFormId", true));
            this.clientFormIdTextBox.Location = new System.Drawing.Point(204, 89);
            this.clientFormIdTextBox.Name = "clientFormIdTextBox";
            this.clientFormIdTextBox.ReadOnly = true;
            this.clientFormIdTextBox.Size = new System.Drawing.Size(172, 20);
            this.clientFormIdTextBox.TabIndex = 19;
            // 
            // clientFormIdLabel
            // 
            this.clientFormIdLabel.Location = new System.Drawing.Point(53, 92);
            this.clientFormIdLabel.Name = "clientFormIdLabel";
            this.clientFormIdLabel.Size = new System.Drawing.Size(145, 13);
            this.clientFormIdLabel.TabIndex = 18;
            this.clientFormIdLabel.Text = "Идентификатор анкеты:";
            this.clientFormIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // clientIdTextBox
            // 
            this.clientIdTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSource, "ClientId", true));
            this.clientIdTextBox.Location = new System.Drawing.Point(204, 115);
            this.clientIdTextBox.Name = "clientIdTextBox";
            this.clientIdTextBox.ReadOnly = true;
            this.clientIdTextBox.Size = new System.Drawing.Size(172, 20);
            this.clientIdTextBox.TabIndex = 21;
            // 
            // clientIdLabel
            // 
            this.clientIdLabel.Location = new System.Drawing.Point(53, 118);
            this.clientIdLabel.Name = "clientIdLabel";
            this.clientIdLabel.Size = new System.Drawing.Size(145, 13);
            this.clientIdLabel.TabIndex = 20;
            this.clientIdLabel.Text = "Идентификатор клиента:";
            this.clientIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ProblemRequestItemInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(421, 490);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProblemRequestItemInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Информация о проблемной анкете";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.infoPage.ResumeLayout(false);
            this.infoPage.PerformLayout();
            this.itemsPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.itemsDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemsBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion        
    }
}
