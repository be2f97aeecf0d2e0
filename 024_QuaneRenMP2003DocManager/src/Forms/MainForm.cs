/*
 * Main MDI window of the document manager: every menu item and toolbar button calls a shared
 * private On* method, so the two controls for one action always behave alike. Those methods either
 * open a directory form directly in view mode or ask the FormManager singleton to show the
 * registry or request windows or to create a document of a given DocumentType. Each call is
 * wrapped in the same pattern: expected DocumentException or PermissionException is logged and
 * shown as a warning with its own message, and anything else is logged and reported as an unknown
 * error. Closing the window can be vetoed by FormManager.BroadcastExitEvent, and the settings flow
 * may set a restart flag before closing.
 */
using System;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using UserPermission = QuaneRen.MP2003.Globals.UserPermission;

using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

using QuaneRen.MP2003.DocManager.Enviroment;

namespace QuaneRen.MP2003.DocManager.Forms
{
    internal partial class MainForm : Form, IMainForm
    {
        /// <summary>
        /// Starts false, so an ordinary exit does not ask for a restart; it is set to true only in
        /// OnSettings after new settings or a new connection have been accepted, and is read
        /// through RestartApplication.
        /// </summary>
        private bool restartApplication;

        /// <summary>
        /// Builds the designer controls first, because the line after it touches
        /// reportStripMenuItem, which only exists once InitializeComponent has run.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // The Reports menu is usable only when a FastReport path is configured; an empty
            // string disables it, so reportStripMenuItem_Click never tries to start an empty file
            // name.
            reportStripMenuItem.Enabled = ProfileSettings.GetUniqueInstance()
                .FastReportPath.Length > 0;
        }

        #region IMainForm Members

        /// <summary>
        /// Exposes the docked taskbar control through IMainForm; OnSettings reads its Count to see
        /// whether any child window is still open.
        /// </summary>
        public Taskbar Taskbar
        {
            get { return ctlTaskbar; }
        }

        /// <summary>
        /// Returns this instance as a plain Form for code that only holds the IMainForm interface.
        /// </summary>
        public Form Form
        {
            get { return this; }
        }

        /// <summary>
        /// Read-only view of restartApplication; nothing outside this class can set it.
        /// </summary>
        public bool RestartApplication
        {
            get { return restartApplication; }
        }

        #endregion

