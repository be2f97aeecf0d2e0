namespace QuaneRen.MP2003.Mask
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
            }
            catch (System.Exception)
            {
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.файлToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сервисToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkMaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UpdateMaskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.reciveDataPage = new System.Windows.Forms.TabPage();
            this.frontArticleFieldsGrid = new System.Windows.Forms.DataGrid();
            this.frontFieldsGridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.frontDirsFrontFieldsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.articleDirsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.mask = new MaskDataset();
            this.frontArticleFieldStyle = new System.Windows.Forms.DataGridTableStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.frontDirsDescription = new System.Windows.Forms.Label();
            this.SetFixedButton = new System.Windows.Forms.Button();
            this.isFixed = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.backDirForFront = new System.Windows.Forms.ComboBox();
            this.recivDataBackBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.frontArticleGrid = new System.Windows.Forms.DataGrid();
            this.frontArticleStyle = new System.Windows.Forms.DataGridTableStyle();
            this.sendDataPage = new System.Windows.Forms.TabPage();
            this.backSalesFieldsGrid = new System.Windows.Forms.DataGrid();
            this.backSalesFieldsGridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.backSalesDirsBackFieldsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.backSalesDirsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.backSalesFieldsStyle = new System.Windows.Forms.DataGridTableStyle();
            this.panel5 = new System.Windows.Forms.Panel();
            this.backSalesDescription = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.frontDirForBack = new System.Windows.Forms.ComboBox();
            this.sendDataFrontBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.backSalesGrid = new System.Windows.Forms.DataGrid();
            this.backSalesStyle = new System.Windows.Forms.DataGridTableStyle();
            this.backDataPage = new System.Windows.Forms.TabPage();
            this.backFieldsGrid = new System.Windows.Forms.DataGrid();
            this.backFieldsGridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItem31 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem32 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem33 = new System.Windows.Forms.ToolStripMenuItem();
            this.backDirsBackFieldsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.backDirsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.backFieldsStyle = new System.Windows.Forms.DataGridTableStyle();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.codePage = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.backDirsDescription = new System.Windows.Forms.TextBox();
            this.backDirsGrid = new System.Windows.Forms.DataGrid();
            this.backDirsGridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItem22 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem312 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.backArticleStyle = new System.Windows.Forms.DataGridTableStyle();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.backFilter = new System.Windows.Forms.ComboBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.panel6 = new System.Windows.Forms.Panel();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.backFields = new System.Windows.Forms.BindingSource(this.components);
            this.frontFields = new System.Windows.Forms.BindingSource(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.maskPathStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainMenu.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.reciveDataPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.frontArticleFieldsGrid)).BeginInit();
            this.frontFieldsGridContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.frontDirsFrontFieldsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.articleDirsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mask)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.recivDataBackBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.frontArticleGrid)).BeginInit();
            this.sendDataPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backSalesFieldsGrid)).BeginInit();
            this.backSalesFieldsGridContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backSalesDirsBackFieldsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backSalesDirsBindingSource)).BeginInit();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sendDataFrontBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backSalesGrid)).BeginInit();
            this.backDataPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backFieldsGrid)).BeginInit();
            this.backFieldsGridContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backDirsBackFieldsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backDirsBindingSource)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backDirsGrid)).BeginInit();
            this.backDirsGridContextMenu.SuspendLayout();
            this.panel2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.frontFields)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.BackColor = System.Drawing.SystemColors.Control;
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.файлToolStripMenuItem,
            this.сервисToolStripMenuItem,
            this.toolStripMenuItem2});
            resources.ApplyResources(this.mainMenu, "mainMenu");
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // файлToolStripMenuItem
            // 
            this.файлToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.exitToolStripMenuItem});
            this.файлToolStripMenuItem.Name = "файлToolStripMenuItem";
            resources.ApplyResources(this.файлToolStripMenuItem, "файлToolStripMenuItem");
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = global::QuaneRen.MP2003.Mask.Properties.Resources.folder_16;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            resources.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // сервисToolStripMenuItem
            // 
            this.сервисToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkMaskToolStripMenuItem,
            this.UpdateMaskToolStripMenuItem});
            this.сервисToolStripMenuItem.Name = "сервисToolStripMenuItem";
            resources.ApplyResources(this.сервисToolStripMenuItem, "сервисToolStripMenuItem");
            // 
            // checkMaskToolStripMenuItem
            // 
            resources.ApplyResources(this.checkMaskToolStripMenuItem, "checkMaskToolStripMenuItem");
            this.checkMaskToolStripMenuItem.Name = "checkMaskToolStripMenuItem";
            this.checkMaskToolStripMenuItem.Click += new System.EventHandler(this.checkMaskToolStripMenuItem_Click);
            // 
            // UpdateMaskToolStripMenuItem
            // 
            this.UpdateMaskToolStripMenuItem.Name = "UpdateMaskToolStripMenuItem";
            resources.ApplyResources(this.UpdateMaskToolStripMenuItem, "UpdateMaskToolStripMenuItem");
            this.UpdateMaskToolStripMenuItem.Click += new System.EventHandler(this.UpdateMaskToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.reciveDataPage);
            this.tabControl1.Controls.Add(this.sendDataPage);
            this.tabControl1.Controls.Add(this.backDataPage);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // reciveDataPage
            // 
            this.reciveDataPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.reciveDataPage.Controls.Add(this.frontArticleFieldsGrid);
            this.reciveDataPage.Controls.Add(this.panel1);
            this.reciveDataPage.Controls.Add(this.frontArticleGrid);
            resources.ApplyResources(this.reciveDataPage, "reciveDataPage");
            this.reciveDataPage.Name = "reciveDataPage";
            this.reciveDataPage.UseVisualStyleBackColor = true;
            // 
            // frontArticleFieldsGrid
            // 
            this.frontArticleFieldsGrid.AllowNavigation = false;
            resources.ApplyResources(this.frontArticleFieldsGrid, "frontArticleFieldsGrid");
            this.frontArticleFieldsGrid.ContextMenuStrip = this.frontFieldsGridContextMenu;
            this.frontArticleFieldsGrid.DataMember = "";
            this.frontArticleFieldsGrid.DataSource = this.frontDirsFrontFieldsBindingSource;
            this.frontArticleFieldsGrid.FlatMode = true;
            this.frontArticleFieldsGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.frontArticleFieldsGrid.LinkColor = System.Drawing.Color.White;
            this.frontArticleFieldsGrid.Name = "frontArticleFieldsGrid";
            this.frontArticleFieldsGrid.ReadOnly = true;
            this.frontArticleFieldsGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.frontArticleFieldStyle});
            this.frontArticleFieldsGrid.Resize += new System.EventHandler(this.frontArticleGrid_Resize);
            this.frontArticleFieldsGrid.DoubleClick += new System.EventHandler(this.frontArticleFieldsGrid_DoubleClick);
            this.frontArticleFieldsGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frontArticleGrid_MouseDown);
            this.frontArticleFieldsGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frontArticleFieldsGrid_KeyDown);
            // 
            // frontFieldsGridContextMenu
            // 
            this.frontFieldsGridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem2});
            this.frontFieldsGridContextMenu.Name = "frontFieldsGridContextMenu";
            this.frontFieldsGridContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.frontFieldsGridContextMenu, "frontFieldsGridContextMenu");
            // 
            // editToolStripMenuItem2
            // 
            resources.ApplyResources(this.editToolStripMenuItem2, "editToolStripMenuItem2");
            this.editToolStripMenuItem2.Name = "editToolStripMenuItem2";
            this.editToolStripMenuItem2.Click += new System.EventHandler(this.editToolStripMenuItem2_Click);
            // 
            // frontDirsFrontFieldsBindingSource
            // 
            this.frontDirsFrontFieldsBindingSource.DataMember = "FrontDirsFrontFields";
            this.frontDirsFrontFieldsBindingSource.DataSource = this.articleDirsBindingSource;
            this.frontDirsFrontFieldsBindingSource.Sort = "";
            // 
            // articleDirsBindingSource
            // 
            this.articleDirsBindingSource.DataMember = "FrontDirs";
            this.articleDirsBindingSource.DataSource = this.mask;
            this.articleDirsBindingSource.Filter = "Sales = 0";
            // 
            // mask
            // 
            this.mask.DataSetName = "MaskDataset";
            this.mask.Locale = new System.Globalization.CultureInfo("en-US");
            this.mask.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // frontArticleFieldStyle
            // 
            resources.ApplyResources(this.frontArticleFieldStyle, "frontArticleFieldStyle");
            this.frontArticleFieldStyle.DataGrid = this.frontArticleFieldsGrid;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.frontDirsDescription);
            this.panel1.Controls.Add(this.SetFixedButton);
            this.panel1.Controls.Add(this.isFixed);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.backDirForFront);
            this.panel1.Controls.Add(this.label2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // frontDirsDescription
            // 
            resources.ApplyResources(this.frontDirsDescription, "frontDirsDescription");
            this.frontDirsDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.frontDirsDescription.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.articleDirsBindingSource, "Description", true));
            this.frontDirsDescription.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.frontDirsDescription.Name = "frontDirsDescription";
            // 
            // SetFixedButton
            // 
            resources.ApplyResources(this.SetFixedButton, "SetFixedButton");
            this.SetFixedButton.Name = "SetFixedButton";
            this.SetFixedButton.Click += new System.EventHandler(this.SetFixedButton_Click);
            // 
            // isFixed
            // 
            this.isFixed.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.articleDirsBindingSource, "Fixed", true));
            resources.ApplyResources(this.isFixed, "isFixed");
            this.isFixed.Name = "isFixed";
            this.isFixed.Click += new System.EventHandler(this.isFixed_Click);
            this.isFixed.CheckedChanged += new System.EventHandler(this.isFixed_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // backDirForFront
            // 
            resources.ApplyResources(this.backDirForFront, "backDirForFront");
            this.backDirForFront.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.articleDirsBindingSource, "BackDirName", true));
            this.backDirForFront.DataSource = this.recivDataBackBindingSource;
            this.backDirForFront.DisplayMember = "BackDirName";
            this.backDirForFront.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.backDirForFront.Name = "backDirForFront";
            this.backDirForFront.ValueMember = "BackDirName";
            this.backDirForFront.SelectionChangeCommitted += new System.EventHandler(this.backDirForFront_SelectionChangeCommitted);
            // 
            // recivDataBackBindingSource
            // 
            this.recivDataBackBindingSource.DataMember = "BackDirs";
            this.recivDataBackBindingSource.DataSource = this.mask;
            this.recivDataBackBindingSource.Filter = "Sales = 0";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // frontArticleGrid
            // 
            this.frontArticleGrid.AllowNavigation = false;
            resources.ApplyResources(this.frontArticleGrid, "frontArticleGrid");
            this.frontArticleGrid.ColumnHeadersVisible = false;
            this.frontArticleGrid.DataMember = "";
            this.frontArticleGrid.DataSource = this.articleDirsBindingSource;
            this.frontArticleGrid.FlatMode = true;
            this.frontArticleGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.frontArticleGrid.Name = "frontArticleGrid";
            this.frontArticleGrid.ReadOnly = true;
            this.frontArticleGrid.SelectionForeColor = System.Drawing.Color.Black;
            this.frontArticleGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.frontArticleStyle});
            this.frontArticleGrid.Resize += new System.EventHandler(this.frontArticleGrid_Resize);
            this.frontArticleGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frontArticleGrid_MouseDown);
            // 
            // frontArticleStyle
            // 
            resources.ApplyResources(this.frontArticleStyle, "frontArticleStyle");
            this.frontArticleStyle.DataGrid = this.frontArticleGrid;
            // 
            // sendDataPage
            // 
            this.sendDataPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sendDataPage.Controls.Add(this.backSalesFieldsGrid);
            this.sendDataPage.Controls.Add(this.panel5);
            this.sendDataPage.Controls.Add(this.backSalesGrid);
            resources.ApplyResources(this.sendDataPage, "sendDataPage");
            this.sendDataPage.Name = "sendDataPage";
            this.sendDataPage.UseVisualStyleBackColor = true;
            // 
            // backSalesFieldsGrid
            // 
            this.backSalesFieldsGrid.AllowNavigation = false;
            resources.ApplyResources(this.backSalesFieldsGrid, "backSalesFieldsGrid");
            this.backSalesFieldsGrid.ContextMenuStrip = this.backSalesFieldsGridContextMenu;
            this.backSalesFieldsGrid.DataMember = "";
            this.backSalesFieldsGrid.DataSource = this.backSalesDirsBackFieldsBindingSource;
            this.backSalesFieldsGrid.FlatMode = true;
            this.backSalesFieldsGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.backSalesFieldsGrid.Name = "backSalesFieldsGrid";
            this.backSalesFieldsGrid.ReadOnly = true;
            this.backSalesFieldsGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.backSalesFieldsStyle});
            this.backSalesFieldsGrid.Resize += new System.EventHandler(this.frontArticleGrid_Resize);
            this.backSalesFieldsGrid.DoubleClick += new System.EventHandler(this.backSalesFieldsGrid_DoubleClick);
            this.backSalesFieldsGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frontArticleGrid_MouseDown);
            this.backSalesFieldsGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.backSalesFieldsGrid_KeyDown);
            // 
            // backSalesFieldsGridContextMenu
            // 
            this.backSalesFieldsGridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem});
            this.backSalesFieldsGridContextMenu.Name = "backSalesFieldsGridContextMenu";
            this.backSalesFieldsGridContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.backSalesFieldsGridContextMenu, "backSalesFieldsGridContextMenu");
            // 
            // editToolStripMenuItem
            // 
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // backSalesDirsBackFieldsBindingSource
            // 
            this.backSalesDirsBackFieldsBindingSource.DataMember = "BackDirsBackFields";
            this.backSalesDirsBackFieldsBindingSource.DataSource = this.backSalesDirsBindingSource;
            // 
            // backSalesDirsBindingSource
            // 
            this.backSalesDirsBindingSource.DataMember = "BackDirs";
            this.backSalesDirsBindingSource.DataSource = this.mask;
            this.backSalesDirsBindingSource.Filter = "Sales = 1";
            // 
            // backSalesFieldsStyle
            // 
            this.backSalesFieldsStyle.DataGrid = this.backSalesFieldsGrid;
            resources.ApplyResources(this.backSalesFieldsStyle, "backSalesFieldsStyle");
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.backSalesDescription);
            this.panel5.Controls.Add(this.label6);
            this.panel5.Controls.Add(this.frontDirForBack);
            this.panel5.Controls.Add(this.label5);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // backSalesDescription
            // 
            resources.ApplyResources(this.backSalesDescription, "backSalesDescription");
            this.backSalesDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.backSalesDescription.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.backSalesDirsBindingSource, "Description", true));
            this.backSalesDescription.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.backSalesDescription.Name = "backSalesDescription";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // frontDirForBack
            // 
            resources.ApplyResources(this.frontDirForBack, "frontDirForBack");
            this.frontDirForBack.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.backSalesDirsBindingSource, "FrontDirName", true));
            this.frontDirForBack.DataSource = this.sendDataFrontBindingSource;
            this.frontDirForBack.DisplayMember = "FrontDirName";
            this.frontDirForBack.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.frontDirForBack.Name = "frontDirForBack";
            this.frontDirForBack.ValueMember = "FrontDirName";
            this.frontDirForBack.SelectionChangeCommitted += new System.EventHandler(this.frontDirForBack_SelectionChangeCommitted);
            // 
            // sendDataFrontBindingSource
            // 
            this.sendDataFrontBindingSource.DataMember = "FrontDirs";
            this.sendDataFrontBindingSource.DataSource = this.mask;
            this.sendDataFrontBindingSource.Filter = "Sales = 1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // backSalesGrid
            // 
            this.backSalesGrid.AllowNavigation = false;
            resources.ApplyResources(this.backSalesGrid, "backSalesGrid");
            this.backSalesGrid.ColumnHeadersVisible = false;
            this.backSalesGrid.DataMember = "";
            this.backSalesGrid.DataSource = this.backSalesDirsBindingSource;
            this.backSalesGrid.FlatMode = true;
            this.backSalesGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.backSalesGrid.Name = "backSalesGrid";
            this.backSalesGrid.ReadOnly = true;
            this.backSalesGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.backSalesStyle});
            this.backSalesGrid.Resize += new System.EventHandler(this.frontArticleGrid_Resize);
            this.backSalesGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frontArticleGrid_MouseDown);
            // 
            // backSalesStyle
            // 
            resources.ApplyResources(this.backSalesStyle, "backSalesStyle");
            this.backSalesStyle.DataGrid = this.backSalesGrid;
            // 
            // backDataPage
            // 
            this.backDataPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.backDataPage.Controls.Add(this.backFieldsGrid);
            this.backDataPage.Controls.Add(this.panel3);
            this.backDataPage.Controls.Add(this.backDirsGrid);
            this.backDataPage.Controls.Add(this.panel2);
            resources.ApplyResources(this.backDataPage, "backDataPage");
            this.backDataPage.Name = "backDataPage";
            this.backDataPage.UseVisualStyleBackColor = true;
            // 
            // backFieldsGrid
            // 
            this.backFieldsGrid.AllowNavigation = false;
            resources.ApplyResources(this.backFieldsGrid, "backFieldsGrid");
            this.backFieldsGrid.ContextMenuStrip = this.backFieldsGridContextMenu;
            this.backFieldsGrid.DataMember = "";
            this.backFieldsGrid.DataSource = this.backDirsBackFieldsBindingSource;
            this.backFieldsGrid.FlatMode = true;
            this.backFieldsGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.backFieldsGrid.Name = "backFieldsGrid";
            this.backFieldsGrid.ReadOnly = true;
            this.backFieldsGrid.SelectionForeColor = System.Drawing.Color.Black;
            this.backFieldsGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.backFieldsStyle});
            this.backFieldsGrid.Resize += new System.EventHandler(this.frontArticleGrid_Resize);
            this.backFieldsGrid.DoubleClick += new System.EventHandler(this.backFieldsGrid_DoubleClick);
            this.backFieldsGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frontArticleGrid_MouseDown);
            this.backFieldsGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.backFieldsGrid_KeyDown);
            // 
            // backFieldsGridContextMenu
            // 
            this.backFieldsGridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem31,
            this.ToolStripMenuItem32,
            this.ToolStripMenuItem33});
            this.backFieldsGridContextMenu.Name = "backFieldsGridContextMenu";
            this.backFieldsGridContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.backFieldsGridContextMenu, "backFieldsGridContextMenu");
            // 
            // ToolStripMenuItem31
            // 
            resources.ApplyResources(this.ToolStripMenuItem31, "ToolStripMenuItem31");
            this.ToolStripMenuItem31.Name = "ToolStripMenuItem31";
            this.ToolStripMenuItem31.Click += new System.EventHandler(this.ToolStripMenuItem31_Click);
            // 
            // ToolStripMenuItem32
            // 
            resources.ApplyResources(this.ToolStripMenuItem32, "ToolStripMenuItem32");
            this.ToolStripMenuItem32.Name = "ToolStripMenuItem32";
            this.ToolStripMenuItem32.Click += new System.EventHandler(this.ToolStripMenuItem32_Click);
            // 
            // ToolStripMenuItem33
            // 
            resources.ApplyResources(this.ToolStripMenuItem33, "ToolStripMenuItem33");
            this.ToolStripMenuItem33.Name = "ToolStripMenuItem33";
            this.ToolStripMenuItem33.Click += new System.EventHandler(this.ToolStripMenuItem33_Click);
            // 
            // backDirsBackFieldsBindingSource
            // 
            this.backDirsBackFieldsBindingSource.DataMember = "BackDirsBackFields";
            this.backDirsBackFieldsBindingSource.DataSource = this.backDirsBindingSource;
            // 
            // backDirsBindingSource
            // 
            this.backDirsBindingSource.DataMember = "BackDirs";
            this.backDirsBindingSource.DataSource = this.mask;
            // 
            // backFieldsStyle
            // 
            this.backFieldsStyle.DataGrid = this.backFieldsGrid;
            resources.ApplyResources(this.backFieldsStyle, "backFieldsStyle");
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label7);
            this.panel3.Controls.Add(this.codePage);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.backDirsDescription);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // codePage
            // 
            resources.ApplyResources(this.codePage, "codePage");
            this.codePage.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.backDirsBindingSource, "CodePage", true));
            this.codePage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.codePage.Name = "codePage";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // backDirsDescription
            // 
            resources.ApplyResources(this.backDirsDescription, "backDirsDescription");
            this.backDirsDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.backDirsDescription.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.backDirsBindingSource, "Description", true));
            this.backDirsDescription.Name = "backDirsDescription";
            // 
            // backDirsGrid
            // 
            this.backDirsGrid.AllowNavigation = false;
            resources.ApplyResources(this.backDirsGrid, "backDirsGrid");
            this.backDirsGrid.ColumnHeadersVisible = false;
            this.backDirsGrid.ContextMenuStrip = this.backDirsGridContextMenu;
            this.backDirsGrid.DataMember = "";
            this.backDirsGrid.DataSource = this.backDirsBindingSource;
            this.backDirsGrid.FlatMode = true;
            this.backDirsGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.backDirsGrid.Name = "backDirsGrid";
            this.backDirsGrid.ReadOnly = true;
            this.backDirsGrid.SelectionForeColor = System.Drawing.Color.Black;
            this.backDirsGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.backArticleStyle});
            this.backDirsGrid.Resize += new System.EventHandler(this.frontArticleGrid_Resize);
            this.backDirsGrid.DoubleClick += new System.EventHandler(this.backDirsGrid_DoubleClick);
            this.backDirsGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frontArticleGrid_MouseDown);
            this.backDirsGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.backDirsGrid_KeyDown);
            // 
            // backDirsGridContextMenu
            // 
            this.backDirsGridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem22,
            this.ToolStripMenuItem312,
            this.ToolStripMenuItem11});
            this.backDirsGridContextMenu.Name = "backDirsGridContextMenu";
            this.backDirsGridContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.backDirsGridContextMenu, "backDirsGridContextMenu");
            // 
            // ToolStripMenuItem22
            // 
            resources.ApplyResources(this.ToolStripMenuItem22, "ToolStripMenuItem22");
            this.ToolStripMenuItem22.Name = "ToolStripMenuItem22";
            this.ToolStripMenuItem22.Click += new System.EventHandler(this.ToolStripMenuItem22_Click);
            // 
            // ToolStripMenuItem312
            // 
            resources.ApplyResources(this.ToolStripMenuItem312, "ToolStripMenuItem312");
            this.ToolStripMenuItem312.Name = "ToolStripMenuItem312";
            this.ToolStripMenuItem312.Click += new System.EventHandler(this.editToolStripMenuItem3_Click);
            // 
            // ToolStripMenuItem11
            // 
            resources.ApplyResources(this.ToolStripMenuItem11, "ToolStripMenuItem11");
            this.ToolStripMenuItem11.Name = "ToolStripMenuItem11";
            this.ToolStripMenuItem11.Click += new System.EventHandler(this.ToolStripMenuItem11_Click);
            // 
            // backArticleStyle
            // 
            resources.ApplyResources(this.backArticleStyle, "backArticleStyle");
            this.backArticleStyle.DataGrid = this.backDirsGrid;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.backFilter);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel4
            // 
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // backFilter
            // 
            resources.ApplyResources(this.backFilter, "backFilter");
            this.backFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.backFilter.Items.AddRange(new object[] {
            resources.GetString("backFilter.Items"),
            resources.GetString("backFilter.Items1")});
            this.backFilter.Name = "backFilter";
            this.backFilter.SelectionChangeCommitted += new System.EventHandler(this.backFilter_SelectionChangeCommitted);
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripSeparator1,
            this.toolStripButton3});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButton3, "toolStripButton3");
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.toolStrip1);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // saveFileDialog
            // 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // backFields
            // 
            this.backFields.DataMember = "BackFields";
            this.backFields.DataSource = this.mask;
            // 
            // frontFields
            // 
            this.frontFields.DataMember = "FrontFields";
            this.frontFields.DataSource = this.mask;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.maskPathStatusLabel});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // maskPathStatusLabel
            // 
            this.maskPathStatusLabel.Name = "maskPathStatusLabel";
            resources.ApplyResources(this.maskPathStatusLabel, "maskPathStatusLabel");
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.mainMenu);
            this.MainMenuStrip = this.mainMenu;
            this.Name = "MainForm";
            this.DoubleClick += new System.EventHandler(this.MainForm_DoubleClick);
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.reciveDataPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.frontArticleFieldsGrid)).EndInit();
            this.frontFieldsGridContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.frontDirsFrontFieldsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.articleDirsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mask)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.recivDataBackBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.frontArticleGrid)).EndInit();
            this.sendDataPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.backSalesFieldsGrid)).EndInit();
            this.backSalesFieldsGridContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.backSalesDirsBackFieldsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backSalesDirsBindingSource)).EndInit();
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sendDataFrontBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backSalesGrid)).EndInit();
            this.backDataPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.backFieldsGrid)).EndInit();
            this.backFieldsGridContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.backDirsBackFieldsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backDirsBindingSource)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backDirsGrid)).EndInit();
            this.backDirsGridContextMenu.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.backFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.frontFields)).EndInit();
            // Mono's BindingSource takes a sort only once it has left BeginInit.
            this.articleDirsBindingSource.Sort = "FrontDirName";
            this.recivDataBackBindingSource.Sort = "BackDirName";
            this.backSalesDirsBindingSource.Sort = "BackDirName";
            this.sendDataFrontBindingSource.Sort = "FrontDirName";
            this.backDirsBindingSource.Sort = "BackDirName";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip mainMenu;
        private System.Windows.Forms.ToolStripMenuItem файлToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem сервисToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkMaskToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage reciveDataPage;
        private System.Windows.Forms.TabPage sendDataPage;
        private System.Windows.Forms.TabPage backDataPage;
        private System.Windows.Forms.DataGrid frontArticleFieldsGrid;
        private System.Windows.Forms.DataGrid frontArticleGrid;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridTableStyle frontArticleFieldStyle;
        private MaskDataset mask;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.BindingSource articleDirsBindingSource;
        private System.Windows.Forms.BindingSource frontDirsFrontFieldsBindingSource;
        private System.Windows.Forms.Button SetFixedButton;
        private System.Windows.Forms.CheckBox isFixed;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox backDirForFront;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label frontDirsDescription;
        private System.Windows.Forms.BindingSource recivDataBackBindingSource;
        private System.Windows.Forms.DataGrid backFieldsGrid;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox codePage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox backDirsDescription;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox backFilter;
        private System.Windows.Forms.BindingSource backDirsBindingSource;
        private System.Windows.Forms.DataGridTableStyle backFieldsStyle;
        private System.Windows.Forms.BindingSource backDirsBackFieldsBindingSource;
        private System.Windows.Forms.DataGrid backDirsGrid;
        private System.Windows.Forms.DataGridTableStyle frontArticleStyle;
        private System.Windows.Forms.DataGridTableStyle backArticleStyle;
        private System.Windows.Forms.DataGrid backSalesFieldsGrid;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox frontDirForBack;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DataGrid backSalesGrid;
        private System.Windows.Forms.Label backSalesDescription;
        private System.Windows.Forms.BindingSource backSalesDirsBindingSource;
        private System.Windows.Forms.BindingSource backSalesDirsBackFieldsBindingSource;
        private System.Windows.Forms.DataGridTableStyle backSalesFieldsStyle;
        private System.Windows.Forms.DataGridTableStyle backSalesStyle;
        private System.Windows.Forms.BindingSource sendDataFrontBindingSource;
        private System.Windows.Forms.ContextMenuStrip frontFieldsGridContextMenu;
        private System.Windows.Forms.ContextMenuStrip backSalesFieldsGridContextMenu;
        private System.Windows.Forms.ContextMenuStrip backDirsGridContextMenu;
        private System.Windows.Forms.ContextMenuStrip backFieldsGridContextMenu;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem22;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem312;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem31;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem32;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem33;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.BindingSource backFields;
        private System.Windows.Forms.BindingSource frontFields;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel maskPathStatusLabel;
        private System.Windows.Forms.ToolStripMenuItem UpdateMaskToolStripMenuItem;
    }
}
