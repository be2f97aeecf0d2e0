namespace QuaneRen.MP2003.DocManager.Forms
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.docStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.docRegistryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.problemDocMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.newInvoiceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newDeliveryOrderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.newInventoryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newDiscardingCertificateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newRelocationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.newExpenditureMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newExpenditureRefundMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newBillToPayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.newCashInMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newCashOutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.requestsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.companyRequestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.artRequestMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.barcodeRequestMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restRequestMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dirsStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.artsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.firmsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.companiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.warehousesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usersMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.ctlTaskbar = new QuaneRen.Globals.Forms.Taskbar();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.btnDocRegistry = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btnNewInvoice = new System.Windows.Forms.ToolStripButton();
            this.btnNewDeliveryOrder = new System.Windows.Forms.ToolStripButton();
            this.btnExpenditure = new System.Windows.Forms.ToolStripButton();
            this.btnExpenditureRefund = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.btnInventory = new System.Windows.Forms.ToolStripButton();
            this.btnDiscardingCertificate = new System.Windows.Forms.ToolStripButton();
            this.btnRelocation = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.btnCashInOrder = new System.Windows.Forms.ToolStripButton();
            this.btnCashoutOrder = new System.Windows.Forms.ToolStripButton();
            this.btnBillToPay = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.btnCompanyRequest = new System.Windows.Forms.ToolStripButton();
            this.btnArtRequest = new System.Windows.Forms.ToolStripButton();
            this.btnBarcodeRequest = new System.Windows.Forms.ToolStripButton();
            this.btnRestRequest = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnArts = new System.Windows.Forms.ToolStripButton();
            this.btnFirms = new System.Windows.Forms.ToolStripButton();
            this.btnCompanies = new System.Windows.Forms.ToolStripButton();
            this.btnWarehouses = new System.Windows.Forms.ToolStripButton();
            this.btnUsers = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSettings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnAbout = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.mainMenuStrip.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.BackColor = System.Drawing.SystemColors.Control;
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileStripMenuItem,
            this.docStripMenuItem,
            this.requestsToolStripMenuItem,
            this.dirsStripMenuItem,
            this.reportStripMenuItem,
            this.settingsStripMenuItem,
            this.windowStripMenuItem,
            this.helpStripMenuItem});
            this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.mainMenuStrip.MdiWindowListItem = this.windowStripMenuItem;
            this.mainMenuStrip.Name = "mainMenuStrip";
            this.mainMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mainMenuStrip.Size = new System.Drawing.Size(792, 24);
            this.mainMenuStrip.TabIndex = 1;
            this.mainMenuStrip.Text = "menuStrip1";
            // 
            // fileStripMenuItem
            // 
            this.fileStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitMenuItem});
            this.fileStripMenuItem.Name = "fileStripMenuItem";
            this.fileStripMenuItem.Size = new System.Drawing.Size(45, 20);
            this.fileStripMenuItem.Text = "Файл";
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Size = new System.Drawing.Size(118, 22);
            this.exitMenuItem.Text = "Выход";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // docStripMenuItem
            // 
            this.docStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.docRegistryMenuItem,
            this.problemDocMenuItem,
            this.toolStripMenuItem1,
            this.newInvoiceMenuItem,
            this.newDeliveryOrderMenuItem,
            this.toolStripMenuItem2,
            this.newInventoryMenuItem,
            this.newDiscardingCertificateMenuItem,
            this.newRelocationMenuItem,
            this.toolStripMenuItem3,
            this.newExpenditureMenuItem,
            this.newExpenditureRefundMenuItem,
            this.newBillToPayMenuItem,
            this.toolStripMenuItem4,
            this.newCashInMenuItem,
            this.newCashOutMenuItem});
            this.docStripMenuItem.Name = "docStripMenuItem";
            this.docStripMenuItem.Size = new System.Drawing.Size(77, 20);
            this.docStripMenuItem.Text = "Документы";
            // 
            // docRegistryMenuItem
            // 
            this.docRegistryMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("docRegistryMenuItem.Image")));
            this.docRegistryMenuItem.Name = "docRegistryMenuItem";
            this.docRegistryMenuItem.Size = new System.Drawing.Size(256, 22);
            this.docRegistryMenuItem.Text = "Журнал документов";
            this.docRegistryMenuItem.Click += new System.EventHandler(this.docRegistryMenuItem_Click);
            // 
            // problemDocMenuItem
            // 
            this.problemDocMenuItem.Name = "problemDocMenuItem";
            this.problemDocMenuItem.Size = new System.Drawing.Size(250, 22);
            this.problemDocMenuItem.Text = "Проблемные документы";
            this.problemDocMenuItem.Click += new System.EventHandler(this.problemDocMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(247, 6);
            // 
            // newInvoiceMenuItem
            // 
            this.newInvoiceMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newInvoiceMenuItem.Image")));
            this.newInvoiceMenuItem.Name = "newInvoiceMenuItem";
            this.newInvoiceMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newInvoiceMenuItem.Text = "Приходная накладная";
            this.newInvoiceMenuItem.Click += new System.EventHandler(this.newInvoiceMenuItem_Click);
            // 
            // newDeliveryOrderMenuItem
            // 
            this.newDeliveryOrderMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newDeliveryOrderMenuItem.Image")));
            this.newDeliveryOrderMenuItem.Name = "newDeliveryOrderMenuItem";
            this.newDeliveryOrderMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newDeliveryOrderMenuItem.Text = "Заказ на поставку";
            this.newDeliveryOrderMenuItem.Click += new System.EventHandler(this.newDeliveryOrderMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(247, 6);
            // 
            // newInventoryMenuItem
            // 
            this.newInventoryMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newInventoryMenuItem.Image")));
            this.newInventoryMenuItem.Name = "newInventoryMenuItem";
            this.newInventoryMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newInventoryMenuItem.Text = "Инвентаризация";
            this.newInventoryMenuItem.Click += new System.EventHandler(this.newInventoryMenuItem_Click);
            // 
            // newDiscardingCertificateMenuItem
            // 
            this.newDiscardingCertificateMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newDiscardingCertificateMenuItem.Image")));
            this.newDiscardingCertificateMenuItem.Name = "newDiscardingCertificateMenuItem";
            this.newDiscardingCertificateMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newDiscardingCertificateMenuItem.Text = "Акт списания";
            this.newDiscardingCertificateMenuItem.Click += new System.EventHandler(this.newDiscardingCertificateMenuItem_Click);
            // 
            // newRelocationMenuItem
            // 
            this.newRelocationMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newRelocationMenuItem.Image")));
            this.newRelocationMenuItem.Name = "newRelocationMenuItem";
            this.newRelocationMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newRelocationMenuItem.Text = "Перемещение";
            this.newRelocationMenuItem.Click += new System.EventHandler(this.newRelocationMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(247, 6);
            // 
            // newExpenditureMenuItem
            // 
            this.newExpenditureMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newExpenditureMenuItem.Image")));
            this.newExpenditureMenuItem.Name = "newExpenditureMenuItem";
            this.newExpenditureMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newExpenditureMenuItem.Text = "Расходная накладная";
            this.newExpenditureMenuItem.Click += new System.EventHandler(this.newExpenditureMenuItem_Click);
            // 
            // newExpenditureRefundMenuItem
            // 
            this.newExpenditureRefundMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newExpenditureRefundMenuItem.Image")));
            this.newExpenditureRefundMenuItem.Name = "newExpenditureRefundMenuItem";
            this.newExpenditureRefundMenuItem.Size = new System.Drawing.Size(256, 22);
            this.newExpenditureRefundMenuItem.Text = "Расходная (возврат поставщику)";
            this.newExpenditureRefundMenuItem.Click += new System.EventHandler(this.newExpenditureRefundMenuItem_Click);
            // 
            // newBillToPayMenuItem
            // 
            this.newBillToPayMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newBillToPayMenuItem.Image")));
            this.newBillToPayMenuItem.Name = "newBillToPayMenuItem";
            this.newBillToPayMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newBillToPayMenuItem.Text = "Счет на оплату";
            this.newBillToPayMenuItem.Click += new System.EventHandler(this.newBillToPayMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(247, 6);
            // 
            // newCashInMenuItem
            // 
            this.newCashInMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newCashInMenuItem.Image")));
            this.newCashInMenuItem.Name = "newCashInMenuItem";
            this.newCashInMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newCashInMenuItem.Text = "Приходный кассовый ордер";
            this.newCashInMenuItem.Click += new System.EventHandler(this.newCashInMenuItem_Click);
            // 
            // newCashOutMenuItem
            // 
            this.newCashOutMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("newCashOutMenuItem.Image")));
            this.newCashOutMenuItem.Name = "newCashOutMenuItem";
            this.newCashOutMenuItem.Size = new System.Drawing.Size(250, 22);
            this.newCashOutMenuItem.Text = "Расходный кассовый ордер";
            this.newCashOutMenuItem.Click += new System.EventHandler(this.newCashOutMenuItem_Click);
            // 
            // requestsToolStripMenuItem
            // 
            this.requestsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.companyRequestToolStripMenuItem,
            this.artRequestMenuItem,
            this.barcodeRequestMenuItem,
            this.restRequestMenuItem});
            this.requestsToolStripMenuItem.Name = "requestsToolStripMenuItem";
            this.requestsToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
            this.requestsToolStripMenuItem.Text = "Заявки";
            // 
            // companyRequestToolStripMenuItem
            // 
            this.companyRequestToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("companyRequestToolStripMenuItem.Image")));
            this.companyRequestToolStripMenuItem.Name = "companyRequestToolStripMenuItem";
            this.companyRequestToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.companyRequestToolStripMenuItem.Text = "Контрагенты";
            this.companyRequestToolStripMenuItem.Click += new System.EventHandler(this.companyRequestToolStripMenuItem_Click);
            // 
            // artRequestMenuItem
            // 
            this.artRequestMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("artRequestMenuItem.Image")));
            this.artRequestMenuItem.Name = "artRequestMenuItem";
            this.artRequestMenuItem.Size = new System.Drawing.Size(189, 22);
            this.artRequestMenuItem.Text = "Номенклатура";
            this.artRequestMenuItem.Click += new System.EventHandler(this.artRequestMenuItem_Click);
            // 
            // barcodeRequestMenuItem
            // 
            this.barcodeRequestMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("barcodeRequestMenuItem.Image")));
            this.barcodeRequestMenuItem.Name = "barcodeRequestMenuItem";
            this.barcodeRequestMenuItem.Size = new System.Drawing.Size(189, 22);
            this.barcodeRequestMenuItem.Text = "Штрихкода товаров";
            this.barcodeRequestMenuItem.Click += new System.EventHandler(this.barcodeRequestMenuItem_Click);
            // 
            // restRequestMenuItem
            // 
            this.restRequestMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("restRequestMenuItem.Image")));
            this.restRequestMenuItem.Name = "restRequestMenuItem";
            this.restRequestMenuItem.Size = new System.Drawing.Size(189, 22);
            this.restRequestMenuItem.Text = "Остатки товаров";
            this.restRequestMenuItem.Click += new System.EventHandler(this.restRequestMenuItem_Click);
            // 
            // dirsStripMenuItem
            // 
            this.dirsStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.artsMenuItem,
            this.firmsMenuItem,
            this.companiesMenuItem,
            this.warehousesMenuItem,
            this.usersMenuItem});
            this.dirsStripMenuItem.Name = "dirsStripMenuItem";
            this.dirsStripMenuItem.Size = new System.Drawing.Size(86, 20);
            this.dirsStripMenuItem.Text = "Справочники";
            // 
            // artsMenuItem
            // 
            this.artsMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("artsMenuItem.Image")));
            this.artsMenuItem.Name = "artsMenuItem";
            this.artsMenuItem.Size = new System.Drawing.Size(191, 22);
            this.artsMenuItem.Text = "Справочник товаров";
            this.artsMenuItem.Click += new System.EventHandler(this.artsMenuItem_Click);
            // 
            // firmsMenuItem
            // 
            this.firmsMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("firmsMenuItem.Image")));
            this.firmsMenuItem.Name = "firmsMenuItem";
            this.firmsMenuItem.Size = new System.Drawing.Size(191, 22);
            this.firmsMenuItem.Text = "Фирмы";
            this.firmsMenuItem.Click += new System.EventHandler(this.firmsMenuItem_Click);
            // 
            // companiesMenuItem
            // 
            this.companiesMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("companiesMenuItem.Image")));
            this.companiesMenuItem.Name = "companiesMenuItem";
            this.companiesMenuItem.Size = new System.Drawing.Size(191, 22);
            this.companiesMenuItem.Text = "Контрагенты";
            this.companiesMenuItem.Click += new System.EventHandler(this.companiesMenuItem_Click);
            // 
            // warehousesMenuItem
            // 
            this.warehousesMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("warehousesMenuItem.Image")));
            this.warehousesMenuItem.Name = "warehousesMenuItem";
            this.warehousesMenuItem.Size = new System.Drawing.Size(191, 22);
            this.warehousesMenuItem.Text = "Склады";
            this.warehousesMenuItem.Click += new System.EventHandler(this.warehousesMenuItem_Click);
            // 
            // usersMenuItem
            // 
            this.usersMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("usersMenuItem.Image")));
            this.usersMenuItem.Name = "usersMenuItem";
            this.usersMenuItem.Size = new System.Drawing.Size(191, 22);
            this.usersMenuItem.Text = "Пользователи";
            this.usersMenuItem.Click += new System.EventHandler(this.usersMenuItem_Click);
            // 
            // reportStripMenuItem
            // 
            this.reportStripMenuItem.Name = "reportStripMenuItem";
            this.reportStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.reportStripMenuItem.Text = "Отчеты";
            this.reportStripMenuItem.Click += new System.EventHandler(this.reportStripMenuItem_Click);
            // 
            // settingsStripMenuItem
            // 
            this.settingsStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsMenuItem});
            this.settingsStripMenuItem.Name = "settingsStripMenuItem";
            this.settingsStripMenuItem.Size = new System.Drawing.Size(73, 20);
            this.settingsStripMenuItem.Text = "Настройки";
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("settingsMenuItem.Image")));
            this.settingsMenuItem.Name = "settingsMenuItem";
            this.settingsMenuItem.Size = new System.Drawing.Size(204, 22);
            this.settingsMenuItem.Text = "Настройки приложения";
            this.settingsMenuItem.Click += new System.EventHandler(this.settingsMenuItem_Click);
            // 
            // windowStripMenuItem
            // 
            this.windowStripMenuItem.Name = "windowStripMenuItem";
            this.windowStripMenuItem.Size = new System.Drawing.Size(45, 20);
            this.windowStripMenuItem.Text = "Окна";
            // 
            // helpStripMenuItem
            // 
            this.helpStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutMenuItem});
            this.helpStripMenuItem.Name = "helpStripMenuItem";
            this.helpStripMenuItem.Size = new System.Drawing.Size(62, 20);
            this.helpStripMenuItem.Text = "Справка";
            // 
            // aboutMenuItem
            // 
            this.aboutMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("aboutMenuItem.Image")));
            this.aboutMenuItem.Name = "aboutMenuItem";
            this.aboutMenuItem.Size = new System.Drawing.Size(161, 22);
            this.aboutMenuItem.Text = "О программе...";
            this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.ctlTaskbar);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 486);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(792, 37);
            this.panelBottom.TabIndex = 2;
            // 
            // ctlTaskbar
            // 
            this.ctlTaskbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTaskbar.Location = new System.Drawing.Point(0, 0);
            this.ctlTaskbar.MinimumSize = new System.Drawing.Size(0, 35);
            this.ctlTaskbar.Name = "ctlTaskbar";
            this.ctlTaskbar.SelectedColor = System.Drawing.Color.Silver;
            this.ctlTaskbar.Size = new System.Drawing.Size(792, 37);
            this.ctlTaskbar.TabIndex = 0;
            this.ctlTaskbar.TextColor = System.Drawing.Color.Blue;
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.mainToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnDocRegistry,
            this.toolStripSeparator4,
            this.btnNewInvoice,
            this.btnNewDeliveryOrder,
            this.btnExpenditure,
            this.btnExpenditureRefund,
            this.toolStripSeparator6,
            this.btnInventory,
            this.btnDiscardingCertificate,
            this.btnRelocation,
            this.toolStripSeparator8,
            this.btnCashInOrder,
            this.btnCashoutOrder,
            this.btnBillToPay,
            this.toolStripSeparator5,
            this.btnCompanyRequest,
            this.btnArtRequest,
            this.btnBarcodeRequest,
            this.btnRestRequest,
            this.toolStripSeparator1,
            this.btnArts,
            this.btnFirms,
            this.btnCompanies,
            this.btnWarehouses,
            this.btnUsers,
            this.toolStripSeparator2,
            this.btnSettings,
            this.toolStripSeparator3,
            this.btnAbout,
            this.toolStripSeparator7});
            this.mainToolStrip.Location = new System.Drawing.Point(0, 24);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mainToolStrip.Size = new System.Drawing.Size(792, 31);
            this.mainToolStrip.TabIndex = 4;
            this.mainToolStrip.Text = "toolStrip1";
            // 
            // btnDocRegistry
            // 
            this.btnDocRegistry.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDocRegistry.Image = ((System.Drawing.Image)(resources.GetObject("btnDocRegistry.Image")));
            this.btnDocRegistry.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDocRegistry.Name = "btnDocRegistry";
            this.btnDocRegistry.Size = new System.Drawing.Size(28, 28);
            this.btnDocRegistry.Text = "toolStripButton1";
            this.btnDocRegistry.ToolTipText = "Журнал документов";
            this.btnDocRegistry.Click += new System.EventHandler(this.btnDocRegistry_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // btnNewInvoice
            // 
            this.btnNewInvoice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnNewInvoice.Image = ((System.Drawing.Image)(resources.GetObject("btnNewInvoice.Image")));
            this.btnNewInvoice.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNewInvoice.Name = "btnNewInvoice";
            this.btnNewInvoice.Size = new System.Drawing.Size(28, 28);
            this.btnNewInvoice.Text = "toolStripButton1";
            this.btnNewInvoice.ToolTipText = "Создать приходную накладную";
            this.btnNewInvoice.Click += new System.EventHandler(this.btnNewInvoice_Click);
            // 
            // btnNewDeliveryOrder
            // 
            this.btnNewDeliveryOrder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnNewDeliveryOrder.Image = ((System.Drawing.Image)(resources.GetObject("btnNewDeliveryOrder.Image")));
            this.btnNewDeliveryOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNewDeliveryOrder.Name = "btnNewDeliveryOrder";
            this.btnNewDeliveryOrder.Size = new System.Drawing.Size(28, 28);
            this.btnNewDeliveryOrder.Text = "toolStripButton1";
            this.btnNewDeliveryOrder.ToolTipText = "Создать заказ на поставку";
            this.btnNewDeliveryOrder.Click += new System.EventHandler(this.btnNewDeliveryOrder_Click);
            // 
            // btnExpenditure
            // 
            this.btnExpenditure.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnExpenditure.Image = ((System.Drawing.Image)(resources.GetObject("btnExpenditure.Image")));
            this.btnExpenditure.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExpenditure.Name = "btnExpenditure";
            this.btnExpenditure.Size = new System.Drawing.Size(28, 28);
            this.btnExpenditure.Text = "toolStripButton1";
            this.btnExpenditure.ToolTipText = "Создать расходную накладную";
            this.btnExpenditure.Click += new System.EventHandler(this.btnExpenditure_Click);
            // 
            // btnExpenditureRefund
            // 
            this.btnExpenditureRefund.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnExpenditureRefund.Image = ((System.Drawing.Image)(resources.GetObject("btnExpenditureRefund.Image")));
            this.btnExpenditureRefund.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExpenditureRefund.Name = "btnExpenditureRefund";
            this.btnExpenditureRefund.Size = new System.Drawing.Size(28, 28);
            this.btnExpenditureRefund.Text = "toolStripButton1";
            this.btnExpenditureRefund.ToolTipText = "Создать расходную накладную (возврат поставщику)";
            this.btnExpenditureRefund.Click += new System.EventHandler(this.btnExpenditureRefund_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 31);
            // 
            // btnInventory
            // 
            this.btnInventory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnInventory.Image = ((System.Drawing.Image)(resources.GetObject("btnInventory.Image")));
            this.btnInventory.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnInventory.Name = "btnInventory";
            this.btnInventory.Size = new System.Drawing.Size(28, 28);
            this.btnInventory.Text = "toolStripButton1";
            this.btnInventory.ToolTipText = "Создать документ инвентаризации";
            this.btnInventory.Click += new System.EventHandler(this.btnInventory_Click);
            // 
            // btnDiscardingCertificate
            // 
            this.btnDiscardingCertificate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDiscardingCertificate.Image = ((System.Drawing.Image)(resources.GetObject("btnDiscardingCertificate.Image")));
            this.btnDiscardingCertificate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDiscardingCertificate.Name = "btnDiscardingCertificate";
            this.btnDiscardingCertificate.Size = new System.Drawing.Size(28, 28);
            this.btnDiscardingCertificate.Text = "toolStripButton1";
            this.btnDiscardingCertificate.ToolTipText = "Создать акт списания";
            this.btnDiscardingCertificate.Click += new System.EventHandler(this.btnDiscardingCertificate_Click);
            // 
            // btnRelocation
            // 
            this.btnRelocation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRelocation.Image = ((System.Drawing.Image)(resources.GetObject("btnRelocation.Image")));
            this.btnRelocation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRelocation.Name = "btnRelocation";
            this.btnRelocation.Size = new System.Drawing.Size(28, 28);
            this.btnRelocation.Text = "toolStripButton1";
            this.btnRelocation.ToolTipText = "Создать документ перемещения";
            this.btnRelocation.Click += new System.EventHandler(this.btnRelocation_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 31);
            // 
            // btnCashInOrder
            // 
            this.btnCashInOrder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCashInOrder.Image = ((System.Drawing.Image)(resources.GetObject("btnCashInOrder.Image")));
            this.btnCashInOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCashInOrder.Name = "btnCashInOrder";
            this.btnCashInOrder.Size = new System.Drawing.Size(28, 28);
            this.btnCashInOrder.Text = "Создать приходный кассовый ордер";
            this.btnCashInOrder.Click += new System.EventHandler(this.btnCashInOrder_Click);
            // 
            // btnCashoutOrder
            // 
            this.btnCashoutOrder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCashoutOrder.Image = ((System.Drawing.Image)(resources.GetObject("btnCashoutOrder.Image")));
            this.btnCashoutOrder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCashoutOrder.Name = "btnCashoutOrder";
            this.btnCashoutOrder.Size = new System.Drawing.Size(28, 28);
            this.btnCashoutOrder.Text = "Создать расходный кассовый ордер";
            this.btnCashoutOrder.Click += new System.EventHandler(this.btnCashoutOrder_Click);
            // 
            // btnBillToPay
            // 
            this.btnBillToPay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnBillToPay.Image = ((System.Drawing.Image)(resources.GetObject("btnBillToPay.Image")));
            this.btnBillToPay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBillToPay.Name = "btnBillToPay";
            this.btnBillToPay.Size = new System.Drawing.Size(28, 28);
            this.btnBillToPay.Text = "toolStripButton1";
            this.btnBillToPay.ToolTipText = "Создать счет на оплату";
            this.btnBillToPay.Click += new System.EventHandler(this.btnBillToPay_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
            // 
            // btnCompanyRequest
            // 
            this.btnCompanyRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCompanyRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnCompanyRequest.Image")));
            this.btnCompanyRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCompanyRequest.Name = "btnCompanyRequest";
            this.btnCompanyRequest.Size = new System.Drawing.Size(28, 28);
            this.btnCompanyRequest.Text = "toolStripButton1";
            this.btnCompanyRequest.ToolTipText = "Заявки на создание контрагентов";
            this.btnCompanyRequest.Click += new System.EventHandler(this.btnCompanyRequest_Click);
            // 
            // btnArtRequest
            // 
            this.btnArtRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnArtRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnArtRequest.Image")));
            this.btnArtRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnArtRequest.Name = "btnArtRequest";
            this.btnArtRequest.Size = new System.Drawing.Size(28, 28);
            this.btnArtRequest.Text = "toolStripButton1";
            this.btnArtRequest.ToolTipText = "Заявки на создание номенклатуры";
            this.btnArtRequest.Click += new System.EventHandler(this.btnArtRequest_Click);
            // 
            // btnBarcodeRequest
            // 
            this.btnBarcodeRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnBarcodeRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnBarcodeRequest.Image")));
            this.btnBarcodeRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBarcodeRequest.Name = "btnBarcodeRequest";
            this.btnBarcodeRequest.Size = new System.Drawing.Size(28, 28);
            this.btnBarcodeRequest.Text = "toolStripButton1";
            this.btnBarcodeRequest.ToolTipText = "Заявки на создание штрихкодов товаров";
            this.btnBarcodeRequest.Click += new System.EventHandler(this.btnBarcodeRequest_Click);
            // 
            // btnRestRequest
            // 
            this.btnRestRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRestRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnRestRequest.Image")));
            this.btnRestRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRestRequest.Name = "btnRestRequest";
            this.btnRestRequest.Size = new System.Drawing.Size(28, 28);
            this.btnRestRequest.Text = "toolStripButton1";
            this.btnRestRequest.ToolTipText = "Заявки на выгрузку остатков";
            this.btnRestRequest.Click += new System.EventHandler(this.btnRestRequest_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // btnArts
            // 
            this.btnArts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnArts.Image = ((System.Drawing.Image)(resources.GetObject("btnArts.Image")));
            this.btnArts.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnArts.Name = "btnArts";
            this.btnArts.Size = new System.Drawing.Size(28, 28);
            this.btnArts.Text = "toolStripButton1";
            this.btnArts.ToolTipText = "Справочник товаров";
            this.btnArts.Click += new System.EventHandler(this.btnArts_Click);
            // 
            // btnFirms
            // 
            this.btnFirms.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFirms.Image = ((System.Drawing.Image)(resources.GetObject("btnFirms.Image")));
            this.btnFirms.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFirms.Name = "btnFirms";
            this.btnFirms.Size = new System.Drawing.Size(28, 28);
            this.btnFirms.Text = "toolStripButton1";
            this.btnFirms.ToolTipText = "Справочник фирм";
            this.btnFirms.Click += new System.EventHandler(this.btnFirms_Click);
            // 
            // btnCompanies
            // 
            this.btnCompanies.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCompanies.Image = ((System.Drawing.Image)(resources.GetObject("btnCompanies.Image")));
            this.btnCompanies.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCompanies.Name = "btnCompanies";
            this.btnCompanies.Size = new System.Drawing.Size(28, 28);
            this.btnCompanies.Text = "toolStripButton1";
            this.btnCompanies.ToolTipText = "Справочник контрагентов";
            this.btnCompanies.Click += new System.EventHandler(this.btnCompanies_Click);
            // 
            // btnWarehouses
            // 
            this.btnWarehouses.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnWarehouses.Image = ((System.Drawing.Image)(resources.GetObject("btnWarehouses.Image")));
            this.btnWarehouses.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnWarehouses.Name = "btnWarehouses";
            this.btnWarehouses.Size = new System.Drawing.Size(28, 28);
            this.btnWarehouses.Text = "toolStripButton1";
            this.btnWarehouses.ToolTipText = "Справочник складов";
            this.btnWarehouses.Click += new System.EventHandler(this.btnWarehouses_Click);
            // 
            // btnUsers
            // 
            this.btnUsers.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnUsers.Image = ((System.Drawing.Image)(resources.GetObject("btnUsers.Image")));
            this.btnUsers.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUsers.Name = "btnUsers";
            this.btnUsers.Size = new System.Drawing.Size(28, 28);
            this.btnUsers.Text = "toolStripButton1";
            this.btnUsers.ToolTipText = "Справочник пользователей";
            this.btnUsers.Click += new System.EventHandler(this.btnUsers_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // btnSettings
            // 
            this.btnSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSettings.Image = ((System.Drawing.Image)(resources.GetObject("btnSettings.Image")));
            this.btnSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(28, 28);
            this.btnSettings.Text = "toolStripButton1";
            this.btnSettings.ToolTipText = "Настройки приложения";
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // btnAbout
            // 
            this.btnAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAbout.Image = ((System.Drawing.Image)(resources.GetObject("btnAbout.Image")));
            this.btnAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(28, 28);
            this.btnAbout.Text = "toolStripButton1";
            this.btnAbout.ToolTipText = "О программе";
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 31);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 523);
            this.Controls.Add(this.mainToolStrip);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.mainMenuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.mainMenuStrip;
            this.MinimumSize = new System.Drawing.Size(750, 550);
            this.Name = "MainForm";
            this.Text = "Менеджер документов";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip mainMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.ToolStripMenuItem helpStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutMenuItem;
        private System.Windows.Forms.ToolStripMenuItem docStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem docRegistryMenuItem;
        private System.Windows.Forms.ToolStrip mainToolStrip;
        private QuaneRen.Globals.Forms.Taskbar ctlTaskbar;
        private System.Windows.Forms.ToolStripMenuItem dirsStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem artsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem firmsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem companiesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem warehousesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usersMenuItem;
        private System.Windows.Forms.ToolStripButton btnDocRegistry;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnArts;
        private System.Windows.Forms.ToolStripButton btnFirms;
        private System.Windows.Forms.ToolStripButton btnCompanies;
        private System.Windows.Forms.ToolStripButton btnWarehouses;
        private System.Windows.Forms.ToolStripButton btnUsers;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnAbout;
        private System.Windows.Forms.ToolStripButton btnSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem windowStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem newInvoiceMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newDiscardingCertificateMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newInventoryMenuItem;
        private System.Windows.Forms.ToolStripButton btnNewInvoice;
        private System.Windows.Forms.ToolStripButton btnDiscardingCertificate;
        private System.Windows.Forms.ToolStripButton btnInventory;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton btnNewDeliveryOrder;
        private System.Windows.Forms.ToolStripMenuItem newDeliveryOrderMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton btnCompanyRequest;
        private System.Windows.Forms.ToolStripMenuItem requestsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem companyRequestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem problemDocMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newBillToPayMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newExpenditureMenuItem;
        private System.Windows.Forms.ToolStripButton btnExpenditure;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton btnBillToPay;
        private System.Windows.Forms.ToolStripMenuItem reportStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newExpenditureRefundMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newRelocationMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem newCashInMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newCashOutMenuItem;
        private System.Windows.Forms.ToolStripButton btnExpenditureRefund;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripButton btnRelocation;
        private System.Windows.Forms.ToolStripButton btnCashInOrder;
        private System.Windows.Forms.ToolStripButton btnCashoutOrder;
        private System.Windows.Forms.ToolStripMenuItem artRequestMenuItem;
        private System.Windows.Forms.ToolStripButton btnArtRequest;
        private System.Windows.Forms.ToolStripMenuItem barcodeRequestMenuItem;
        private System.Windows.Forms.ToolStripButton btnBarcodeRequest;
        private System.Windows.Forms.ToolStripMenuItem restRequestMenuItem;
        private System.Windows.Forms.ToolStripButton btnRestRequest;
    }
}
