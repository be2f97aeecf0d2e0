/*
 * Starts the cash desk application and keeps its supporting services running. Main loads the
 * settings file, writing defaults if the file is missing. Unless an unlock switch is given, it
 * also refuses a second copy through a named mutex. It then builds MainForm, whose constructor
 * runs Init. Init shows a splash, connects to and upgrades the local database, and loads the
 * profile. It then finds the user interface implementation among the DLLs beside the executable,
 * starts data synchronization and two status-polling threads, and hands the GUI form to
 * Application.Run. Profile, database, device or GUI-name problems send the user to
 * EditLocalProfile and then rerun Init from the top.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.MP2003.DBManager.Updater;

using static QuaneRen.MP2003.CashDesk.Globals.Const;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;
using QuaneRen.MP2003.CashDesk.CashDeskSys;

using QuaneRen.MP2003.MPLog;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.SyncService.DataPump;
using QuaneRen.MP2003.SyncService.DataSyncClient;

using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.Devices;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.Devices.Printers;
using System.Collections.Generic;

using QuaneRen.Devices.InputDevices.RemoteDevices;
using SendRealization;

namespace QuaneRen.MP2003.CashDesk
{
	
	/// <summary>
	/// Stays minimized, without a control box or taskbar entry; the window the user works with is
	/// GUIForm, supplied by the loaded user interface.
	/// </summary>
	public class MainForm : QuaneRen.MP2003.CashDesk.Globals.Forms.LocalizableForm
	{
		private System.ComponentModel.IContainer components;
		private QuaneRen.MP2003.Globals.Forms.SplashForm splash;
		/// <summary>
		/// dataSync and dataSyncInfo both hold the same MPDataServerClient, one view to run and
		/// stop it, the other to read its status.
		/// </summary>
		private IMPDataPump dataSync = null;
		private IMPDataPumpInfo dataSyncInfo = null;
		private IUserInterface userInterface = null;
		private IMPDataBase localDB = null;
		/// <summary>
		/// Null until Init gets through user interface startup; Main passes it straight to
		/// Application.Run.
		/// </summary>
		public Form GUIForm = null;
		/// <summary>
		/// Created at the end of Init and aborted in StopDataSync; stays null if Init never reached
		/// that point.
		/// </summary>
		private Thread DataSyncInfoThread = null;
		private Thread _sknoSyncInfoThread = null;

		#region Init

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Init runs inside the constructor, so every startup failure surfaces from new
			// MainForm() into the catch blocks of Main.
			Init();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.CausesValidation = false;
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.ShowInTaskbar = false;
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.Activated += new System.EventHandler(this.MainForm_Activated);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			try
			{
				// Hooked before anything else so exceptions on the UI thread also end in the
				// critical-error message and optional shutdown.
				Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

				//файл настроек приложения
				string settingsFile = EnvironmentFactory.Instance().SysEnvironmentFactory.SettingsPath + AppDomain.CurrentDomain.FriendlyName + ".xml";
				// FileSettings is bound to the path before the existence check, so
				// InitFileSettings writes its defaults into this same file.
				FileSettings.Init(settingsFile);
				if (!File.Exists(settingsFile))
				{
					InitFileSettings();
				}

				//ключ запуска без блокировки повторного запуска
				string[] args = Environment.GetCommandLineArgs();
				bool unlock = false;
				foreach (string arg in args)
				{
					// Case-insensitive; unlock, /unlock and -unlock all match. GetCommandLineArgs
					// also returns the executable path first, and that path is compared too.
					if (arg.ToLower() == "unlock".ToLower() || arg.ToLower() == "/unlock".ToLower() || arg.ToLower() == "-unlock".ToLower())
					{
						unlock = true;
					}
				}

				Mutex mutex = null;
				if (!unlock)
				{
					bool createdNew = false;
					// The caller asks to own the mutex at creation; createdNew comes back false
					// when another process already holds this name, and startup stops after the
					// message.
					mutex = new Mutex(true, "3355E332-948C-4B39-BF10-B3DD256B2A5E", out createdNew);
					if (!createdNew)
					{
						MessageBox.Show(CashDeskStings.GetString(CashDeskStings.ApplicationAlreadyRunning), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}
				}

				MainForm mainForm = new MainForm();
				// Blocks until the user interface form closes; the rest of Main is the shutdown
				// path.
				Application.Run(mainForm.GUIForm);
				mainForm.Hide();

				// The mutex is null when the unlock switch was used, so there is nothing to
				// release.
				if (mutex != null)
				{
					mutex.ReleaseMutex();
					mutex.Close();
				}

				if (LocalCompManagment.RestartApplication)
				{
					Application.Restart();
				}
			}
			catch (MPCashDeskAbortException)
			{
				// A deliberate abort (user declined settings, wrong database role or version) only
				// raises an event, with no critical-error dialog.
				EventCenter.SendEvent(CashDeskEvents.OnAbortStart);
			}
			catch (Exception err)
			{
				ExitAfterException(err);
			}
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// ExitAfterException runs before Application.Exit, so the error is logged and shown
			// before the message loop ends.
			ExitAfterException(e.Exception);
			Application.Exit();
		}

		//Сообщение о критической ошибке и, при необходимости, выключение компьютера
		private static void ExitAfterException(Exception err)
		{
			// Logs first, shows the critical error, then turns the computer off only when the
			// profile's ShotDownComp flag is set.
			Log.Write(err, null);

			MessageForm msgForm = new MessageForm();
			msgForm.ShowError(CashDeskStings.GetString(CashDeskStings.CriticalError), CashDeskStings.GetString(CashDeskStings.ApplicationWillBeClosed));
			msgForm.Close();

			CashProfile profile = CashProfile.GetUniqueInstance();
			if (profile.ShotDownComp)
			{
				LocalCompManagment.Shutdown();
			}
		}

		//Устанавливает стандартные параметры в dataFile
		static private void InitFileSettings()
		{
			//приложение
			FileSettings.SetParameter(Const.FileSetting.Culture, Const.FileSettingDefault.Culture);

			//параметры БД
			FileSettings.SetParameter(Const.FileSetting.srvLocationMSSQL, Const.FileSettingDefault.srvLocationMSSQL);
			FileSettings.SetParameter(Const.FileSetting.dbNameMSSQL, Const.FileSettingDefault.dbNameMSSQL);
			FileSettings.SetParameter(Const.FileSetting.loginMSSQL, Const.FileSettingDefault.loginMSSQL);
			FileSettings.SetParameter(Const.FileSetting.pswMSSQL, Const.FileSettingDefault.pswMSSQL);

			FileSettings.SetParameter(Const.FileSetting.srvLocationFB, Const.FileSettingDefault.srvLocationFB);
			FileSettings.SetParameter(Const.FileSetting.dbNameFB, Const.FileSettingDefault.dbNameFB);
			FileSettings.SetParameter(Const.FileSetting.loginFB, Const.FileSettingDefault.loginFB);
			FileSettings.SetParameter(Const.FileSetting.pswFB, Const.FileSettingDefault.pswFB);
			FileSettings.SetParameter(Const.FileSetting.unicodeFB, Const.FileSettingDefault.unicodeFB);

			// The DBMS type is written twice: under the cash desk key that ConnectToDB reads, and
			// under the generic DBConst key.
			FileSettings.SetParameter(Const.FileSetting.dbTypeCashDesk, Const.FileSettingDefault.dbTypeCashDesk.ToString());

			FileSettings.SetParameter(DBConst.dbType, Const.FileSettingDefault.dbTypeCashDesk.ToString());
			FileSettings.SetParameter(DBConst.waitBeforeConnect, Const.FileSettingDefault.waitBeforeConnect);

			// The generic DBConst connection keys copy whichever DBMS defaults match the default
			// type, MSSQL or the FB set.
			if (Const.FileSettingDefault.dbTypeCashDesk == DBType.MSSQL)
			{
				FileSettings.SetParameter(DBConst.srvLocation, Const.FileSettingDefault.srvLocationMSSQL);
				FileSettings.SetParameter(DBConst.dbName, Const.FileSettingDefault.dbNameMSSQL);
				FileSettings.SetParameter(DBConst.login, Const.FileSettingDefault.loginMSSQL);
				FileSettings.SetParameter(DBConst.psw, Const.FileSettingDefault.pswMSSQL);
			}
			else
			{
				FileSettings.SetParameter(DBConst.srvLocation, Const.FileSettingDefault.srvLocationFB);
				FileSettings.SetParameter(DBConst.dbName, Const.FileSettingDefault.dbNameFB);
				FileSettings.SetParameter(DBConst.login, Const.FileSettingDefault.loginFB);
				FileSettings.SetParameter(DBConst.psw, Const.FileSettingDefault.pswFB);
			}
		}

		//Подсоединяет сервер локальной БД. 
		void ConnectToDB()
		{
			Hashtable connectParams = new Hashtable();

			//берем параметры подключения из DataFile
			DBType dbType = (DBType)Enum.Parse(typeof(DBType), FileSettings.GetString(Const.FileSetting.dbTypeCashDesk), true);
			// Enum.Parse ignores case; a name that is not a DBType member throws there, while a
			// member other than MSSQL or FB reaches the MPException below.
			connectParams.Add(DBConst.dbType, dbType.ToString());

			if (dbType == DBType.MSSQL)
			{
				connectParams.Add(DBConst.srvLocation, FileSettings.GetString(Const.FileSetting.srvLocationMSSQL));
				connectParams.Add(DBConst.dbName, FileSettings.GetString(Const.FileSetting.dbNameMSSQL));
				connectParams.Add(DBConst.login, FileSettings.GetString(Const.FileSetting.loginMSSQL));
				connectParams.Add(DBConst.psw, FileSettings.GetString(Const.FileSetting.pswMSSQL));
			}
			else if (dbType == DBType.FB)
			{
				connectParams.Add(DBConst.srvLocation, FileSettings.GetString(Const.FileSetting.srvLocationFB));
				connectParams.Add(DBConst.dbName, FileSettings.GetString(Const.FileSetting.dbNameFB));
				connectParams.Add(DBConst.login, FileSettings.GetString(Const.FileSetting.loginFB));
				connectParams.Add(DBConst.psw, FileSettings.GetString(Const.FileSetting.pswFB));
			}
			else
			{
				throw new MPException(GetString(CashDeskStings.DBMSIsNotSupported));
			}

			// The mediator is reused across calls, since Init may rerun and the settings handler
			// reconnects after Init closed it.
			if(localDB == null)
			{
				localDB = new MPBaseMediator();
			}
			
			//до 3 повторных попыток подключения с интервалом ожидания DBConst.waitBeforeConnect
			int count = 0;
			// The setting is in seconds and is turned into milliseconds for Thread.Sleep, e.g. 5
			// becomes 5000.
			int waitBeforeConnect = FileSettings.GetInt(DBConst.waitBeforeConnect) * 1000;

			while (true)
			{
				try
				{
					localDB.Open(connectParams);
					break;
				}
				catch (MPDbException err)
				{
					// Only MPDbException is retried. With count starting at 0 there are up to four
					// Open attempts and three waits; the fourth failure is logged and rethrown.
					// After a successful open, UpdateDB runs, then the keys are synced.
					if(count<3)
					{
						Thread.Sleep(waitBeforeConnect);
						count++;
					}
					else
					{
						Log.Write(err, this);
						throw;
					}
				}
			}
			// проверяем версию БД
			UpdateDB();
			((IMPBaseKeysHolder)localDB).SyncKeys();
		}


		//инициализация информации о приложении из профиля
		void InitProfileInfo()
		{
			CashProfile profile = CashProfile.GetUniqueInstance();
			// Reset first so that a profile without a matching printer clears an earlier true
			// value.
			profile.IsRunLicensePks = false;
			foreach (CashProfile.Device dev in profile.Devices.Devices)
			{
				if (dev.DeviceType == DeviceType.FiscalPrinter)
				{
					IFiscalPrinter printer = (IFiscalPrinter)DeviceInfo.GetDriver(dev.DeviceType, dev.DeviceName);
					// The first fiscal printer whose driver implements IPcsFiscalPrinter sets the
					// flag and ends the search. InitDataSync reads this flag, so this must run
					// first.
					if (printer is IPcsFiscalPrinter)
					{
						profile.IsRunLicensePks = true;
						return;
					}
				}
			}
		}

		void InitDataSync()
		{
			// Every failure in here is logged and shown but not rethrown, so startup continues
			// even if synchronization did not start.
			try
			{
				//пишем логи в локальную БД
				Log.AddWriterToList(new MPDatabaseLog());


				//инициализация MPLogInfo
				CashProfile profile = CashProfile.GetUniqueInstance();
				MPLogInfo infoLog = new MPLogInfo();
				infoLog.SystemID = profile.CashDeskId;
				infoLog.SAreaID = profile.SareaId;
				infoLog.CashierID = 0;
				infoLog.EventCode = 0;
				infoLog.SysType = SystemType.CashDesk;
				// Shared log parameters for journal requests; the cashier and event code start at
				// 0.
				MPLogInfoHolder.LogParam = infoLog; //Для запросов в журнал


				//создаем DataSyncClient
				MPDataServerClient dataServerClient = new MPDataServerClient();
				this.dataSync = dataServerClient;
				this.dataSyncInfo = dataServerClient;

                bool IsSyncLockRealization = false;
                bool IsSyncLockNewData = false;
                // Each sync driver among the remote devices is checked. A flag is set when any
                // driver has key 1 or key 2 holding the exact text compared below, and it is never
                // cleared again in this loop.
                IRemoteDevice[] devs = DeviceManager.GetUniqueInstance().GetRemoteDevices();
                foreach (IRemoteDevice rd in devs)
                {
                    SyncDriver sd = rd as SyncDriver;
                    if (sd != null)
                    {
                        foreach (Parameter p in sd.Parameters)
                        {
                            if (p.Key == 1 && p.StringValue == "Не отправлять")
                            {
                                IsSyncLockRealization = true;
                            }
                            if (p.Key == 2 && p.StringValue == "Не получать")
                            {
                                IsSyncLockNewData = true;
                            }
                        }
                    }
                }

                // Only the new-data lock is kept in the profile; the realization lock reaches the
                // pump only through dsConfig.
                profile.IsSuncLockNewData = IsSyncLockNewData;

				//создаем стуктуру настроек
				Hashtable dsConfig = new Hashtable();
				
				dsConfig.Add(DBConst.PumpPingTime, 60000);
				dsConfig.Add(DBConst.PumpErrorTime, (int)60000);					
				dsConfig.Add(DBConst.PacketSize, 1000);
				dsConfig.Add(DBConst.PumpServerLocation, profile.DataServerPath);
				dsConfig.Add(DBConst.SystemName, profile.CashDeskName);
				dsConfig.Add(DBConst.PumpReplyTimeout, (int)180000);
				dsConfig.Add(DBConst.SalesArea, profile.SareaId.ToString());
				dsConfig.Add(DBConst.PumpNumReconnect, 3);
				dsConfig.Add(DBConst.PumpPacketsInterval, 0);
				dsConfig.Add(DBConst.PumpDirMaxPackets, 0);
				dsConfig.Add(DBConst.PumpCycleSrvDisconnect, false);
				dsConfig.Add(DBConst.PumpSendOnlySales, false);
				// Depends on IsRunLicensePks set in InitProfileInfo: a PCS fiscal printer makes
				// this node a PocketServer, otherwise a CashDesk.
				dsConfig.Add(DBConst.SystemType, profile.IsRunLicensePks ? SystemType.PocketServer : SystemType.CashDesk);
				dsConfig.Add(DBConst.RoleType, RoleType.MultiFunction);
				dsConfig.Add(DBConst.PumpIsScheduled, false);
				dsConfig.Add(DBConst.UseSAreaMgr, false);
				// One licence connection, for a cash server role or a cashier station role,
				// following the same flag.
				dsConfig.Add(DBConst.PumpLicConnections, GetLicConnections(profile.IsRunLicensePks));
				dsConfig.Add(DBConst.PumpSysLogSendType, SysLogSendType.RealTime);
				dsConfig.Add(DBConst.PumpThreadPriority, System.Threading.ThreadPriority.Lowest);
                dsConfig.Add(DBConst.IsSyncLockRealization, IsSyncLockRealization);
                dsConfig.Add(DBConst.IsSyncLockNewData, IsSyncLockNewData);
				//запускаем дата сину
				dataSync.Run(dsConfig);
			}
			catch(Exception err)
			{
				Log.Write(err, this);
				MessageForm msgForm = new MessageForm();
				msgForm.ShowError(GetString(CashDeskStings.ErrorAtInitDataSync) + " " + err.Message);
				msgForm.Close();
			}
		}


		/// <summary>
		/// Returns a map from role code to connection count with exactly one entry, e.g. isPks true
		/// gives {CashServer: 1}.
		/// </summary>
		Dictionary<int, int> GetLicConnections(bool isPks)
		{
			Dictionary<int, int> licConnection = new Dictionary<int, int>();
			if (isPks)
			{
				licConnection[(int)RoleType.CashServer] = 1;
			}
			else
			{
				licConnection[(int)RoleType.CashierStation] = 1;
			}
			return licConnection;
		}

		/// <summary>
		/// The polling threads are aborted before the pump is stopped, so they no longer read its
		/// status. The info thread is joined without a limit; the SKNO thread waits at most 1000
		/// ms. Errors are only logged.
		/// </summary>
		private void StopDataSync()
		{
			try
			{
				//Прерываем нить информации о дата сину
				if (DataSyncInfoThread != null)
				{
					this.DataSyncInfoThread.Abort();
					this.DataSyncInfoThread.Join();
				}

				if (_sknoSyncInfoThread != null)
				{
					_sknoSyncInfoThread.Abort();
					_sknoSyncInfoThread.Join(1000);
				}

				//останавливаем datasync
				if (dataSync != null)
				{
					dataSync.Stop();
				}
 			}
			catch(Exception err)
			{
				Log.Write(err, this);
			}
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Logs the text as an error and shows it in a modal message form.
		/// </summary>
		private void ShowError(string err)
		{
			// logging errors into log file
			Log.Write(err, Log.MessageType.Error, this);

			MessageForm msgForm = new MessageForm();
			msgForm.ShowError(err);
			msgForm.Close();
		}

		private void UpdateDB()
		{
			//Проверяем ачальную и конечную версию локальной БД
			SystemType sysType = DBUpdater.GetBaseSystemType(localDB);
			// A database created for any other system type aborts startup after closing the
			// connection.
			if(sysType != SystemType.CashDesk)
			{
				this.ShowError(GetString(CashDeskStings.DBRoleTypeDiconforms));
				localDB.Close();
				throw new MPCashDeskAbortException();
			}

			BaseVersion startVersion = DBUpdater.GetBaseVersion(localDB);
			BaseVersion endVersion = startVersion;
			BaseVersion requiredVersion = Const.LocalDBMinVersion;

			//Если версия БД больше, чем минимальная требуемая
			if(endVersion.HiVer > requiredVersion.HiVer)
			{
				string message = string.Format(GetString(CashDeskStings.InvalidBaseVersion),
					endVersion.ToString(), Const.LocalDBMinVersion.ToString());
				this.ShowError(message);
				localDB.Close();
				throw new MPCashDeskAbortException();
			}
			if (splash != null)
			{
				splash.StatusText = GetString(CashDeskStings.starting_DataBaseUpdate);
			}
			
			//обновляем БД
			DBUpdater.UpdateBase( localDB,  
				SystemType.CashDesk,
				((ushort)(Const.LocalDBMinVersion.HiVer + 1)),
				DBConst.UpdateScriptFileName );
	
			//Проверяем конечную версию
			endVersion = DBUpdater.GetBaseVersion(localDB);
			// The user is told about an update only when the version actually changed; the note is
			// also logged as information.
			if(endVersion != startVersion)
			{
				string warning =  string.Format(GetString(CashDeskStings.DBUpdatedFromVToV),
					startVersion.ToString(), endVersion.ToString());
				Log.Write(warning, Log.MessageType.Information, null);
				MessageForm frm = new MessageForm();
				frm.ShowInfo(warning);
				frm.Close();
			}
			// Still below the minimum after updating means the update could not bring the base up
			// to date, and startup aborts.
			if(endVersion < Const.LocalDBMinVersion)
			{
				string err = string.Format(GetString(CashDeskStings.RequiredBaseVersion),
					endVersion.ToString(), Const.LocalDBMinVersion.ToString());
				this.ShowError(err);
				localDB.Close();
				throw new MPCashDeskAbortException();
			}
		}

		void Init()
		{
			// CashProfile is a single shared instance, so settings loaded here are seen by every
			// later step and by the user interface.
			CashProfile profile = CashProfile.GetUniqueInstance();
			Log.Write("Start", Log.MessageType.Information, this);

			//Отсылка события об ошибке
			string osVersion = null;
			string langVersion = null;
			string hotFixVersion = null;

			// The same description table goes with both OnStart and OnSuccessStart events.
			Hashtable runEventDesc = new Hashtable();
			try
			{
				//главное окно сплеш скрин				
				splash = new SplashForm();
				splash.StatusText = GetString(CashDeskStings.SplashScreenMessage);
				splash.Execute(GetCashDeskName());


				//подключаемся к БД
				try
				{
					ConnectToDB();
					splash.StatusText = GetString(CashDeskStings.StartingApplication);

					// загрузка настроек
					profile.LoadSettings(localDB);
				}
				catch (MPProfileException e)
				{
					// Profile errors other than the local-profile type are logged and otherwise
					// ignored; startup continues.
					Log.Write(e, this);
					//о локальном профиле
					if (e.ExceptionType == MPProfileException.ProfileExceptionType.LocalProfly)
					{
						splash.Hide();
						EditLocalProfile(e.Message);
						// Each retry is a nested Init on the same object. When it returns, this
						// frame's finally still runs, closing the splash and connection.
						Init();
						return;
					}
				}
				catch (MPDbException e)
				{
					Log.Write(e, this);
					//о локальном профиле
					splash.Hide();
					EditLocalProfile(GetString(CashDeskStings.LocalDBDiconform));						
					Init();
					return;
				}

				AppInfo.GetHotFixInfoNotDescription(ref osVersion, ref langVersion, ref hotFixVersion);
				runEventDesc.Add(CashDeskEventInfo.InfoVersion, osVersion + ":" + langVersion + ":" + hotFixVersion);
				
				//отсылаем событие запуска кассы
				EventCenter.SendEvent(CashDeskEvents.OnStart, runEventDesc);
						
				//проверяем, что есть хотя бы одно устройство для кассового зала
				if(profile.Subsystems.GetDevices(Subsystems.CashDesk).Length == 0)
				{
					splash.Hide();
					EditLocalProfile(GetString(CashDeskStings.NotDeviceFound));						
					Init();
					return;
				}
			
				splash.StatusText = GetString(CashDeskStings.PressShiftForSettings);
				Application.DoEvents();
			
				// Gives the splash two seconds to record a key. A space leads to the admin
				// password and then the settings dialog.
				Thread.Sleep(2000);
				Application.DoEvents();

				//вывод настроек по пробелу
				if(splash.PressedChar == ' ')
				{
					splash.Hide();
					
					//проверка пароля
					AdminPasswordForm pwdFrm = new AdminPasswordForm();
					pwdFrm.Password = QuaneRen.MP2003.CashDesk.Globals.CashProfile.GetUniqueInstance().Parameters.AdminPassword;
					bool accessIsOk = pwdFrm.Execute();
					pwdFrm.Close();


					if(accessIsOk)
					{
						SettingsForm settingsForm = new SettingsForm();
						settingsForm.Execute();
						//перезапускаем с уже измененными параметрами
						Init();
						return;
					}
					else
					{
						//returns full form after the space bar 
						splash.Show();
						Application.DoEvents();
					}


				}
				// Reached when no settings dialog ran, either because no space was pressed or
				// because the password failed.
				int b = QuaneRen.MP2003.CashDesk.Globals.CashProfile.GetUniqueInstance().Subsystems.GetDevices(Subsystems.CashDesk).Length;
				if (b == 0)
				{
					splash.Hide();
					EditLocalProfile(GetString(CashDeskStings.NotDeviceFound));						
					Init();
					return;
				}
			
				splash.StatusText = GetString(CashDeskStings.StartingUserInterface);
				DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				FileInfo[] files = dir.GetFiles("*.dll") ;

				// Every DLL in the base directory is loaded and scanned. Types are matched by the
				// simple interface name IUserInterface and created with a parameterless
				// constructor. Load or creation failures are silently skipped.
				foreach(FileInfo file in files)
				{
					try
					{
						Assembly asm = Assembly.LoadFile(file.FullName);
						Type[] types = asm.GetExportedTypes();
						foreach(Type type in types)
						{
							if(type.GetInterface("IUserInterface") != null)
							{
								try
								{
									IUserInterface ui = (IUserInterface)Activator.CreateInstance(type);
									if(ui.GUIName == profile.GUIName)
									{
										userInterface = ui;
										// This break leaves only the loop over one assembly, so
										// later DLLs are still scanned, and a later match replaces
										// this one.
										break;
									}
								}catch(Exception)
								{
								}
							}
						}
					}
					catch(Exception)
					{

					}
				}

				// No implementation reporting the profile's GUIName was found; the user may fix
				// the profile and Init reruns.
				if(userInterface == null)
				{
					string err = string.Format(GetString(CashDeskStings.WrongGUIName), profile.GUIName);
					Log.Write(err, Log.MessageType.Error, this);
					splash.Hide();
					EditLocalProfile(err);
					Init();
					return;
				}
				else
				{
					splash.StatusText = GetString(CashDeskStings.LoadSettings);
					InitProfileInfo();
					// Handlers are attached before InitGUI and Start so no close or settings
					// request is missed.
					userInterface.GUIClosed += new GUIClosedEventHandler(userInterface_GUIClosed);
					userInterface.SetSettings += new SetSettingsEventHandler(userInterface_SetSettings);
				
					splash.StatusText = GetString(CashDeskStings.StartingGUI);
					userInterface.InitGUI();
					// Synchronization starts after the GUI is initialized but before Start, so the
					// polling threads below find both ready.
					InitDataSync();
					splash.Hide();

					userInterface.Start();
					GUIForm = userInterface.MainGUIForm;
			
					//Запускаем поток обновления информации о синхронизации
					DataSyncInfoThread = new Thread(new ThreadStart(DataSyncInfo));
					// Background threads so they cannot keep the process alive after the GUI
					// closes.
					DataSyncInfoThread.IsBackground = true;
					DataSyncInfoThread.Start();

					_sknoSyncInfoThread = new Thread(new ThreadStart(SknoSyncInfo));
					_sknoSyncInfoThread.IsBackground = true;
					_sknoSyncInfoThread.Start();
				}
			}
			catch (Exception exc)
			{
				Log.Write(exc, this);
				throw;
			}
			finally
			{
				// The database is open only during startup; later work that needs it, such as the
				// settings handler, reconnects.
				if(splash != null) splash.Close();
				if(localDB != null) localDB.Close();
			}
			
			//Отсылка события о успешном запуске
			EventCenter.SendEvent(CashDeskEvents.OnSuccessStart, runEventDesc);
		}

		private string GetCashDeskName()
		{
			try
			{
				// Takes AppName from the first CashDesk child node, matched ignoring case, that
				// has the attribute. Any failure is logged and the localized default name is
				// returned.
				XmlNode node = LogoXmlDocHelper.GetLogoDoc();
				if(node != null)
				{
					foreach(XmlNode cashNode in node.ChildNodes)
					{
						if(cashNode.Name.Equals("CashDesk", System.StringComparison.OrdinalIgnoreCase))
						{
							try
							{
								XmlAttribute attr =  cashNode.Attributes["AppName"];
								if(attr != null)
								{
									return attr.Value;
								}
							}
							catch(Exception ex)
							{
								Log.Write(ex, null);
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				Log.Write(ex, null);
			}
			return GetString(CashDeskStings.CashDesk);
		}

		private void userInterface_GUIClosed(object sender, EventArgs e)
		{
			//если сработло событие, закрываем окно
			this.StopDataSync();
			// Sync is stopped in every case, but this hidden form closes only when the application
			// is allowed to quit.
			if(Application.AllowQuit)
			{
				this.Close();
			}
		}

		private void userInterface_SetSettings(object sender, SetSettingsEventArgs e)
		{
			try
			{
				// Reconnects because Init closed the connection. e.Restart carries the settings
				// dialog result, and the connection is closed again whatever happens.
				ConnectToDB();
				//запускаем диалог настроек
				SettingsForm settingsForm = new SettingsForm();
				e.Restart = settingsForm.Execute();
				settingsForm.Close();
			}
			finally
			{
				if(localDB != null)
				{
					localDB.Close();
				}
			}
		}

		// LOCAL DB
		private void EditLocalProfile(string msg)
		{
			MessageForm msgForm = new MessageForm();
			// Declining the prompt, failing the password or cancelling the settings dialog each
			// throw MPCashDeskAbortException; returning normally means settings were saved and the
			// caller reruns Init.
			bool dbInfoSupport = msgForm.ShowErrorConfirm(msg + " " + GetString(CashDeskStings.ContinueRequest));
			msgForm.Close();
			
			if(dbInfoSupport)
			{
				//проверка пароля
				AdminPasswordForm pwdFrm = new AdminPasswordForm();
				pwdFrm.Password = QuaneRen.MP2003.CashDesk.Globals.CashProfile.GetUniqueInstance().Parameters.AdminPassword;
				dbInfoSupport = pwdFrm.Execute();
				pwdFrm.Close();				
			}

			if(dbInfoSupport)
			{
				//запускаем диалог настроек
				SettingsForm settingsForm = new SettingsForm();
				
				if(!settingsForm.Execute())
				{
					throw new MPCashDeskAbortException();
				}
			}
			else
			{
				throw new MPCashDeskAbortException();
			}
		}
		#endregion

		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void MainForm_Activated(object sender, System.EventArgs e)
		{
		}

		private void DataSyncInfo()
		{
			// Exits at once if synchronization was never created. Otherwise it pushes a status
			// snapshot to the user interface every second until StopDataSync aborts the thread.
			if (this.dataSyncInfo == null)
			{
				return;
			}
			while (true)
			{
				QuaneRen.MP2003.CashDesk.Globals.UserInterface.DataSyncInfo info = new QuaneRen.MP2003.CashDesk.Globals.UserInterface.DataSyncInfo(
					dataSyncInfo.IsRunning,
					dataSyncInfo.IsOnline,
					dataSyncInfo.InTransaction,
					Const.StringToDateTime(dataSyncInfo.LastSucceededTransTime),
					dataSyncInfo.LastTransFailed,
					dataSyncInfo.LastTransInfo,
					dataSyncInfo.IsWaiting);

				userInterface.SetDataSyncInfo(info);
			
				Thread.Sleep(1000);
			}
		}

		void SknoSyncInfo()
		{
			while (true)
			{
				try
				{
					// Polls the primary printer's SKNO connection every ten seconds. An exception
					// whose message is SknoServiceNotFound leaves the last shown state unchanged;
					// any other failure shows it as disconnected.
					userInterface.SetSknoSyncInfo(DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter.IsSknoConnectServer);
				}
				catch (MPCashDeskException exept)
				{
					if (exept.Message != GetString(CashDeskStings.SknoServiceNotFound))
					{
						userInterface.SetSknoSyncInfo(false);
					}
				}
				catch (Exception)
				{
					userInterface.SetSknoSyncInfo(false);
				}
				
				
				Thread.Sleep(10000);
			}
		}
	}
}
