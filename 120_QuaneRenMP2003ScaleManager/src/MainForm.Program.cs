/*
 * Starts the scale manager as a single instance, loads file settings from an XML file beside the
 * executable, runs the main form and, once the message loop ends, starts the executable again if
 * the form asked for a restart. The rest of this part of the form does several jobs. It builds the
 * scales grid and three log grids along with their backing tables, and it handles menu commands.
 * It edits settings and database connection parameters, and it picks tray and status images by
 * system state. A worker loop wakes every 1.5 seconds while the sync manager runs and hands
 * control to the UI thread, which copies each scale's status into the scales table. Settings
 * changes that alter the database connection call Shutdown with RestartApplication set, so Main
 * launches a new process after Run returns.
 */
namespace QuaneRen.MP2003.ScaleManager
{
	using System;
	using System.IO;
	using System.Data;
    using System.Drawing;
    using System.Diagnostics;
    using System.Threading;
    using System.Collections;
	using System.ComponentModel;
    using System.Windows.Forms;
    using System.Data.SqlClient;

	using QuaneRen.Globals;
	using QuaneRen.Globals.Forms;
	using QuaneRen.MP2003;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.Globals.DataGridStyles;
	using QuaneRen.MP2003.ScaleManager.Globals;
	using QuaneRen.MP2003.SyncService.ScalesSyncManager;

    public partial class MainForm : Form
    {
		#region Основная программа

        	/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
        static void Main()
        {
            // The mutex is created with ownership requested, and createdNew reports whether this
            // process got it. The finally block releases and closes the mutex only in that case.
            Mutex appRestartMutex = null;
			MainForm form = null;
			bool createdNew = false;

            string fpath = Application.StartupPath;
            // The separator is added only when StartupPath does not already end with one, so the
            // file name is never joined with a doubled separator.
            if(!fpath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                fpath += Path.DirectorySeparatorChar;
            fpath += "ScaleManager.xml";
            try
            {
				// A named mutex is shared between processes. A second launch therefore sees
				// createdNew as false, shows a warning and returns without creating a form.
				appRestartMutex = new Mutex(true, "D3F8AC68-FE9A-41fc-8C70-E39FAADB3425", out createdNew);
				if (!createdNew)
				{
					MPMessage.ShowWarning(CultureStrings.ScaleMgrAlreadyRunning);
					return ;
				}
                try
                {
                    // Settings must load before the form exists. If loading throws, the error is
                    // shown and Main returns without running the message loop.
                    FileSettings.Init(fpath);
                }
                catch(Exception x)
                {
                    MPMessage.ShowErrorEx(CultureStrings.ErrParamInit, x);
                    return ;
                }
                try
                {
                    // The handler is attached before Application.Run, so unhandled exceptions on
                    // the UI thread go to AppThreadException instead of the catch blocks below.
                    Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(AppThreadException);
                    form = new MainForm();
                    Application.Run(form);
                }
                catch(AppExitException)
                {
                    // Приложение закрыто пользователем
                }
                catch(Exception x)
                {
                    // Only unexpected exceptions are logged here. An AppExitException is treated
                    // as a normal exit and skips both the log entry and the message.
                    Log.Write(x, null);
                    MPMessage.ShowErrorEx(CultureStrings.UnknownError, x);
                    return ;
                }
            }
            finally
            {
                // A second instance never acquired the mutex, and calling ReleaseMutex on a mutex
                // the thread does not own throws, so release is guarded by createdNew.
                if (createdNew)
                {
					appRestartMutex.ReleaseMutex();
					appRestartMutex.Close();
                }
            }

            // The restart runs after the mutex has been released, so the new process can acquire
            // it. The form is null when startup failed before it was created.
            if(form != null && form.RestartApplication)
            {
                Process newProcess = null;
                try
                {
                    ProcessStartInfo st = new ProcessStartInfo();
                    // The path is built from the startup folder and the AppDomain friendly name,
                    // which for the default domain is the executable's file name.
                    st.FileName = Application.StartupPath + Path.DirectorySeparatorChar + AppDomain.CurrentDomain.FriendlyName;
                    newProcess = Process.Start(st);
                }
                finally
                {
                    // Close frees only this process's handle to the Process object. The started
                    // program keeps running.
                    if(newProcess != null)
                        newProcess.Close();
                }
            }
        }

        /// <summary>
        /// Shows the exception and returns, which lets the message loop continue after an unhandled
        /// UI-thread error.
        /// </summary>
        public static void AppThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            MPMessage.ShowErrorEx(CultureStrings.ScaleMgrUnknownError, e.Exception);
        }


        
		#region Обмен между клиентами и сервером

