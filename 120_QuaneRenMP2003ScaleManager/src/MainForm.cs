/*
 * Builds the scale manager's main window and runs its startup sequence before the window is shown.
 * The constructor first sets up the controls, the log grids and the event handlers for the sync
 * manager and lock form. It then loops over startup attempts, each of which may ask for a local
 * database, shows a splash, waits a configured delay, opens the database, checks and updates its
 * version, loads settings and compares the pump mask. A database or unexpected error closes the
 * splash and the connection and starts a new attempt through the login step, while
 * AppExitException leaves the constructor. Once an attempt succeeds, logging, the base cleaner and
 * the scale data are started and the tray icon is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Mask;
using QuaneRen.MP2003.SyncService;
using QuaneRen.MP2003.SyncService.ScalesSyncManager;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.DBManager.Cleaner;
using QuaneRen.MP2003.DBManager.Cleaner.Forms;

namespace QuaneRen.MP2003.ScaleManager
{
	public partial class MainForm : Form
	{
		#region Private constants
		/// <summary>
		/// Fixed highlight colours for error, warning and OK states; as readonly fields they keep
		/// these values for the life of the form.
		/// </summary>
		private readonly Color  ColorError   = Color.FromArgb(254, 129, 141);
		private readonly Color  ColorWarning = Color.LightGoldenrodYellow;
		private readonly Color  TreeColorError   = Color.Red;
		private readonly Color  TreeColorWarning = Color.FromArgb(170, 135, 13);
		private readonly Color	TreeColorOK = Color.DarkGreen;
		#endregion

		private BindingSource scaleListBiSource = new BindingSource();

		private bool           logonProceeded = false;
		private bool           restartApplication = false;

		#region Local settings
		/// <summary>
		/// Owns the local database accessor and the loaded settings; the constructor opens and
		/// closes its DBAccessor on each startup attempt and calls LoadSettings only after both
		/// version checks pass.
		/// </summary>
		private MPSettings mpSettings = new MPSettings();
		#endregion

		#region components
		private DataTable        tblScales = null;
		private DataTable        tblScaleMgrLog = null;
		private DataTable        tblSyncLog = null;
		private DataTable        tblPumpLog = null;
		private Icon[]           trayIcons = null;
		private bool             closedByDbChange =false;
		private bool             appClosedByUser  = false;
		/// <summary>
		/// Set when the command line ends with the autorun service parameter; any failed startup
		/// attempt clears it again.
		/// </summary>
		private bool             autorunService   = false;
		private bool             isCleanerTerminated = false;
		private bool             isNotifyTerminated  = false;
		private Thread           baseCleanerThread   = null;
		private Thread           notifyObserverThread = null;
		private Thread			 clientsUpdaterThread = null;
		private System.Windows.Forms.ImageList toolbarImageList;
		private QuaneRen.MP2003.Globals.Forms.LockForm lockForm = new QuaneRen.MP2003.Globals.Forms.LockForm();
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.TabPage tabScales;
		private System.Windows.Forms.TabPage tabScalesLog;
		private System.Windows.Forms.TabPage tabPumpLog;
		private System.Windows.Forms.TabPage tabScaleMgrLog;
		private System.Windows.Forms.TabControl tabControlMain;
		private System.Windows.Forms.ImageList tabImageList;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.Panel panel9;
		private System.Windows.Forms.Panel panel10;
		private System.Windows.Forms.Panel panel11;
		private System.Windows.Forms.DataGrid ctlSyncLog;
		private System.Windows.Forms.DataGrid ctlPumpLog;
		private System.Windows.Forms.DataGrid ctlScaleMgrLog;
		private System.Windows.Forms.Label  ctlPumpInfo;
		private System.Windows.Forms.Label  ctlSyncInfo;
		private System.Windows.Forms.PictureBox statusIcon;
		/// <summary>
		/// Zero ticks, the smallest DateTime value.
		/// </summary>
		private DateTime nextCleaningTime = new DateTime(0);
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox ctlPumpLogPeriod;
		private System.Windows.Forms.Button btnUpdateLogPump;
		private System.Windows.Forms.TextBox ctlScaleMgrLogPeriod;
		private System.Windows.Forms.Button btnUpdateLogScaleMgr;
		private System.Windows.Forms.NotifyIcon notifyIconMain;
		private System.Windows.Forms.ImageList trayImageList;
		private System.Windows.Forms.ImageList infoImageList;
		private System.Windows.Forms.ToolTip logInfoToolTip;
		private System.Windows.Forms.TextBox ctlScaleMgrLogMsg;
		private System.Windows.Forms.TextBox ctlPumpLogMsg;
		private System.Windows.Forms.TextBox ctlSyncLogMsg;
		private System.Windows.Forms.TextBox ctlScaleSyncLogPeriod;
		private System.Windows.Forms.Button btnUpdateLogScaleSync;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStylePump;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyleScaleMgr;
		private System.Windows.Forms.SplitContainer splitMain;
		private System.Windows.Forms.DataGridView ctlScalesList;
		private System.Windows.Forms.TreeView ctlSDeptList;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyleSync;
		private System.Windows.Forms.ContextMenuStrip scalesMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesNew;
		private System.Windows.Forms.MenuStrip mainMenuStrip;
		private System.Windows.Forms.ToolStrip mainToolStrip;
		private System.Windows.Forms.ToolStripButton btnStart;
		private System.Windows.Forms.ToolStripButton btnStop;
		private System.Windows.Forms.ToolStripButton btnSettings;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton btnNewLog;
		private System.Windows.Forms.ToolStripMenuItem menuItemFile;
		private System.Windows.Forms.ToolStripMenuItem menuItemExit;
		private System.Windows.Forms.ToolStripMenuItem menuItemView;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesList;
		private System.Windows.Forms.ToolStripMenuItem menuItemDataSyncLog;
		private System.Windows.Forms.ToolStripMenuItem menuItemDataPumpLog;
		private System.Windows.Forms.ToolStripMenuItem menuItemScaleMgrLog;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem menuItemUpdateCurLog;
		private System.Windows.Forms.ToolStripMenuItem menuItemService;
		private System.Windows.Forms.ToolStripMenuItem menuItemStart;
		private System.Windows.Forms.ToolStripMenuItem menuItemStop;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem menuItemClearOldRec;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem menuItemSettings;
		private System.Windows.Forms.ToolStripMenuItem menuItemHelp;
		private System.Windows.Forms.ToolStripMenuItem menuItemAbout;
		private System.Windows.Forms.ToolStripMenuItem menuItemLicense;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesEdit;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesDel;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesSync;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesSyncClear;
		private System.Windows.Forms.ContextMenuStrip trayMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem trayMenuItemMaximize;
		private System.Windows.Forms.ContextMenuStrip sdeptMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem sdeptMenuItemNewScales;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem sdeptMenuItemDeptSync;
		private System.Windows.Forms.ToolStripMenuItem sdeptMenuItemDeptSyncClear;
		private System.Windows.Forms.ContextMenuStrip sareaMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem sareaMenuItemNewScales;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem sareaMenuItemAreaSyncScales;
		private System.Windows.Forms.ToolStripMenuItem sareaMenuItemAreaSyncScalesClear;
		private System.Windows.Forms.ContextMenuStrip sareaMenuStripShort;
		private System.Windows.Forms.ToolStripMenuItem sareaShortMenuItemNewScales;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
		private System.Windows.Forms.ToolStripMenuItem sdeptMenuItemSAreaSync;
		private System.Windows.Forms.ToolStripMenuItem sdeptMenuItemSAreaSyncClear;
		private System.Windows.Forms.ImageList sdeptImageList;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnScaleSyncClear;
		private System.Windows.Forms.Button btnScaleSync;
		private System.Windows.Forms.Button btnScalesDel;
		private System.Windows.Forms.Button btnScalesEdit;
		private System.Windows.Forms.Button btnScalesNew;
		private DataGridViewTextBoxColumn colScaleName = new DataGridViewTextBoxColumn();
		private DataGridViewTextBoxColumn colScaleFriendlyName = new DataGridViewTextBoxColumn();
		private DataGridViewTextBoxColumn colScaleError = new DataGridViewTextBoxColumn();
		private DataGridViewTextBoxColumn colScaleInfo = new DataGridViewTextBoxColumn();
		private DataGridViewTextBoxColumn colScaleActive = new DataGridViewTextBoxColumn();
		private DataGridViewTextBoxColumn colScaleParam = new DataGridViewTextBoxColumn();
		private DataGridViewTextBoxColumn colScaleSDeptName = new DataGridViewTextBoxColumn();
		private DataGridViewTextBoxColumn colScaleLastSyncTime = new DataGridViewTextBoxColumn();
		private System.Windows.Forms.TextBox ctlScaleError;
		private System.Windows.Forms.ContextMenuStrip logInfoMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem logInfoMenuItemClearMsg;
		private System.Windows.Forms.ToolStripMenuItem logInfoMenuItemCopyMsg;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
		private System.Windows.Forms.ToolStripMenuItem sdeptMenuItemSDeptReloadData;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
		private System.Windows.Forms.ToolStripMenuItem sareaMenuItemSAreaReloadData;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripButton btnAbout;
		private System.Windows.Forms.ToolStripButton btnClearOldRec;
		private System.Windows.Forms.ToolStripMenuItem menuItemBeginNewLog;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesExport;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesImport;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem10;
		private System.Windows.Forms.SaveFileDialog scalesSaveFileDialog;
		private System.Windows.Forms.OpenFileDialog scalesOpenFileDialog;
		private System.Windows.Forms.ToolStripMenuItem menuItemScaleColumns;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem11;
		private System.Windows.Forms.ToolStripButton btnLock;
		private System.Windows.Forms.ToolStripMenuItem menuItemLock;
		private System.Windows.Forms.ToolStripMenuItem trayMenuItemMinimize;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
		private System.Windows.Forms.ToolStripMenuItem menuItemScalesViewData;
		private System.Windows.Forms.Button btnScalesViewData;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Services
		private ReconnectForm reconnectSrv = new ReconnectForm();
		private InfoForm infoForm = new QuaneRen.MP2003.Globals.Forms.InfoForm();
		/// <summary>
		/// Built during field initialisation, before the constructor body runs, with a cleaner for
		/// the ScaleMgr role.
		/// </summary>
		private CleanerProgressForm baseCleaner = new CleanerProgressForm(new DBCleaner(RoleType.ScaleMgr));
		#endregion

		/// <summary>
		/// Created during field initialisation so that the constructor can subscribe to its events
		/// right after InitializeComponent.
		/// </summary>
		private SyncManager syncManager = new SyncManager();

		public MainForm()
		{
			// Must run first, because every later step in the constructor uses the
			// designer-created controls and image lists.
			InitializeComponent();
			CreateScaleListColumns();

			// Connects info, sync-action and department-change notifications from the sync manager
			// to this form's handlers.
			syncManager.InfoChanged += new InfoChangedEventHandler( OnInfoChanged );
			syncManager.SyncAction  += new SyncActionEventHandler( OnSyncAction );
			syncManager.SDeptHasChanges += new SyncManager.SDeptHasChangesEventHandler( OnSDeptHasChanges );


			// Lets the form react when the lock form reports that it has been unlocked.
			lockForm.Unlocked += new EventHandler( OnUnlocked );

			FillIcons();
			InitSyncLogGridStyle();
			InitPumpLogGridStyle();
			InitScaleMgrLogGridStyle();
			PrepareSyncReport();
			PreparePumpReport();
			PrepareScaleMgrReport();

			// The GUI starts in the stopped state; nothing has been started at this point.
			SetGUILikeRunning( false );

			// When true, the next attempt shows the local database selection even if a settings
			// file already exists.
			bool reinvokeLoginForm = false;

			// По параметру командной строки принимается решение, запущен ли пользователем или автоматом
			if( Environment.CommandLine.Trim().EndsWith( Autorun.ParamRunService.Trim() ) )
				autorunService = true;

			// Each pass is one startup attempt. The loop ends only at the break after a successful
			// try or when AppExitException is rethrown; every other failure sets reinvokeLoginForm
			// and continues.
			for ( ; ; )
			{
				// A new splash is created on each pass, because every failure path closes the
				// previous one.
				SplashForm splash = new SplashForm();
				try
				{
					// Short-circuit order means SelectLocalDB runs only when there is no settings
					// file or a retry was requested; if it returns false, the attempt ends with
					// AppExitException.
					if( ( !FileSettings.IsSettingsExist() || reinvokeLoginForm ) && !SelectLocalDB() )
						throw new AppExitException("");						// главная форма еще не видна! это выход после нажатия "Exit" в стартовом окне

					splash.Execute( AppInfo.GetAppName( MPSettings.LocalSystemType ) );

					// Ожидание нескольких секунд перед подключением к БД для
					// исключения одновременных запросов к серверу
					splash.StatusText = CultureStrings.DBConnWaitStarted;
					// The setting is read as a number of seconds, and the default "0" skips the
					// wait. A non-numeric value, or one above 65535, makes Convert.ToUInt16 throw,
					// which the general handler catches and turns into a retry through the login
					// step.
					ushort nWait = Convert.ToUInt16( FileSettings.GetString( QuaneRen.MP2003.Globals.DBConst.waitBeforeConnect, "0" ) ); 
					// For example, nWait = 90 gives an end time 1 minute 30 seconds from now.
					DateTime dtEnd = DateTime.Now + new TimeSpan( 0, 0, nWait );
					// Polls every 100 ms and calls DoEvents so the splash stays responsive while
					// counting down; with 75 seconds left the text gets 1 and 15 as minutes and
					// seconds.
					while( DateTime.Now < dtEnd )
					{
						Thread.Sleep( 100 );
						TimeSpan span = dtEnd - DateTime.Now;
						splash.StatusText = string.Format( CultureStrings.DBConnWaiting, span.Minutes, span.Seconds );
						Application.DoEvents();
					}

					splash.StatusText = CultureStrings.DBConnecting;
					// Closes any connection still open so that Open starts from a known state.
					if( mpSettings.DBAccessor.IsOpened() )
						mpSettings.DBAccessor.Close();
					mpSettings.DBAccessor.Open( null );

					// Keeps the version from before the update so that a change made by the
					// updater can be detected and reported.
					BaseVersion version = mpSettings.LocalDBVersion;
					BaseVersion curVer  = version;
					// Only the major part is compared here. If the minimum is 3.x, a database at
					// 4.0 is refused and the login step is shown again, while 3.9 passes on to the
					// updater.
					if( curVer.HiVer > MPSettings.LocalDBMinVersion.HiVer )
					{
						string msgText = string.Format( CultureStrings.DBLocalVersionMore,
							curVer.ToString(), MPSettings.LocalDBMinVersion.ToString() );

						mpSettings.DBAccessor.Close();
						splash.Close();
						reinvokeLoginForm = true;
						MPMessage.ShowWarning( msgText );
						continue;
					}

					splash.StatusText = CultureStrings.DBUpdateing;
					Log.Write( CultureStrings.DBUpdateChecking, Log.MessageType.Info );
					// The updater gets one above the minimum's major part as its version argument,
					// e.g. 4 when the minimum's HiVer is 3, together with the update script file.
					DBUpdater.UpdateBase( mpSettings.DBAccessor, MPSettings.LocalSystemType,
						(ushort) (MPSettings.LocalDBMinVersion.HiVer + 1), DBConst.UpdateScriptFileName );

					// Reads the version again after the update; the connection is then closed
					// before the remaining checks.
					curVer = mpSettings.LocalDBVersion;
					mpSettings.DBAccessor.Close();

					// The user is told about the update, and it is logged, only when the updater
					// actually changed the version.
					if( curVer != version )
					{
						string message = string.Format( CultureStrings.DBUpdated, version.ToString(), curVer.ToString() );
						Log.Write( message, Log.MessageType.Info );
						MPMessage.ShowInfo( message );
					}

					// A database still below the minimum after updating is refused using the full
					// BaseVersion comparison, and the login step is shown again.
					if( curVer < MPSettings.LocalDBMinVersion )
					{
						string msgText = string.Format( CultureStrings.DBLocalVersionLess,
							curVer.ToString(), MPSettings.LocalDBMinVersion.ToString() );

						splash.Close();
						reinvokeLoginForm = true;
						MPMessage.ShowWarning( msgText );
						continue;
					}

					splash.StatusText = CultureStrings.ParamLoading;
					// Settings are loaded only after both version checks have passed.
					mpSettings.LoadSettings();
					// After the splash closes, the pump mask is checked only when the pump is
					// used, its source is not Text and the mask file exists; a mismatch with the
					// script's mask shows a notice but does not stop startup.
					splash.Close();

					// Проверяем соответствие маски, прописанной в скрипте обновления, и маски, которая хранится локально

					if( mpSettings.UsePump && mpSettings.PumpSourceType != DBType.Text )
					{
						// Проверяем файл маски 
						if( File.Exists( mpSettings.PumpMask ) && !IsMaskEquals( mpSettings.PumpMask ) )
							MPMessage.ShowInfo( CultureStrings.MaskNeedUpdate );
					}
				}
				catch( MPDbException ex )
				{
					// Database errors close the splash and the connection, show the error, force
					// the selection step on the next pass and clear the autorun flag; unlike other
					// exceptions, they are not written to the log here.
					splash.Close();
					mpSettings.DBAccessor.Close();
					// при ошибках, связанных с БД - инициируем заново окно входа
					MPMessage.ShowErrorEx( CultureStrings.DBError, ex );
					reinvokeLoginForm = true;
					autorunService = false;
					continue;
				}
				catch( AppExitException )
				{
					// Cleans up and then rethrows, so the constructor ends without the main form
					// ever being shown.
					mpSettings.DBAccessor.Close();
					splash.Close();
					throw;
				}
				catch( Exception ex )
				{
					// Any other exception is logged with this form as context and then treated
					// like a database error, leading to a new attempt through the login step.
					mpSettings.DBAccessor.Close();
					splash.Close();
					Log.Write( ex, this );
					MPMessage.ShowErrorEx( CultureStrings.UnknownError, ex );
					reinvokeLoginForm = true;
					autorunService = false;
					continue;
				}

				// Reached only when the whole try block finished without an exception or a
				// continue.
				break;
			}

			// Initialisation that needs the loaded settings starts here: caption, log state and
			// log writers come first, then the cleaner, the scale columns and the full data
			// reload.
			UpdateCaption();
			ClearLastLogMessage();
			UpdateLogWriters();
			UpdateLogParam();

			StartBaseCleaner();

			UpdateScaleColumns();
			OnDataFullReload();
			// Both the sync status and the data pump status start as stopped, matching
			// SetGUILikeRunning(false) above.
			ShowSyncStatus( CultureStrings.SyncStopped );
			ShowDataPumpStatus( CultureStrings.SyncStopped );

			// The tray icon is made visible only after a successful startup, so a failed or
			// cancelled start never shows it.
			notifyIconMain.Visible = true;
		}

		/// <summary>
		/// Returns true when the update script has no mask record, because there is nothing to
		/// compare against; otherwise MaskParser compares the script's mask with the given file.
		/// </summary>
		private static bool IsMaskEquals( string maskFileName )
		{
			ScriptFile sf = new ScriptFile();
			sf.Open( DBConst.UpdateScriptFileName, true );

			// Если в скрипте нет записи о маске, сравнивать не с чем
			if( !sf.IsMaskExists )
				return true;

			return MaskParser.IsMaskEquals( sf.GetMask(), maskFileName );
		}

		/// <summary>
		/// Releases the designer components only on an explicit dispose, not during finalisation,
		/// then lets the base Form release its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
