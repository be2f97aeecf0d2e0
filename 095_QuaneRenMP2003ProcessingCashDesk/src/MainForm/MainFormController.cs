/*
 * Drives the cash desk's main window from start-up to shutdown. Run publishes the instance. Under
 * a splash screen it opens the database, loads the profile, and starts data sync, devices, online
 * services and cash desk components. It then loads the work day and saved action documents, logs
 * the cashier in, and offers to resume unfinished documents. Later steps read the profile that
 * InitProfile loads, so that step must come first. The controller also serves the running window:
 * menu controllers chosen by profile flags, dialogs, a work day status line with alternating
 * warning colours, and events relaying data sync changes and cashier logins.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using QuaneRen.Globals;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.CashierLogin;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Service;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Services;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using DataBaseService = QuaneRen.MP2003.ProcessingCashDesk.Services.DataBaseService;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm
{
    public class MainFormController : MenuController<IMainFormPresenter>, IApplicationController
    {
        /// <summary>
        /// Null until Run assigns it.
        /// </summary>
        public static MainFormController Instance { get { return instance; } }

        public MainFormController(ISession session)
            : base(session)
        {
        }


        public void Run()
        {
            instance = this;
            Presenter.ShowSplash();

            // The database service is hooked first because InitProfile executes it and every later
            // step depends on the loaded profile.
            InitDataBase();
            InitProfile();
            InitDataSync();
            InitDeviceManager();
            InitOnlineServices();
            InitCashDeskComponents();
            LoadWorkDay();
            InitActionDocumentService();
            Presenter.InitMainForm();

            Presenter.HideSplash();

            // Subscribed before Login, so a session opened during the first login already reaches
            // SessionManager_OnSessionOpened.
            SessionManager.Instance.OnSessionOpened += new EventHandler<BaseSessionManagerEventArgs>(SessionManager_OnSessionOpened);
            Login();
            Presenter.Show();

            // Runs only after the main form is shown and Login has returned.
            RestoreActionDocuments();
        }


        /// <summary>
        /// Built anew on every read. Each set profile flag adds a fresh controller, in a fixed
        /// order; with no flags set, the array is empty.
        /// </summary>
        public override IGuiController[] MenuControllers
        {
            get
            {
                List<IGuiController> controllers = new List<IGuiController>();
                if (Profile.Parameters[CashPvg.ClosedLoopAccountOpenings])
                    controllers.Add(new ClosedLoopController(Session));
                if (Profile.Parameters[CashPvg.ClientOperations])
                    controllers.Add(new ClientController(Session));
                if (Profile.Parameters[CashPvg.AccountOperations])
                    controllers.Add(new AccountsController(Session));
                if (Profile.Parameters[CashPvg.RefundingReceipts])
                    controllers.Add(new RefundReceiptController(Session));
                return controllers.ToArray();
            }
        }


        /// <summary>
        /// With confirm false, no question is asked. The restart flag is cleared before EndWork so
        /// the shutdown is a plain exit.
        /// </summary>
        public void Exit(bool confirm)
        {
            if (confirm)
            {
                if (!MessageService.ShowQuestion(CultureStrings.WorkEnd))
                    return;
            }
            LocalCompManagment.RestartApplication = false;
            EndWork();
        }

        /// <summary>
        /// Same path as Exit, but the flag is set so the application is restarted after EndWork.
        /// </summary>
        public void Restart(bool confirm)
        {
            if (confirm)
            {
                if (!MessageService.ShowQuestion(CultureStrings.Restart))
                    return;
            }
            LocalCompManagment.RestartApplication = true;
            EndWork();
        }

        public void ShowExtendedMenu()
        {
            new ExtendedMenuController(Session).Show();
        }

        /// <summary>
        /// The main form stays hidden for the whole login and is shown again afterwards; Session is
        /// replaced by whoever logs in.
        /// </summary>
        public void Block()
        {
            Presenter.Hide();
            Login();
            Presenter.Show();
        }


        public void Login()
        {
            loginContoroller = new CashierLoginController(Session);
            loginContoroller.Show();
            // Takes the session that is current after the login dialog closes, so dialogs opened
            // later from this controller use the new cashier.
            Session = SessionManager.Instance.CurrentSession;
        }

        public void ShowExitForm()
        {
            new ExitFormController(Session).Show();
        }

        public void ShowCashCalculator()
        {
            new CashCalculatorController(Session).Show();
        }

        public void ShowHelpForm()
        {
            new HelpFormController(Session).Show();
        }

        public void ShowExtReport()
        {
            new ChooseFastReportController(Session).Show();
        }

        public Color WorkDayStatusStringColor
        {
            get { return workDayStatusStringColor; }
        }

        public Color WorkDayStatusStringBackColor
        {
            get { return workDayStatusStringBackColor; }
        }

        /// <summary>
        /// Computes the text and, as a side effect, sets the two colour fields read by the colour
        /// properties, so those should be read after this getter. Cases are checked in order:
        /// hidden by profile (empty text, normal colours), no open day, a start time in the future,
        /// a day older than 24 hours, few minutes left, and normal. Every warning case toggles the
        /// colours, so repeated reads alternate between warning and normal.
        /// </summary>
        public string WorkDayStatusString
        {
            get
            {
                Color ErrorForeColor = Color.Yellow;
                Color ErrorBackColor = Color.Red;
                Color NormalForeColor = Color.Black;
                Color NormalBackColor = Profile.Colors[UserColors.NormalBackroundColorTwo];
                WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();

                if (Profile.Parameters[CashPvg.DoNotShowWorkDayStatusString])
                {
                    workDayStatusStringBackColor = NormalBackColor;
                    workDayStatusStringColor = NormalForeColor;
                    return string.Empty;
                }

                if (!workDayManager.IsWorkDayOpen)
                {
                    SetWorkDayStatusErrorColors(ErrorForeColor, ErrorBackColor, NormalForeColor, NormalBackColor);
                    return CultureStrings.WorkDayNotOpen;
                }


                if (workDayManager.WorkDay.WorkDayStart > DateTime.Now)
                {
                    SetWorkDayStatusErrorColors(ErrorForeColor, ErrorBackColor, NormalForeColor, NormalBackColor);
                    return CultureStrings.WorkDayCorruptTime;
                }

                // Time elapsed since the work day was opened; the next check caps it at 24 hours.
                TimeSpan tssmena = DateTime.Now - workDayManager.WorkDay.WorkDayStart;

                if (tssmena > new TimeSpan(24, 0, 0))
                {
                    SetWorkDayStatusErrorColors(ErrorForeColor, ErrorBackColor, NormalForeColor, NormalBackColor);
                    return CultureStrings.WorkDayExceed;
                }


                // Example: a day opened 22h30m ago leaves 1:30. With WorkDayRemainMinuts at 120,
                // the limit is 0 hours 120 minutes, i.e. 2:00. Since 1:30 is within it, the
                // warning path is taken and the text shows 01:30.
                TimeSpan remains = new TimeSpan(24, 0, 0) - tssmena;

                int overlayHoures = 0;
                int overlayMins = Profile.Parameters.GetIntParameter(CashPvg.WorkDayRemainMinuts).Value;

                DateTime workdaytime;
                if (remains <= new TimeSpan(overlayHoures, overlayMins, 0))
                {
                    // The DateTime built from the remaining ticks serves only to format the span
                    // as HH:mm.
                    workdaytime = new DateTime(new TimeSpan(24, 0, 0).Ticks - tssmena.Ticks);
                    SetWorkDayStatusErrorColors(ErrorForeColor, ErrorBackColor, NormalForeColor, NormalBackColor);
                    return string.Format("{0} {1}", CultureStrings.WorkDayTime, workdaytime.ToString("HH:mm"));
                }

                workdaytime = new DateTime(new TimeSpan(24, 0, 0).Ticks - tssmena.Ticks);
                workDayStatusStringBackColor = NormalBackColor;
                workDayStatusStringColor = NormalForeColor;
                return string.Format("{0} {1}", CultureStrings.WorkDayTime, workdaytime.ToString("HH:mm"));
            }
        }



        public IDiscount DiscountLib
        {
            get { return discountLib; }
        }

        public SharedDataService SharedData
        {
            get { return sharedData; }
        }

        #region Private
        public event EventHandler<DataSyncInfoChangedEventArgs> DataSyncInfoChanged;
        public event EventHandler<CashierChangedEventArgs> CashierChanged;

        /// <summary>
        /// Data sync is stopped inside a wait dialog before exit. The computer is also shut down if
        /// the local profile asks for it or the application was started like Explorer.
        /// </summary>
        private void EndWork()
        {
            Presenter.ShowWait(CultureStrings.StoppingDataSync, delegate { StopDataSync(); });
            bool shotDownComp = (Profile.CurrentLocalProfile.ShotDownComp || LocalCompManagment.StartLikeExplorer);
            Presenter.Exit(shotDownComp);
        }

        /// <summary>
        /// Only MPServiceException is caught; it is logged and shown, and start-up goes on without
        /// data sync. dataSyncService may then be set or still null, and StopDataSync allows for
        /// either.
        /// </summary>
        private void InitDataSync()
        {
            try
            {
                dataSyncService = new DataSyncService();
                // The same status handler as the database service, so data sync messages also
                // appear on the splash.
                dataSyncService.SeviceStatusChanged += new EventHandler<ServiceStatusEventArgs>(SeviceStatusChanged);
                dataSyncService.DataSyncInfoChanged += new EventHandler<DataSyncInfoChangedEventArgs>(DataSyncService_DataSyncInfoChanged);
                dataSyncService.Run(Profile);
            }
            catch (MPServiceException ex)
            {
                Log.Write(ex, this);
                Presenter.MessageService.ShowError(ex.Message);
            }
        }

        private void StopDataSync()
        {
            if (dataSyncService != null)
                dataSyncService.Stop();
        }

        private void InitDataBase()
        {
            DataBaseService dataBaseService = DataBaseService.GetUniqueInstance();
            dataBaseService.SeviceStatusChanged += new EventHandler<ServiceStatusEventArgs>(SeviceStatusChanged);
        }

        /// <summary>
        /// Retries until Init succeeds. If the cashier declines a retry, start-up is aborted with
        /// MPCashDeskAbortException.
        /// </summary>
        private void InitDeviceManager()
        {
            Presenter.SetSplashText(CultureStrings.InitDeviceManager);
            while (true)
            {
                try
                {
                    DeviceManager.GetUniqueInstance().Init(Profile);
                    return;
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);
                    if (MessageService.ShowErrorConfirm(ex.Message))
                        continue;
                    else
                        throw new MPCashDeskAbortException();
                }
            }
        }

        private void InitOnlineServices()
        {
            Presenter.SetSplashText(CultureStrings.InitOnlineServiceManager);
            OnlineServiceManager.Init(Profile);
        }

        /// <summary>
        /// Any failure is shown and logged, and start-up continues. The data holder is connected to
        /// the opened database before the cash profile reads its settings from it.
        /// </summary>
        private void InitCashDeskComponents()
        {
            Presenter.SetSplashText(CultureStrings.InitCashDeskComponents);
            try
            {
                LoadDiscountLib();
                CashProfile cashProfile = CashProfile.GetUniqueInstance();
                DataHolder dataHolder = DataHolder.GetUniqueInstance();
                DataBaseService dataBaseService = DataBaseService.GetUniqueInstance();
                IMPDataBase dataBase = dataBaseService.GetOpenedConnect();
                dataHolder.Connect(dataBase);
                cashProfile.LoadSettings(dataBase);
            }
            catch (Exception ex)
            {
                MessageService.ShowAndLogException(ex);
            }
        }

        /// <summary>
        /// Loops until the profile loads and the cashier does not press space. A load error offers
        /// the profile editor, and declining aborts start-up. After a good load, pressing space
        /// within the 2000 wait also opens the editor. Either way, the loop then builds a new
        /// controller and loads again. The splash is hidden while the editor is open.
        /// </summary>
        private void InitProfile()
        {
            while (true)
            {
                PCashProfileController pCashProfileController = new PCashProfileController(Session);
                try
                {
                    DataBaseService.GetUniqueInstance().Execute();
                    Presenter.SetSplashText(CultureStrings.LoadinigProfile);
                    pCashProfileController.LoadProfile();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);
                    if (MessageService.ShowErrorConfirm(ex.Message + Environment.NewLine + CultureStrings.EditProfile))
                    {
                        Presenter.HideSplash();
                        pCashProfileController.Show(true, false);
                        Presenter.ShowSplash();
                        continue;
                    }
                    else
                        throw new MPCashDeskAbortException();
                }

                if (Presenter.GetSplashPressedChar(CultureStrings.PressSpace, 2000) == ' ')
                {
                    Presenter.HideSplash();
                    pCashProfileController.Show(true, false);
                    Presenter.ShowSplash();
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Only MPServiceException is caught; start-up continues with the error shown.
        /// </summary>
        private void LoadWorkDay()
        {
            try
            {
                new WorkDayController(Session).LoadWorkDay();
            }
            catch (MPServiceException ex)
            {
                Log.Write(ex, this);
                Presenter.MessageService.ShowError(ex.Message);
            }

        }

        /// <summary>
        /// Needs the database and the profile. LoadSavedDocument fills the slots that
        /// RestoreActionDocuments reads after login. On failure, actionDocumentController may stay
        /// null, and RestoreActionDocuments checks for that.
        /// </summary>
        private void InitActionDocumentService()
        {
            try
            {
                Presenter.SetSplashText(CultureStrings.InitActionDocumentService);
                ActionDocumentService.Init(GetGateway<ICashSlotGateway>());
                actionDocumentController = new ActionDocumentController(Session);
                actionDocumentController.LoadSavedDocument();
            }
            catch (Exception ex)
            {
                MessageService.ShowAndLogException(ex);
            }
        }

        private void RestoreActionDocuments()
        {
            try
            {
                if (actionDocumentController != null)
                    actionDocumentController.RestoreActionDocuments();
            }
            catch (Exception ex)
            {
                MessageService.ShowAndLogException(ex);
            }


        }

        /// <summary>
        /// Relays the opened session's user name to CashierChanged subscribers; with no
        /// subscribers, nothing happens.
        /// </summary>
        void SessionManager_OnSessionOpened(object sender, BaseSessionManagerEventArgs e)
        {
            if (CashierChanged != null) CashierChanged(sender, new CashierChangedEventArgs(e.Session.User.Name));
        }


        /// <summary>
        /// Shared handler for database and data sync status. It writes the message to the splash
        /// and then blocks the raising thread for one second.
        /// </summary>
        private void SeviceStatusChanged(object sender, ServiceStatusEventArgs e)
        {
            Presenter.SetSplashText(e.Message);
            Thread.Sleep(1000);
        }

        private void DataSyncService_DataSyncInfoChanged(object sender, DataSyncInfoChangedEventArgs e)
        {
            if (DataSyncInfoChanged != null)
                DataSyncInfoChanged(sender, e);
        }

        /// <summary>
        /// Scans every .dll in the application's base directory. Each exported type implementing an
        /// interface named IDiscount is created through its parameterless constructor. A type whose
        /// DiscountName equals the profile's DiscountLibraryName is kept. The break only leaves the
        /// current assembly, so a match in a later file replaces it. Load and creation errors are
        /// skipped silently; with no match, discountLib keeps its previous value.
        /// </summary>
        private void LoadDiscountLib()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            FileInfo[] files = dir.GetFiles("*.dll");
            foreach (FileInfo file in files)
            {
                try
                {
                    Assembly assembly = Assembly.LoadFile(file.FullName);
                    Type[] types = assembly.GetExportedTypes();
                    foreach (Type type in types)
                    {
                        if (type.GetInterface("IDiscount") != null)
                        {
                            try
                            {
                                IDiscount discount = (IDiscount)Activator.CreateInstance(type);
                                if (discount.DiscountName == Profile.Parameters[CashSPvg.DiscountLibraryName])
                                {
                                    discountLib = discount;
                                    break;
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Toggles the colours: if the back colour is currently the normal one, it switches to the
        /// error pair, otherwise back to the normal pair. Example: the first warning read sets red
        /// on yellow, the next sets normal, and the next sets red on yellow again.
        /// </summary>
        private void SetWorkDayStatusErrorColors(Color errorForeColor, Color errorBackColor, Color normalForeColor, Color normalBackColor)
        {
            if (workDayStatusStringBackColor == normalBackColor)
            {
                workDayStatusStringBackColor = errorBackColor;
                workDayStatusStringColor = errorForeColor;
            }
            else
            {
                workDayStatusStringBackColor = normalBackColor;
                workDayStatusStringColor = normalForeColor;
            }
        }


        private DataSyncService dataSyncService;
        private static MainFormController instance;
        private QuaneRen.MP2003.ProcessingCashDesk.Controllers.CashierLogin.CashierLoginController loginContoroller;
        private ActionDocumentController actionDocumentController;
        /// <summary>
        /// Static, so the chosen discount library is shared across instances and survives a new
        /// controller.
        /// </summary>
        private static IDiscount discountLib;
        /// <summary>
        /// Both start black; WorkDayStatusString overwrites them on each read.
        /// </summary>
        private Color workDayStatusStringColor = Color.Black;
        private Color workDayStatusStringBackColor = Color.Black;
        private SharedDataService sharedData = new SharedDataService();

        #endregion
    }

    /// <summary>
    /// Carries the name of the user whose session was opened, for CashierChanged subscribers.
    /// </summary>
    public class CashierChangedEventArgs : EventArgs
    {
        private string cashierName;

        public CashierChangedEventArgs(string cashierName)
        {
            this.cashierName = cashierName;
        }

        public string CashierName
        {
            get { return cashierName; }
        }
    }
}
