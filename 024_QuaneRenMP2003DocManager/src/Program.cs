/*
 * Starts a single-instance Windows Forms desktop application and runs it until its main form
 * closes. A named mutex turns away a second copy. Startup then reads settings from an XML file
 * beside the executable, gets the main form and starts devices, checks the local database and logs
 * the user on, resets logging and starts the activity service. Init repeats these checks, sending
 * the user back to the connection form after each failure, and raises AppExitException on cancel,
 * which Main swallows. The session set by Logon is read by GetLogParam, so the logging setup must
 * come after Init. The finally block stops services and releases the mutex before an optional
 * relaunch.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Documents.Services;
using QuaneRen.Globals;
using QuaneRen.MP2003.DocManager.Enviroment;
using QuaneRen.MP2003.DocManager.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.MPLog;
using QuaneRen.MP2003.Globals.License;
using QuaneRen.Globals.License;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DocManager
{
    static class Program
    {
        /// <summary>
        /// Set only by a successful Logon and null before it, so anything that reads UserSession
        /// must run after Init.
        /// </summary>
        static Session userSession;
        /// <summary>
        /// Клиентская сессия в базе данных.
        /// </summary>
        internal static Session UserSession
        {
            get { return userSession; }
        }

        /// <summary>
        /// Created once by StartActivityService; a later call only restarts the existing service.
        /// </summary>
        static ActivityService activityService;
        /// <summary>
        /// Opened in StartActivityService and closed in StopActivityService, separately from the
        /// user session.
        /// </summary>
        static IMPDataBase dataBase;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Declared outside the try so that the finally block and the restart check after it
            // can reach them.
            Mutex applicationMutex = null;
            IMainForm mainForm = null;

            // Stays false if the Mutex constructor throws, so finally never releases a mutex this
            // process does not own.
            bool createdNew = false;

            try
            {
                Application.SetCompatibleTextRenderingDefault(false);

                // Asks for initial ownership; createdNew is false when another process already
                // holds a mutex of this name, and this copy then quits.
                applicationMutex = new Mutex(true, "172C203A-DDAC-4f63-B6A3-554C33AF0AE7", out createdNew);
                if (!createdNew)
                {
                    MPMessage.ShowWarning(CultureStrings.DocManagerAlreadyRunning);
                    // Returning here still runs finally, which stops services and devices but
                    // skips ReleaseMutex because createdNew is false.
                    return;
                }

                Log.Write(CultureStrings.DocManagerStarting, Log.MessageType.Start, null);

                // Builds the settings path, e.g. StartupPath "C:\App" becomes
                // "C:\App\DocManager.xml"; no separator is added when one is already at the end.
                String fileName = Application.StartupPath;
                if (!fileName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    fileName += Path.DirectorySeparatorChar;
                }
                fileName += "DocManager.xml";
                // Must come before Init, which asks FileSettings whether the settings file exists.
                FileSettings.Init(fileName);

                ProfileSettings.GetUniqueInstance().LoadProfile();

                Log.Write(CultureStrings.DocManagerStarted, Log.MessageType.Start, null);

                mainForm = FormManager.GetUniqueInstance().GetMainForm();

                InitDeviceManager();

                // Throws AppExitException when the user cancels the connection form or logon,
                // which skips Application.Run.
                Init();                

                // Runs after Init because GetLogParam reads UserSession, which Logon fills in.
                UpdateLogWriters();
                UpdateLogParam();

                StartActivityService();

                Log.Write(CultureStrings.DocManagerStarted, Log.MessageType.Start, null);

                // Blocks until the main form closes.
                Application.Run(mainForm.Form);
            }
            catch (AppExitException)
            {
            }
            catch (Exception ex)
            {
                // After this return, finally still runs, but the stop log entry and the restart
                // check are skipped.
                MPMessage.ShowErrorEx(CultureStrings.ErrParamInit, ex);
                return;
            }
            finally
            {
                // Runs on every exit path, including the early one; StopActivityService swallows
                // its own errors so the cleanup that follows still runs.
                StopActivityService();
                // Called even when Start failed in InitDeviceManager or was never reached.
                EnviromentFactory.GetDeviceManager().Stop();
                if (applicationMutex != null)
                {
                    // Only the owner may call ReleaseMutex, and this process owns the mutex only
                    // when it created it.
                    if (createdNew)
                    {
                        applicationMutex.ReleaseMutex();
                        applicationMutex.Close();
                    }
                }
            }

            Log.Write(CultureStrings.DocManagerStopped, Log.MessageType.Start, null);
            
            // Проверяем, не нужно ли перезапустить приложение
            if (mainForm != null)
            {
                if (mainForm.RestartApplication)
                {
                    ProcessStartInfo psi = null;
                    Process p = null;
                    try
                    {
                        psi = new ProcessStartInfo();
                        // Relaunches from the startup folder using the app domain's friendly name;
                        // the mutex has already been released, so the new copy passes the
                        // single-instance check.
                        psi.FileName = Application.StartupPath + Path.DirectorySeparatorChar + AppDomain.CurrentDomain.FriendlyName;
                        p = Process.Start(psi);
                    }
                    catch (Exception ex)
                    {
                        // A failed relaunch is only logged; the current process still ends.
                        Log.Write(ex);
                    }
                    finally
                    {
                        if (p != null)
                        {
                            // Close frees this process's handle to the child without stopping it.
                            p.Close();
                        }
                    }
                }
            }
        }

        #region Приведение системы в порядок

        static void Init()
        {
            // Once any check fails, this forces the connection form on later passes even though a
            // settings file exists.
            bool settingsNotFound = false;

            while (true)
            {
                // Инициализируем сплэш форму
                SplashForm splashForm = new SplashForm();
                try
                {
                    // Если файл настроек не существует, то вызываем форму настроек подключения к локальной базе
                    if ((!FileSettings.IsSettingsExist()) || (settingsNotFound == true))
                    {
                        if (!SelectLocalDB())
                        {
                            // Caught below, where the splash is closed and the exception is
                            // rethrown to Main.
                            throw new AppExitException("");
                        }
                    }

                    splashForm.Execute(AppInfo.GetAppName(DefaultSettings.LocalSystemType));

                    // Устанавливаем статус соединения
                    splashForm.StatusText = CultureStrings.DBConnecting;

                    // Проверка совместимости клиента и базы данных
                    SystemType curSysType = DBSettings.GetUniqueInstance().GetBaseSystemType();
                    // If the database type does not match the client, the user is warned and sent
                    // back to the connection form.
                    if (curSysType != DefaultSettings.LocalSystemType)
                    {
                        splashForm.Close();

                        settingsNotFound = true;
                    
                        Log.Write(CultureStrings.DBTypeInvalid, Log.MessageType.Start);
                        MPMessage.ShowWarning(CultureStrings.DBTypeInvalid);

                        continue;
                    }

                    // Проверка версии базы данных
                    DBManager.Updater.BaseVersion curDBVersion = DBSettings.GetUniqueInstance().GetBaseVersion();
                    // The first test compares only HiVer. With a minimum of 2.5, a 3.0 database is
                    // rejected as too new, 2.4 fails the full comparison below as too old, and 2.9
                    // passes.
                    if (curDBVersion.HiVer > DBSettings.GetUniqueInstance().LocalDBMinVersion.HiVer)
                    {
                        string warningString = string.Format(CultureStrings.DBLocalVersionMore, curDBVersion.ToString(), DBSettings.GetUniqueInstance().LocalDBMinVersion.ToString());
                        
                        splashForm.Close();

                        settingsNotFound = true;

                        MPMessage.ShowWarning(warningString);
                        continue;
                    }
                    else if (curDBVersion < DBSettings.GetUniqueInstance().LocalDBMinVersion)
                    {
                        string warningString = string.Format(CultureStrings.DBLocalVersionLess, curDBVersion.ToString(), DBSettings.GetUniqueInstance().LocalDBMinVersion.ToString());

                        splashForm.Close();

                        settingsNotFound = true;

                        MPMessage.ShowWarning(warningString);
                        continue;
                    }

                    // Closed before the logon dialog so the splash does not stay on screen during
                    // logon.
                    splashForm.Close();

                    if (!Logon())
                    {
                        throw new AppExitException();
                    }
                }
                catch (MPDbException ex)
                {
                    // Database errors, like any other error except AppExitException, send the user
                    // back to the connection settings on the next pass.
                    splashForm.Close();

                    MPMessage.ShowErrorEx(CultureStrings.DBError, ex);
                    settingsNotFound = true;
                    continue;
                }
                catch (AppExitException)
                {
                    splashForm.Close();
                    throw;
                }
                catch (Exception ex)
                {
                    splashForm.Close();

                    Log.Write(ex);
                    MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);

                    settingsNotFound = true;
                    continue;
                }

                // Reached only when the type check, the version check and logon have all
                // succeeded.
                break;
            }
        }

        static void StartActivityService()
        {
            // The database mediator and the service are created only on the first call.
            if (activityService == null)
            {
                dataBase = new MPBaseMediator();
                dataBase.Open(null, false, false);

                activityService = new ActivityService(dataBase, DefaultSettings.LocalSystemType, MPLicenseEx.FirstMACAddress);
            }

            activityService.Start();
        }

        static void StopActivityService()
        {
            // Errors are swallowed so Main's finally block can go on to stop devices and release
            // the mutex.
            try
            {
                if (activityService != null)
                {
                    activityService.Stop();
                }

                if (dataBase != null)
                {
                    dataBase.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        static void InitDeviceManager()
        {
            try
            {
                // A device failure only logs and shows a warning; startup continues without
                // devices.
                EnviromentFactory.GetDeviceManager().Start();
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format(CultureStrings.DeviceInitError, ex.Message);
                Log.Write(errorMessage, Log.MessageType.Error);

                MPMessage.ShowWarning(errorMessage);
            }
        }

        #endregion

        #region Работа с логом

        /// <summary>
        /// Обновляем список писателей (получателей сообщений).
        /// </summary>
        static void UpdateLogWriters()
        {
            // The list is cleared first and then gets a file writer and a database writer.
            Log.ClearWritersList();
            Log.AddWriterToList(new FileLog());
            Log.AddWriterToList(new MPDatabaseLog());
        }

        /// <summary>
        /// Обновляем список параметров лога МойПлазы.
        /// </summary>
        static void UpdateLogParam()
        {
            MPLogInfoHolder.LogParam = GetLogParam();
        }

        static MPLogInfo GetLogParam()
        {
            MPLogInfo mpLogInfo = new MPLogInfo();
            // Dereferences UserSession, which is null until Logon succeeds.
            mpLogInfo.SystemID = UserSession.EnviromentSettings.SystemID;
            mpLogInfo.SAreaID = 0;
            mpLogInfo.CashierID = 0;
            mpLogInfo.EventCode = 0;
            mpLogInfo.SysType = DefaultSettings.LocalSystemType;
            return mpLogInfo;
        }

        #endregion
        
        static bool Logon()
        {
            ManagementService ms = ManagementService.GetUniqueInstance();
            LogonForm logonForm = new LogonForm();
            // The same form is shown again after NotFoundException or PermissionException; other
            // exceptions propagate to Init's handlers.
            while (true)
            {
                try
                {
                    // Any result other than OK counts as cancel, and Init then exits the
                    // application.
                    if (logonForm.Execute() != DialogResult.OK)
                    {
                        return false;
                    }

                    userSession = ms.OpenSession(logonForm.Password, false);
                    return true;
                }
                catch (NotFoundException ex)
                {
                    Log.Write(ex, Log.MessageType.Information);
                    MPMessage.ShowInfo(ex.Message);
                    continue;
                }
                catch (PermissionException ex)
                {
                    Log.Write(ex, Log.MessageType.Information);
                    MPMessage.ShowInfo(ex.Message);
                    continue;
                }
            }
        }

        
        #region Действия с локальной базой данных. Установка настроек подключения

        // Метод отображает форму установки настроек подключения к локальной базе данных
        internal static bool SelectLocalDB()
        {
            ConnectionForm localDB = new ConnectionForm();
            // The form is filled with the saved settings; any result other than Cancel saves what
            // the user entered.
            if (localDB.Execute(DBSettings.GetUniqueInstance().LoadDBSettings(), true) == DialogResult.Cancel)
            {
                return false;
            }

            DBSettings.GetUniqueInstance().SaveDBSettings(localDB.DBSettings);

            return true;
        }

        #endregion
    }
}
