/*
 * Starts and stops the scale sync service from the main form, shows three filtered system-log
 * grids, and blinks the tray and status icons while a notification is pending. StartService checks
 * the license and settings in turn, starts syncManager under a lock, and only then launches the
 * background clients-updater thread. StopService stops the service on a separate thread and pumps
 * UI messages until that updater thread ends, then reloads the department and scale lists. Each
 * log view turns a minutes period into a cutoff time and filters by an event-code range, by time
 * and by the local system ID. Database errors across these paths lead to SilentReconnectToLocalDB
 * instead of a dialog.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Drawing.Drawing2D;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.DataGridStyles;
using QuaneRen.Globals.License;
using QuaneRen.MP2003.Globals;

using QuaneRen.MP2003.Globals.Forms;

using QuaneRen.MP2003.ScaleManager.Globals;


using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager;

using QuaneRen.MP2003.SyncService;

using QuaneRen.MP2003.DBManager.Cleaner.Forms;
using QuaneRen.MP2003.SyncService.ScalesSyncManager;


namespace QuaneRen.MP2003.ScaleManager
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns at once if the service already runs. The checks run in order: license (only with
		/// a pump whose source is not DataPumpLoader), then sync settings (only without a pump),
		/// then the pump database name. The first failing check shows a warning and returns without
		/// starting anything.
		/// </summary>
		private void StartService()
		{
			if (syncManager.IsRunning)
				return;

			ClearLastLogMessage();

			// collecting data pump
			if (mpSettings.UsePump && (mpSettings.PumpSourceType != DBType.DataPumpLoader))
			{
				int existingWorkPlaces = 0;

				// CheckLicense fills existingWorkPlaces; a false result means the license check
				// failed and the service is not started.
				if (!CheckLicense(out existingWorkPlaces))
					return;

				try
				{
					int unlimitedWorkplaces = MPLicenseEx.UnlimitedWorkPlaces;

					// The licensed count must cover every configured scale unless it equals the
					// unlimited marker. Example: 5 licensed workplaces and ScalesCount 6 gives 5 <
					// 6, so startup is refused.
					if ((existingWorkPlaces != unlimitedWorkplaces) &&
						(existingWorkPlaces < mpSettings.ScalesCount))
					{
						Log.Write(CultureStrings.LicConnectionsExceed, Log.MessageType.Error);
						MPMessage.ShowWarning(CultureStrings.LicConnectionsExceed);

						return;
					}
				}
				catch (Exception ex)
				{
					Log.Write(ex);
					MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);

					// A database failure during the license check starts a background reconnect to
					// the local database.
					if (ex is MPDbException)
						SilentReconnectToLocalDB();

					return;
				}
			}

			// synchronization
			if (!mpSettings.UsePump)
			{
				// Without a pump, sync must be switched on and the start type must not be
				// SyncDataPumpOnly, because that start type needs a pump.
				if (!mpSettings.UseSync)
				{
					MPMessage.ShowWarning(CultureStrings.SyncTurnedOff);
					return;
				}

				if (mpSettings.SyncStartType == SyncStartType.SyncDataPumpOnly)
				{
					MPMessage.ShowWarning(CultureStrings.NeedDataPump);
					return;
				}
			}

			// A pump database name that is empty or only whitespace (for example "  " trims to
			// length 0) blocks the start. A DataPumpLoader source is exempt from this check.
			if (mpSettings.UsePump && (mpSettings.PumpDBName.Trim().Length == 0) && 
				(mpSettings.PumpSourceType != DBType.DataPumpLoader))
			{
				MPMessage.ShowWarning(CultureStrings.DataPumpDBAbsent);
				return;
			}

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// Start runs under the same lock that StopServiceThreadFunc takes, so a start and
				// a stop cannot overlap.
				lock(syncManager)
				{
					ScaleMailMessageParams msgParams = null;

					// Mail parameters are built only when SendScaleMail is set; otherwise null is
					// passed to Start.
					if (mpSettings.SendScaleMail)
						msgParams = mpSettings.CreateScaleMailMessageParams();

					syncManager.Start(GetSyncParam(), GetPumpParam(), 
									  mpSettings.LocalSystemID, msgParams,
									  mpSettings.SyncStartType);
				}

				// The updater thread is created only after Start succeeded. It is a background
				// thread, so it does not keep the process alive. StopService waits on this thread.
				clientsUpdaterThread = new Thread(new ThreadStart(this.ClientsListUpdater));
				clientsUpdaterThread.IsBackground = true;

				clientsUpdaterThread.Start();
				SetGUILikeRunning(true);
			}
			catch (Exception ex)
			{
				Log.Write(ex);

				// If the exception came after the service had started, the service is stopped
				// again so that its state matches the GUI, which stays in stopped mode.
				if (syncManager.IsRunning)
					syncManager.Stop();

				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);

				if (ex is MPDbException)
					SilentReconnectToLocalDB();

				ClearLastLogMessage();
			}
			finally
			{
				// Runs on every path past the validation checks and restores the cursor and the
				// context menu even after a failure.
				Cursor.Current = Cursors.Default;
				UpdateContextMenu();
			}
		}

		/// <summary>
		/// Runs on its own thread, started by StopService. A ThreadAbortException is swallowed
		/// without a message; other errors are logged and shown.
		/// </summary>
		private void StopServiceThreadFunc()
		{
			try
			{
				if (!syncManager.IsRunning)
					return;

				lock(syncManager)
				{
					syncManager.Stop();
				}
			}
			catch(ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		/// <summary>
		/// If the service is not running, only the GUI is reset. Otherwise the form is disabled,
		/// the stopping notice is shown, and the stop runs on a foreground thread, which keeps the
		/// process alive until the stop finishes.
		/// </summary>
		private void StopService()
		{
			if (!syncManager.IsRunning)
			{
				SetGUILikeRunning(false);
				return;
			}

			ClearLastLogMessage();

			btnStop.Enabled = false;
			menuItemStop.Enabled = false;
			this.Enabled = false;

			try
			{
				infoForm.Init(CultureStrings.ScaleMgrStopping);
				UpdateInfoWindowsState();

				Thread th = new Thread(new ThreadStart(this.StopServiceThreadFunc));
				th.IsBackground = false;
				th.Start();

				// Polls the clients-updater thread with 100 ms joins while DoEvents keeps the UI
				// painting. It waits for that thread, not for the stop thread th.
				while (clientsUpdaterThread.IsAlive)
				{
					Application.DoEvents();
					clientsUpdaterThread.Join(100);
				};

				// The selected scale ID is saved before the lists reload, so the same scale can be
				// selected again afterwards.
				int scaleID = SelectedScaleID;

				FillSDeptList();
				LoadScalesList();

				SelectScales(scaleID, false);
			}
			catch (MPDbException ex)
			{
				Log.Write(ex);
				SilentReconnectToLocalDB();
			}
			catch (Exception ex)
			{
				Log.Write(ex);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
			finally
			{
				// Hides the info window and re-enables the form whether or not the reload
				// succeeded.
				infoForm.UnInit();
				Activate();
				this.Enabled = true;
			}

			// These GUI updates run after the try block on every path, including after a caught
			// error.
			SetGUILikeRunning(false);
			UpdateScaleControls();
			UpdateSDeptColor();
			UpdateScaleError();
            UpdateContextMenu();
		}

		/// <summary>
		/// Starts a new log file, writes its first entry into it, and then reloads whichever log
		/// tab is visible.
		/// </summary>
		private void OnNewLog()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

                Log.SplitLog();
                Log.Write(CultureStrings.NewFileLogStarted, Log.MessageType.Information,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.NewLogCreated));
                RefreshLog();
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(CultureStrings.ErrLogSplit, ex);
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.ErrorInLogControl));
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Hides the cleaner and info windows while the main form is minimized and shows them,
		/// owned by this form, otherwise. Only a running cleaner and an initialized info form are
		/// touched. The lock form is toggled only when it is locked and logon has run.
		/// </summary>
		private void UpdateInfoWindowsState()
		{
			lock(baseCleaner)
			{
				if (baseCleaner.IsRunning)
				{
					if (this.WindowState == FormWindowState.Minimized)
					    baseCleaner.Hide();
					else
						baseCleaner.Show(this);
				}
			}

			lock(infoForm)
			{
				if (infoForm.Initialized)
				{
					if (this.WindowState == FormWindowState.Minimized)
					    infoForm.Hide();
					else
						infoForm.Show(this);
				}
			}

			if (lockForm.IsLocked && logonProceeded)
				lockForm.Visible = (this.WindowState != FormWindowState.Minimized);
		}

		private void RefreshLog()
		{
			// Tab indexes 1, 2 and 3 map to the sync, pump and scale-manager logs. Any other tab,
			// such as 0, is left unrefreshed.
			switch(tabControlMain.SelectedIndex)
			{
				case 1:
					UpdateScaleSyncLog();
				    break;
                case 2:
			        UpdatePumpLog();
			        break;
                case 3:
			        UpdateScaleMgrLog();
			        break;
			}
		}

		private void UpdateScaleSyncLog()
		{
			try
			{
                // The trimmed text is written back so that the selection and the warning below
                // refer to what is actually parsed.
                ctlScaleSyncLogPeriod.Text = ctlScaleSyncLogPeriod.Text.Trim();

                if (!StringHelper.IsNumeric(ctlScaleSyncLogPeriod.Text))
				{
					ctlScaleSyncLogPeriod.Select(0, ctlScaleSyncLogPeriod.Text.Length);
					MPMessage.ShowWarning(CultureStrings.PeriodMustBeNumeric);
					return;
				}

				// If the text passes IsNumeric but is outside the Int32 range, Convert.ToInt32
				// throws, and the catch below reports it as an unknown error.
				int minutes = Convert.ToInt32(ctlScaleSyncLogPeriod.Text, 10);

				lock(mpSettings.DBAccessor)
				{
					// The cutoff is now minus the period. Example: at 12:00 with 90 minutes the
					// cutoff is 10:30, formatted by ToLogDate and compared as a quoted string.
					TimeSpan span = new TimeSpan(DateTime.Now.Ticks) - System.TimeSpan.FromMinutes(minutes);
					string   vDT  = DateTimeHelper.ToLogDate(new DateTime(span.Ticks));

					// Keeps rows that are not flagged deleted, have event codes 300 to 699, are at
					// or after the cutoff, and belong to the local system.
					string filter = string.Format(
						"{0}=0 and {1}>={2} and {1}<={3} and {4}>='{5}' and {6}={7}",
						SyncConst.DelFlagField,
						SyncConst.SysLog.EventCode, 300, 699,
						SyncConst.SysLog.EventTime, vDT,
						SyncConst.SysLog.SystemID, mpSettings.LocalSystemID);

					// Newest first; rows with the same time are ordered by system ID and then by
					// sequence, descending.
					string sort = SyncConst.SysLog.EventTime + " DESC," +
						SyncConst.SysLog.SystemID + "," +
						SyncConst.SysLog.Seq + " DESC";

					// Locks the grid because the background-colour handler locks the same grid
					// while it reads rows from its view.
					lock(ctlSyncLog)
					{
						tblSyncLog = LoadSysLog(filter, sort);
						ctlSyncLog.DataSource = tblSyncLog;

						// When rows exist, the first (newest) row is selected through both the
						// grid and its CurrencyManager, so the message box below shows it.
						if (tblSyncLog.Rows.Count > 0)
						{
							ctlSyncLog.Focus();
							ctlSyncLog.CurrentRowIndex = 0;
							CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlSyncLog.DataSource, ctlSyncLog.DataMember];
							cm.Position = 0;
							cm.Refresh();
						}
					}
				}

				UpdateSyncLogSelectedMessage();
			}
			catch (Exception ex)
			{
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(
					LogEventCodes.ScaleManager.ErrorInLogControl));

                // Database errors start a silent reconnect; all other errors show a dialog.
                if (ex is MPDbException)
                    SilentReconnectToLocalDB();
                else
				    MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		/// <summary>
		/// Same steps as UpdateScaleSyncLog, but for pump events with codes 700 to 1299.
		/// </summary>
		private void UpdatePumpLog()
		{
			try
			{
                ctlPumpLogPeriod.Text = ctlPumpLogPeriod.Text.Trim();

                if (!StringHelper.IsNumeric(ctlPumpLogPeriod.Text))
				{
					ctlPumpLogPeriod.Select(0, ctlPumpLogPeriod.Text.Length);
					MPMessage.ShowWarning(CultureStrings.PeriodMustBeNumeric);
					return;
				}

				int minutes = Convert.ToInt32(ctlPumpLogPeriod.Text, 10);

				lock(mpSettings.DBAccessor)
				{
					TimeSpan span = new TimeSpan(DateTime.Now.Ticks) - System.TimeSpan.FromMinutes(minutes);
					string   vDT  = DateTimeHelper.ToLogDate(new DateTime(span.Ticks));

					string filter = string.Format(
						"{0}=0 and {1}>={2} and {1}<={3} and {4}>='{5}' and {6}={7}",
						SyncConst.DelFlagField,
						SyncConst.SysLog.EventCode, 700, 1299,
						SyncConst.SysLog.EventTime, vDT,
						SyncConst.SysLog.SystemID, mpSettings.LocalSystemID);

					string sort = SyncConst.SysLog.EventTime + " DESC," +
						SyncConst.SysLog.SystemID + "," +
						SyncConst.SysLog.Seq + " DESC";

					lock(ctlPumpLog)
					{
						tblPumpLog = LoadSysLog(filter, sort);
						ctlPumpLog.DataSource = tblPumpLog;

						if (tblPumpLog.Rows.Count > 0)
						{
							ctlPumpLog.Focus();
							ctlPumpLog.CurrentRowIndex = 0;
							CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlPumpLog.DataSource, ctlPumpLog.DataMember];
							cm.Position = 0;
							cm.Refresh();
						}
					}
				}

				UpdatePumpLogSelectedMessage();
			}
			catch (Exception ex)
			{
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(
					LogEventCodes.ScaleManager.ErrorInLogControl));

                if (ex is MPDbException)
                    SilentReconnectToLocalDB();
                else
				    MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		/// <summary>
		/// Same steps as the other log views, for codes 4500 to 5099; its sort leaves out the
		/// system ID.
		/// </summary>
		private void UpdateScaleMgrLog()
		{
			try
			{
                ctlScaleMgrLogPeriod.Text = ctlScaleMgrLogPeriod.Text.Trim();

                if (!StringHelper.IsNumeric(ctlScaleMgrLogPeriod.Text))
				{
                    ctlScaleMgrLogPeriod.Select(0, ctlScaleMgrLogPeriod.Text.Length);
					MPMessage.ShowWarning(CultureStrings.PeriodMustBeNumeric);
					return;
				}

                int minutes = Convert.ToInt32(ctlScaleMgrLogPeriod.Text, 10);

				lock(mpSettings.DBAccessor)
				{
					TimeSpan span = new TimeSpan(DateTime.Now.Ticks) - System.TimeSpan.FromMinutes(minutes);
					string   vDT  = DateTimeHelper.ToLogDate(new DateTime(span.Ticks));

					string filter = string.Format(
						"{0}=0 and {1}>={2} and {1}<={3} and {4}={5} and {6}>='{7}'",
						SyncConst.DelFlagField,
						SyncConst.SysLog.EventCode, 4500, 5099,
                        SyncConst.SysLog.SystemID, mpSettings.LocalSystemID,
						SyncConst.SysLog.EventTime, vDT);

					string sort = SyncConst.SysLog.EventTime + " DESC," +
						SyncConst.SysLog.Seq + " DESC";

                    lock (ctlScaleMgrLog)
					{
                        tblScaleMgrLog = LoadSysLog(filter, sort);
                        ctlScaleMgrLog.DataSource = tblScaleMgrLog;

                        if (tblScaleMgrLog.Rows.Count > 0)
						{
                            ctlScaleMgrLog.Focus();
                            ctlScaleMgrLog.CurrentRowIndex = 0;
                            CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlScaleMgrLog.DataSource, ctlScaleMgrLog.DataMember];
							cm.Position = 0;
							cm.Refresh();
						}
					}
				}

                UpdateScaleMgrLogSelectedMessage();
			}
			catch (Exception ex)
			{
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(
                    LogEventCodes.ScaleManager.ErrorInLogControl));

                if (ex is MPDbException)
                    SilentReconnectToLocalDB();
                else
                    MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
			}
		}

		/// <summary>
		/// Shows the EventData text of the grid's current cell row. It returns with empty text when
		/// there is no current cell, no view, or a row index past the end of the view.
		/// </summary>
		private void UpdateSyncLogSelectedMessage()
		{
			try
			{
				ctlSyncLogMsg.Text = "";

				if ((ctlSyncLog.CurrentCell.ColumnNumber < 0) ||
					(ctlSyncLog.CurrentCell.RowNumber < 0))
					return;

				CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlSyncLog.DataSource, ctlSyncLog.DataMember];      
				DataView dataView = (DataView)cm.List;

				if (dataView == null)
					return;

                if (ctlSyncLog.CurrentCell.RowNumber > dataView.Count - 1)
			        return;
                
                DataRowView dataRowView = dataView[ctlSyncLog.CurrentCell.RowNumber];

				if (dataRowView == null)
					return;

				// The "as" cast turns a non-string value such as DBNull into null, which leaves
				// the text empty.
				string msg = dataRowView[SyncConst.SysLog.EventData] as string;

				if (msg == null)
					return;

				ctlSyncLogMsg.Text = msg;
			}
			catch (Exception ex)
			{
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(
					LogEventCodes.ScaleManager.ErrorInLogControl));
			}
		}

		/// <summary>
		/// Unlike the sync log, this uses the CurrencyManager position instead of the grid's
		/// current cell; a negative position means no row is selected.
		/// </summary>
		private void UpdatePumpLogSelectedMessage()
		{
			try
			{
				ctlPumpLogMsg.Text = "";

				CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlPumpLog.DataSource, ctlPumpLog.DataMember];      

				if (cm.Position < 0)
					return;

				DataView dataView = (DataView)cm.List;

				if (dataView == null)
					return;

				DataRowView dataRowView = dataView[cm.Position];

				if (dataRowView == null)
					return;

				string msg = dataRowView[SyncConst.SysLog.EventData] as string;

				if (msg == null)
					return;

				ctlPumpLogMsg.Text = msg;
			}
			catch (Exception ex)
			{
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(
					LogEventCodes.ScaleManager.ErrorInLogControl));
			}
		}

		/// <summary>
		/// Works like the pump-log version, reading EventData of the row at the CurrencyManager
		/// position.
		/// </summary>
		private void UpdateScaleMgrLogSelectedMessage()
		{
			try
			{
				ctlScaleMgrLogMsg.Text = "";

                CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlScaleMgrLog.DataSource, ctlScaleMgrLog.DataMember];

				if (cm.Position < 0)
					return;

				DataView dataView = (DataView)cm.List;

				if (dataView == null)
					return;

				DataRowView dataRowView = dataView[cm.Position];

				if (dataRowView == null)
					return;

				string msg = dataRowView[SyncConst.SysLog.EventData] as string;

				if (msg == null)
					return;

				ctlScaleMgrLogMsg.Text = msg;
			}
			catch (Exception ex)
			{
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(
                    LogEventCodes.ScaleManager.ErrorInLogControl));
			}
		}
		
		/// <summary>
		/// Colours a sync-log row by its event code: 600 to 699 uses the warning colour, 500 to 599
		/// the error colour, and anything else white. Example: 550 is an error row; 350 is white.
		/// </summary>
		private void OnGridNeedBackroundForSyncLog(object sender,
			ColoredTextBoxColumn.NeedBackgroundEventArgs e)
		{
			if ((ctlSyncLog == null) || (ctlSyncLog.DataMember == null))
				return;

			lock(ctlSyncLog)
			{
				CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlSyncLog.DataSource, ctlSyncLog.DataMember];      
				DataView dataView = (DataView)cm.List;

				// e.RowNum indexes the bound view, so the colour follows the view's sorted order.
				int eventCode = Convert.ToInt32(dataView[e.RowNum][SyncConst.SysLog.EventCode]);

				if ((eventCode >= 600) && (eventCode <= 699))
					e.Brush = new SolidBrush(this.ColorWarning);
				else
				if ((eventCode >= 500) && (eventCode <= 599))
					e.Brush = new SolidBrush(this.ColorError);
				else
					e.Brush = new SolidBrush(Color.White);
			}
		}

		/// <summary>
		/// Pump-log rows: 1100 to 1299 use the warning colour, 900 to 1099 the error colour, and
		/// all others white.
		/// </summary>
		private void OnGridNeedBackroundForPumpLog(object sender,
			ColoredTextBoxColumn.NeedBackgroundEventArgs e)
		{
			if ((ctlPumpLog == null) || (ctlPumpLog.DataMember == null))
				return;

			lock(ctlPumpLog)
			{
				CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlPumpLog.DataSource, ctlPumpLog.DataMember];      
				DataView dataView = (DataView)cm.List;

				int eventCode = Convert.ToInt32(dataView[e.RowNum][SyncConst.SysLog.EventCode]);

				if ((eventCode >= 1100) && (eventCode <= 1299))
					e.Brush = new SolidBrush(this.ColorWarning);
				else
				if ((eventCode >= 900) && (eventCode <= 1099))
					e.Brush = new SolidBrush(this.ColorError);
				else
					e.Brush = new SolidBrush(Color.White);
			}
		}

		/// <summary>
		/// Scale-manager rows: 4900 to 5099 use the warning colour, 4700 to 4899 the error colour,
		/// and all others white.
		/// </summary>
		private void OnGridNeedBackroundForScaleMgrLog(object sender, 
			ColoredTextBoxColumn.NeedBackgroundEventArgs e)
		{
            if ((ctlScaleMgrLog == null) || (ctlScaleMgrLog.DataMember == null))
				return;

            lock (ctlScaleMgrLog)
			{
                CurrencyManager cm = (CurrencyManager)this.BindingContext[ctlScaleMgrLog.DataSource, ctlScaleMgrLog.DataMember];
				DataView dataView = (DataView)cm.List;

				int eventCode = Convert.ToInt32(dataView[e.RowNum][SyncConst.SysLog.EventCode]);

				if ((eventCode >= 4900) && (eventCode <= 5099))
					e.Brush = new SolidBrush(this.ColorWarning);
				else
				if ((eventCode >= 4700) && (eventCode <= 4899))
					e.Brush = new SolidBrush(this.ColorError);
				else
					e.Brush = new SolidBrush(Color.White);
			}
		}

		/// <summary>
		/// Column 1 absorbs the gap between the grid width and the total column width, leaving 20
		/// pixels. Example: grid 800 and columns totalling 700 make column 1 grow by 80.
		/// </summary>
		private void LogSyncGridResize()
		{
			int width = 0;

			foreach(DataGridColumnStyle columnStyle in ctlSyncLog.TableStyles[0].GridColumnStyles)
				width += columnStyle.Width;
            
			ctlSyncLog.TableStyles[0].GridColumnStyles[1].Width += 
				ctlSyncLog.Width - width - 20;
		}

		private void LogPumpGridResize()
		{
			int width = 0;

			foreach(DataGridColumnStyle columnStyle in ctlPumpLog.TableStyles[0].GridColumnStyles)
				width += columnStyle.Width;
            
			ctlPumpLog.TableStyles[0].GridColumnStyles[1].Width += 
				ctlPumpLog.Width - width - 20;
		}

		private void LogScaleMgrGridResize()
		{
            int width = 0;

            foreach (DataGridColumnStyle columnStyle in ctlScaleMgrLog.TableStyles[0].GridColumnStyles)
                width += columnStyle.Width;
            
            ctlScaleMgrLog.TableStyles[0].GridColumnStyles[1].Width +=
                ctlScaleMgrLog.Width - width - 20;
		}

        /// <summary>
        /// Does nothing when there are no settings or a reconnect is already running. The lock on
        /// reconnectSrv keeps two callers from both starting one.
        /// </summary>
        private void SilentReconnectToLocalDB()
        {
            try
            {
                if (mpSettings == null)
                    return;

                lock (reconnectSrv)
                {
                    if (reconnectSrv.IsRunning)
                        return;

                    reconnectSrv.Execute(mpSettings.DBAccessor, 0, this, true);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.ErrorInLogControl));
            }
        }

		/// <summary>
		/// A thread that is still alive is reused. Otherwise the stop flag is cleared before the
		/// new background thread starts, so its loop does not exit at once.
		/// </summary>
		private void StartNotifyObserver()
		{
			try
			{
				if ((notifyObserverThread != null) && notifyObserverThread.IsAlive)
					return;

				isNotifyTerminated = false;
				notifyObserverThread = new Thread(new ThreadStart(this.NotifyObserver));

				notifyObserverThread.IsBackground = true;
				notifyObserverThread.Start();
			}
			catch(Exception ex)
			{
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.ErrorInLogControl));
			}
		}

		/// <summary>
		/// Sets the stop flag and waits in 100 ms joins, with the form disabled, until the observer
		/// loop exits. The thread field is cleared in finally so that a later start creates a new
		/// thread.
		/// </summary>
		private void StopNotifyObserver()
		{
			try
			{
				if (notifyObserverThread == null)
					return;

				this.Enabled = false;
				isNotifyTerminated = true;

				while (notifyObserverThread.IsAlive)
				{
					Application.DoEvents();
					notifyObserverThread.Join(100);
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
			}
			finally
			{
				this.Enabled = true;
				notifyObserverThread = null;
			}
		}

		/// <summary>
		/// Every 500 ms the handler is marshalled to the UI thread through Invoke, because the tray
		/// icon and status icon belong to that thread. The flag flips on each tick, so the error
		/// icon shows on every other tick.
		/// </summary>
		private void NotifyObserver()
		{
			bool isErrorBlinkStep = false;

			while (!isNotifyTerminated)
			{
				try
				{
					Thread.Sleep(500);

					BlinkMessage _blinkInvoker = new BlinkMessage(OnNotifyObserver);
					this.Invoke(_blinkInvoker, new object[] { isErrorBlinkStep });

					isErrorBlinkStep = !isErrorBlinkStep;
				}
				catch (ThreadAbortException)
				{
					break;
				}
				catch (Exception ex)
				{
					Log.Write(ex, this);
				}
			}
		}

		/// <summary>
		/// With an empty LastMessage, the context menu and tooltip are cleared once and the icons
		/// are left alone. Otherwise the tooltip is updated only when its text changed, the menu is
		/// attached, and the icon alternates between the error icon and the state icon.
		/// </summary>
		private void OnNotifyObserver(bool isErrorBlinkStep)
		{
			try
			{
				lock(statusIcon)
				{
					if (NotifyService.LastMessage.Length == 0)
					{
						if (statusIcon.ContextMenuStrip != null)
						{
							statusIcon.ContextMenuStrip = null;
							logInfoToolTip.SetToolTip(statusIcon, "");
						}

						return;
					}

					if (logInfoToolTip.GetToolTip(statusIcon) != NotifyService.LastMessage)
						logInfoToolTip.SetToolTip(statusIcon, NotifyService.LastMessage);

					if (statusIcon.ContextMenuStrip == null)
						statusIcon.ContextMenuStrip = logInfoMenuStrip;


					if (isErrorBlinkStep)
					{
                        notifyIconMain.Icon = GetScaleMgrIcon(ScaleMgrIcon.icoErr);
                        statusIcon.Image = GetScaleMgrImage(ScaleMgrIcon.icoErr);
					}
					else
					{
						// btnStop.Enabled serves as the running indicator, since SetGUILikeRunning
						// enables it only while the service runs.
						ScaleMgrIcon icoIndex = btnStop.Enabled ? ScaleMgrIcon.icoStarted : ScaleMgrIcon.icoStopped;

                        notifyIconMain.Icon = GetScaleMgrIcon(icoIndex);
                        statusIcon.Image = GetScaleMgrImage(icoIndex);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
			}
		}

		/// <summary>
		/// Start and Stop are enabled in opposite states. Settings, clearing old records, and scale
		/// import and export are disabled while the service runs.
		/// </summary>
		private void SetGUILikeRunning(bool isRunning)
		{
			btnStart.Enabled = !isRunning;
			menuItemStart.Enabled = !isRunning;

			btnStop.Enabled = isRunning;
			menuItemStop.Enabled = isRunning;

			menuItemSettings.Enabled = !isRunning;
			btnSettings.Enabled = !isRunning;

			menuItemClearOldRec.Enabled = !isRunning;
			btnClearOldRec.Enabled = !isRunning;

			menuItemScalesImport.Enabled = !isRunning;
			menuItemScalesExport.Enabled = !isRunning;

			if (isRunning)
			{
				notifyIconMain.Text = CultureStrings.ScaleMgrStarted;
                notifyIconMain.Icon = GetScaleMgrIcon(ScaleMgrIcon.icoStarted);
                statusIcon.Image = GetScaleMgrImage(ScaleMgrIcon.icoStarted);
			}
			else
			{
				notifyIconMain.Text = CultureStrings.ScaleMgrStopped;
                notifyIconMain.Icon = GetScaleMgrIcon(ScaleMgrIcon.icoStopped);
                statusIcon.Image = GetScaleMgrImage(ScaleMgrIcon.icoStopped);
			}
		}
	}
}