        /// <summary>
        /// AutoGenerateColumns is turned off and the columns are cleared first, so the grid shows
        /// only these eight columns even when called more than once. Each column binds through
        /// DataPropertyName to the table field that shares its Name.
        /// </summary>
        private void CreateScaleListColumns()
        {
            ctlScalesList.Columns.Clear();
            ctlScalesList.AutoGenerateColumns = false;

            colScaleName.HeaderText = CultureStrings.ScaleNameFld;
            colScaleName.ReadOnly = true;
            colScaleName.Width = 250;
            colScaleName.Name = SyncConst.Scale.ScaleName;
            colScaleName.DataPropertyName = SyncConst.Scale.ScaleName;                

            colScaleFriendlyName.HeaderText = CultureStrings.ModelNameFld;
            colScaleFriendlyName.ReadOnly = true;
            colScaleFriendlyName.Width = 150;
            colScaleFriendlyName.Name = SyncConst.Scale.ScaleFriendlyName;
            colScaleFriendlyName.DataPropertyName = SyncConst.Scale.ScaleFriendlyName;

            colScaleInfo.HeaderText = CultureStrings.MessageFld;
            colScaleInfo.ReadOnly = true;
            colScaleInfo.Width = 300;
            colScaleInfo.Name = SyncConst.Scale.ScaleInfo;
            colScaleInfo.DataPropertyName = SyncConst.Scale.ScaleInfo;

            colScaleError.HeaderText = CultureStrings.ErrorFld;
            colScaleError.ReadOnly = true;
            colScaleError.Width = 200;
            colScaleError.Name = SyncConst.Scale.ScaleError;
            colScaleError.DataPropertyName = SyncConst.Scale.ScaleError;                        

            colScaleActive.HeaderText = CultureStrings.StateFld;
            colScaleActive.ReadOnly = true;
            colScaleActive.Width = 70;
            colScaleActive.Name = SyncConst.Scale.IsActive;
            colScaleActive.DataPropertyName = SyncConst.Scale.IsActive;            

            colScaleParam.HeaderText = CultureStrings.ParamFld;
            colScaleParam.ReadOnly = true;
            colScaleParam.Width = 170;
            // The parameter column displays the port number field, not a general parameter string.
            colScaleParam.Name = SyncConst.Scale.PortNumber;
            colScaleParam.DataPropertyName = SyncConst.Scale.PortNumber;            

            colScaleSDeptName.HeaderText = CultureStrings.DepartFld;
            colScaleSDeptName.ReadOnly = true;
            colScaleSDeptName.Width = 200;
            // This column binds to a department field from SyncConst.ScaleSDept, so the bound
            // scales table must carry that field alongside the scale fields.
            colScaleSDeptName.Name = SyncConst.ScaleSDept.SDeptName;
            colScaleSDeptName.DataPropertyName = SyncConst.ScaleSDept.SDeptName;

            colScaleLastSyncTime.HeaderText = CultureStrings.LastSyncTimeFld;
            colScaleLastSyncTime.ReadOnly = true;
            colScaleLastSyncTime.Width = 200;
            colScaleLastSyncTime.Name = SyncConst.Scale.LastSyncTime;
            colScaleLastSyncTime.DataPropertyName = SyncConst.Scale.LastSyncTime;

            // The order of these Add calls decides the display order, which differs from the order
            // of configuration above. Department comes before model name, and the port column
            // comes next to last.
            ctlScalesList.Columns.Add(colScaleName);                        
            ctlScalesList.Columns.Add(colScaleInfo);            
            ctlScalesList.Columns.Add(colScaleError);            
            ctlScalesList.Columns.Add(colScaleActive);                        
            ctlScalesList.Columns.Add(colScaleSDeptName);
            ctlScalesList.Columns.Add(colScaleFriendlyName);                                                
            ctlScalesList.Columns.Add(colScaleParam);                                    
            ctlScalesList.Columns.Add(colScaleLastSyncTime);            
        }                