        /// <summary>
        /// Shows the about box with the application name chosen by the local system type; unlike
        /// the other handlers, a failure here is shown to the user but not written to the log.
        /// </summary>
        private void OnAbout()
        {
            try
            {
                AboutForm aboutForm = new AboutForm();
                aboutForm.Execute(AppInfo.GetAppName(
                    DefaultSettings.LocalSystemType));
            }
            catch (Exception e)
            {
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Asks FormManager to show the document registry; runs both at startup from MainForm_Load
        /// and from the menu item and toolbar button.
        /// </summary>
        private void OnDocRegistry()
        {
            try
            {
                GetFormManager().ShowDocumentRegistry();
            }
            catch (DocumentException de)
            {
                // A DocumentException carries a message meant for the user, so it is shown as a
                // warning instead of the generic unknown-error text.
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Shows the company request window via FormManager; a PermissionException here means the
        /// user lacks access and is shown as a warning with its own message.
        /// </summary>
        private void OnCompanyRequest()
        {
            try
            {
                GetFormManager().ShowCompanyRequest();
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnCompanyRequest, for the article request window.
        /// </summary>
        private void OnArticleRequest()
        {
            try
            {
                GetFormManager().ShowArticleRequest();
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnCompanyRequest, for the barcode request window.
        /// </summary>
        private void OnBarcodeRequest()
        {
            try
            {
                GetFormManager().ShowBarcodeRequest();
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnCompanyRequest, for the stock rest request window.
        /// </summary>
        private void OnRestRequest()
        {
            try
            {
                GetFormManager().ShowRestRequest();
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// The Registry menu item and btnDocRegistry both route here through OnDocRegistry.
        /// </summary>
        private void docRegistryMenuItem_Click(object sender, EventArgs e)
        {
            OnDocRegistry();
        }

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            OnAbout();
        }

        /// <summary>
        /// Fetches the FormManager singleton on each call instead of caching it; every registry,
        /// request and new-document window goes through that one instance.
        /// </summary>
        private FormManager GetFormManager()
        {
            return FormManager.GetUniqueInstance();
        }

        /// <summary>
        /// Sets the caption to the application name, a ". " separator and the CaptionUser format
        /// filled with the current user's full name, then opens the registry so it is the first
        /// window the user sees.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            Text = AppInfo.GetAppName(DefaultSettings.LocalSystemType) + ". " +
                string.Format(CultureStrings.CaptionUser,
                            Program.UserSession.CurUser.FullName);
            OnDocRegistry();
        }

        /// <summary>
        /// Every close path, including the Exit menu item and the Close call in OnSettings, passes
        /// through here; when FormManager reports that some window refused to exit, the close is
        /// cancelled and the main window stays open.
        /// </summary>
        private void MainForm_FormClosing(object sender,
            FormClosingEventArgs e)
        {
            if (!GetFormManager().BroadcastExitEvent())
                e.Cancel = true;
        }

        /// <summary>
        /// Uses Close instead of ending the application, so MainForm_FormClosing still gets the
        /// chance to veto.
        /// </summary>
        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens the article directory in browse-only mode with both boolean flags false; directory
        /// forms are created here directly, not through FormManager.
        /// </summary>
        private void OnArt()
        {
            try
            {
                ArticleForm form = new ArticleForm();
                form.Execute(ArticleForm.BrowseType.BrowseOnly,
                    false, false);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Opens the firm directory in view mode; errors follow the same warning or unknown-error
        /// split as the other handlers.
        /// </summary>
        private void OnFirm()
        {
            try
            {
                FirmForm form = new FirmForm();
                form.Execute(FirmForm.ModeType.ViewMode);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Opens the company directory in view mode.
        /// </summary>
        private void OnCompany()
        {
            try
            {
                CompanyForm form = new CompanyForm();
                form.Execute(CompanyForm.ModeType.ViewMode);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Opens the warehouse directory in view mode.
        /// </summary>
        private void OnWarehouse()
        {
            try
            {
                WarehouseForm form = new WarehouseForm();
                form.Execute(WarehouseForm.ModeType.ViewMode);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Opens the user directory in view mode.
        /// </summary>
        private void OnUsers()
        {
            try
            {
                UserForm form = new UserForm();
                form.Execute(UserForm.ModeType.ViewMode);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Lets the user change application settings or the database connection; an accepted change
        /// ends with a restart request and a close of the main window.
        /// </summary>
        private void OnSettings()
        {
            try
            {
                // The View permission on the settings form is checked first, so a user without it
                // is turned away before any device is stopped.
                if (!Program.UserSession.CheckPermission(UserPermission.
                    PermissionObject.SettingsForm,
                    UserPermission.Permission.View))
                {
                    MPMessage.ShowInfo(CultureStrings.SettingsAccessDenied);
                    return;
                }

                // Any window still listed on the taskbar blocks the settings dialog, because an
                // accepted change closes the application and those windows would be closed along
                // with it.
                if (Taskbar.Count > 0)
                {
                    MPMessage.ShowInfo(CultureStrings.FormsMustBeClosed);
                    return;
                }

                // The device manager is stopped while settings are edited; Cancel and a declined
                // connection dialog start it again, while an accepted change leads to Close
                // instead.
                EnviromentFactory.GetDeviceManager().Stop();

                SettingsForm settingsForm = new SettingsForm();
                // The dialog result picks the branch: Cancel aborts, Retry means the user asked to
                // edit the database connection, and OK means the settings were accepted.
                DialogResult connectResult = settingsForm.Execute();

                if (connectResult == DialogResult.Cancel)
                {
                    EnviromentFactory.GetDeviceManager().Start();
                    return;
                }

                // Becomes true only when the connection dialog was confirmed and its settings were
                // saved.
                bool handled = false;

                if (connectResult == DialogResult.Retry)
                {
                    ConnectionForm connForm = new ConnectionForm();
                    // The connection form is seeded with the currently saved database settings and
                    // a false flag; only an OK result is acted on.
                    if (connForm.Execute(
                        DBSettings.GetUniqueInstance()
                        .LoadDBSettings(), false) == DialogResult.OK)
                    {
                        // The new connection is written before the restart message, so the
                        // restarted application reads it.
                        DBSettings.GetUniqueInstance()
                            .SaveDBSettings(connForm.DBSettings);
                        handled = true;
                    }
                    else
                        EnviromentFactory.GetDeviceManager().Start();
                }

                // Both an accepted settings dialog and a saved connection need a restart, because
                // the new values are read at startup.
                if (handled || connectResult == DialogResult.OK)
                {
                    MPMessage.ShowInfo(CultureStrings.NeedReboot);

                    // The flag is set before Close so it is already true while the form is
                    // closing; if FormClosing cancels the close, the flag stays set.
                    restartApplication = true;
                    Close();
                }
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Asks FormManager to create a new invoice; DocumentException and PermissionException both
        /// carry user-facing messages and become warnings, and they must be caught before the
        /// general Exception clause.
        /// </summary>
        private void OnNewInvoice()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.Invoice);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for a discarding certificate.
        /// </summary>
        private void OnNewDiscardingCertificate()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.DiscardingCertificate);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for an inventory document.
        /// </summary>
        private void OnNewInventory()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.Inventory);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for a relocation document.
        /// </summary>
        private void OnNewRelocation()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.Relocation);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for a cash-in order.
        /// </summary>
        private void OnNewCashInOrder()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.CashInOrder);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for a cash-out order.
        /// </summary>
        private void OnNewCashOutOrder()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.CashOutOrder);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for a delivery order.
        /// </summary>
        private void OnNewDeliveryOrder()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.DeliveryOrder);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for a bill to pay.
        /// </summary>
        private void OnNewBillToPay()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.BillToPay);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for an expenditure document.
        /// </summary>
        private void OnNewExpenditure()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.Expenditure);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// Same pattern as OnNewInvoice for an expenditure refund to a supplier.
        /// </summary>
        private void OnNewExpenditureRefund()
        {
            try
            {
                GetFormManager().CreateDocument(DocumentType.ExpenditureRefund);
            }
            catch (DocumentException de)
            {
                Log.Write(de, this);
                MPMessage.ShowWarning(de.Message);
            }
            catch (PermissionException pe)
            {
                Log.Write(pe, this);
                MPMessage.ShowWarning(pe.Message);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, e);
            }
        }

        /// <summary>
        /// The menu handlers from here on only forward to the shared On* methods, so any change in
        /// behaviour belongs there, not in the handler.
        /// </summary>
        private void firmsMenuItem_Click(object sender, EventArgs e)
        {
            OnFirm();
        }

        private void artsMenuItem_Click(object sender, EventArgs e)
        {
            OnArt();
        }

        private void companiesMenuItem_Click(object sender, EventArgs e)
        {
            OnCompany();
        }

        private void warehousesMenuItem_Click(object sender, EventArgs e)
        {
            OnWarehouse();
        }

        private void usersMenuItem_Click(object sender, EventArgs e)
        {
            OnUsers();
        }

        private void companyRequestToolStripMenuItem_Click(object sender,
            EventArgs e)
        {
            OnCompanyRequest();
        }

        /// <summary>
        /// The toolbar handlers mirror the menu handlers above and call the same On* methods.
        /// </summary>
        private void btnDocRegistry_Click(object sender, EventArgs e)
        {
            OnDocRegistry();
        }

        private void btnArts_Click(object sender, EventArgs e)
        {
            OnArt();
        }

        private void btnFirms_Click(object sender, EventArgs e)
        {
            OnFirm();
        }

        private void btnCompanies_Click(object sender, EventArgs e)
        {
            OnCompany();
        }

        private void btnWarehouses_Click(object sender, EventArgs e)
        {
            OnWarehouse();
        }

        private void btnUsers_Click(object sender, EventArgs e)
        {
            OnUsers();
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            OnAbout();
        }

        /// <summary>
        /// The menu item and btnSettings both lead to the same settings flow, including its
        /// permission and open-window checks.
        /// </summary>
        private void settingsMenuItem_Click(object sender, EventArgs e)
        {
            OnSettings();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            OnSettings();
        }

        private void newInvoiceMenuItem_Click(object sender, EventArgs e)
        {
            OnNewInvoice();
        }

        private void newDiscardingCertificateMenuItem_Click(object sender, EventArgs e)
        {
            OnNewDiscardingCertificate();
        }

        private void newInventoryMenuItem_Click(object sender, EventArgs e)
        {
            OnNewInventory();
        }

        private void btnNewInvoice_Click(object sender, EventArgs e)
        {
            OnNewInvoice();
        }

        private void btnDiscardingCertificate_Click(object sender, EventArgs e)
        {
            OnNewDiscardingCertificate();
        }

        private void btnInventory_Click(object sender, EventArgs e)
        {
            OnNewInventory();
        }

        private void btnNewDeliveryOrder_Click(object sender, EventArgs e)
        {
            OnNewDeliveryOrder();
        }

        private void newDeliveryOrderMenuItem_Click(object sender, EventArgs e)
        {
            OnNewDeliveryOrder();
        }

        private void btnCompanyRequest_Click(object sender, EventArgs e)
        {
            OnCompanyRequest();
        }

        /// <summary>
        /// Shows the problem documents form directly; it does not go through FormManager and has no
        /// try/catch of its own.
        /// </summary>
        private void problemDocMenuItem_Click(object sender, EventArgs e)
        {
            ProblemDocsForm form = new ProblemDocsForm();
            form.Execute();
        }

        private void newBillToPayMenuItem_Click(object sender, EventArgs e)
        {
            OnNewBillToPay();
        }

        private void newExpenditureMenuItem_Click(object sender, EventArgs e)
        {
            OnNewExpenditure();
        }

        private void btnExpenditure_Click(object sender, EventArgs e)
        {
            OnNewExpenditure();
        }

        private void btnBillToPay_Click(object sender, EventArgs e)
        {
            OnNewBillToPay();
        }

        /// <summary>
        /// Starts the configured FastReport path as a separate process; the menu item is enabled
        /// only when that path is non-empty, as set in the constructor.
        /// </summary>
        private void reportStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.ProcessStartInfo psi =
                    new System.Diagnostics.ProcessStartInfo();
                // The path is read again at click time from ProfileSettings rather than cached, so
                // the latest stored value is used.
                psi.FileName =
                    ProfileSettings.GetUniqueInstance().FastReportPath;

                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception ex)
            {
                // A failure to start the process is logged and shown as an unknown error; the main
                // window stays usable.
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
            }
        }

        private void newRelocationMenuItem_Click(object sender, EventArgs e)
        {
            OnNewRelocation();
        }

        private void newExpenditureRefundMenuItem_Click(object sender, EventArgs e)
        {
            OnNewExpenditureRefund();
        }

        private void newCashInMenuItem_Click(object sender, EventArgs e)
        {
            OnNewCashInOrder();
        }

        private void newCashOutMenuItem_Click(object sender, EventArgs e)
        {
            OnNewCashOutOrder();
        }

        private void btnExpenditureRefund_Click(object sender, EventArgs e)
        {
            OnNewExpenditureRefund();
        }

        private void btnRelocation_Click(object sender, EventArgs e)
        {
            OnNewRelocation();
        }

        private void btnCashInOrder_Click(object sender, EventArgs e)
        {
            OnNewCashInOrder();
        }

        private void btnCashoutOrder_Click(object sender, EventArgs e)
        {
            OnNewCashOutOrder();
        }

        /// <summary>
        /// The article request menu item and btnArtRequest share OnArticleRequest.
        /// </summary>
        private void artRequestMenuItem_Click(object sender, EventArgs e)
        {
            OnArticleRequest();
        }

        private void btnArtRequest_Click(object sender, EventArgs e)
        {
            OnArticleRequest();
        }

        /// <summary>
        /// The barcode request menu item and btnBarcodeRequest share OnBarcodeRequest.
        /// </summary>
        private void barcodeRequestMenuItem_Click(object sender, EventArgs e)
        {
            OnBarcodeRequest();
        }

        private void btnBarcodeRequest_Click(object sender, EventArgs e)
        {
            OnBarcodeRequest();
        }

        /// <summary>
        /// The rest request menu item and btnRestRequest share OnRestRequest.
        /// </summary>
        private void restRequestMenuItem_Click(object sender, EventArgs e)
        {
            OnRestRequest();
        }

        private void btnRestRequest_Click(object sender, EventArgs e)
        {
            OnRestRequest();
        }
    }
}
