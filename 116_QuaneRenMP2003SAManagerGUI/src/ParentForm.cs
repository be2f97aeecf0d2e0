/*
 * Runs the application's main MDI window. Main builds it, and its constructor blocks until five
 * steps finish: the database connection, the schema version check and upgrade, device scanning, a
 * successful login and key sync. If the user cancels at any of these steps, the constructor throws
 * ProcessedException, which Main swallows. Once the form is up, Load starts a background load of
 * the firm and sales-area lists; the domain objects signal the start and end of each list refresh,
 * and the handlers marshal those signals onto the UI thread to rebind the two combo boxes. The
 * selected sales area is pushed, off the UI thread, to the area-aware child forms and to every
 * registered presenter, with shownSareaId and the viewPresenters map guarded by one lock. Menu
 * handlers open each child window at most once, found again through its Tag, and menu items and
 * their separators are shown or hidden from the logged-in user's permissions.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Xml.Serialization;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusOfferManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifTimeManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.LoyaltyClubManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.SaleOfferManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.WarehouseManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.CurrencyManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.AccountTypeManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.CompanyManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscOfferManagement;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using UserPermission = QuaneRen.MP2003.Globals.UserPermission;
using InfoEventArgs = QuaneRen.MP2003.SAManager.Domain.InfoEventArgs;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// MDI container for every child window. Each child is tagged with a Consts.Forms.Tags value so
    /// that FindForm and DisableComboboxes can recognise it later.
    /// </summary>
    public class ParentForm : Form
    {
        /// <summary>
        /// Signature of LoadDataBySareaId, held as a delegate so that its BeginInvoke can run the
        /// per-area refresh on a thread-pool thread instead of the UI thread.
        /// </summary>
        private delegate void LoadDataBySareaIdDelegate(int? sareaId);
        private delegate int Int32Delegate();

        #region Fields

        /// <summary>
        /// DomainsManager instance obtained only after the connection loop succeeds. It supplies
        /// every child form's domain, login, presenter notification registration and the disconnect
        /// at shutdown.
        /// </summary>
        private readonly DomainsManager domainManager;
        /// <summary>
        /// Parent-form domain whose firm and sales-area sub-domains feed the two combo boxes; Clear
        /// is called on it as the last step of ParentForm_Closing.
        /// </summary>
        private readonly IParentFormDomain mainDomain;
        /// <summary>
        /// Raises the refresh-started, refresh-finished and needs-update events for the firm list;
        /// each handler marshals its work to the UI thread with Invoke.
        /// </summary>
        private readonly IParentFormFirmDomain parentFormFirmDomain;
        /// <summary>
        /// Owns the firm table bound to firmComboBox and the column names used as its value and
        /// display members.
        /// </summary>
        private readonly IParentFormShowFirmDomain showParentFirmDomain;
        /// <summary>
        /// Sales-area counterpart of parentFormFirmDomain, with the same three events and the same
        /// handler pattern.
        /// </summary>
        private readonly IParentFormSareaDomain parentFormSareaDomain;
        /// <summary>
        /// Holds the sales-area table for the selected firm; the search box and the drop-down bind
        /// to copies of its Source, never to the Source itself.
        /// </summary>
        private readonly IParentFormShowSareaDomain showParentSareaDomain;
        /// <summary>
        /// Scans input devices from construction until StopScaningDevices is called in
        /// ParentForm_Closing; its data events are routed into InputSubsystem.
        /// </summary>
        private readonly IDeviceManagerDomain deviceManager;
        /// <summary>
        /// Gives the logged-in user's profile name, user name and permissions; it is read for the
        /// window title and for menu visibility after each login.
        /// </summary>
        private readonly ICurrentSAUserDomain currentSAUserDomain;
        /// <summary>
        /// Created once in the constructor, so every asynchronous area refresh goes through this
        /// one delegate.
        /// </summary>
        private readonly LoadDataBySareaIdDelegate loadDataBySareaIdDelegate;
        /// <summary>
        /// Sales area last pushed to child forms and presenters; null means none has been pushed.
        /// It is written only in LoadDataBySareaId, on a pool thread, and read through
        /// GetShownSareaId, both under the viewPresenters lock.
        /// </summary>
        private int? shownSareaId;
        /// <summary>
        /// Maps each open presenter-backed view to its presenter. The dictionary is also the lock
        /// object that guards shownSareaId.
        /// </summary>
        private readonly Dictionary<Form, IPresenter> viewPresenters;

        //Данная переменная нужна для обeспечения последовательности вызова событий при синхронизиции SAreaTextBox & SAreaComboBox.
        private bool isSetFromSelectedValueChanged = false;
        /// <summary>
        /// Set while sareaSearchTextBox_TextChanged rebinds and repositions sareaComboBox. It keeps
        /// the SelectedValueChanged raised by that rebinding from writing the combo text back into
        /// the search box.
        /// </summary>
        private bool isSetFromSearchTextBox = false;
        /// <summary>
        /// Designer component container; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolBar mainToolBar;
        private Label firmLabel;
        private FixedSingleComboBox firmComboBox;
        private Label label1;
        private StatusBar mainStatusBar;
        private FixedSingleComboBox sareaComboBox;
        private MainMenu mainMenu;
        private MenuItem firmMenuItem;
        private MenuItem sAreaMenuItem;
        private MenuItem barcMenuItem;
        private MenuItem sDeptMenuItem;
        private MenuItem nomenclatureMenuItem;
        private MenuItem dirsMenuItem;
        /// <summary>
        /// Separator row in the Dirs menu whose visibility is derived in ShowHideDirsMenuItems from
        /// which item groups are visible.
        /// </summary>
        private MenuItem separatorMenuItem1;
        private MenuItem separatorMenuItem2;
        private MenuItem discontMenuItem;
        private MenuItem clntMenuItem;
        private MenuItem discMenuItem;
        private MenuItem discOfferMenuItem;
        private MenuItem separatorMenuItem10;
        private MenuItem dCardMenuItem;
        private MenuItem offerMenuItem;
        private MenuItem saUserMenuItem;
        private MenuItem cashierMenuItem;
        private MenuItem saUserProfileMenuItem;
        private MenuItem separatorMenuItem30;
        private MenuItem usersAndCashiersMenuItem;
        private MenuItem separatorMenuItem40;
        private MenuItem cashProfileMenuItem;
        private MenuItem artHotKeyMenuItem;
        private MenuItem artHotKeySetMenuItem;
        private MenuItem armSettingsMenuItem;
        private MenuItem cashierGrpMenuItem;
        private MenuItem unitMenuItem;
        private MenuItem taxGrpMenuItem;
        private MenuItem prcLevelMenuItem;
        private MenuItem extendedPropertiesMenuItem;
        private MenuItem stringsMenuItem;
        private MenuItem numbersMenuItem;
        /// <summary>
        /// Row between propertyGrpMenuItem and the strings, numbers and binary-data items;
        /// ShowHidePropertyMenuItems shows it only when both sides have a visible item.
        /// </summary>
        private MenuItem menuItem20;
        private MenuItem propertyGrpMenuItem;
        private MenuItem menuiReport;
        private MenuItem mnuiAbout;
        private MenuItem tareMenuItem;
        private MenuItem restaurantMenuItem;
        private MenuItem modGrpMenuItem;
        private MenuItem separatorMenuItem4;
        private MenuItem printersMenuItem;
        private MenuItem printerGroupsMenuItem;
        private MenuItem separatorMenuItem5;
        private MenuItem extGrpMenuItem;
        private MenuItem txtBinMenuItem;
        private MenuItem separatorMenuItem6;
        private MenuItem hallMenuItem;
        private MenuItem printerSchemesMenuItem;
        private MenuItem separatorMenuItem7;
        private MenuItem trfTimeMenuItem;
        private MenuItem trfSchemeMenuItem;
        private MenuItem menuItem2;
        private MenuItem userChangeMenuItem;
        private MenuItem menuItem1;
        private MenuItem settingsMenuItem;
        private MenuItem bonusMenuItem;
        private MenuItem bonusOfferMenuItem;
        private MenuItem separatorMenuItem11;
        private MenuItem separatorMenuItem12;
        private MenuItem saleOfferMenuItem;
        private MenuItem separatorMenuItem13;
        private MenuItem warehouseMenuItem;
        private MenuItem companyMenuItem;
        private TextBox sareaSearchTextBox;
        private MenuItem menuItem3;
        private MenuItem clntGrpMenuItem;
        private MenuItem binaryDataMenuItem;
        private MenuItem currencyMenuItem;
        private MenuItem pcMenuItem;
        private MenuItem accountTypeMenuItem;
        private MenuItem paymentSchemeMenuItem;
        private MenuItem loyaltyClubMenuItem;
        /// <summary>
        /// Row between saleOfferMenuItem and the client-form items; ShowHideDiscMenuItems sets it
        /// the same way as the numbered separators.
        /// </summary>
        private MenuItem menuItem4;
        private MenuItem clientFormMenuItem;
        /// <summary>
        /// Row between clientDistributeMenuItem and the message items, set by
        /// ShowHideDiscMenuItems.
        /// </summary>
        private MenuItem menuItem5;
        private MenuItem msgSubCondMenuItem;
        private MenuItem msgSubMenuItem;
        private MenuItem clientDistributeMenuItem;

        #endregion

        /// <summary>
        /// Blocks until startup succeeds. Each failed step either loops back through the settings
        /// dialog or, when the user cancels, throws ProcessedException, which Main catches so the
        /// process ends without an error dialog.
        /// </summary>
        public ParentForm()
        {
            // Filled by DomainsManager.TryToConnect through ref and appended to the generic
            // connection message when an attempt fails.
            string connectionError = null;
            InitializeComponent();
            // Created right after InitializeComponent because it doubles as the lock used by
            // GetShownSareaId, LoadDataBySareaId, RegisterPresenter and UnrgisterPresenter.
            this.viewPresenters = new Dictionary<Form, IPresenter>();

            String msg;
            // Declared outside the try so that the catch and finally blocks can hide it whichever
            // step fails.
            SplashForParentFom splashform =  null;
            try
            {
                splashform = new SplashForParentFom();
                // Version this build requires. The loop below refuses databases whose HiVer is
                // above it, and it treats anything still below it after the upgrade step as a
                // failure.
                BaseVersion v1 = new BaseVersion(4, 21); //Версия базы данных с которой работает данная конфигурация программы.
                this.loadDataBySareaIdDelegate = new LoadDataBySareaIdDelegate(LoadDataBySareaId);

                // Determine culture
                CultureInfo culture = new CultureInfo("ru-RU");
                // Culture is forced to ru-RU for both formatting and resource lookup before any
                // UIResourceManager string is read, including the splash texts below.
                Thread.CurrentThread.CurrentUICulture = culture;
                Thread.CurrentThread.CurrentCulture = culture;
                UIResourceManager.SetCultureInfo(culture);

                // The settings file sits beside the executable and is named after the app domain;
                // for example, a FriendlyName of App.exe gives BaseDirectory followed by
                // App.exe.xml.
                string settingsFilePath = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.FriendlyName + ".xml";
                // Script file that UpdateDataBaseVersion applies during the upgrade step.
                string serverDataFilePath = Application.StartupPath + "\\MPDbScript.xml";

                FileSettings.Init(settingsFilePath);
                // On a first run with no settings file, the settings dialog must be completed
                // before connecting, and Cancel ends startup.
                if ((!FileSettings.IsSettingsExist()) && (ShowSettingsForm(null) == DialogResult.Cancel))
                    throw new ProcessedException();


                // Connection loop. Every failure path shows a message and reopens the settings
                // dialog so the server can be changed, then either retries or, on Cancel, aborts.
                // The break is reached only when connected to the right system type at a version
                // of at least v1.
                while(true)
                {
                    splashform.Show();
                    splashform.SetText(UIResourceManager.GetString("MessageConnectToDataBaseServer"));

                    if (DomainsManager.TryToConnect(ref connectionError))
                    {
                        splashform.SetText(UIResourceManager.GetString("MessageCheckingDbServerVersion"));
                        var dbInfo = DomainsManager.GetDataBaseInfo();
                        // Only a server reporting SystemType.mp2500sa is accepted; any other
                        // server sends the user back to the settings dialog.
                        if (dbInfo.SystemType != Globals.SystemType.mp2500sa)
                        {
                            splashform.Hide();
                            msg = UIResourceManager.GetString("MessageВТотDbServerIsNotMP2500DbServer");
                            MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            if (ShowSettingsForm(null) == DialogResult.Cancel)
                                throw new ProcessedException();
                            continue;
                        }

                        // A database with a higher HiVer than this build is refused. One that
                        // differs only below HiVer passes this check.
                        if (dbInfo.BaseVersion.HiVer > v1.HiVer)
                        {
                            splashform.Hide();
                            msg = UIResourceManager.GetString("MessageDbIsAlreadyUpdateToSavedDb");
                            msg = String.Format(msg, dbInfo.BaseVersion.Ver, v1.Ver);
                            MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            if (ShowSettingsForm(null) == DialogResult.Cancel)
                                throw new ProcessedException();
                            continue;
                        }

                        // Version snapshot taken before the upgrade, so that a change can be
                        // reported afterwards.
                        BaseVersion baseDbVersion = dbInfo.BaseVersion;
                        splashform.SetText(UIResourceManager.GetString("MessageUpdatingDBServer"));
                        // The upgrade target is one above v1.HiVer, and the resulting version is
                        // read back from the server rather than assumed.
                        DomainsManager.UpdateDataBaseVersion((UInt16)(v1.HiVer + 1), serverDataFilePath);
                        BaseVersion currentDbVersion = DomainsManager.GetDataBaseInfo().BaseVersion;
                        // Informational only: the user is told that the database moved from the
                        // old version to the new one, and startup carries on.
                        if (baseDbVersion != currentDbVersion)
                        {
                            splashform.Hide();
                            msg = UIResourceManager.GetString("MessageDbIsAlreadyBeUpdated");
                            msg = String.Format(msg, baseDbVersion.Ver, currentDbVersion.Ver);
                            MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }

                        // If the database is still below v1 after the upgrade step, startup goes
                        // back to the settings dialog instead of running against an older schema.
                        if (currentDbVersion < v1)
                        {
                            splashform.Hide();
                            msg = UIResourceManager.GetString("MessageUpdatingDbIsFailed");
                            msg = String.Format(msg, currentDbVersion.Ver, v1.Ver);
                            MessageBox.Show(msg, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            if (ShowSettingsForm(null) == DialogResult.Cancel)
                                throw new ProcessedException();
                            continue;
                        }

                        // Leaves the loop with a connected, correctly typed database at version v1
                        // or later.
                        break;
                    }
                    else
                    {
                        splashform.Hide();
                        msg = UIResourceManager.GetString("MessageИстциCoединитьС");
                        MessageBox.Show(msg + Environment.NewLine + connectionError, "", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        if (ShowSettingsForm(null) == DialogResult.Cancel)
                            throw new ProcessedException();
                    }
                }

                // The splash is shown again because the failure branches above hide it before
                // their message boxes.
                splashform.Show();
                // Available only now that the static connection checks have passed.
                this.domainManager = DomainsManager.GetInstance();

                try
                {
                    // A Connect failure is logged and rethrown with the connection message
                    // prefixed; the outer catch then shows it and converts it into
                    // ProcessedException.
                    this.domainManager.Connect();
                }
                catch (Exception exc)
                {
                    Log.Write(exc, this);
                    msg = UIResourceManager.GetString("MessageИстциCoединитьС");
                    throw new Exception(msg + exc.Message, exc);
                }

                splashform.SetText(UIResourceManager.GetString("LoadingProfile"));
                SAManagerProfile profile = SAManagerProfile.GetInstance();
                // Profile settings are loaded before the device and login steps.
                profile.LoadSettings();

                splashform.SetText(UIResourceManager.GetString("MessageInstallingInputmessageSubsystem"));
                this.deviceManager = this.domainManager.DeviceManagerDomain;
                // The prefix comes from settings and defaults to empty. Every handler is attached
                // before StartScaningDevices, so data raised once scanning starts already has a
                // subscriber.
                this.deviceManager.BarcCodeScanerPrefix = FileSettings.GetString("BarCodeReaderPrefix", "");
                this.deviceManager.BarcodeScanerDataWereReceived += new InfoEventHandler(deviceManager_BarcodeScanerDataWereReceived);
                this.deviceManager.CardReaderDataWereReceived += new InfoEventHandler(deviceManager_CardReaderDataWereReceived);
                this.deviceManager.TMKeyReaderDataWereReceived += new InfoEventHandler(deviceManager_TMKeyReaderDataWereReceived);
                this.deviceManager.ProximityCardReaderDataWereReceived += new InfoEventHandler(deviceManager_ProximityCardReaderDataWereReceived);
                this.deviceManager.ErrorOccured += new InfoEventHandler(deviceManager_ErrorOccured);

                this.deviceManager.StartScaningDevices();

                // Keystroke symbols from the input subsystem are passed back to the device
                // manager; ParentForm_Closing removes this subscription first.
                InputSubsystem inputSubsystem = InputSubsystem.GetInstance();
                inputSubsystem.SymbolWasReceived += inputSubsystem_SymbolWasReceived;

                splashform.SetText(UIResourceManager.GetString("MessageLoginIntoSaManager"));
                // Login loop. Cancel on the password dialog ends startup, while a rejected
                // password shows a warning and asks again, with no limit on attempts.
                while (true)
                {
                    splashform.Hide();

                    string pswd;
                    if (!GetPassword(out pswd))
                        throw new ProcessedException();

                    if (this.domainManager.Login(pswd)) break;

                    string caption = UIResourceManager.GetString("MessageЗащитаОтОдновременногоЗапуска");
                    string message = UIResourceManager.GetString("MessageЗащитаОтОдновременногоЗапуска");
                    SAMessage.ShowWarning(this, caption, message);
                }

                splashform.Show();
                splashform.SetText(UIResourceManager.GetString("MessageSyncKeysAndSections"));
                // Key synchronisation is the last startup step that can still abort construction.
                this.domainManager.SyncKeys();
            }
            catch (ProcessedException)
            {
                // Cancellation passes through untouched, so the general handler below does not
                // report it as an error.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is shown and logged once here, then turned into
                // ProcessedException so Main exits quietly.
                if (splashform != null)
                    splashform.Hide();
                SAMessage.ShowAndLogApplicationError(this, ex);
                throw new ProcessedException();
            }
            finally
            {
                // Runs on success as well, so the splash never stays on screen once the main
                // window starts.
                if (splashform != null)
                {
                    splashform.Hide();
                }
            }

            // Domain events are subscribed only after a successful login; the first list data is
            // requested when ParentForm_Load calls LoadData.
            this.mainDomain = this.domainManager.ParentFormDomain;

            this.parentFormFirmDomain = this.mainDomain.IFirmDomain;
            this.parentFormFirmDomain.SourceUpdatingWasStarted += new MethodInvoker(parentFormFirmDomain_SourceUpdatingWasStarted);
            this.parentFormFirmDomain.SourceUpdatingWasFinished += new MethodInvoker(parentFormFirmDomain_SourceUpdatingWasFinished);
            this.parentFormFirmDomain.InterfaceNeedToUpdateSource += new MethodInvoker(parentFormFirmDomain_InterfaceNeedToUpdateSource);
            this.showParentFirmDomain = this.parentFormFirmDomain.IShowDomain;

            this.parentFormSareaDomain = this.mainDomain.ISareaDomain;
            this.parentFormSareaDomain.SourceUpdatingWasStarted += new MethodInvoker(parentFormSareaDomain_SourceUpdatingWasStarted);
            this.parentFormSareaDomain.SourceUpdatingWasFinished += new MethodInvoker(parentFormSareaDomain_SourceUpdatingWasFinished);
            this.parentFormSareaDomain.InterfaceNeedToUpdateSource += new MethodInvoker(parentFormSareaDomain_InterfaceNeedToUpdateSource);
            this.showParentSareaDomain = this.parentFormSareaDomain.IShowDomain;

            // No area has been pushed yet, so the first committed or loaded selection always
            // counts as a change.
            this.shownSareaId = null;

            this.currentSAUserDomain = this.domainManager.CurrentSAUserDomain;
            string appName = AppInfo.GetAppName(Globals.SystemType.mp2500sa);
            // Title such as trademark, app name, then profile and user in the form (profile)/user.
            this.Text = String.Format("{0} {1} - ({2})/{3}", AppInfo.CaptionTrademark, appName, this.currentSAUserDomain.GetProfileName(), this.currentSAUserDomain.GetUserName());
            // Menu visibility is computed from the logged-in user's permissions before the menu is
            // attached to the form.
            this.ShowHideMenuItems(this.currentSAUserDomain.Permissions);
            this.Menu = this.mainMenu;

            this.MdiChildActivate += new EventHandler((d, e) => { var h = this.ActiveMdiChild; });
        }


        /// <summary>
        /// Entry point. The UI-thread exception handler is installed before the form exists, so
        /// unhandled errors in later event handlers go through SAMessage.
        /// </summary>
        [STAThread]
        static void Main()
        {
            #region Обработчик непредвиденных исключений
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            #endregion

            // Names the UI thread so that it can be told apart from the pool threads used for
            // loading.
            Thread.CurrentThread.Name = "ParentForegroundThread";

            // A ProcessedException from the constructor means startup was cancelled or already
            // reported, so it is swallowed and the process ends.
            try
            {
                Application.Run(new ParentForm());
            }
            catch (ProcessedException) { }
        }


        #region PrivateMethods

        /// <summary>
        /// Runs on the UI thread through parentFormFirmDomain_InterfaceNeedToUpdateSource and asks
        /// the show domain to refresh the firm table.
        /// </summary>
        private void UpdateFirmSource()
        {
            this.showParentFirmDomain.UpdateSource();
        }

        /// <summary>
        /// Unbinds before the firm table is refilled, so the combo does not track a table that is
        /// changing.
        /// </summary>
        private void UpdatingOfFirmTableWasStarted()
        {
            this.firmComboBox.DataSource = null;
        }

        /// <summary>
        /// ValueMember and DisplayMember are set before DataSource, so the first binding already
        /// uses the right columns.
        /// </summary>
        private void UpdatingOfFirmTableWasFinished()
        {
            this.firmComboBox.ValueMember = this.showParentFirmDomain.FirmIdColumnName;
            this.firmComboBox.DisplayMember = this.showParentFirmDomain.FirmNameColumnName;
            this.firmComboBox.DataSource = this.showParentFirmDomain.Source;
        }

        /// <summary>
        /// Refreshes the area table for the selected firm, using -1 when no firm is selected. If
        /// the selection then differs from shownSareaId, the new area is pushed to child views on a
        /// pool thread; for example, shown 5 with nothing selected now dispatches
        /// LoadDataBySareaId(null).
        /// </summary>
        private void UpdateSareaSource()
        {
            int firmId = this.GetCurrentFirmId();
            this.showParentSareaDomain.UpdateSource(firmId);
            int? sareaId = this.GetCurrentSareaId();
            if (sareaId != this.GetShownSareaId())
            {
                this.loadDataBySareaIdDelegate.BeginInvoke(sareaId, null, null);
            }
        }

        /// <summary>
        /// Reads shownSareaId under the same lock that LoadDataBySareaId writes it under, since the
        /// write happens on a pool thread.
        /// </summary>
        private int? GetShownSareaId()
        {
            lock (this.viewPresenters)
            {
                return this.shownSareaId;
            }
        }

        /// <summary>
        /// Unbinds the area combo before the domain refills its table.
        /// </summary>
        private void UpdatingOfSareaTableWasStarted()
        {
            this.sareaComboBox.DataSource = null;
        }

        /// <summary>
        /// Rebinds the refreshed area table with the id and name columns from the show domain.
        /// </summary>
        private void UpdatingOfSareaTableWasFinished()
        {
            this.sareaComboBox.ValueMember = this.showParentSareaDomain.SareaIdColumnName;
            this.sareaComboBox.DisplayMember = this.showParentSareaDomain.SareaNameColumnName;
            this.sareaComboBox.DataSource = this.showParentSareaDomain.Source;
            // Rebinding can change the selection, so the same comparison as in UpdateSareaSource
            // decides whether child views need the new area.
            int? sareaId = this.GetCurrentSareaId();
            if (sareaId != this.GetShownSareaId())
            {
                this.loadDataBySareaIdDelegate.BeginInvoke(sareaId, null, null);
            }
        }

        /// <summary>
        /// Разрешает SareaComboBox и SareaTextBox. 
        /// </summary>
        private void EnableComboboxes()
        {
            // Also unlocks firmComboBox, and restores the editable DropDown style that
            // DisableComboboxes swaps for DropDownList.
            this.sareaComboBox.Enabled = true;
            this.sareaComboBox.DropDownStyle = ComboBoxStyle.DropDown;
            this.sareaSearchTextBox.Enabled = true;
            this.firmComboBox.Enabled = true;
        }

        /// <summary>
        /// Запрещает SareaComboBox и SareaTextBox. 
        /// </summary>
        private void DisableComboboxes()
        {
            // Counts open children tagged as one of the six area-dependent forms. It locks the
            // firm and area selectors only when that count is exactly one; with zero or two or
            // more such forms, the selectors keep their current state.
            int counter = 0;

            for (int i = 0; i < this.MdiChildren.Length; i++)
            {
                Form openedForm = this.MdiChildren[i];

                // Tag is unboxed to Consts.Forms.Tags, so every MDI child must carry a value of
                // that enum in Tag.
                if (((Consts.Forms.Tags)openedForm.Tag == Consts.Forms.Tags.NomenclatureForm) ||
                    ((Consts.Forms.Tags)openedForm.Tag == Consts.Forms.Tags.ExtGrpForm) ||
                    ((Consts.Forms.Tags)openedForm.Tag == Consts.Forms.Tags.ClntForm) ||
                    ((Consts.Forms.Tags)openedForm.Tag == Consts.Forms.Tags.SDeptForm) ||
                    ((Consts.Forms.Tags)openedForm.Tag == Consts.Forms.Tags.HallForm) ||
                    ((Consts.Forms.Tags)openedForm.Tag == Consts.Forms.Tags.PrnGrpForm))
                {
                    counter++;
                }
            }
            if (counter == 1)
            {
                this.sareaComboBox.Enabled = false;
                this.sareaComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                this.sareaSearchTextBox.Enabled = false;
                this.firmComboBox.Enabled = false;
            }
        }

        /// <summary>
        /// Runs on a pool thread through BeginInvoke. It records the new area and snapshots the
        /// presenters under the lock, then calls SetSareaId outside the lock on whichever of the
        /// five area-aware forms are open and on every presenter in the snapshot.
        /// </summary>
        private void LoadDataBySareaId(int? sareaId)
        {
            List<IPresenter> presenters;
            lock (this.viewPresenters)
            {
                this.shownSareaId = sareaId;
                // The copy lets presenters be registered or removed while the loop below runs over
                // it.
                presenters = new List<IPresenter>(this.viewPresenters.Values);
            }

            // FindForm returns null when the form is not open, so each of these forms is updated
            // only if present.
            NomenclatureForm nomenclatureForm = (NomenclatureForm)this.FindForm(Consts.Forms.Tags.NomenclatureForm);
            if (nomenclatureForm != null)
            {
                nomenclatureForm.SetSareaId(sareaId);
            }

            ClntForm clntForm = (ClntForm)this.FindForm(Consts.Forms.Tags.ClntForm);
            if (clntForm != null)
            {
                clntForm.SetSareaId(sareaId);
            }

            SDeptForm sdeptForm = (SDeptForm)this.FindForm(Consts.Forms.Tags.SDeptForm);
            if (sdeptForm != null)
            {
                sdeptForm.SetSareaId(sareaId);
            }


            ExtGrpForm extGrpForm = (ExtGrpForm)this.FindForm(Consts.Forms.Tags.ExtGrpForm);
            if (extGrpForm != null)
            {
                extGrpForm.SetSareaId(sareaId);
            }

            HallForm hallForm = (HallForm)this.FindForm(Consts.Forms.Tags.HallForm);
            if (hallForm != null)
            {
                hallForm.SetSareaId(sareaId);
            }

            // Presenters receive the area after the tag-found forms, and they get the same value
            // even if it is null.
            foreach (var presenter in presenters)
            {
                presenter.SetSareaId(sareaId);
            }
        }

        /// <summary>
        /// Called once at startup and again after each user change. Order matters here:
        /// ShowHideDirsMenuItems sets trfTimeMenuItem and trfSchemeMenuItem, whose visibility
        /// ShowHideRestaurantMenuItems then reads to decide whether the restaurant menu is shown.
        /// </summary>
        private void ShowHideMenuItems(ICurrentSAUserPermissionsDomain userPermissionsDomain)
        {
            this.ShowHideDirsMenuItems();
            this.ShowHideDiscMenuItems(userPermissionsDomain);
            this.ShowHidePropertyMenuItems(userPermissionsDomain);
            this.ShowHideUsersAndCashiersMenuItems(userPermissionsDomain);
            this.ShowHideAutomaticWorkbenchMenuItems(userPermissionsDomain);
            this.ShowHideSettingsMenuItems(userPermissionsDomain);
            this.ShowHideReportsMenuItems(userPermissionsDomain);
            this.ShowHidePCMenuItems();
            this.ShowHideRestaurantMenuItems();
        }

        /// <summary>
        /// Sets each item from the View permission, then derives the separators from which groups
        /// have a visible item. For example, with group1 and group3 visible and group2 and group4
        /// hidden, separatorMenuItem1 and separatorMenuItem2 are both true.
        /// </summary>
        private void ShowHideDirsMenuItems()
        {
            this.firmMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.FirmForm);
            this.currencyMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.Currency);
            this.warehouseMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.Warehouse);
            this.companyMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.Company);
            this.sAreaMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.SareaForm);
            this.prcLevelMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.PrcLevelForm);
            this.taxGrpMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.TaxGrpForm);
            this.unitMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.UnitForm);
            this.tareMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.TareForm);
            this.barcMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.BarcForm);
            this.txtBinMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.TxtBinForm);
            this.nomenclatureMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.NomenclatureForm);
            this.sDeptMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.SDeptForm);

            //Знать видемы ли пукты менб, у которых не установлена видемость на экране нельзя, 
            //а без этого  нельзя определить какие разделители должны быть показаны и какие - нет.
            this.trfTimeMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.TrfTime);
            // The tariff items live in the restaurant menu but are evaluated here, before
            // ShowHideRestaurantMenuItems needs their values.
            this.trfSchemeMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.TrfScheme);

            var group1 = this.currencyMenuItem.Visible || this.warehouseMenuItem.Visible || this.companyMenuItem.Visible ||
                this.firmMenuItem.Visible || this.sAreaMenuItem.Visible || this.prcLevelMenuItem.Visible;
            var group2 = this.taxGrpMenuItem.Visible || this.unitMenuItem.Visible || this.barcMenuItem.Visible ||
                this.txtBinMenuItem.Visible;
            var group3 = this.nomenclatureMenuItem.Visible || this.sDeptMenuItem.Visible;
            // group4 reads restaurantMenuItem.Visible as it stands before
            // ShowHideRestaurantMenuItems recomputes it later in ShowHideMenuItems.
            var group4 = restaurantMenuItem.Visible;
            var group5 = this.trfTimeMenuItem.Visible || this.trfSchemeMenuItem.Visible;

            this.separatorMenuItem1.Visible = group1 && (group2 || group3 || group4);
            this.separatorMenuItem2.Visible = (group1 || group2) && (group3 || group4);
            // separatorMenuItem7 sits in the restaurant menu above the tariff items, and it is set
            // here, where their visibility is known.
            this.separatorMenuItem7.Visible = (group1 || group2 || group3 || group4) && group5;
            // The Dirs top-level menu hides when groups one to four are all empty; the tariff
            // group does not count toward it.
            this.dirsMenuItem.Visible = group1 || group2 || group3 || group4;
        }

        /// <summary>
        /// Each separator is shown when the group before it and any later group have a visible
        /// item. For example, with only modGrp and hall visible, separatorMenuItem4 is true and
        /// separatorMenuItem5 and separatorMenuItem6 are false.
        /// </summary>
        private void ShowHideRestaurantMenuItems()
        {
            this.modGrpMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.ModGrpForm);
            this.printersMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.PrnForm);
            this.printerGroupsMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.PrnGrpForm);
            this.printerSchemesMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.PrnSchemeForm);
            this.extGrpMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.ExtGrpForm);
            this.hallMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.HallForm);

            var group1 = this.modGrpMenuItem.Visible;
            var group2 = this.printersMenuItem.Visible || this.printerGroupsMenuItem.Visible;
            var group3 = this.extGrpMenuItem.Visible;
            var group4 = this.hallMenuItem.Visible;

            this.separatorMenuItem4.Visible = group1 && (group2 || group3 || group4);
            this.separatorMenuItem5.Visible = group2 && (group3 || group4);
            this.separatorMenuItem6.Visible = group3 && group4;
            // The restaurant menu stays visible when only a tariff item is visible, using the
            // values set earlier by ShowHideDirsMenuItems.
            this.restaurantMenuItem.Visible = group1 || group2 || group3 || group4 ||
                this.trfTimeMenuItem.Visible || this.trfSchemeMenuItem.Visible;
        }

        /// <summary>
        /// The PC top-level menu is shown only when at least one of its two items is visible.
        /// </summary>
        private void ShowHidePCMenuItems()
        {
            this.accountTypeMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.AccountType);
            this.paymentSchemeMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.PaymentScheme);

            var anyVisible = this.accountTypeMenuItem.Visible || this.paymentSchemeMenuItem.Visible;
            this.pcMenuItem.Visible = anyVisible;
        }

        /// <summary>
        /// Seven groups in menu order, where each separator row is shown when its own group and at
        /// least one later group are visible. With only group1 and group3 visible,
        /// separatorMenuItem10 is true while separatorMenuItem11 and separatorMenuItem12 are false.
        /// </summary>
        private void ShowHideDiscMenuItems(ICurrentSAUserPermissionsDomain userPermissionsDomain)
        {
            UserPermission.Permission permission;

            // clntGrpMenuItem and clntMenuItem are set here even though they live in the Dirs
            // menu, and they take no part in either menu's group or separator logic.
            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.ClntGrpForm);
            // Flag test: a permission that contains View alongside other flags shows the item, and
            // one without View hides it.
            this.clntGrpMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.ClntForm);
            this.clntMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.DiscForm);
            this.discMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.DiscOfferForm);
            this.discOfferMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.BonusForm);
            this.bonusMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.BonusOfferForm);
            this.bonusOfferMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.SaleOfferForm);
            this.saleOfferMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.DCardForm);
            this.dCardMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.OfferForm);
            this.offerMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            // These items use CheckIfMenuItemVisible, which reads currentSAUserDomain.Permissions
            // rather than the argument; ShowHideMenuItems passes that same object.
            this.loyaltyClubMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.LoyaltyClub);

            this.clientFormMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.ClientForm);
            this.clientDistributeMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.ClientDistribute);

            this.msgSubCondMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.MsgSubCond);
            this.msgSubMenuItem.Visible = this.CheckIfMenuItemVisible(UserPermission.PermissionObject.MsgSub);
            
            var group1 = this.dCardMenuItem.Visible || this.loyaltyClubMenuItem.Visible;
            var group2 = offerMenuItem.Visible;
            var group3 = this.discMenuItem.Visible || this.discOfferMenuItem.Visible;
            var group4 = this.bonusMenuItem.Visible || this.bonusOfferMenuItem.Visible;
            var group5 = this.saleOfferMenuItem.Visible;
            var group6 = this.clientFormMenuItem.Visible || this.clientDistributeMenuItem.Visible;
            var group7 = this.msgSubCondMenuItem.Visible || this.msgSubMenuItem.Visible;


            // Separators follow the menu order loyalty and cards, offers, discounts, bonuses, sale
            // offers, client forms, messages.
            separatorMenuItem10.Visible = group1 && (group2 || group3 || group4 || group5 || group6 || group7);
            separatorMenuItem11.Visible = group2 && (group3 || group4 || group5 || group6 || group7);
            separatorMenuItem12.Visible = group3 && (group4 || group5 || group6 || group7);
            separatorMenuItem13.Visible = group4 && (group5 || group6 || group7);
            menuItem4.Visible = group5 && (group6 || group7);
            menuItem5.Visible = group6 && (group7);
            // The discount top-level menu hides only when all seven groups are empty.
            discontMenuItem.Visible = group1 || group2 || group3 || group4 || group5 || group6 || group7;
        }

        /// <summary>
        /// The row menuItem20 is shown only when the property-groups item and at least one
        /// value-type item are visible; the parent menu is shown when either side is.
        /// </summary>
        private void ShowHidePropertyMenuItems(ICurrentSAUserPermissionsDomain userPermissionsDomain)
        {
            UserPermission.Permission permission;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.PropertyGrpForm);
            this.propertyGrpMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.StringsForm);
            this.stringsMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.NumbersForm);
            this.numbersMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.BinaryData);
            this.binaryDataMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            var group1 = propertyGrpMenuItem.Visible;
            var group2 = this.stringsMenuItem.Visible || this.numbersMenuItem.Visible || this.binaryDataMenuItem.Visible;

            if (group1 && group2)
            {
                menuItem20.Visible = true;
            }
            else
            {
                menuItem20.Visible = false;
            }

            extendedPropertiesMenuItem.Visible = group1 || group2;
        }

        /// <summary>
        /// The separator appears only between a visible user/cashier item and a visible profile or
        /// cashier-group item.
        /// </summary>
        private void ShowHideUsersAndCashiersMenuItems(ICurrentSAUserPermissionsDomain userPermissionsDomain)
        {
            UserPermission.Permission permission;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.SaUserForm);
            this.saUserMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.CashierForm);
            this.cashierMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.SaUserProfileForm);
            this.saUserProfileMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.CashierGrp);
            this.cashierGrpMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            var group1 = this.saUserMenuItem.Visible || this.cashierMenuItem.Visible;
            var group2 = this.saUserProfileMenuItem.Visible || this.cashierGrpMenuItem.Visible;
            this.separatorMenuItem30.Visible = group1 && group2;
            this.usersAndCashiersMenuItem.Visible = group1 || group2;
        }

        /// <summary>
        /// Same two-group pattern for the workstation menu: cash profiles above the separator, hot
        /// keys below it.
        /// </summary>
        private void ShowHideAutomaticWorkbenchMenuItems(ICurrentSAUserPermissionsDomain userPermissionsDomain)
        {
            UserPermission.Permission permission;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.CashProfileForm);
            this.cashProfileMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.ArtHotKeyForm);
            this.artHotKeyMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.ArtHotKeySetForm);
            this.artHotKeySetMenuItem.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;

            var group1 = this.cashProfileMenuItem.Visible;
            var group2 = this.artHotKeyMenuItem.Visible || this.artHotKeySetMenuItem.Visible;
            this.separatorMenuItem40.Visible = group1 && group2;
            this.armSettingsMenuItem.Visible = group1 || group2;
        }

        private void ShowHideSettingsMenuItems(ICurrentSAUserPermissionsDomain userPermissionsDomain)
        {
            UserPermission.Permission permission;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.Settngs);
            // Tests the Edit flag, unlike the other menu checks, which test View.
            this.settingsMenuItem.Visible = (permission & UserPermission.Permission.Edit) == UserPermission.Permission.Edit;
        }

        private void ShowHideReportsMenuItems(ICurrentSAUserPermissionsDomain userPermissionsDomain)
        {
            UserPermission.Permission permission;

            permission = userPermissionsDomain.GetPermissions(UserPermission.PermissionObject.ReportManager);
            // The reports item is a single top-level entry without grouping.
            this.menuiReport.Visible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;
        }

        /// <summary>
        /// Returns false, hiding the item, when there is no user domain or no permissions object,
        /// instead of throwing.
        /// </summary>
        private bool CheckIfMenuItemVisible(UserPermission.PermissionObject permissionObject)
        {
            bool isMenuItemVisible = false;
            if (this.currentSAUserDomain != null && this.currentSAUserDomain.Permissions != null)
            {
                UserPermission.Permission permission = this.currentSAUserDomain.Permissions.GetPermissions(permissionObject);
                isMenuItemVisible = (permission & UserPermission.Permission.View) == UserPermission.Permission.View;
            }
            return isMenuItemVisible;
        }

        /// <summary>
        /// Возвращает значение свойства SelectedValue ComboBox'а FirmComboBox
        /// </summary>
        /// <returns>
        /// Возвращает свойство SelectedValue ComboBox'а FirmComboBox или -1,
        /// если свойство SelectedIndex равно -1
        /// </returns>
        private int GetCurrentFirmId()
        {
            // Called from _LoadSarea, which may run on a pool thread, as well as from the UI
            // thread; reads go through ControlHelper rather than the combo's properties.
            int selectedIndex = ControlHelper.GetPropertyValue<Int32, ComboBox>(this.firmComboBox, "SelectedIndex");
            // -1 is the no-firm value that is passed on to the sarea domain's LoadData and
            // UpdateSource.
            if (selectedIndex == -1)
                return -1;

            int selectedValue = ControlHelper.GetPropertyValue<Int32, ComboBox>(this.firmComboBox, "SelectedValue");
            return selectedValue;
        }

        /// <summary>
        /// Возвращает значение свойства SelectedValue ComboBox'а SareaComboBox
        /// </summary>
        /// <returns>
        /// Возвращает свойство SelectedValue ComboBox'а SareaComboBox,
        /// если свойство выбран элемент, иначе - null
        /// </returns>
        private int? GetCurrentSareaId()
        {
            // Null when nothing is selected. nomenclatureMenuItem_Click and clntMenuItem_Click
            // compute -1 for that case themselves.
            return ControlHelper.GetComboBoxSelectedValue(this.sareaComboBox);
        }

        /// <summary>
        /// Started from ParentForm_Load, so the window appears before the lists arrive. The worker
        /// loads firms first and areas second on the same thread, because the area list is filtered
        /// by whichever firm is selected once the firm list is bound. Errors are shown but not
        /// rethrown.
        /// </summary>
        private void LoadData()
        {
            MethodInvoker loadDataDelegate = new MethodInvoker(
                delegate
                {
                    try
                    {
                        this.LoadFirm();
                        this.LoadSarea(true);
                    }
                    catch(Exception ex)
                    {
                        SAMessage.ShowAndLogApplicationError(this, ex);
                    }
                });
            // Runs the delegate on a pool thread; its domain events come back to the UI thread
            // through Invoke in the handlers.
            loadDataDelegate.BeginInvoke(null, null);
        }

        private void LoadFirm()
        {
            this.showParentFirmDomain.LoadData();
        }

        /// <summary>
        /// When sync is true the load runs on the calling thread, as LoadData needs. Otherwise it
        /// runs on a pool thread so that the firm combo's commit does not wait for it.
        /// </summary>
        private void LoadSarea(bool sync)
        {
            if(sync)
            {
                _LoadSarea();
                return;
            }
            MethodInvoker loadSAreaDelegate = new MethodInvoker(_LoadSarea);
            loadSAreaDelegate.BeginInvoke(null, null);
        }

        /// <summary>
        /// After loading, clears the search text if no area ended up selected; this goes through
        /// Invoke because it can run off the UI thread.
        /// </summary>
        private void _LoadSarea()
        {
            int firmId = this.GetCurrentFirmId();
            this.showParentSareaDomain.LoadData(firmId);
            this.clearSearchTextAfterFirmUpdate();
        }

        /// <summary>
        /// Returns false when the login dialog is cancelled; password carries the entered text
        /// otherwise.
        /// </summary>
        private bool GetPassword(out string password)
        {
            LoginForm loginForm = new LoginForm();
            loginForm.Owner = this;
            loginForm.ShowInTaskbar = false;
            if (loginForm.GetPassword(out password) == DialogResult.Cancel)
                return false;

            return true;
        }

        /// <summary>
        /// Startup passes null because no domain exists before connecting; the settings menu passes
        /// the real settings domain.
        /// </summary>
        private DialogResult ShowSettingsForm(ISettingsFormDomain settingsFormDomain)
        {
            SettingsForm settingsForm = new SettingsForm(settingsFormDomain);
            settingsForm.ShowInTaskbar = false;
            settingsForm.Owner = this;
            return settingsForm.ShowDialog();
        }

        /// <summary>
        /// Ищет в коллекции открытых форм открыта ли форма с заданным идентификатором
        /// </summary>
        /// <param name="tag">Идентификатор формы, которую нужно найти</param>
        /// <returns>
        /// Возвращает Null, если не нашли форму с заданным идентификатором,
        /// иначе возвращает форму с заданным идентификатором
        /// </returns>
        private Form FindForm(Consts.Forms.Tags tag)
        {
            // Scans every child without stopping early, so with duplicate tags the last match
            // wins; the menu handlers call this before creating a form so that there is one
            // instance per tag.
            Form openedForm = null;
            for (int i = 0; i < this.MdiChildren.Length; i++)
            {
                Form f = this.MdiChildren[i];
                if ((Consts.Forms.Tags)f.Tag == tag)
                {
                    openedForm = f;
                }
            }
            return openedForm;
        }

        private void RegisterPresenter(Form view, IPresenter presenter)
        {
            // The presenter is given the currently selected area before it is added, so it starts
            // in step with the combo.
            presenter.SetSareaId(this.GetCurrentSareaId());
            lock (this.viewPresenters)
            {
                // Dictionary.Add throws ArgumentException if the same view is registered twice.
                this.viewPresenters.Add(view, presenter);
            }
            this.domainManager.RegisterPresenterForNotifications(presenter);
        }

        private void UnrgisterPresenter(Form view)
        {
            IPresenter presenter;
            lock (this.viewPresenters)
            {
                // The indexer throws KeyNotFoundException for a view that was never registered.
                presenter = this.viewPresenters[view];
                this.viewPresenters.Remove(view);
            }
            // Notifications stop only after the view is out of the map, so LoadDataBySareaId no
            // longer snapshots it.
            this.domainManager.UnregisterPresenter(presenter);

            // Reruns the selector lock check, as the Closed handlers of the area-dependent forms
            // do.
            this.DisableComboboxes();
        }


        //Обработчик непредвиденных исключений
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Shows and logs any unhandled exception from the UI message loop instead of
            // terminating.
            SAMessage.ShowAndLogApplicationError(e.Exception);
        }

        #endregion

        #region Обработчики событий формы

        /// <summary>
        /// Detaches from the input subsystem, then disconnects with any error ignored so the rest
        /// of the cleanup still runs. After that it removes each domain and device handler; removal
        /// with new delegate instances works because delegates compare by target and method.
        /// Devices stop before mainDomain.Clear is called.
        /// </summary>
        private void ParentForm_Closing(object sender, CancelEventArgs e)
        {
            InputSubsystem inputSubsystem = InputSubsystem.GetInstance();
            inputSubsystem.SymbolWasReceived -= this.inputSubsystem_SymbolWasReceived;
            try
            {
                this.domainManager.Disconnect();
            }
            catch { }

            this.parentFormFirmDomain.SourceUpdatingWasStarted -= new MethodInvoker(this.parentFormFirmDomain_SourceUpdatingWasStarted);
            this.parentFormFirmDomain.SourceUpdatingWasFinished -= new MethodInvoker(this.parentFormFirmDomain_SourceUpdatingWasFinished);
            this.parentFormFirmDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(this.parentFormFirmDomain_InterfaceNeedToUpdateSource);
            this.parentFormSareaDomain.SourceUpdatingWasStarted -= new MethodInvoker(this.parentFormSareaDomain_SourceUpdatingWasStarted);
            this.parentFormSareaDomain.SourceUpdatingWasFinished -= new MethodInvoker(this.parentFormSareaDomain_SourceUpdatingWasFinished);
            this.parentFormSareaDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(this.parentFormSareaDomain_InterfaceNeedToUpdateSource);
            this.deviceManager.BarcodeScanerDataWereReceived -= new InfoEventHandler(deviceManager_BarcodeScanerDataWereReceived);
            this.deviceManager.CardReaderDataWereReceived -= new InfoEventHandler(deviceManager_CardReaderDataWereReceived);
            this.deviceManager.TMKeyReaderDataWereReceived -= new InfoEventHandler(deviceManager_TMKeyReaderDataWereReceived);
            this.deviceManager.ProximityCardReaderDataWereReceived -= new InfoEventHandler(deviceManager_ProximityCardReaderDataWereReceived);
            this.deviceManager.ErrorOccured -= new InfoEventHandler(deviceManager_ErrorOccured);
            this.deviceManager.StopScaningDevices();

            this.mainDomain.Clear();
        }

        private void ParentForm_Load(object sender, EventArgs e)
        {
            // Firm and area lists load in the background after the window is created, not in the
            // constructor.
            this.LoadData(); //Загружаются данные справочников.
        }

        /// <summary>
        /// Detaches this handler from the closed form, then rechecks whether the firm and area
        /// selectors should be locked.
        /// </summary>
        private void nomenclatureForm_Closed(object sender, EventArgs e)
        {
            NomenclatureForm nomenclatureForm = sender as NomenclatureForm;
            nomenclatureForm.Closed -= new EventHandler(nomenclatureForm_Closed);
            this.DisableComboboxes();
        }

        /// <summary>
        /// Same pattern as nomenclatureForm_Closed for the departments form.
        /// </summary>
        private void sDeptForm_Closed(object sender, EventArgs e)
        {
            SDeptForm sdeptForm = sender as SDeptForm;
            sdeptForm.Closed -= new EventHandler(sDeptForm_Closed);
            this.DisableComboboxes();
        }

        /// <summary>
        /// Same pattern for the printer groups form, which DisableComboboxes also counts.
        /// </summary>
        private void prnGrpForm_Closed(object sender, EventArgs e)
        {
            PrnGrpForm prnGrpForm = sender as PrnGrpForm;
            prnGrpForm.Closed -= new EventHandler(prnGrpForm_Closed);
            this.DisableComboboxes();
        }

        /// <summary>
        /// Same pattern for the extended groups form.
        /// </summary>
        private void extGrpForm_Closed(object sender, EventArgs e)
        {
            ExtGrpForm extGrpForm = sender as ExtGrpForm;
            extGrpForm.Closed -= new EventHandler(extGrpForm_Closed);
            this.DisableComboboxes();
        }

        /// <summary>
        /// Same pattern for the halls form.
        /// </summary>
        private void hallForm_Closed(object sender, EventArgs e)
        {
            HallForm hallForm = sender as HallForm;
            hallForm.Closed -= new EventHandler(hallForm_Closed);
            this.DisableComboboxes();
        }

        /// <summary>
        /// Pattern shared by the presenter-backed views: detach this handler, then drop the
        /// presenter from the map and from domain notifications.
        /// </summary>
        private void tarifTimeView_Closed(object sender, EventArgs e)
        {
            TarifTimeView view = (TarifTimeView)sender;
            view.Closed -= new EventHandler(this.tarifTimeView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void tarifSchemeView_Closed(object sender, EventArgs e)
        {
            TarifSchemeView view = (TarifSchemeView)sender;
            view.Closed -= new EventHandler(this.tarifSchemeView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void bonusView_Closed(object sender, EventArgs e)
        {
            BonusView view = (BonusView)sender;
            view.Closed -= new EventHandler(this.bonusView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void bonusOfferView_Closed(object sender, EventArgs e)
        {
            BonusOfferView view = (BonusOfferView)sender;
            view.Closed -= new EventHandler(this.bonusOfferView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void discOfferView_Closed(object sender, EventArgs e)
        {
            DiscOfferView view = (DiscOfferView)sender;
            view.Closed -= new EventHandler(this.discOfferView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void discView_Closed(object sender, EventArgs e)
        {
            DiscView view = (DiscView)sender;
            view.Closed -= new EventHandler(this.discView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void saleOfferView_Closed(object sender, EventArgs e)
        {
            SaleOfferView view = (SaleOfferView)sender;
            view.Closed -= new EventHandler(this.saleOfferView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void warehouseView_Closed(object sender, EventArgs e)
        {
            WarehouseView view = (WarehouseView)sender;
            view.Closed -= new EventHandler(this.warehouseView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void currencyView_Closed(object sender, EventArgs e)
        {
            CurrencyView view = (CurrencyView)sender;
            view.Closed -= new EventHandler(this.currencyView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void companyView_Closed(object sender, EventArgs e)
        {
            CompanyView view = (CompanyView)sender;
            view.Closed -= new EventHandler(this.companyView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void accountTypeView_Closed(object sender, EventArgs e)
        {
            AccountTypeView view = (AccountTypeView)sender;
            view.Closed -= new EventHandler(this.accountTypeView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void paymentSchemeView_Closed(object sender, EventArgs e)
        {
            PaymentSchemeView view = (PaymentSchemeView)sender;
            view.Closed -= new EventHandler(this.paymentSchemeView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void loyaltyClubView_Closed(object sender, EventArgs e)
        {
            LoyaltyClubView view = (LoyaltyClubView)sender;
            view.Closed -= new EventHandler(this.loyaltyClubView_Closed);
            this.UnrgisterPresenter(view);
        }

        /// <summary>
        /// Uses as instead of a cast; a null sender would fail on the next line either way.
        /// </summary>
        private void clientFormView_Closed(object sender, EventArgs e)
        {
            ClientFormView view = sender as ClientFormView;
            view.Closed -= new EventHandler(this.clientFormView_Closed);
            this.UnrgisterPresenter(view);
        }
        #endregion

        #region Обработчики событий IShowDomain

        /// <summary>
        /// These events can be raised on the LoadData or LoadSarea worker thread, so each handler
        /// marshals with Invoke, which blocks the raising thread until the UI update has finished.
        /// </summary>
        private void parentFormFirmDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker method = new MethodInvoker(this.UpdatingOfFirmTableWasStarted);
            this.Invoke(method);
        }

        private void parentFormFirmDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker method = new MethodInvoker(this.UpdatingOfFirmTableWasFinished);
            this.Invoke(method);
        }

        /// <summary>
        /// Invoke runs UpdateFirmSource on the UI thread, where the firm combo is read and rebound.
        /// </summary>
        private void parentFormFirmDomain_InterfaceNeedToUpdateSource()
        {
            MethodInvoker method = new MethodInvoker(this.UpdateFirmSource);
            this.Invoke(method);
        }

        private void parentFormSareaDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker method = new MethodInvoker(this.UpdatingOfSareaTableWasStarted);
            this.Invoke(method);
        }

        private void parentFormSareaDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker method = new MethodInvoker(this.UpdatingOfSareaTableWasFinished);
            this.Invoke(method);
        }

        /// <summary>
        /// Invoke runs UpdateSareaSource on the UI thread, which may in turn dispatch an area
        /// refresh to a pool thread.
        /// </summary>
        private void parentFormSareaDomain_InterfaceNeedToUpdateSource()
        {
            MethodInvoker method = new MethodInvoker(this.UpdateSareaSource);
            this.Invoke(method);
        }

        #endregion

        #region Обработчики устройств ввода

        private void deviceManager_ErrorOccured(object sender, InfoEventArgs e)
        {
            // Device errors are only displayed, while scanning continues.
            SAMessage.ShowApplicationError(this, e.message);
        }

        /// <summary>
        /// Touch-memory key data goes to the Panel subsystem only.
        /// </summary>
        private void deviceManager_TMKeyReaderDataWereReceived(object sender, InfoEventArgs e)
        {
            InputSubsystem inputSubsystem = InputSubsystem.GetInstance();
            inputSubsystem.SendMessage(InputSubsystems.Panel, e.message);
        }

        /// <summary>
        /// Card data goes to both the Panel and Card subsystems.
        /// </summary>
        private void deviceManager_CardReaderDataWereReceived(object sender, InfoEventArgs e)
        {
            InputSubsystem inputSubsystem = InputSubsystem.GetInstance();
            inputSubsystem.SendMessage(InputSubsystems.Panel, e.message);
            inputSubsystem.SendMessage(InputSubsystems.Card, e.message);
        }

        /// <summary>
        /// Barcode data goes to Panel, Card and Barcode, so card consumers also receive scanned
        /// barcodes.
        /// </summary>
        private void deviceManager_BarcodeScanerDataWereReceived(object sender, InfoEventArgs e)
        {
            InputSubsystem inputSubsystem = InputSubsystem.GetInstance();
            inputSubsystem.SendMessage(InputSubsystems.Panel, e.message);
            inputSubsystem.SendMessage(InputSubsystems.Card, e.message);
            inputSubsystem.SendMessage(InputSubsystems.Barcode, e.message);
        }

        /// <summary>
        /// Proximity card data is routed like magnetic card data, to Panel and Card.
        /// </summary>
        private void deviceManager_ProximityCardReaderDataWereReceived(object sender, InfoEventArgs e)
        {
            InputSubsystem inputSubsystem = InputSubsystem.GetInstance();
            inputSubsystem.SendMessage(InputSubsystems.Panel, e.message);
            inputSubsystem.SendMessage(InputSubsystems.Card, e.message);
        }

        /// <summary>
        /// Keystroke symbols go back to the device manager, whose BarcCodeScanerPrefix was set from
        /// settings at startup.
        /// </summary>
        private void inputSubsystem_SymbolWasReceived(object sender, InputSubsystemSymbolEventArgs e)
        {
            this.deviceManager.OnKeyDown(e.Symbol);
        }

        #endregion

        #region Обработчики событий элементов управления

        private void firmComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Loads areas for the new firm on a pool thread. The sarea domain events then rebind
            // the area combo, and UpdatingOfSareaTableWasFinished decides whether child views need
            // a new area.
            LoadSarea(false);
        }

        private void sareaComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Dispatches without comparing against shownSareaId, so committing the same area again
            // still refreshes every view.
            int? sareaId = this.GetCurrentSareaId();
            this.loadDataBySareaIdDelegate.BeginInvoke(sareaId, null, null);
        }

        /// <summary>
        /// Pattern shared by the simple menu handlers: reuse the open form found by Tag, or else
        /// create it with its domain, make it an MDI child, tag it for FindForm and show it.
        /// </summary>
        private void firmMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.FirmForm);
            if (openedForm == null)
            {
                ChildForms.FirmForm form = new ChildForms.FirmForm(this.domainManager.FirmFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.FirmForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void sAreaMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.SareaFrom);
            if (openedForm == null)
            {
                ChildForms.SareaForm form = new ChildForms.SareaForm(this.domainManager.SareaFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.SareaFrom;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void prcLevelMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.PrcLevelForm);
            if (openedForm == null)
            {
                ChildForms.PrcLevelForm form = new ChildForms.PrcLevelForm(this.domainManager.PrcLevelFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.PrcLevelForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Passes -1 rather than null when no area is selected. Closed is hooked so that
        /// DisableComboboxes runs on close, and the selectors are enabled whether the form was
        /// created or only activated.
        /// </summary>
        private void nomenclatureMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.NomenclatureForm);
            if (openedForm == null)
            {
                int selectedIndex = this.sareaComboBox.SelectedIndex;
                int? sareaId = ((selectedIndex == -1) ? -1 : Convert.ToInt32(this.sareaComboBox.SelectedValue));
                ChildForms.NomenclatureForm form = new ChildForms.NomenclatureForm(this.domainManager.NomenclatureFormDomain, sareaId);
                form.Closed += new EventHandler(this.nomenclatureForm_Closed);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.NomenclatureForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
            this.EnableComboboxes(); //Разрешает sareaComboBox и sareaSearchTextBox, чтобы можно было выбрать Sarea нужного Nomenclature или Department.
        }

        private void taxGrpMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.TaxGrpForm);
            if (openedForm == null)
            {
                ChildForms.TaxGrpForm form = new ChildForms.TaxGrpForm(this.domainManager.TaxGrpFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.TaxGrpForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void unitMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.UnitForm);
            if (openedForm == null)
            {
                ChildForms.UnitForm form = new ChildForms.UnitForm(this.domainManager.UnitFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.UnitForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void tareMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.TareForm);
            if (openedForm == null)
            {
                ChildForms.TareForm form = new ChildForms.TareForm(this.domainManager.TareFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.TareForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void barcMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.BarcForm);
            if (openedForm == null)
            {
                ChildForms.BarcForm form = new ChildForms.BarcForm(this.domainManager.BarcFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.BarcForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Receives GetCurrentSareaId, which is null when no area is selected; closing the form
        /// goes through sDeptForm_Closed.
        /// </summary>
        private void sDeptMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.SDeptForm);
            if (openedForm == null)
            {
                int? sareaId = this.GetCurrentSareaId();
                ChildForms.SDeptForm form = new ChildForms.SDeptForm(this.domainManager.SDeptFormDomain, sareaId);
                form.Closed += new EventHandler(this.sDeptForm_Closed);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.SDeptForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
            this.EnableComboboxes(); //Разрешает sareaComboBox и sareaSearchTextBox, чтобы можно было выбрать Sarea нужного Nomenclature или Department.
        }

        private void modGrpMenuItem_Click(object sender, EventArgs e) 
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.ModGrpForm);
            if (openedForm == null)
            {
                ChildForms.ModGrpForm form = new ChildForms.ModGrpForm(this.domainManager.ModGrpFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.ModGrpForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void printersMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.PrnForm);
            if (openedForm == null)
            {
                ChildForms.PrnForm form = new ChildForms.PrnForm(this.domainManager.PrnFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.PrnForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Takes the current area and hooks Closed like the other area-dependent forms, but it does
        /// not enable the selectors when opened.
        /// </summary>
        private void printerGroupsMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.PrnGrpForm);
            if (openedForm == null)
            {
                int? sareaId = this.GetCurrentSareaId();
                ChildForms.PrnGrpForm form = new ChildForms.PrnGrpForm(this.domainManager.PrnGrpFormDomain, sareaId); // sareaId nullable
                form.Closed += new EventHandler(this.prnGrpForm_Closed);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.PrnGrpForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Area-dependent like the departments form: the current area is passed in, Closed is
        /// hooked, and the selectors are enabled afterwards.
        /// </summary>
        private void extGrpMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.ExtGrpForm);
            if (openedForm == null)
            {
                int? sareaId = this.GetCurrentSareaId();
                ChildForms.ExtGrpForm form = new ChildForms.ExtGrpForm(this.domainManager.ExtGrpFormDomain, sareaId);
                form.Closed += new EventHandler(this.extGrpForm_Closed);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.ExtGrpForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
            this.EnableComboboxes(); //Разрешает sareaComboBox и sareaSearchTextBox, чтобы можно было выбрать Sarea нужного Nomenclature или Department.
        }
        private void txtBinMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.TxtBinForm);
            if (openedForm == null)
            {
                ChildForms.TxtBinForm form = new ChildForms.TxtBinForm(this.domainManager.TxtBinFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.TxtBinForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Same area-dependent pattern for halls, with hallForm_Closed handling the close.
        /// </summary>
        private void hallMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.HallForm);
            if (openedForm == null)
            {
                int? sareaId = this.GetCurrentSareaId();
                ChildForms.HallForm form = new ChildForms.HallForm(this.domainManager.HallFormDomain, sareaId);
                form.Closed += new EventHandler(this.hallForm_Closed);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.HallForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
            this.EnableComboboxes(); //Разрешает sareaComboBox и sareaSearchTextBox, чтобы можно было выбрать Sarea нужного Nomenclature или Department.
        }

        private void printerSchemesMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.PrnSchemeForm);
            if (openedForm == null)
            {
                // The scheme form class sits in the nested ChildForms.ChildForms namespace.
                ChildForms.ChildForms.PrnSchemeForm form = new ChildForms.ChildForms.PrnSchemeForm(this.domainManager.PrnSchemeFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.PrnSchemeForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Presenter-backed handler: the view is tagged and hooked for Closed before
        /// RegisterPresenter, and it is shown last. The presenter is therefore registered and
        /// seeded with the current area before the view appears.
        /// </summary>
        private void trfTimeMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.TrfTime);
            if (openedForm == null)
            {
                TarifTimeView form = new TarifTimeView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.tarifTimeView_Closed);
                form.Tag = Consts.Forms.Tags.TrfTime;
                TarifTimePresenter presenter = new TarifTimePresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void trfSchemeMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.TrfScheme);
            if (openedForm == null)
            {
                TarifSchemeView form = new TarifSchemeView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.tarifSchemeView_Closed);
                form.Tag = Consts.Forms.Tags.TrfScheme;
                TarifSchemePresenter presenter = new TarifSchemePresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void currencyMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.Currency);
            if (openedForm == null)
            {
                CurrencyView form = new CurrencyView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.currencyView_Closed);
                form.Tag = Consts.Forms.Tags.Currency;
                CurrencyPresenter presenter = new CurrencyPresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void warehouseMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.Warehouse);
            if (openedForm == null)
            {
                WarehouseView form = new WarehouseView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.warehouseView_Closed);
                form.Tag = Consts.Forms.Tags.Warehouse;
                WarehousePresenter presenter = new WarehousePresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void accountTypeMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.AccountType);
            if (openedForm == null)
            {
                AccountTypeView form = new AccountTypeView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.accountTypeView_Closed);
                form.Tag = Consts.Forms.Tags.AccountType;
                AccountTypePresenter presenter = new AccountTypePresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void paymentTypeMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.PaymentScheme);
            if (openedForm == null)
            {
                PaymentSchemeView form = new PaymentSchemeView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.paymentSchemeView_Closed);
                form.Tag = Consts.Forms.Tags.PaymentScheme;
                PaymentSchemePresenter presenter = new PaymentSchemePresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void loyaltyClubMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.LoyaltyClub);
            if (openedForm == null)
            {
                LoyaltyClubView form = new LoyaltyClubView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.loyaltyClubView_Closed);
                form.Tag = Consts.Forms.Tags.LoyaltyClub;
                LoyaltyClubPresenter presenter = new LoyaltyClubPresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Enables the selectors before the lookup, whether the view is new or reused. It also
        /// hooks DeletedGrpAreShownChanged to the view's ClearOldValues.
        /// </summary>
        private void companyMenuItem_Click(object sender, EventArgs e)
        {
            this.EnableComboboxes();

            Form openedForm = this.FindForm(Consts.Forms.Tags.Company);
            if (openedForm == null)
            {
                CompanyView form = new CompanyView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.companyView_Closed);
                form.Tag = Consts.Forms.Tags.Company;
                CompanyPresenter presenter = new CompanyPresenter(form);
                presenter.DeletedGrpAreShownChanged += new Action<bool>(form.ClearOldValues);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Passes -1 rather than null when no area is selected, then enables the selectors.
        /// </summary>
        private void clntMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.ClntForm);
            if (openedForm == null)
            {
                int selectedIndex = this.sareaComboBox.SelectedIndex;
                int? sareaId = ((selectedIndex == -1) ? -1 : Convert.ToInt32(this.sareaComboBox.SelectedValue));
                ChildForms.ClntForm form = new ChildForms.ClntForm(this.domainManager.ClntFormDomain, sareaId);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.ClntForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
            this.EnableComboboxes(); //Разрешает sareaComboBox и sareaSearchTextBox, чтобы можно было выбрать Sarea нужного Nomenclature или Department.
        }

        private void dCardMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.DCardForm);
            if (openedForm == null)
            {
                ChildForms.DCardForm form = new ChildForms.DCardForm(this.domainManager.DCardFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.DCardForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void offerMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.OfferForm);
            if (openedForm == null)
            {
                ChildForms.OfferForm form = new ChildForms.OfferForm(this.domainManager.OfferFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.OfferForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void clntGrpMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.ClntGrpForm);
            if (openedForm == null)
            {
                ChildForms.ClntGrpForm form = new ChildForms.ClntGrpForm(this.domainManager.ClntGrpFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.ClntGrpForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void discMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.Disc);
            if (openedForm == null)
            {
                DiscView form = new DiscView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.discView_Closed);
                form.Tag = Consts.Forms.Tags.Disc;
                DiscPresenter presenter = new DiscPresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void discOfferMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.DiscOffer);
            if (openedForm == null)
            {
                DiscOfferView form = new DiscOfferView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.discOfferView_Closed);
                form.Tag = Consts.Forms.Tags.DiscOffer;
                DiscOfferPresenter presenter = new DiscOfferPresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void bonusMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.Bonus);
            if (openedForm == null)
            {
                BonusView form = new BonusView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.bonusView_Closed);
                form.Tag = Consts.Forms.Tags.Bonus;
                BonusPresenter presenter = new BonusPresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void bonusOfferMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.BonusOffer);
            if (openedForm == null)
            {
                BonusOfferView form = new BonusOfferView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.bonusOfferView_Closed);
                form.Tag = Consts.Forms.Tags.BonusOffer;
                BonusOfferPresenter presenter = new BonusOfferPresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Presenter-backed client form view; clientFormView_Closed unregisters it.
        /// </summary>
        private void clntFormMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.ClientForm);
            if (openedForm == null)
            {
                ClientFormView form = new ClientFormView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.clientFormView_Closed);
                form.Tag = Consts.Forms.Tags.ClientForm;
                ClientFormPresenter presenter = new ClientFormPresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        /// <summary>
        /// Presenter-backed client distribution view, unregistered by clientDistributeView_Closed.
        /// </summary>
        private void clientDistributeMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.ClientDistribute);
            if (openedForm == null)
            {
                ClientDistributeView form = new ClientDistributeView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.clientDistributeView_Closed);
                form.Tag = Consts.Forms.Tags.ClientDistribute;
                ClientDistributePresenter presenter = new ClientDistributePresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void clientDistributeView_Closed(object sender, EventArgs e)
        {
            ClientDistributeView view = (ClientDistributeView)sender;
            view.Closed -= new EventHandler(this.clientDistributeView_Closed);
            this.UnrgisterPresenter(view);
        }

        private void saleOfferMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.SaleOffer);
            if (openedForm == null)
            {
                SaleOfferView form = new SaleOfferView();
                form.MdiParent = this;
                form.Closed += new EventHandler(this.saleOfferView_Closed);
                form.Tag = Consts.Forms.Tags.SaleOffer;
                SaleOfferPresenter presenter = new SaleOfferPresenter(form);
                this.RegisterPresenter(form, presenter);
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void propertyGrpMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.PropertyGrpForm);
            if (openedForm == null)
            {
                ChildForms.PropertyGrpForm form = new ChildForms.PropertyGrpForm(this.domainManager.PropertyGrpFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.PropertyGrpForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void stringsMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.StringsForm);
            if (openedForm == null)
            {
                ChildForms.StringsForm form = new ChildForms.StringsForm(this.domainManager.StringsFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.StringsForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void binaryDataMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.BinaryData);
            if (openedForm == null)
            {
                ChildForms.BinaryDataForm form = new ChildForms.BinaryDataForm(this.domainManager.BinaryDataFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.BinaryData;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void numbersMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.NumbersForm);
            if (openedForm == null)
            {
                ChildForms.NumbersForm form = new ChildForms.NumbersForm(this.domainManager.NumbersFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.NumbersForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void saUserMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.SaUserForm);
            if (openedForm == null)
            {
                ChildForms.SaUserForm form = new ChildForms.SaUserForm(this.domainManager.SaUserFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.SaUserForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void cashierMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.CashierForm);
            if (openedForm == null)
            {
                ChildForms.CashierForm form = new ChildForms.CashierForm(this.domainManager.CashierFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.CashierForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void saUserProfileMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.SaUserProfileForm);
            if (openedForm == null)
            {
                ChildForms.SaUserProfileForm form = new ChildForms.SaUserProfileForm(this.domainManager.SaUserProfileFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.SaUserProfileForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void cashierGrpMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.CashierGrp);
            if (openedForm == null)
            {
                ChildForms.CashierGrp form = new ChildForms.CashierGrp(this.domainManager.CashierGrpFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.CashierGrp;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void cashProfileMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.CashProfileForm);
            if (openedForm == null)
            {
                ChildForms.CashProfileForm form = new ChildForms.CashProfileForm(this.domainManager.CashProfileFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.CashProfileForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void artHotKeyMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.ArtHotKeyForm);
            if (openedForm == null)
            {
                ChildForms.ArtHotKeyForm form = new ChildForms.ArtHotKeyForm(this.domainManager.ArtHotKeyFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.ArtHotKeyForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void artHotKeySetMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.ArtHotKeySetForm);
            if (openedForm == null)
            {
                ChildForms.ArtHotKeySetForm form = new ChildForms.ArtHotKeySetForm(this.domainManager.ArtHotKeySetFormDomain);
                form.MdiParent = this;
                form.Tag = Consts.Forms.Tags.ArtHotKeySetForm;
                form.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void settingsMenuItem_Click(object sender, EventArgs e)
        {
            // A changed configuration is only confirmed with a warning when the dialog returns OK.
            DialogResult res = this.ShowSettingsForm(this.domainManager.SettingsFormDomain);
            if (res == DialogResult.OK)
            {
                string message = UIResourceManager.GetString("MessageИзмененияВступятВСилуПослеПерезапуска");
                SAMessage.ShowWarning(this, message);
            }
        }

        /// <summary>
        /// Starts the external report program from the ReportModulePath setting, falling back to
        /// Consts.DefaultReportModulePath. Close in finally releases only this Process object, and
        /// the started program keeps running; launch failures are shown and logged.
        /// </summary>
        private void menuiReport_Click(object sender, EventArgs e)
        {
            Process process = null;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = FileSettings.GetString("ReportModulePath", Consts.DefaultReportModulePath);
                process = Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                string message = UIResourceManager.GetString("MessageНевозможноЗапонститьМодульФормированияОтчетов");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, ex);
            }
            finally
            {
                if (process != null)
                {
                    process.Close();
                }
            }
        }

        private void mnuiAbout_Click(object sender, EventArgs e)
        {
            // About dialog labelled with the same application name used in the title.
            Globals.Forms.AboutForm about = new Globals.Forms.AboutForm();
            about.Execute(AppInfo.GetAppName(Globals.SystemType.mp2500sa));
        }

        /// <summary>
        /// Requires every MDI child to be closed first. The confirmation defaults to No, and
        /// answering No returns with nothing changed; closing the children runs their Closed
        /// handlers, which unregister presenters.
        /// </summary>
        private void userChangeMenuItem_Click(object sender, EventArgs e)
        {
            string message;
            if (this.MdiChildren.Length != 0)
            {
                message = UIResourceManager.GetString("MessageЗакрытиеВсехОткрытыхФорм");
                DialogResult res = MessageBox.Show(message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                if (res == DialogResult.Yes)
                {
                    foreach (Form f in this.MdiChildren)
                    {
                        f.Close();
                    }
                }
                else
                {
                    return;
                }
            }

            // Cancel here returns with the children already closed and with the title and menus
            // unchanged.
            while (true)
            {
                string pswd;
                LoginForm loginForm = new LoginForm();
                loginForm.Owner = this;
                loginForm.ShowInTaskbar = false;
                if (loginForm.GetPassword(out pswd) == DialogResult.Cancel)
                    return;

                // A failed login warns and asks again, as in the constructor's login loop.
                bool isLoggedIn = this.domainManager.Login(pswd);
                if (isLoggedIn)
                    break;

                string caption = UIResourceManager.GetString("MessageЗащитаОтОдновременногоЗапуска");
                string warning = UIResourceManager.GetString("MessageЗащитаОтОдновременногоЗапуска");
                SAMessage.ShowWarning(this, caption, warning);
            }

            message = UIResourceManager.GetString("MessageSaManagerРежимРаботыСиcтемы");
            // This title is built from a resource message, not the trademark format used in the
            // constructor.
            this.Text = message + String.Format(" - ({0})/{1}", this.currentSAUserDomain.GetProfileName(), this.currentSAUserDomain.GetUserName());
            // Menus are recomputed for the new user's permissions.
            this.ShowHideMenuItems(this.currentSAUserDomain.Permissions);
        }

        /// <summary>
        /// Presenter-backed message condition view, unregistered by msgSubCond_Closed.
        /// </summary>
        private void msgSubCondMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.MsgSubCond);
            if (openedForm == null)
            {
                MsgSubCondView view = new MsgSubCondView();
                view.MdiParent = this;
                view.Closed += new EventHandler(this.msgSubCond_Closed);
                view.Tag = Consts.Forms.Tags.MsgSubCond;
                MsgSubCondPresenter presenter = new MsgSubCondPresenter(view);
                this.RegisterPresenter(view, presenter);
                view.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void msgSubCond_Closed(object sender, EventArgs e)
        {
            MsgSubCondView view = (MsgSubCondView)sender;
            view.Closed -= new EventHandler(this.msgSubCond_Closed);
            this.UnrgisterPresenter(view);
        }

        /// <summary>
        /// Presenter-backed message view, unregistered by msgSub_Closed.
        /// </summary>
        private void msgSubMenuItem_Click(object sender, EventArgs e)
        {
            Form openedForm = this.FindForm(Consts.Forms.Tags.MsgSub);
            if (openedForm == null)
            {
                MsgSubView view = new MsgSubView();
                view.MdiParent = this;
                view.Closed += new EventHandler(this.msgSub_Closed);
                view.Tag = Consts.Forms.Tags.MsgSub;
                MsgSubPresenter presenter = new MsgSubPresenter(view);
                this.RegisterPresenter(view, presenter);
                view.Show();
            }
            else
            {
                openedForm.Activate();
            }
        }

        private void msgSub_Closed(object sender, EventArgs e)
        {
            MsgSubView view = (MsgSubView)sender;
            view.Closed -= new EventHandler(this.msgSub_Closed);
            this.UnrgisterPresenter(view);
        }

        /// <summary>
        /// Live search. Each keystroke rebinds the area combo to a filtered copy and opens its
        /// list, while keeping the typed text in the combo.
        /// </summary>
        private void sareaSearchTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Text written by SetSareaSearchTextBoxIfValueComboboxChangedOrClosed is ignored
                // here, which stops the two handlers from triggering each other.
                if (this.isSetFromSelectedValueChanged) return;

                this.isSetFromSearchTextBox = true;
                string str2 = this.sareaSearchTextBox.Text;
                // The filter runs over a copy of the domain table, so the domain's own Source is
                // never filtered.
                DataView view = new DataView(this.showParentSareaDomain.Source.Copy());
                // Matches the text anywhere in the name or in the id converted to a string, after
                // EscapeLikeValue has escaped it. Typing 12 keeps both an area with id 112 and one
                // named Shop 12.
                view.RowFilter = this.showParentSareaDomain.SareaNameColumnName + " like " + "'%" + FilterDataView.EscapeLikeValue(str2) + "%'" + " OR " + "Convert([" + this.showParentSareaDomain.SareaIdColumnName + "], System.String) like " + "'%" + FilterDataView.EscapeLikeValue(str2) + "%'";
                // Empty text replaces the filtered view with an unfiltered copy, so clearing the
                // box shows every area.
                if (string.IsNullOrEmpty(str2))
                    view = new DataView(this.showParentSareaDomain.Source.Copy());

                this.sareaComboBox.DataSource = view;
                // IntegralHeight is switched off and on again before the list drops down, so the
                // combo lays out its list anew for the filtered rows.
                this.sareaComboBox.IntegralHeight = false;
                this.sareaComboBox.IntegralHeight = true;
                this.sareaComboBox.DroppedDown = true;
                // The selection is cleared and Text is set back to the typed string, so the
                // editable combo shows what was typed rather than the first matching row.
                this.sareaComboBox.SelectedIndex = -1;
                this.sareaComboBox.Text = str2;
                Cursor.Current = Cursors.Default;
            }
            finally
            {
                // The flag is reset in finally, so a failed rebind cannot leave
                // SelectedValueChanged suppressed.
                this.isSetFromSearchTextBox = false;
            }
        }

        private void sareaComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Changes caused by the search box's own rebinding are skipped here.
            if (this.isSetFromSearchTextBox) return;

            this.SetSareaSearchTextBoxIfValueComboboxChangedOrClosed();
        }

        /// <summary>
        /// Copies the selected row into the search box as id | name, and leaves the box alone when
        /// nothing is selected.
        /// </summary>
        private void SetSareaSearchTextBoxIfValueComboboxChangedOrClosed()
        {
            try
            {
                this.isSetFromSelectedValueChanged = true;
                if (this.sareaComboBox.SelectedIndex != -1)
                {
                    // Items holds DataRowView entries because the combo is bound to a DataView.
                    DataRowView row = (DataRowView)this.sareaComboBox.Items[this.sareaComboBox.SelectedIndex];
                    this.sareaSearchTextBox.Text = this.CreateComboBoxText(row);
                }
            }
            finally
            {
                this.isSetFromSelectedValueChanged = false;
            }
        }

        /// <summary>
        /// Rebinds the full area list after a filtered search while keeping the chosen area by
        /// value; without this, the combo would keep only the filtered rows.
        /// </summary>
        private void sareaComboBox_DropDownClosed(object sender, EventArgs e)
        {
            this.SetSareaSearchTextBoxIfValueComboboxChangedOrClosed();

            // SelectedValue is read before rebinding, because assigning a new DataSource resets
            // the selection.
            object sareaComboBoxSelectedValue = this.sareaComboBox.SelectedValue;

            DataView view = new DataView(this.showParentSareaDomain.Source.Copy());
            this.sareaComboBox.DataSource = view;

            // With no previous value, the selection is cleared explicitly instead of defaulting to
            // the first row.
            if (sareaComboBoxSelectedValue != null)
                this.sareaComboBox.SelectedValue = sareaComboBoxSelectedValue;
            else
                this.sareaComboBox.SelectedIndex = -1;
        }

        private void sareaComboBox_Format(object sender, ListControlConvertEventArgs e)
        {
            // Every list entry and the edit text use the same id | name form as the search box.
            e.Value = this.CreateComboBoxText((DataRowView)e.ListItem);
        }

        private string CreateComboBoxText(DataRowView dataRowView)
        {
            // Columns are read by position, so the table's first column must be the id and its
            // second the name; a row (7, Main) yields 7 | Main.
            string id = dataRowView[0].ToString();
            string name = dataRowView[1].ToString();
            string text = id + " | " + name;
            return text;
        }

        private void clearSearchTextAfterFirmUpdate()
        {
            // Marshals to the UI thread because _LoadSarea can call this from a pool thread.
            sareaComboBox.Invoke((MethodInvoker)(() =>
            {
                if (sareaComboBox.SelectedIndex == -1)
                {
                    sareaSearchTextBox.Text = "";
                }
            }));
        }

        private void sareaSearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is swallowed so that it does not reach the text box as a key press.
            if (e.KeyData == Keys.Enter) e.SuppressKeyPress = true;
        }
        /// <summary>
        /// True once the current focus visit has selected all text; Leave resets it so the next
        /// visit selects again.
        /// </summary>
        bool alreadyFocused;

        private void sareaSearchTextBox_Leave(object sender, EventArgs e)
        {
            // Resets the flag so the next focus visit selects all text again.
            this.alreadyFocused = false;
        }

        private void sareaSearchTextBox_GotFocus(object sender, EventArgs e)
        {
            // Keyboard focus, with no mouse button held, selects all at once; a click-driven focus
            // is handled in MouseUp instead.
            if (Control.MouseButtons == MouseButtons.None)
            {
                this.sareaSearchTextBox.SelectAll();
                this.alreadyFocused = true;
            }
        }

        private void sareaSearchTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Selects all on the first click of a visit unless the user has dragged out a
            // selection; later clicks place the caret normally.
            if (this.alreadyFocused == false && sareaSearchTextBox.SelectionLength == 0)
            {
                this.alreadyFocused = true;
                this.sareaSearchTextBox.SelectAll();
            }
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when disposing; base.Dispose always runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. It creates the menu tree, wires the menu Click handlers and the
        /// search box and combo events, and makes the form a maximized MDI container, with Closing
        /// and Load also hooked here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParentForm));
            this.mainToolBar = new System.Windows.Forms.ToolBar();
            this.firmLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.mainStatusBar = new System.Windows.Forms.StatusBar();
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.dirsMenuItem = new System.Windows.Forms.MenuItem();
            this.firmMenuItem = new System.Windows.Forms.MenuItem();
            this.warehouseMenuItem = new System.Windows.Forms.MenuItem();
            this.currencyMenuItem = new System.Windows.Forms.MenuItem();
            this.prcLevelMenuItem = new System.Windows.Forms.MenuItem();
            this.sAreaMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem1 = new System.Windows.Forms.MenuItem();
            this.taxGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.unitMenuItem = new System.Windows.Forms.MenuItem();
            this.tareMenuItem = new System.Windows.Forms.MenuItem();
            this.barcMenuItem = new System.Windows.Forms.MenuItem();
            this.txtBinMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem2 = new System.Windows.Forms.MenuItem();
            this.nomenclatureMenuItem = new System.Windows.Forms.MenuItem();
            this.sDeptMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.companyMenuItem = new System.Windows.Forms.MenuItem();
            this.clntGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.clntMenuItem = new System.Windows.Forms.MenuItem();
            this.restaurantMenuItem = new System.Windows.Forms.MenuItem();
            this.modGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem4 = new System.Windows.Forms.MenuItem();
            this.printersMenuItem = new System.Windows.Forms.MenuItem();
            this.printerGroupsMenuItem = new System.Windows.Forms.MenuItem();
            this.printerSchemesMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem5 = new System.Windows.Forms.MenuItem();
            this.extGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem6 = new System.Windows.Forms.MenuItem();
            this.hallMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem7 = new System.Windows.Forms.MenuItem();
            this.trfTimeMenuItem = new System.Windows.Forms.MenuItem();
            this.trfSchemeMenuItem = new System.Windows.Forms.MenuItem();
            this.discontMenuItem = new System.Windows.Forms.MenuItem();
            this.loyaltyClubMenuItem = new System.Windows.Forms.MenuItem();
            this.dCardMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem10 = new System.Windows.Forms.MenuItem();
            this.offerMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem11 = new System.Windows.Forms.MenuItem();
            this.discMenuItem = new System.Windows.Forms.MenuItem();
            this.discOfferMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem12 = new System.Windows.Forms.MenuItem();
            this.bonusMenuItem = new System.Windows.Forms.MenuItem();
            this.bonusOfferMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem13 = new System.Windows.Forms.MenuItem();
            this.saleOfferMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.clientFormMenuItem = new System.Windows.Forms.MenuItem();
            this.clientDistributeMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.msgSubMenuItem = new System.Windows.Forms.MenuItem();
            this.msgSubCondMenuItem = new System.Windows.Forms.MenuItem();
            this.pcMenuItem = new System.Windows.Forms.MenuItem();
            this.accountTypeMenuItem = new System.Windows.Forms.MenuItem();
            this.paymentSchemeMenuItem = new System.Windows.Forms.MenuItem();
            this.extendedPropertiesMenuItem = new System.Windows.Forms.MenuItem();
            this.propertyGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.stringsMenuItem = new System.Windows.Forms.MenuItem();
            this.numbersMenuItem = new System.Windows.Forms.MenuItem();
            this.binaryDataMenuItem = new System.Windows.Forms.MenuItem();
            this.usersAndCashiersMenuItem = new System.Windows.Forms.MenuItem();
            this.saUserMenuItem = new System.Windows.Forms.MenuItem();
            this.cashierMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem30 = new System.Windows.Forms.MenuItem();
            this.saUserProfileMenuItem = new System.Windows.Forms.MenuItem();
            this.cashierGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.armSettingsMenuItem = new System.Windows.Forms.MenuItem();
            this.cashProfileMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem40 = new System.Windows.Forms.MenuItem();
            this.artHotKeyMenuItem = new System.Windows.Forms.MenuItem();
            this.artHotKeySetMenuItem = new System.Windows.Forms.MenuItem();
            this.menuiReport = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.userChangeMenuItem = new System.Windows.Forms.MenuItem();
            this.mnuiAbout = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.settingsMenuItem = new System.Windows.Forms.MenuItem();
            this.sareaSearchTextBox = new System.Windows.Forms.TextBox();
            this.sareaComboBox = new HelperFunctionality.Controls.FixedSingleComboBox();
            this.firmComboBox = new HelperFunctionality.Controls.FixedSingleComboBox();
            this.SuspendLayout();
            // 
            // mainToolBar
            // 
            resources.ApplyResources(this.mainToolBar, "mainToolBar");
            this.mainToolBar.Name = "mainToolBar";
            // 
            // firmLabel
            // 
            resources.ApplyResources(this.firmLabel, "firmLabel");
            this.firmLabel.Name = "firmLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // mainStatusBar
            // 
            resources.ApplyResources(this.mainStatusBar, "mainStatusBar");
            this.mainStatusBar.Name = "mainStatusBar";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.dirsMenuItem,
            this.restaurantMenuItem,
            this.discontMenuItem,
            this.pcMenuItem,
            this.extendedPropertiesMenuItem,
            this.usersAndCashiersMenuItem,
            this.armSettingsMenuItem,
            this.menuiReport,
            this.menuItem2});
            // 
            // dirsMenuItem
            // 
            this.dirsMenuItem.Index = 0;
            this.dirsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.firmMenuItem,
            this.warehouseMenuItem,
            this.currencyMenuItem,
            this.prcLevelMenuItem,
            this.sAreaMenuItem,
            this.separatorMenuItem1,
            this.taxGrpMenuItem,
            this.unitMenuItem,
            this.tareMenuItem,
            this.barcMenuItem,
            this.txtBinMenuItem,
            this.separatorMenuItem2,
            this.nomenclatureMenuItem,
            this.sDeptMenuItem,
            this.menuItem3,
            this.companyMenuItem,
            this.clntGrpMenuItem,
            this.clntMenuItem});
            resources.ApplyResources(this.dirsMenuItem, "dirsMenuItem");
            // 
            // firmMenuItem
            // 
            this.firmMenuItem.Index = 0;
            resources.ApplyResources(this.firmMenuItem, "firmMenuItem");
            this.firmMenuItem.Click += new System.EventHandler(this.firmMenuItem_Click);
            // 
            // warehouseMenuItem
            // 
            this.warehouseMenuItem.Index = 1;
            resources.ApplyResources(this.warehouseMenuItem, "warehouseMenuItem");
            this.warehouseMenuItem.Click += new System.EventHandler(this.warehouseMenuItem_Click);
            // 
            // currencyMenuItem
            // 
            this.currencyMenuItem.Index = 2;
            resources.ApplyResources(this.currencyMenuItem, "currencyMenuItem");
            this.currencyMenuItem.Click += new System.EventHandler(this.currencyMenuItem_Click);
            // 
            // prcLevelMenuItem
            // 
            this.prcLevelMenuItem.Index = 3;
            resources.ApplyResources(this.prcLevelMenuItem, "prcLevelMenuItem");
            this.prcLevelMenuItem.Click += new System.EventHandler(this.prcLevelMenuItem_Click);
            // 
            // sAreaMenuItem
            // 
            this.sAreaMenuItem.Index = 4;
            resources.ApplyResources(this.sAreaMenuItem, "sAreaMenuItem");
            this.sAreaMenuItem.Click += new System.EventHandler(this.sAreaMenuItem_Click);
            // 
            // separatorMenuItem1
            // 
            this.separatorMenuItem1.Index = 5;
            resources.ApplyResources(this.separatorMenuItem1, "separatorMenuItem1");
            // 
            // taxGrpMenuItem
            // 
            this.taxGrpMenuItem.Index = 6;
            resources.ApplyResources(this.taxGrpMenuItem, "taxGrpMenuItem");
            this.taxGrpMenuItem.Click += new System.EventHandler(this.taxGrpMenuItem_Click);
            // 
            // unitMenuItem
            // 
            this.unitMenuItem.Index = 7;
            resources.ApplyResources(this.unitMenuItem, "unitMenuItem");
            this.unitMenuItem.Click += new System.EventHandler(this.unitMenuItem_Click);
            // 
            // tareMenuItem
            // 
            this.tareMenuItem.Index = 8;
            resources.ApplyResources(this.tareMenuItem, "tareMenuItem");
            this.tareMenuItem.Click += new System.EventHandler(this.tareMenuItem_Click);
            // 
            // barcMenuItem
            // 
            this.barcMenuItem.Index = 9;
            resources.ApplyResources(this.barcMenuItem, "barcMenuItem");
            this.barcMenuItem.Click += new System.EventHandler(this.barcMenuItem_Click);
            // 
            // txtBinMenuItem
            // 
            this.txtBinMenuItem.Index = 10;
            resources.ApplyResources(this.txtBinMenuItem, "txtBinMenuItem");
            this.txtBinMenuItem.Click += new System.EventHandler(this.txtBinMenuItem_Click);
            // 
            // separatorMenuItem2
            // 
            this.separatorMenuItem2.Index = 11;
            resources.ApplyResources(this.separatorMenuItem2, "separatorMenuItem2");
            // 
            // nomenclatureMenuItem
            // 
            this.nomenclatureMenuItem.Index = 12;
            resources.ApplyResources(this.nomenclatureMenuItem, "nomenclatureMenuItem");
            this.nomenclatureMenuItem.Click += new System.EventHandler(this.nomenclatureMenuItem_Click);
            // 
            // sDeptMenuItem
            // 
            this.sDeptMenuItem.Index = 13;
            resources.ApplyResources(this.sDeptMenuItem, "sDeptMenuItem");
            this.sDeptMenuItem.Click += new System.EventHandler(this.sDeptMenuItem_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 14;
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // companyMenuItem
            // 
            this.companyMenuItem.Index = 15;
            resources.ApplyResources(this.companyMenuItem, "companyMenuItem");
            this.companyMenuItem.Click += new System.EventHandler(this.companyMenuItem_Click);
            // 
            // clntGrpMenuItem
            // 
            this.clntGrpMenuItem.Index = 16;
            resources.ApplyResources(this.clntGrpMenuItem, "clntGrpMenuItem");
            this.clntGrpMenuItem.Click += new System.EventHandler(this.clntGrpMenuItem_Click);
            // 
            // clntMenuItem
            // 
            this.clntMenuItem.Index = 17;
            resources.ApplyResources(this.clntMenuItem, "clntMenuItem");
            this.clntMenuItem.Click += new System.EventHandler(this.clntMenuItem_Click);
            // 
            // restaurantMenuItem
            // 
            this.restaurantMenuItem.Index = 1;
            this.restaurantMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.modGrpMenuItem,
            this.separatorMenuItem4,
            this.printersMenuItem,
            this.printerGroupsMenuItem,
            this.printerSchemesMenuItem,
            this.separatorMenuItem5,
            this.extGrpMenuItem,
            this.separatorMenuItem6,
            this.hallMenuItem,
            this.separatorMenuItem7,
            this.trfTimeMenuItem,
            this.trfSchemeMenuItem});
            resources.ApplyResources(this.restaurantMenuItem, "restaurantMenuItem");
            // 
            // modGrpMenuItem
            // 
            this.modGrpMenuItem.Index = 0;
            resources.ApplyResources(this.modGrpMenuItem, "modGrpMenuItem");
            this.modGrpMenuItem.Click += new System.EventHandler(this.modGrpMenuItem_Click);
            // 
            // separatorMenuItem4
            // 
            this.separatorMenuItem4.Index = 1;
            resources.ApplyResources(this.separatorMenuItem4, "separatorMenuItem4");
            // 
            // printersMenuItem
            // 
            this.printersMenuItem.Index = 2;
            resources.ApplyResources(this.printersMenuItem, "printersMenuItem");
            this.printersMenuItem.Click += new System.EventHandler(this.printersMenuItem_Click);
            // 
            // printerGroupsMenuItem
            // 
            this.printerGroupsMenuItem.Index = 3;
            resources.ApplyResources(this.printerGroupsMenuItem, "printerGroupsMenuItem");
            this.printerGroupsMenuItem.Click += new System.EventHandler(this.printerGroupsMenuItem_Click);
            // 
            // printerSchemesMenuItem
            // 
            this.printerSchemesMenuItem.Index = 4;
            resources.ApplyResources(this.printerSchemesMenuItem, "printerSchemesMenuItem");
            this.printerSchemesMenuItem.Click += new System.EventHandler(this.printerSchemesMenuItem_Click);
            // 
            // separatorMenuItem5
            // 
            this.separatorMenuItem5.Index = 5;
            resources.ApplyResources(this.separatorMenuItem5, "separatorMenuItem5");
            // 
            // extGrpMenuItem
            // 
            this.extGrpMenuItem.Index = 6;
            resources.ApplyResources(this.extGrpMenuItem, "extGrpMenuItem");
            this.extGrpMenuItem.Click += new System.EventHandler(this.extGrpMenuItem_Click);
            // 
            // separatorMenuItem6
            // 
            this.separatorMenuItem6.Index = 7;
            resources.ApplyResources(this.separatorMenuItem6, "separatorMenuItem6");
            // 
            // hallMenuItem
            // 
            this.hallMenuItem.Index = 8;
            resources.ApplyResources(this.hallMenuItem, "hallMenuItem");
            this.hallMenuItem.Click += new System.EventHandler(this.hallMenuItem_Click);
            // 
            // separatorMenuItem7
            // 
            this.separatorMenuItem7.Index = 9;
            resources.ApplyResources(this.separatorMenuItem7, "separatorMenuItem7");
            // 
            // trfTimeMenuItem
            // 
            this.trfTimeMenuItem.Index = 10;
            resources.ApplyResources(this.trfTimeMenuItem, "trfTimeMenuItem");
            this.trfTimeMenuItem.Click += new System.EventHandler(this.trfTimeMenuItem_Click);
            // 
            // trfSchemeMenuItem
            // 
            this.trfSchemeMenuItem.Index = 11;
            resources.ApplyResources(this.trfSchemeMenuItem, "trfSchemeMenuItem");
            this.trfSchemeMenuItem.Click += new System.EventHandler(this.trfSchemeMenuItem_Click);
            // 
            // discontMenuItem
            // 
            this.discontMenuItem.Index = 2;
            this.discontMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.loyaltyClubMenuItem,
            this.dCardMenuItem,
            this.separatorMenuItem10,
            this.offerMenuItem,
            this.separatorMenuItem11,
            this.discMenuItem,
            this.discOfferMenuItem,
            this.separatorMenuItem12,
            this.bonusMenuItem,
            this.bonusOfferMenuItem,
            this.separatorMenuItem13,
            this.saleOfferMenuItem,
            this.menuItem4,
            this.clientFormMenuItem,
            this.clientDistributeMenuItem,
            this.menuItem5,
            this.msgSubMenuItem,
            this.msgSubCondMenuItem});
            resources.ApplyResources(this.discontMenuItem, "discontMenuItem");
            // 
            // loyaltyClubMenuItem
            // 
            this.loyaltyClubMenuItem.Index = 0;
            resources.ApplyResources(this.loyaltyClubMenuItem, "loyaltyClubMenuItem");
            this.loyaltyClubMenuItem.Click += new System.EventHandler(this.loyaltyClubMenuItem_Click);
            // 
            // dCardMenuItem
            // 
            this.dCardMenuItem.Index = 1;
            resources.ApplyResources(this.dCardMenuItem, "dCardMenuItem");
            this.dCardMenuItem.Click += new System.EventHandler(this.dCardMenuItem_Click);
            // 
            // separatorMenuItem10
            // 
            this.separatorMenuItem10.Index = 2;
            resources.ApplyResources(this.separatorMenuItem10, "separatorMenuItem10");
            // 
            // offerMenuItem
            // 
            this.offerMenuItem.Index = 3;
            resources.ApplyResources(this.offerMenuItem, "offerMenuItem");
            this.offerMenuItem.Click += new System.EventHandler(this.offerMenuItem_Click);
            // 
            // separatorMenuItem11
            // 
            this.separatorMenuItem11.Index = 4;
            resources.ApplyResources(this.separatorMenuItem11, "separatorMenuItem11");
            // 
            // discMenuItem
            // 
            this.discMenuItem.Index = 5;
            resources.ApplyResources(this.discMenuItem, "discMenuItem");
            this.discMenuItem.Click += new System.EventHandler(this.discMenuItem_Click);
            // 
            // discOfferMenuItem
            // 
            this.discOfferMenuItem.Index = 6;
            resources.ApplyResources(this.discOfferMenuItem, "discOfferMenuItem");
            this.discOfferMenuItem.Click += new System.EventHandler(this.discOfferMenuItem_Click);
            // 
            // separatorMenuItem12
            // 
            this.separatorMenuItem12.Index = 7;
            resources.ApplyResources(this.separatorMenuItem12, "separatorMenuItem12");
            // 
            // bonusMenuItem
            // 
            this.bonusMenuItem.Index = 8;
            resources.ApplyResources(this.bonusMenuItem, "bonusMenuItem");
            this.bonusMenuItem.Click += new System.EventHandler(this.bonusMenuItem_Click);
            // 
            // bonusOfferMenuItem
            // 
            this.bonusOfferMenuItem.Index = 9;
            resources.ApplyResources(this.bonusOfferMenuItem, "bonusOfferMenuItem");
            this.bonusOfferMenuItem.Click += new System.EventHandler(this.bonusOfferMenuItem_Click);
            // 
            // separatorMenuItem13
            // 
            this.separatorMenuItem13.Index = 10;
            resources.ApplyResources(this.separatorMenuItem13, "separatorMenuItem13");
            // 
            // saleOfferMenuItem
            // 
            this.saleOfferMenuItem.Index = 11;
            resources.ApplyResources(this.saleOfferMenuItem, "saleOfferMenuItem");
            this.saleOfferMenuItem.Click += new System.EventHandler(this.saleOfferMenuItem_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 12;
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // clientFormMenuItem
            // 
            this.clientFormMenuItem.Index = 13;
            resources.ApplyResources(this.clientFormMenuItem, "clientFormMenuItem");
            this.clientFormMenuItem.Click += new System.EventHandler(this.clntFormMenuItem_Click);
            // 
            // clientDistributeMenuItem
            // 
            this.clientDistributeMenuItem.Index = 14;
            resources.ApplyResources(this.clientDistributeMenuItem, "clientDistributeMenuItem");
            this.clientDistributeMenuItem.Click += new System.EventHandler(this.clientDistributeMenuItem_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 15;
            resources.ApplyResources(this.menuItem5, "menuItem5");
            // 
            // msgSubMenuItem
            // 
            this.msgSubMenuItem.Index = 16;
            resources.ApplyResources(this.msgSubMenuItem, "msgSubMenuItem");
            this.msgSubMenuItem.Click += new System.EventHandler(this.msgSubMenuItem_Click);
            // 
            // msgSubCondMenuItem
            // 
            this.msgSubCondMenuItem.Index = 17;
            resources.ApplyResources(this.msgSubCondMenuItem, "msgSubCondMenuItem");
            this.msgSubCondMenuItem.Click += new System.EventHandler(this.msgSubCondMenuItem_Click);
            // 
            // pcMenuItem
            // 
            this.pcMenuItem.Index = 3;
            this.pcMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.accountTypeMenuItem,
            this.paymentSchemeMenuItem});
            resources.ApplyResources(this.pcMenuItem, "pcMenuItem");
            // 
            // accountTypeMenuItem
            // 
            this.accountTypeMenuItem.Index = 0;
            resources.ApplyResources(this.accountTypeMenuItem, "accountTypeMenuItem");
            this.accountTypeMenuItem.Click += new System.EventHandler(this.accountTypeMenuItem_Click);
            // 
            // paymentSchemeMenuItem
            // 
            this.paymentSchemeMenuItem.Index = 1;
            resources.ApplyResources(this.paymentSchemeMenuItem, "paymentSchemeMenuItem");
            this.paymentSchemeMenuItem.Click += new System.EventHandler(this.paymentTypeMenuItem_Click);
            // 
            // extendedPropertiesMenuItem
            // 
            this.extendedPropertiesMenuItem.Index = 4;
            this.extendedPropertiesMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.propertyGrpMenuItem,
            this.menuItem20,
            this.stringsMenuItem,
            this.numbersMenuItem,
            this.binaryDataMenuItem});
            resources.ApplyResources(this.extendedPropertiesMenuItem, "extendedPropertiesMenuItem");
            // 
            // propertyGrpMenuItem
            // 
            this.propertyGrpMenuItem.Index = 0;
            resources.ApplyResources(this.propertyGrpMenuItem, "propertyGrpMenuItem");
            this.propertyGrpMenuItem.Click += new System.EventHandler(this.propertyGrpMenuItem_Click);
            // 
            // menuItem20
            // 
            this.menuItem20.Index = 1;
            resources.ApplyResources(this.menuItem20, "menuItem20");
            // 
            // stringsMenuItem
            // 
            this.stringsMenuItem.Index = 2;
            resources.ApplyResources(this.stringsMenuItem, "stringsMenuItem");
            this.stringsMenuItem.Click += new System.EventHandler(this.stringsMenuItem_Click);
            // 
            // numbersMenuItem
            // 
            this.numbersMenuItem.Index = 3;
            resources.ApplyResources(this.numbersMenuItem, "numbersMenuItem");
            this.numbersMenuItem.Click += new System.EventHandler(this.numbersMenuItem_Click);
            // 
            // binaryDataMenuItem
            // 
            this.binaryDataMenuItem.Index = 4;
            resources.ApplyResources(this.binaryDataMenuItem, "binaryDataMenuItem");
            this.binaryDataMenuItem.Click += new System.EventHandler(this.binaryDataMenuItem_Click);
            // 
            // usersAndCashiersMenuItem
            // 
            this.usersAndCashiersMenuItem.Index = 5;
            this.usersAndCashiersMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.saUserMenuItem,
            this.cashierMenuItem,
            this.separatorMenuItem30,
            this.saUserProfileMenuItem,
            this.cashierGrpMenuItem});
            resources.ApplyResources(this.usersAndCashiersMenuItem, "usersAndCashiersMenuItem");
            // 
            // saUserMenuItem
            // 
            this.saUserMenuItem.Index = 0;
            resources.ApplyResources(this.saUserMenuItem, "saUserMenuItem");
            this.saUserMenuItem.Click += new System.EventHandler(this.saUserMenuItem_Click);
            // 
            // cashierMenuItem
            // 
            this.cashierMenuItem.Index = 1;
            resources.ApplyResources(this.cashierMenuItem, "cashierMenuItem");
            this.cashierMenuItem.Click += new System.EventHandler(this.cashierMenuItem_Click);
            // 
            // separatorMenuItem30
            // 
            this.separatorMenuItem30.Index = 2;
            resources.ApplyResources(this.separatorMenuItem30, "separatorMenuItem30");
            // 
            // saUserProfileMenuItem
            // 
            this.saUserProfileMenuItem.Index = 3;
            resources.ApplyResources(this.saUserProfileMenuItem, "saUserProfileMenuItem");
            this.saUserProfileMenuItem.Click += new System.EventHandler(this.saUserProfileMenuItem_Click);
            // 
            // cashierGrpMenuItem
            // 
            this.cashierGrpMenuItem.Index = 4;
            resources.ApplyResources(this.cashierGrpMenuItem, "cashierGrpMenuItem");
            this.cashierGrpMenuItem.Click += new System.EventHandler(this.cashierGrpMenuItem_Click);
            // 
            // armSettingsMenuItem
            // 
            this.armSettingsMenuItem.Index = 6;
            this.armSettingsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.cashProfileMenuItem,
            this.separatorMenuItem40,
            this.artHotKeyMenuItem,
            this.artHotKeySetMenuItem});
            resources.ApplyResources(this.armSettingsMenuItem, "armSettingsMenuItem");
            // 
            // cashProfileMenuItem
            // 
            this.cashProfileMenuItem.Index = 0;
            resources.ApplyResources(this.cashProfileMenuItem, "cashProfileMenuItem");
            this.cashProfileMenuItem.Click += new System.EventHandler(this.cashProfileMenuItem_Click);
            // 
            // separatorMenuItem40
            // 
            this.separatorMenuItem40.Index = 1;
            resources.ApplyResources(this.separatorMenuItem40, "separatorMenuItem40");
            // 
            // artHotKeyMenuItem
            // 
            this.artHotKeyMenuItem.Index = 2;
            resources.ApplyResources(this.artHotKeyMenuItem, "artHotKeyMenuItem");
            this.artHotKeyMenuItem.Click += new System.EventHandler(this.artHotKeyMenuItem_Click);
            // 
            // artHotKeySetMenuItem
            // 
            this.artHotKeySetMenuItem.Index = 3;
            resources.ApplyResources(this.artHotKeySetMenuItem, "artHotKeySetMenuItem");
            this.artHotKeySetMenuItem.Click += new System.EventHandler(this.artHotKeySetMenuItem_Click);
            // 
            // menuiReport
            // 
            this.menuiReport.Index = 7;
            resources.ApplyResources(this.menuiReport, "menuiReport");
            this.menuiReport.Click += new System.EventHandler(this.menuiReport_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 8;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.userChangeMenuItem,
            this.mnuiAbout,
            this.menuItem1,
            this.settingsMenuItem});
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // userChangeMenuItem
            // 
            this.userChangeMenuItem.Index = 0;
            resources.ApplyResources(this.userChangeMenuItem, "userChangeMenuItem");
            this.userChangeMenuItem.Click += new System.EventHandler(this.userChangeMenuItem_Click);
            // 
            // mnuiAbout
            // 
            this.mnuiAbout.Index = 1;
            resources.ApplyResources(this.mnuiAbout, "mnuiAbout");
            this.mnuiAbout.Click += new System.EventHandler(this.mnuiAbout_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.Index = 3;
            resources.ApplyResources(this.settingsMenuItem, "settingsMenuItem");
            this.settingsMenuItem.Click += new System.EventHandler(this.settingsMenuItem_Click);
            // 
            // sareaSearchTextBox
            // 
            resources.ApplyResources(this.sareaSearchTextBox, "sareaSearchTextBox");
            this.sareaSearchTextBox.Name = "sareaSearchTextBox";
            this.sareaSearchTextBox.TextChanged += new System.EventHandler(this.sareaSearchTextBox_TextChanged);
            this.sareaSearchTextBox.GotFocus += new System.EventHandler(this.sareaSearchTextBox_GotFocus);
            this.sareaSearchTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sareaSearchTextBox_KeyDown);
            this.sareaSearchTextBox.Leave += new System.EventHandler(this.sareaSearchTextBox_Leave);
            this.sareaSearchTextBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.sareaSearchTextBox_MouseUp);
            // 
            // sareaComboBox
            // 
            resources.ApplyResources(this.sareaComboBox, "sareaComboBox");
            this.sareaComboBox.FormattingEnabled = true;
            this.sareaComboBox.Name = "sareaComboBox";
            this.sareaComboBox.Tag = "0";
            this.sareaComboBox.SelectionChangeCommitted += new System.EventHandler(this.sareaComboBox_SelectionChangeCommitted);
            this.sareaComboBox.DropDownClosed += new System.EventHandler(this.sareaComboBox_DropDownClosed);
            this.sareaComboBox.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.sareaComboBox_Format);
            this.sareaComboBox.SelectedValueChanged += new System.EventHandler(this.sareaComboBox_SelectedValueChanged);
            // 
            // firmComboBox
            // 
            this.firmComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.firmComboBox, "firmComboBox");
            this.firmComboBox.Name = "firmComboBox";
            this.firmComboBox.SelectionChangeCommitted += new System.EventHandler(this.firmComboBox_SelectionChangeCommitted);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.sareaSearchTextBox);
            this.Controls.Add(this.mainStatusBar);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.sareaComboBox);
            this.Controls.Add(this.firmComboBox);
            this.Controls.Add(this.firmLabel);
            this.Controls.Add(this.mainToolBar);
            this.IsMdiContainer = true;
            this.Name = "ParentForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ParentForm_Closing);
            this.Load += new System.EventHandler(this.ParentForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