		#endregion Обмен между клиентами и сервером


        #region Логирование
        
        /// <summary>
        /// The table style is cleared before the date and text columns are added, so calling this
        /// again does not duplicate columns. Both columns use the same background callback for the
        /// sync log, and the grid is resized afterwards.
        /// </summary>
        private void InitSyncLogGridStyle()
        {
            dataGridTableStyleSync.GridColumnStyles.Clear();

			LogSyncTextBoxColumn dtbcDate = new LogSyncTextBoxColumn();
			ColoredTextBoxColumn tbcLogItem = new ColoredTextBoxColumn();

			// An empty format with no FormatInfo shows the value as stored. The table keeps
			// EventTime as a string in any case.
			dtbcDate.Format = "";
			dtbcDate.FormatInfo = null;
			dtbcDate.HeaderText = CultureStrings.DateTimeColumnName;
			dtbcDate.MappingName = SyncConst.SysLog.EventTime;
			dtbcDate.Width = 115;
			dtbcDate.ShowSelect = true;
            dtbcDate.NeedBackground += new ColoredTextBoxColumn.NeedBackgroundEventHandler(OnGridNeedBackroundForSyncLog);

			tbcLogItem.Format = "";
			tbcLogItem.FormatInfo = null;
			tbcLogItem.HeaderText = CultureStrings.DescrColumnName;
			tbcLogItem.MappingName = SyncConst.SysLog.EventData;
			tbcLogItem.Width = 400;
			tbcLogItem.ShowSelect = true;
			tbcLogItem.NeedBackground += new ColoredTextBoxColumn.NeedBackgroundEventHandler(OnGridNeedBackroundForSyncLog);

			dataGridTableStyleSync.GridColumnStyles.AddRange(
                new DataGridColumnStyle[] {	dtbcDate, tbcLogItem });

			LogSyncGridResize();
		}
        
        /// <summary>
        /// This is the same two-column layout as the sync log, but both columns take their
        /// background from the pump log callback.
        /// </summary>
        private void InitPumpLogGridStyle()
        {
            dataGridTableStylePump.GridColumnStyles.Clear();

			LogSyncTextBoxColumn dtbcDate = new LogSyncTextBoxColumn();
			ColoredTextBoxColumn tbcLogItem = new ColoredTextBoxColumn();

			dtbcDate.Format = "";
			dtbcDate.FormatInfo = null;
			dtbcDate.HeaderText = CultureStrings.DateTimeColumnName;
			dtbcDate.MappingName = SyncConst.SysLog.EventTime;
			dtbcDate.Width = 115;
			dtbcDate.ShowSelect = true;
			dtbcDate.NeedBackground += new ColoredTextBoxColumn.NeedBackgroundEventHandler(OnGridNeedBackroundForPumpLog);

			tbcLogItem.Format = "";
			tbcLogItem.FormatInfo = null;
			tbcLogItem.HeaderText = CultureStrings.DescrColumnName;
			tbcLogItem.MappingName = SyncConst.SysLog.EventData;
			tbcLogItem.Width = 400;
			tbcLogItem.ShowSelect = true;
			tbcLogItem.NeedBackground += new ColoredTextBoxColumn.NeedBackgroundEventHandler(OnGridNeedBackroundForPumpLog);

			dataGridTableStylePump.GridColumnStyles.AddRange(
                new DataGridColumnStyle[] { dtbcDate, tbcLogItem });

			LogPumpGridResize();
		}

