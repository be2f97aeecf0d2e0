/*
 * Gives a modal dialog for editing the report list kept by a SettingsManager, the parameters of
 * each report, and the database connection string. bindingSourceReports is bound to
 * settingsManager.Reports, and each time its current item changes, bindingSourceParams is rebound
 * to that report's ReportParams. The add and delete handlers change those collections directly,
 * then reset the binding source so the grids reread the list, then call CheckItemsCount so the
 * buttons match the new counts. Buttons for the connection string and the report designer hand the
 * work to the manager. The accept and cancel buttons only set DialogResult.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer.Settings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using QuaneRen.Globals.Forms;
    using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport.Entities;

    internal class SettingsForm : Form
    {

        /// <summary>
        /// Holds the report list and connection string shown here, and also opens the connection
        /// dialog and the report designer.
        /// </summary>
        SettingsManager settingsManager;

        /// <summary>
        /// Create settings form instance
        /// </summary>
        /// <param name="settingsManager">settings manager instance</param>
        public SettingsForm(SettingsManager settingsManager)
        {
            this.settingsManager = settingsManager;
            InitializeComponent();
            tabControl.SelectedIndex = 0;           
            // Must run after InitializeComponent, because it uses the binding sources and text box
            // created there.
            ShowSettings();
        }

        void dataGridReports_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Shows the conversion or validation error as a message, so a bad cell value does not
            // get the grid's built-in error dialog.
            MPMessage.ShowError(e.Exception.Message);
        }

        void dataGridParams_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MPMessage.ShowError(e.Exception.Message);
        }

        /// <summary>
        /// Set settings to form controls
        /// </summary>
        void ShowSettings()
        {
            // The parameter grid follows whichever report becomes current, through
            // bindingSourceReports_CurrentChanged.
            bindingSourceReports.DataSource = settingsManager.Reports;
            textBoxConString.Text = settingsManager.DBConnectionString;            
            CheckItemsCount();
        }

        void bindingSourceReports_CurrentChanged(object sender, EventArgs e)
        {
            ReportInfo r = bindingSourceReports.Current as ReportInfo;
            // With no current report, for example after the last one is deleted, the source is
            // cleared and the parameter grid empties.
            bindingSourceParams.DataSource = r == null ? null : r.ReportParams;
            CheckItemsCount();
        }

        /// <summary>
        /// check report and param bindingsource items count and enable menu items
        /// </summary>
        void CheckItemsCount()
        {
            // The designer button needs a current report just as delete does, so both are enabled
            // only when at least one report exists.
            buttonReportDel.Enabled = (bindingSourceReports.Count != 0);
            buttonShowDesigner.Enabled = buttonReportDel.Enabled;
            buttonParamDel.Enabled = (bindingSourceParams.Count != 0);
        }

        /// <summary>
        /// Add new report to list
        /// </summary>
        void buttonReportAdd_Click(object sender, EventArgs e)
        {
            // A new report gets a fresh identifier and a placeholder alias that the user
            // overwrites in the grid.
            ReportInfo r = new ReportInfo(Guid.NewGuid());
            r.Alias = "<alias>";
            settingsManager.Reports.Add(r);
            // The list was changed directly rather than through the binding source, so the binding
            // source is reset to make the grid reread it.
            bindingSourceReports.ResetBindings(false);
            // Selecting the new last row makes it current, which also shows its empty parameter
            // list.
            bindingSourceReports.MoveLast();
            CheckItemsCount();
        }

        /// <summary>
        /// Delete current report from list
        /// </summary>
        void buttonReportDel_Click(object sender, EventArgs e)
        {
            if (bindingSourceReports.Count == 0) return;            
            ReportInfo r = bindingSourceReports.Current as ReportInfo;
            if (r != null)
            {
                // Keeps the row position so the same index is reselected after removal. For
                // example, deleting the second of three reports leaves the former third one
                // selected. On an empty list no position is set.
                int pos = bindingSourceReports.Position;
                settingsManager.Reports.Remove(r);
                bindingSourceReports.ResetBindings(false);
                if (bindingSourceReports.Count != 0)
                {
                    bindingSourceReports.Position = pos;
                }
            }
            CheckItemsCount();
        }

        /// <summary>
        /// Add new param to list
        /// </summary>
        void buttonParamAdd_Click(object sender, EventArgs e)
        {
            ReportInfo r = bindingSourceReports.Current as ReportInfo;
            if (r == null) return;
            // The parameter is created with its owning report's identifier.
            ReportParam p = new ReportParam(r.ReportID);
            r.ReportParams.Add(p);
            bindingSourceParams.ResetBindings(false);
            bindingSourceParams.MoveLast();
            CheckItemsCount();
        }

        /// <summary>
        /// Delete current param from list
        /// </summary>
        void buttonParamDel_Click(object sender, EventArgs e)
        {
            if (bindingSourceParams.Count == 0) return;
            // Parameters live in the current report's list, so that report is needed to remove
            // one.
            ReportInfo r = bindingSourceReports.Current as ReportInfo;
            if (r == null) return;
            ReportParam p = bindingSourceParams.Current as ReportParam;
            if (p != null)
            {
                int pos = bindingSourceParams.Position;
                r.ReportParams.Remove(p);
                bindingSourceParams.ResetBindings(false);
                if (bindingSourceParams.Count != 0)
                {
                    bindingSourceParams.Position = pos;
                }
            }
            CheckItemsCount();
        }

        /// <summary>
        /// find report file fastreport
        /// </summary>
        void dataGridReports_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header clicks, where RowIndex is -1, and every column except the "..."
            // button column.
            if (e.RowIndex < 0 || e.ColumnIndex != dataGridReports.Columns[colFindFile.Name].Index) return;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Writes the chosen path into the cell bound to the report's FileName property.
                dataGridReports.Rows[e.RowIndex].Cells[colFileName.Name].Value = openFileDialog.FileName;
            }            
        }

        /// <summary>
        /// Button show connection dialog click
        /// </summary>
        void buttonShowConDialog_Click(object sender, EventArgs e)
        {
            // The manager shows its own connection dialog; the read-only box is then refreshed
            // from the manager's stored string.
            settingsManager.SetDBConnection();
            textBoxConString.Text = settingsManager.DBConnectionString;
        }

        void buttonShowDesigner_Click(object sender, EventArgs e)
        {
            if (bindingSourceReports.Count == 0) return;
            ReportInfo r = bindingSourceReports.Current as ReportInfo;
            if (r == null) return;
            // Opens the designer on the current report's file path as it stands in the grid.
            settingsManager.ShowDesigner(r.FileName);
        }

        #region designer generated code

        /// <summary>
        /// Owns the two binding sources, so disposing it disposes them too.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer generated code
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle cs1 = new DataGridViewCellStyle();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageReports = new System.Windows.Forms.TabPage();
            this.groupBoxReports = new System.Windows.Forms.GroupBox();
            this.dataGridReports = new System.Windows.Forms.DataGridView();
            this.columnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.сolumnAlias = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFindFile = new System.Windows.Forms.DataGridViewButtonColumn();
            this.bindingSourceReports = new System.Windows.Forms.BindingSource(this.components);
            this.panelReportManage = new System.Windows.Forms.Panel();
            this.buttonShowDesigner = new System.Windows.Forms.Button();
            this.buttonReportAdd = new System.Windows.Forms.Button();
            this.buttonReportDel = new System.Windows.Forms.Button();
            this.groupBoxParams = new System.Windows.Forms.GroupBox();
            this.dataGridParams = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bindingSourceParams = new System.Windows.Forms.BindingSource(this.components);
            this.panelParamManage = new System.Windows.Forms.Panel();
            this.buttonParamAdd = new System.Windows.Forms.Button();
            this.buttonParamDel = new System.Windows.Forms.Button();
            this.tabPageParams = new System.Windows.Forms.TabPage();
            this.groupBoxConString = new System.Windows.Forms.GroupBox();
            this.textBoxConString = new System.Windows.Forms.RichTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.buttonShowConDialog = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.panelBottom.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageReports.SuspendLayout();
            this.groupBoxReports.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridReports)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceReports)).BeginInit();
            this.panelReportManage.SuspendLayout();
            this.groupBoxParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceParams)).BeginInit();
            this.panelParamManage.SuspendLayout();
            this.tabPageParams.SuspendLayout();
            this.groupBoxConString.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.buttonSave);
            this.panelBottom.Controls.Add(this.buttonCancel);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 431);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(620, 32);
            this.panelBottom.TabIndex = 2;
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonSave.Location = new System.Drawing.Point(460, 5);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 2;
            this.buttonSave.Text = "Принять";
            this.buttonSave.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(541, 5);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Отменить";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.tabControl);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Padding = new System.Windows.Forms.Padding(3);
            this.panelMain.Size = new System.Drawing.Size(620, 431);
            this.panelMain.TabIndex = 3;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageReports);
            this.tabControl.Controls.Add(this.tabPageParams);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(3, 3);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(614, 425);
            this.tabControl.TabIndex = 2;
            // 
            // tabPageReports
            // 
            this.tabPageReports.Controls.Add(this.groupBoxReports);
            this.tabPageReports.Controls.Add(this.groupBoxParams);
            this.tabPageReports.Location = new System.Drawing.Point(4, 22);
            this.tabPageReports.Name = "tabPageReports";
            this.tabPageReports.Padding = new System.Windows.Forms.Padding(5);
            this.tabPageReports.Size = new System.Drawing.Size(606, 399);
            this.tabPageReports.TabIndex = 0;
            this.tabPageReports.Text = "Отчеты";
            this.tabPageReports.UseVisualStyleBackColor = true;
            // 
            // groupBoxReports
            // 
            this.groupBoxReports.Controls.Add(this.dataGridReports);
            this.groupBoxReports.Controls.Add(this.panelReportManage);
            this.groupBoxReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxReports.Location = new System.Drawing.Point(5, 5);
            this.groupBoxReports.Name = "groupBoxReports";
            this.groupBoxReports.Size = new System.Drawing.Size(596, 235);
            this.groupBoxReports.TabIndex = 1;
            this.groupBoxReports.TabStop = false;
            this.groupBoxReports.Text = "Список отчетов";
            // 
            // dataGridReports
            // 
            this.dataGridReports.AllowUserToAddRows = false;
            this.dataGridReports.AllowUserToDeleteRows = false;
            this.dataGridReports.AllowUserToResizeRows = false;
            this.dataGridReports.AutoGenerateColumns = false;
            this.dataGridReports.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridReports.ColumnHeadersHeight = 20;
            this.dataGridReports.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridReports.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnID,
            this.сolumnAlias,
            this.ColumnDescription,
            this.colFileName,
            this.colFindFile});
            this.dataGridReports.DataSource = this.bindingSourceReports;
            this.dataGridReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridReports.Location = new System.Drawing.Point(3, 16);
            this.dataGridReports.MultiSelect = false;
            this.dataGridReports.Name = "dataGridReports";
            this.dataGridReports.RowHeadersVisible = false;
            this.dataGridReports.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridReports.RowTemplate.Height = 20;
            this.dataGridReports.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridReports.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridReports.Size = new System.Drawing.Size(590, 184);
            this.dataGridReports.TabIndex = 1;
            this.dataGridReports.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridReports_CellClick);
            this.dataGridReports.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridReports_DataError);
            // 
            // columnID
            // 
            this.columnID.DataPropertyName = "ReportID";
            this.columnID.HeaderText = "ID отчета";
            this.columnID.Name = "columnID";
            this.columnID.ReadOnly = true;
            this.columnID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnID.Visible = false;
            // 
            // сolumnAlias
            // 
            this.сolumnAlias.DataPropertyName = "Alias";
            this.сolumnAlias.HeaderText = "Псевдоним";
            this.сolumnAlias.MinimumWidth = 20;
            this.сolumnAlias.Name = "сolumnAlias";
            this.сolumnAlias.Width = 70;
            // 
            // ColumnDescription
            // 
            this.ColumnDescription.DataPropertyName = "Description";
            this.ColumnDescription.HeaderText = "Описание";
            this.ColumnDescription.MinimumWidth = 20;
            this.ColumnDescription.Name = "ColumnDescription";
            this.ColumnDescription.Width = 200;
            // 
            // colFileName
            // 
            this.colFileName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFileName.DataPropertyName = "FileName";
            this.colFileName.HeaderText = "Файл отчета";
            this.colFileName.MinimumWidth = 20;
            this.colFileName.Name = "colFileName";
            this.colFileName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colFileName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colFindFile
            // 
            this.colFindFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            cs1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            cs1.BackColor = SystemColors.ActiveBorder;
            cs1.NullValue = "...";
            this.colFindFile.DefaultCellStyle = cs1;
            this.colFindFile.HeaderText = "";
            this.colFindFile.MinimumWidth = 20;
            this.colFindFile.Name = "colFindFile";
            this.colFindFile.ReadOnly = true;
            this.colFindFile.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colFindFile.Text = "";
            this.colFindFile.ToolTipText = "Найти файл";
            this.colFindFile.Width = 20;
            // 
            // bindingSourceReports
            // 
            this.bindingSourceReports.CurrentChanged += new System.EventHandler(this.bindingSourceReports_CurrentChanged);
            // 
            // panelReportManage
            // 
            this.panelReportManage.Controls.Add(this.buttonShowDesigner);
            this.panelReportManage.Controls.Add(this.buttonReportAdd);
            this.panelReportManage.Controls.Add(this.buttonReportDel);
            this.panelReportManage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelReportManage.Location = new System.Drawing.Point(3, 200);
            this.panelReportManage.Name = "panelReportManage";
            this.panelReportManage.Size = new System.Drawing.Size(590, 32);
            this.panelReportManage.TabIndex = 4;
            // 
            // buttonShowDesigner
            // 
            this.buttonShowDesigner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonShowDesigner.Location = new System.Drawing.Point(445, 5);
            this.buttonShowDesigner.Name = "buttonShowDesigner";
            this.buttonShowDesigner.Size = new System.Drawing.Size(141, 23);
            this.buttonShowDesigner.TabIndex = 4;
            this.buttonShowDesigner.Text = "Дизайнер отчетов";
            this.buttonShowDesigner.UseVisualStyleBackColor = true;
            this.buttonShowDesigner.Click += new System.EventHandler(this.buttonShowDesigner_Click);
            // 
            // buttonReportAdd
            // 
            this.buttonReportAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReportAdd.Location = new System.Drawing.Point(5, 5);
            this.buttonReportAdd.Name = "buttonReportAdd";
            this.buttonReportAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonReportAdd.TabIndex = 2;
            this.buttonReportAdd.Text = "Добавить";
            this.buttonReportAdd.UseVisualStyleBackColor = true;
            this.buttonReportAdd.Click += new System.EventHandler(this.buttonReportAdd_Click);
            // 
            // buttonReportDel
            // 
            this.buttonReportDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReportDel.Location = new System.Drawing.Point(85, 5);
            this.buttonReportDel.Name = "buttonReportDel";
            this.buttonReportDel.Size = new System.Drawing.Size(75, 23);
            this.buttonReportDel.TabIndex = 3;
            this.buttonReportDel.Text = "Удалить";
            this.buttonReportDel.UseVisualStyleBackColor = true;
            this.buttonReportDel.Click += new System.EventHandler(this.buttonReportDel_Click);
            // 
            // groupBoxParams
            // 
            this.groupBoxParams.Controls.Add(this.dataGridParams);
            this.groupBoxParams.Controls.Add(this.panelParamManage);
            this.groupBoxParams.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBoxParams.Location = new System.Drawing.Point(5, 240);
            this.groupBoxParams.Name = "groupBoxParams";
            this.groupBoxParams.Size = new System.Drawing.Size(596, 154);
            this.groupBoxParams.TabIndex = 2;
            this.groupBoxParams.TabStop = false;
            this.groupBoxParams.Text = "Параметры отчета";
            // 
            // dataGridParams
            // 
            this.dataGridParams.AllowUserToAddRows = false;
            this.dataGridParams.AllowUserToDeleteRows = false;
            this.dataGridParams.AllowUserToResizeRows = false;
            this.dataGridParams.AutoGenerateColumns = false;
            this.dataGridParams.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridParams.ColumnHeadersHeight = 20;
            this.dataGridParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colDesc});
            this.dataGridParams.DataSource = this.bindingSourceParams;
            this.dataGridParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridParams.Location = new System.Drawing.Point(3, 16);
            this.dataGridParams.MultiSelect = false;
            this.dataGridParams.Name = "dataGridParams";
            this.dataGridParams.RowHeadersVisible = false;
            this.dataGridParams.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridParams.RowTemplate.Height = 20;
            this.dataGridParams.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridParams.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridParams.Size = new System.Drawing.Size(590, 103);
            this.dataGridParams.TabIndex = 1;
            this.dataGridParams.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridParams_DataError);
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            this.colName.HeaderText = "Имя параметра";
            this.colName.MinimumWidth = 20;
            this.colName.Name = "colName";
            this.colName.Width = 120;
            // 
            // colDesc
            // 
            this.colDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colDesc.DataPropertyName = "Description";
            this.colDesc.HeaderText = "Описание";
            this.colDesc.MinimumWidth = 20;
            this.colDesc.Name = "colDesc";
            // 
            // panelParamManage
            // 
            this.panelParamManage.Controls.Add(this.buttonParamAdd);
            this.panelParamManage.Controls.Add(this.buttonParamDel);
            this.panelParamManage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelParamManage.Location = new System.Drawing.Point(3, 119);
            this.panelParamManage.Name = "panelParamManage";
            this.panelParamManage.Size = new System.Drawing.Size(590, 32);
            this.panelParamManage.TabIndex = 3;
            // 
            // buttonParamAdd
            // 
            this.buttonParamAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonParamAdd.Location = new System.Drawing.Point(5, 5);
            this.buttonParamAdd.Name = "buttonParamAdd";
            this.buttonParamAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonParamAdd.TabIndex = 2;
            this.buttonParamAdd.Text = "Добавить";
            this.buttonParamAdd.UseVisualStyleBackColor = true;
            this.buttonParamAdd.Click += new System.EventHandler(this.buttonParamAdd_Click);
            // 
            // buttonParamDel
            // 
            this.buttonParamDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonParamDel.Location = new System.Drawing.Point(85, 5);
            this.buttonParamDel.Name = "buttonParamDel";
            this.buttonParamDel.Size = new System.Drawing.Size(75, 23);
            this.buttonParamDel.TabIndex = 3;
            this.buttonParamDel.Text = "Удалить";
            this.buttonParamDel.UseVisualStyleBackColor = true;
            this.buttonParamDel.Click += new System.EventHandler(this.buttonParamDel_Click);
            // 
            // tabPageParams
            // 
            this.tabPageParams.Controls.Add(this.groupBoxConString);
            this.tabPageParams.Location = new System.Drawing.Point(4, 22);
            this.tabPageParams.Name = "tabPageParams";
            this.tabPageParams.Padding = new System.Windows.Forms.Padding(5);
            this.tabPageParams.Size = new System.Drawing.Size(606, 399);
            this.tabPageParams.TabIndex = 1;
            this.tabPageParams.Text = "Параметры";
            this.tabPageParams.UseVisualStyleBackColor = true;
            // 
            // groupBoxConString
            // 
            this.groupBoxConString.Controls.Add(this.textBoxConString);
            this.groupBoxConString.Controls.Add(this.label4);
            this.groupBoxConString.Controls.Add(this.buttonShowConDialog);
            this.groupBoxConString.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBoxConString.Location = new System.Drawing.Point(5, 5);
            this.groupBoxConString.Name = "groupBoxConString";
            this.groupBoxConString.Size = new System.Drawing.Size(393, 389);
            this.groupBoxConString.TabIndex = 1;
            this.groupBoxConString.TabStop = false;
            this.groupBoxConString.Text = "Соединение з базой данных";
            // 
            // textBoxConString
            // 
            this.textBoxConString.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxConString.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textBoxConString.ForeColor = System.Drawing.SystemColors.WindowText;
            this.textBoxConString.Location = new System.Drawing.Point(8, 40);
            this.textBoxConString.Name = "textBoxConString";
            this.textBoxConString.ReadOnly = true;
            this.textBoxConString.Size = new System.Drawing.Size(376, 92);
            this.textBoxConString.TabIndex = 1;
            this.textBoxConString.Text = "";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(109, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Строка соединения:";
            // 
            // buttonShowConDialog
            // 
            this.buttonShowConDialog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonShowConDialog.Location = new System.Drawing.Point(65, 139);
            this.buttonShowConDialog.Name = "buttonShowConDialog";
            this.buttonShowConDialog.Size = new System.Drawing.Size(250, 23);
            this.buttonShowConDialog.TabIndex = 2;
            this.buttonShowConDialog.Text = "Настроить соединение с базой данных";
            this.buttonShowConDialog.UseVisualStyleBackColor = true;
            this.buttonShowConDialog.Click += new System.EventHandler(this.buttonShowConDialog_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "ReportID";
            this.dataGridViewTextBoxColumn1.HeaderText = "ID отчета";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Visible = false;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Alias";
            this.dataGridViewTextBoxColumn2.HeaderText = "Псевдоним";
            this.dataGridViewTextBoxColumn2.MinimumWidth = 20;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 70;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Description";
            this.dataGridViewTextBoxColumn3.HeaderText = "Описание";
            this.dataGridViewTextBoxColumn3.MinimumWidth = 20;
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Width = 200;
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "*.fr3";
            this.openFileDialog.Filter = "FastReport files (*.fr3)|*.fr3|All files (*.*)|*.*";
            this.openFileDialog.RestoreDirectory = true;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(620, 463);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки плагина WEB-отчетов";
            this.panelBottom.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageReports.ResumeLayout(false);
            this.groupBoxReports.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridReports)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceReports)).EndInit();
            this.panelReportManage.ResumeLayout(false);
            this.groupBoxParams.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceParams)).EndInit();
            this.panelParamManage.ResumeLayout(false);
            this.tabPageParams.ResumeLayout(false);
            this.groupBoxConString.ResumeLayout(false);
            this.groupBoxConString.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Panel panelBottom;
        private Button buttonSave;
        private Button buttonCancel;
        private Panel panelMain;
        private TabControl tabControl;
        private TabPage tabPageReports;
        private GroupBox groupBoxReports;
        private DataGridView dataGridReports;
        private GroupBox groupBoxParams;
        private Panel panelParamManage;
        private Button buttonParamAdd;
        private Button buttonParamDel;
        private TabPage tabPageParams;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridView dataGridParams;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colDesc;
        /// <summary>
        /// Its CurrentChanged event drives which parameter list bindingSourceParams shows.
        /// </summary>
        private BindingSource bindingSourceReports;
        private BindingSource bindingSourceParams;
        private Panel panelReportManage;
        private Button buttonReportAdd;
        private Button buttonReportDel;
        private OpenFileDialog openFileDialog;
        private DataGridViewTextBoxColumn columnID;
        private DataGridViewTextBoxColumn сolumnAlias;
        private DataGridViewTextBoxColumn ColumnDescription;
        private DataGridViewTextBoxColumn colFileName;
        /// <summary>
        /// Shows "..." as its null value, and its clicks open openFileDialog through
        /// dataGridReports_CellClick.
        /// </summary>
        private DataGridViewButtonColumn colFindFile;
        private GroupBox groupBoxConString;
        private Button buttonShowConDialog;
        private Button buttonShowDesigner;
        private Label label4;
        /// <summary>
        /// Read only, so the connection string changes only through buttonShowConDialog.
        /// </summary>
        private RichTextBox textBoxConString;
    }
}
