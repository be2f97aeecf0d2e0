using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ChildForms {
    public partial class PrnSchemeForm : Form {
        private delegate int? GetIdDelegate();

        private IPrnSchemeFormDomain mainDomain;
        private IPrnSchemeFormPrnSchemeDomain prnSchemeDomain;
        private IPrnSchemeFormShowPrnSchemeDomain showPrnSchemeDomain;

        private bool deletedRecordsAreShown;

        private Splash splash;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.modifyButton = new System.Windows.Forms.Button();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.dgvPrnSchemes = new System.Windows.Forms.DataGridView();
            this.PrnSchemeIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PrnSchemeNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bsPrnScheme = new System.Windows.Forms.BindingSource(this.components);
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrnSchemes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsPrnScheme)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 318);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(528, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            // 
            // modifyButton
            // 
            this.modifyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.modifyButton.Location = new System.Drawing.Point(173, 21);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(81, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.restoreButton.Location = new System.Drawing.Point(412, 21);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(108, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new System.EventHandler(this.restoreMenuItem_Click);
            // 
            // showHideDeletedButton
            // 
            this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideDeletedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.showHideDeletedButton.Location = new System.Drawing.Point(278, 21);
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Size = new System.Drawing.Size(128, 23);
            this.showHideDeletedButton.TabIndex = 3;
            this.showHideDeletedButton.Text = "Показать удалённые";
            this.showHideDeletedButton.Click += new System.EventHandler(this.showHideDeletedButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deleteButton.Location = new System.Drawing.Point(93, 21);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.addButton.Location = new System.Drawing.Point(13, 21);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.dgvPrnSchemes);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(528, 318);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // dgvPrnSchemes
            // 
            this.dgvPrnSchemes.AllowUserToAddRows = false;
            this.dgvPrnSchemes.AllowUserToDeleteRows = false;
            this.dgvPrnSchemes.AllowUserToOrderColumns = true;
            this.dgvPrnSchemes.AllowUserToResizeRows = false;
            this.dgvPrnSchemes.AutoGenerateColumns = false;
            this.dgvPrnSchemes.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvPrnSchemes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPrnSchemes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PrnSchemeIdColumn,
            this.PrnSchemeNameColumn});
            this.dgvPrnSchemes.DataSource = this.bsPrnScheme;
            this.dgvPrnSchemes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPrnSchemes.Location = new System.Drawing.Point(3, 16);
            this.dgvPrnSchemes.MultiSelect = false;
            this.dgvPrnSchemes.Name = "dgvPrnSchemes";
            this.dgvPrnSchemes.ReadOnly = true;
            this.dgvPrnSchemes.RowHeadersVisible = false;
            this.dgvPrnSchemes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvPrnSchemes.ShowCellErrors = false;
            this.dgvPrnSchemes.ShowCellToolTips = false;
            this.dgvPrnSchemes.ShowEditingIcon = false;
            this.dgvPrnSchemes.ShowRowErrors = false;
            this.dgvPrnSchemes.Size = new System.Drawing.Size(522, 299);
            this.dgvPrnSchemes.TabIndex = 0;
            this.dgvPrnSchemes.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dgvPrnSchemes_MouseClick);
            this.dgvPrnSchemes.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dgvPrnSchemes_MouseDoubleClick);
            // 
            // PrnSchemeIdColumn
            // 
            this.PrnSchemeIdColumn.HeaderText = "Номер схемы";
            this.PrnSchemeIdColumn.Name = "PrnSchemeIdColumn";
            this.PrnSchemeIdColumn.ReadOnly = true;
            // 
            // PrnSchemeNameColumn
            // 
            this.PrnSchemeNameColumn.HeaderText = "Имя схемы";
            this.PrnSchemeNameColumn.Name = "PrnSchemeNameColumn";
            this.PrnSchemeNameColumn.ReadOnly = true;
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addMenuItem,
            this.deleteMenuItem,
            this.modifyMenuItem,
            this.sDeptActionSeparatorMenuItem,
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
            // sDeptActionSeparatorMenuItem
            // 
            this.sDeptActionSeparatorMenuItem.Index = 3;
            this.sDeptActionSeparatorMenuItem.Text = "-";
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
            // PrnSchemeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(536, 379);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.MinimumSize = new System.Drawing.Size(530, 200);
            this.Name = "PrnSchemeForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Схемы печати";
            this.Load += new System.EventHandler(this.PrnSchemeForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PrnSchemeForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PrnSchemeForm_KeyDown);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPrnSchemes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsPrnScheme)).EndInit();
            this.ResumeLayout(false);

        }

        private GroupBox actionGroupBox;
        private Button modifyButton;
        private Button restoreButton;
        private Button showHideDeletedButton;
        private Button deleteButton;
        private Button addButton;
        private GroupBox infoGroupBox;
        private DataGridView dgvPrnSchemes;
        private DataGridViewTextBoxColumn PrnSchemeIdColumn;
        private DataGridViewTextBoxColumn PrnSchemeNameColumn;
        private BindingSource bsPrnScheme;
        private ContextMenu contextMenu;
        private MenuItem addMenuItem;
        private MenuItem deleteMenuItem;
        private MenuItem modifyMenuItem;
        private MenuItem sDeptActionSeparatorMenuItem;
        private MenuItem showHideDeletedRecordsMenuItem;
        private MenuItem restoreMenuItem;
    }
}