        /// <summary>
        /// This is the same two-column layout again, tied to the scale manager log callback and its
        /// own resize.
        /// </summary>
        private void InitScaleMgrLogGridStyle()
        {
            dataGridTableStyleScaleMgr.GridColumnStyles.Clear();

			LogSyncTextBoxColumn dtbcDate = new LogSyncTextBoxColumn();
			ColoredTextBoxColumn tbcLogItem = new ColoredTextBoxColumn();

			dtbcDate.Format = "";
			dtbcDate.FormatInfo = null;
			dtbcDate.HeaderText = CultureStrings.DateTimeColumnName;
			dtbcDate.MappingName = SyncConst.SysLog.EventTime;
			dtbcDate.Width = 115;
			dtbcDate.ShowSelect = true;
            dtbcDate.NeedBackground += new ColoredTextBoxColumn.NeedBackgroundEventHandler(OnGridNeedBackroundForScaleMgrLog);

			tbcLogItem.Format = "";
			tbcLogItem.FormatInfo = null;
			tbcLogItem.HeaderText = CultureStrings.DescrColumnName;
            tbcLogItem.MappingName = SyncConst.SysLog.EventData;
			tbcLogItem.Width = 400;
			tbcLogItem.ShowSelect = true;
			tbcLogItem.NeedBackground += new ColoredTextBoxColumn.NeedBackgroundEventHandler(OnGridNeedBackroundForScaleMgrLog);

			dataGridTableStyleScaleMgr.GridColumnStyles.AddRange(
                new DataGridColumnStyle[] { dtbcDate, tbcLogItem });

			LogScaleMgrGridResize();
		}

        /// <summary>
        /// Creates a new table on each call and binds it to the grid, which drops any rows shown
        /// earlier. The style maps only EventTime and EventData, so EventCode and Seq are kept in
        /// the table without being shown.
        /// </summary>
        private void PrepareSyncReport()
        {
			tblSyncLog = new DataTable(SyncConst.SysLog.TableName);

            tblSyncLog.Columns.Add(SyncConst.SysLog.EventTime, typeof(string));            
            tblSyncLog.Columns.Add(SyncConst.SysLog.EventCode, typeof(int));
            tblSyncLog.Columns.Add(SyncConst.SysLog.EventData, typeof(string));
            tblSyncLog.Columns.Add(SyncConst.SysLog.Seq, typeof(string));            

			ctlSyncLog.DataSource = tblSyncLog;
        }

		/// <summary>
		/// The pump log table has the same four fields as the sync log table, but it is a separate
		/// object bound only to the pump grid.
		/// </summary>
		private void PreparePumpReport()
        {
			tblPumpLog = new DataTable(SyncConst.SysLog.TableName);

            tblPumpLog.Columns.Add(SyncConst.SysLog.EventTime, typeof(string));            
            tblPumpLog.Columns.Add(SyncConst.SysLog.EventCode, typeof(int));
            tblPumpLog.Columns.Add(SyncConst.SysLog.EventData, typeof(string));
            tblPumpLog.Columns.Add(SyncConst.SysLog.Seq, typeof(string));           

			ctlPumpLog.DataSource = tblPumpLog;
        }

        /// <summary>
        /// The scale manager log table has the same layout and is bound to its own grid.
        /// </summary>
        private void PrepareScaleMgrReport()
        {
			tblScaleMgrLog = new DataTable(SyncConst.SysLog.TableName);

            tblScaleMgrLog.Columns.Add(SyncConst.SysLog.EventTime, typeof(string));            
            tblScaleMgrLog.Columns.Add(SyncConst.SysLog.EventCode, typeof(int));
            tblScaleMgrLog.Columns.Add(SyncConst.SysLog.EventData, typeof(string));
            tblScaleMgrLog.Columns.Add(SyncConst.SysLog.Seq, typeof(string));          

			ctlScaleMgrLog.DataSource = tblScaleMgrLog;
        }                

		#endregion Логирование


        #region Обработчики основного меню

        /// <summary>
        /// Tab indexes 0 to 3 are fixed here and in the three handlers below, so reordering the tab
        /// pages requires changing these numbers too.
        /// </summary>
        private void menuScalesList_Click(object sender, System.EventArgs e)
        {
            tabControlMain.SelectedIndex = 0;
        }

		private void menuDataSyncLog_Click(object sender, System.EventArgs e)
		{
			tabControlMain.SelectedIndex = 1;
		}

		private void menuDataPumpLog_Click(object sender, System.EventArgs e)
		{
			tabControlMain.SelectedIndex = 2;
		}

        private void menuScaleMgrLog_Click(object sender, System.EventArgs e)
        {
            tabControlMain.SelectedIndex = 3;
        }

		private void menuUpdateCurLog_Click(object sender, System.EventArgs e)
		{
			RefreshLog();
		}

        private void menuAbout_Click(object sender, System.EventArgs e)
        {
            OnAbout();
        }

        /// <summary>
        /// Errors from loading or running the license form are logged with the scale manager error
        /// code and shown. They are not passed on.
        /// </summary>
        private void menuLicense_Click(object sender, System.EventArgs e)
        {
			try
			{
				LicManagerExForm licForm = new LicManagerExForm();
				licForm.Execute();
			}
			catch (Exception x)
			{
				Log.Write(x, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.UnknownError));
				MPMessage.ShowErrorEx(CultureStrings.LicManagerLoadError, x);
			}
        }
        
        private void OnSettings()
        {
            // Settings cannot be opened while the sync manager is running. In that case the menu
            // command does nothing.
            if (syncManager.IsRunning) return;

			try
			{
                // The current connection values are copied from mpSettings before the dialog
                // opens, so they can later be compared with what the connection dialog writes to
                // the file.
                DBType dbType = mpSettings.LocalDBType;
                string dbName = mpSettings.LocalDBServerLocation;
                string dbDataBase = mpSettings.LocalDBName;
                string dbLogin = mpSettings.LocalDBLogin;
                string dbPwd = mpSettings.LocalDBPassword;
                ushort dbWaitConnect = mpSettings.LocalDBWaitConnect;

                // Вызываем форму настройки
                SettingsForm dlg = new SettingsForm();
                DialogResult dialogResult;

				// The settings dialog repeats until it returns OK. Cancel leaves without a
				// restart, Retry opens the database connection dialog, and any other result shows
				// the settings dialog again.
				do
				{
					dialogResult = dlg.Execute(mpSettings);
					if(dialogResult == System.Windows.Forms.DialogResult.Cancel)
					{
						ClearLastLogMessage();
						return ;
					}

					if(dialogResult == System.Windows.Forms.DialogResult.Retry)
					{
						// This inner loop repeats only after an exception. Each successful branch
						// ends in break or return.
						while(true)
						{
							try
							{
								if(SelectLocalDB())
								{
									// SelectLocalDB has just written the chosen connection to the
									// file. If any of the five fields now differs from the
									// snapshot, the app must restart to reconnect. The wait value
									// is not part of this comparison.
									if(dbType.ToString() != FileSettings.GetString(DBConst.dbType) ||
                                       dbName   != FileSettings.GetString(DBConst.srvLocation) ||
									   dbDataBase != FileSettings.GetString(DBConst.dbName) ||
									   dbLogin != FileSettings.GetString(DBConst.login) ||
									   dbPwd != FileSettings.GetString(DBConst.psw))
									{
										MPMessage.ShowInfo(CultureStrings.NeedReboot);
										RestartApplication = true;
										Shutdown();
										return ;
									}
									else
									{
										// Nothing in the connection changed, so only the
										// wait-before-connect value is written back from the
										// snapshot before returning to the settings dialog.
										FileSettings.SetParameter(DBConst.waitBeforeConnect, dbWaitConnect.ToString());
										break;
									}
								}
                                else
                                {
                                    // The connection dialog was cancelled, so the snapshot from
                                    // mpSettings is written into the file and the file again
                                    // matches the settings in memory.
                                    FileSettings.SetParameter(DBConst.dbType, dbType.ToString());
                                    FileSettings.SetParameter(DBConst.srvLocation, dbName);
                                    FileSettings.SetParameter(DBConst.dbName, dbDataBase);
                                    FileSettings.SetParameter(DBConst.login, dbLogin);
                                    FileSettings.SetParameter(DBConst.psw, dbPwd, true);
                                    break;
                                }
							}
							catch(MPDbException x)
							{
								MPMessage.ShowErrorEx(CultureStrings.DBError2, x);
							}
							catch(Exception x)
							{
								Log.Write(x, this);
								MPMessage.ShowErrorEx(CultureStrings.UnknownError, x);
							}
						}
					}
				}while(dialogResult != System.Windows.Forms.DialogResult.OK);

                // Reaching this line means the settings dialog returned OK, and any accepted
                // settings change ends in a restart.
                MPMessage.ShowInfo(CultureStrings.NeedReboot2);
				RestartApplication = true;
				Shutdown();
			}
			catch(Exception x)
			{
				Log.Write(x, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.UnknownError));
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, x);
			}
		}
        
		private void OnExit()
		{
			// The form is disabled to block further input while it closes. The flag is set before
			// Close, so it is already true when the close events run.
			this.Enabled = false;
			appClosedByUser = true;
            Close();
        }

		#endregion Обработчики основного меню


        #region Обработчики меню настройки

        private void menuSettings_Click(object sender, System.EventArgs e)
        {
            OnSettings();
        }

        #endregion Обработчики меню настройки


        private void menuExit_Click(object sender, System.EventArgs e)
        {
            OnExit();
        }

        /// <summary>
        /// Returns true only when the user accepts the connection dialog. Missing file keys fall
        /// back to built-in defaults. Enum.Parse ignores case, and it throws on an unknown stored
        /// type, which the retry loop in OnSettings catches.
        /// </summary>
        private bool SelectLocalDB()
        {
            // The wait value is read before the dialog and written back unchanged on OK, so the
            // connection dialog never alters it. Its default is 0.
            int waitBeforeConnect = FileSettings.GetInt(DBConst.waitBeforeConnect, 0);
            DBConnectionForm dbcf = new DBConnectionForm();

            DBParam param = new DBParam();
            param.DBType = (DBType)Enum.Parse(typeof(DBType), FileSettings.GetString(DBConst.dbType, DBType.MSSQL.ToString()), true);
            param.ServerLocation = FileSettings.GetString(DBConst.srvLocation, "127.0.0.1");
            param.DBName = FileSettings.GetString(DBConst.dbName, "ScaleManager");
            param.Login = FileSettings.GetString(DBConst.login,  "sa");
            param.Password = FileSettings.GetString(DBConst.psw, "");

            // Cancel returns false and writes nothing to the file.
            if (dbcf.Execute(param) == DialogResult.Cancel)
            {
                return false;
            }
            else
            {
                // On OK, all five connection fields and the wait value are written. OnSettings
                // then compares the file against its snapshot.
                FileSettings.SetParameter(DBConst.dbType, dbcf.DBParam.DBType.ToString());
                FileSettings.SetParameter(DBConst.srvLocation, dbcf.DBParam.ServerLocation);
                FileSettings.SetParameter(DBConst.dbName, dbcf.DBParam.DBName);
                FileSettings.SetParameter(DBConst.login, dbcf.DBParam.Login);
                FileSettings.SetParameter(DBConst.psw, dbcf.DBParam.Password, true);
                FileSettings.SetParameter(DBConst.waitBeforeConnect, waitBeforeConnect.ToString());

                return true;
            }
        }

        /// <summary>
        /// Выключает приложение
        /// </summary>
        private void Shutdown()
        {
			// The reboot is written to the log file with the DBReboot code before the form closes.
			// The new process itself is started by Main once Run returns, and only if the caller
			// has set RestartApplication.
			Log.Write(CultureStrings.Rebooting, Log.MessageType.LogInFile, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.DBReboot));
			closedByDbChange = true;
            this.Enabled = false;
            Close();
        }
        
        /// <summary>
        /// создаем массив иконок
        /// также делаем прозрачным белый фон иконки
        /// иначе он отображается на белом (стандартном) фоне трея
        /// </summary>
        private void FillIcons()
        {	
            // Each image becomes an icon with white made transparent. The list order must match
            // GetScaleMgrIcon: index 0 is started, 1 is stopped and 2 is error.
            trayIcons = new Icon[trayImageList.Images.Count];
                
            for (int i = 0; i < trayImageList.Images.Count; i++)
            {                    
                Bitmap bm = (Bitmap)trayImageList.Images[i];
                bm.MakeTransparent(Color.White);
                trayIcons[i] = Icon.FromHandle(bm.GetHicon());                    
            }
        }
        
        /// <summary>
        /// Возвращает иконку в соответствии с состоянием системы
        /// </summary>
        private Icon GetScaleMgrIcon(ScaleMgrIcon icoType)
        {
            // A state outside the three handled cases keeps index 0 and gets the started icon.
            byte icoArrIndex = 0;
		    switch (icoType)
		    {
			    case ScaleMgrIcon.icoStarted:				    
				    icoArrIndex = 0;
				    break;

			    case ScaleMgrIcon.icoStopped:				    
				    icoArrIndex = 1;
				    break;

			    case ScaleMgrIcon.icoErr:				    
				    icoArrIndex = 2;
				    break;                
		    }
		    
            return trayIcons[icoArrIndex];
        }                
        
        /// <summary>
        /// Возвращает картинку в соответствии с состоянием системы для вывода в панельку в главном окне
        /// </summary>        
        private Image GetScaleMgrImage(ScaleMgrIcon icoType)
        {
            // Uses the same mapping into infoImageList, so that list must keep the same order as
            // the tray image list.
            byte icoArrIndex = 0;
		    switch (icoType)
		    {
			    case ScaleMgrIcon.icoStarted:				    
				    icoArrIndex = 0;
				    break;

			    case ScaleMgrIcon.icoStopped:				    
				    icoArrIndex = 1;
				    break;

			    case ScaleMgrIcon.icoErr:				    
				    icoArrIndex = 2;
				    break;                
		    }
		    
            return infoImageList.Images[icoArrIndex];
        }
        
        private void UpdateCaption()
        {
            // For example, a trademark "X", system name "Store" and id 12 give the caption "X
            // Store (id:12)".
            this.Text = string.Format("{0} {1} (id:{2})",
                AppInfo.CaptionTrademark, mpSettings.LocalSystemName, mpSettings.LocalSystemID);
        }

        private void ClearLastLogMessage()
        {
            // The error list is emptied, and then the icons are reset to the running or stopped
            // image with no tooltip, so any error image that was shown is replaced. The lock on
            // statusIcon serializes this with other code that locks the same object.
            NotifyService.ClearErrorList();
            lock (statusIcon)
            {
                    if (syncManager.IsRunning)
                    {
                        notifyIconMain.Icon = GetScaleMgrIcon(ScaleMgrIcon.icoStarted);
                        statusIcon.Image = GetScaleMgrImage(ScaleMgrIcon.icoStarted);
                    }
                    else
                    {
                        notifyIconMain.Icon = GetScaleMgrIcon(ScaleMgrIcon.icoStopped);
                        statusIcon.Image = GetScaleMgrImage(ScaleMgrIcon.icoStopped);
                    }

                logInfoToolTip.SetToolTip(statusIcon, "");
            }
        }
        
        private void statusIcon_DoubleClick(object sender, EventArgs e)
        {
            ClearLastLogMessage();
        }

        private void UpdateLogWriters()
        {
            // The writer list is cleared first, so rebuilding it after a settings change does not
            // add duplicate writers.
            Log.ClearWritersList();

            // The file writer is limited by the configured byte size and keeps entries for the
            // configured number of days.
            FileLog logFile = new FileLog(mpSettings.FileLogSizeInBytes);
            logFile.LogSavePeriodDays = mpSettings.LogPeriod;
            Log.AddWriterToList(logFile);

            Log.AddWriterToList(new QuaneRen.MP2003.MPLog.MPDatabaseLog());

            // SendMail is read under a lock on mpSettings, shared with any other code that locks
            // that object. The mail writer is added only when mailing is enabled.
            lock (mpSettings)
            {
                // Если разрешено посылать сообщения по почте об ошибках
                if (mpSettings.SendMail)
                    Log.AddWriterToList(new MailErrorMessenger());
            }

        }
        
        private void UpdateLogParam()
        {
            // Publishes a fresh log context to the static holder, so later log entries carry the
            // current system and sale area ids.
            MPLogInfoHolder.LogParam = GetLogParam();
        }
        
		private MPLogInfo GetLogParam()
		{
			// Cashier and event code start at zero. Only the system id, sale area and system type
			// come from settings.
			MPLogInfo logParam = new MPLogInfo();

			logParam.SystemID = mpSettings.LocalSystemID;
            logParam.SAreaID = mpSettings.PrimarySaleAreaID;
			logParam.CashierID = 0;
            logParam.EventCode = 0;
			logParam.SysType = MPSettings.LocalSystemType;

			return logParam;
		}

        /// <summary>
        /// Обновление информации о точках по запросу клиента
        /// </summary>
		private void ClientsListUpdater()
		{
			// This loop runs off the UI thread. It sleeps first and then checks the sync manager,
			// so it exits within about 1.5 seconds of the manager stopping.
			while(true)
			{
                try
                {
                    Thread.Sleep(1500);
                    lock (syncManager)
                    {
                        if (syncManager.IsRunning == false) break;
                    }
                    ClientsListUpdateMessage clu = new ClientsListUpdateMessage(OnClientsListUpdate);
                    // Invoke runs OnClientsListUpdate on the UI thread, where the bound scales
                    // table lives. Invoke waits for it to finish, so two updates never overlap.
                    this.Invoke(clu);
                }
                catch (ThreadAbortException)
                {
					// Выполнение нити прервано.
					break;
                }
                catch (Exception x)
                {
                    // Any other exception is logged and the loop continues with the next sleep.
                    Log.Write(x, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.UnknownError));
                }
			}
		}

        /// <summary>
        /// Информация точек
        /// </summary>
        private void OnClientsListUpdate()
        {
            try
            {
                Hashtable scalesInfo = null;
                // The scale info is fetched under the syncManager lock, the same object the worker
                // loop locks to check IsRunning.
                lock (syncManager)
                {
                    scalesInfo = syncManager.GetScaleInfo();
                }

                foreach (DictionaryEntry dctMain in scalesInfo)
                {
                    ScaleInfo scInfo = (ScaleInfo)dctMain.Value;

                    // The filter text looks like "field=7", where the field name comes from
                    // SyncConst and 7 is the scale id. It finds the table row for the scale.
                    string sFindPumpCommand = string.Format("{0}={1}", SyncConst.Scale.ScaleID, scInfo.scaleID);
                    DataRow[] foundRows = tblScales.Select(sFindPumpCommand);
                    // A scale that has no row in the table is logged to the file and skipped. The
                    // other scales are still updated.
                    if (foundRows.Length == 0)
                    {
                        string msg = String.Format(CultureStrings.ScalesNotFoundInTable);
                        QuaneRen.Globals.Log.Write(msg, QuaneRen.Globals.Log.MessageType.LogInFile);

                        continue;
                    }

                    // A message is cut to the column's MaxLength. For example, with a limit of
                    // 200, a 250-character error keeps its first 200 characters, and a message of
                    // exactly 200 goes through Substring unchanged.
                    int colErrorMaxLength = tblScales.Columns[SyncConst.Scale.ScaleError].MaxLength;
                    int colInfofMaxLength = tblScales.Columns[SyncConst.Scale.ScaleInfo].MaxLength;
                    DataRow drScales = foundRows[0];
                    // BeginEdit and EndEdit group the four field changes into a single row edit.
                    drScales.BeginEdit();

                    drScales[SyncConst.Scale.ErrorNum] = scInfo.errorNum;
                    if (scInfo.errorMsg.Length < colErrorMaxLength)
                        drScales[SyncConst.Scale.ScaleError] = scInfo.errorMsg;
                    else
                        drScales[SyncConst.Scale.ScaleError] = scInfo.errorMsg.Substring(0, colErrorMaxLength);
                    if (scInfo.infoMsg.Length < colInfofMaxLength)
                        drScales[SyncConst.Scale.ScaleInfo] = scInfo.infoMsg;
                    else
                        drScales[SyncConst.Scale.ScaleInfo] = scInfo.infoMsg.Substring(0, colInfofMaxLength);
                    drScales[SyncConst.Scale.LastSyncTime] = DateTimeHelper.ToLogDate(scInfo.lastSyncTime);

                    drScales.EndEdit();
                }
            }
            catch (Exception x)
            {
                Log.Write(x, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.UnknownError));
            }
            finally
            {
                // The finally block recomputes department colors, errors and controls even when
                // the table update threw part way through.
                UpdateSDeptColor();
                UpdateScaleError();
                UpdateScaleControls();
            }
        }
		#endregion Основная программа
    }
}
