using System;
using System.IO;
using System.Data;
using System.Threading;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.ScaleManager.Domain;
using QuaneRen.MP2003.SyncService;
using QuaneRen.MP2003.DBManager.Cleaner.Forms;
using QuaneRen.MP2003.ScaleManager.Globals;


namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Центральная форма приложения.
	/// </summary>
	public partial class MainForm : Form
	{
		/// <summary>
		/// Индекс элемента деревьев узлов торговых залов, отображающего ошибочные весы
		/// </summary>
		private static readonly int ErrorScalesNodeIndex = 0;

		/// <summary>
		/// Индекс элемента деревьев узлов торговых залов, отображающего отключенные весы
		/// </summary>
		private static readonly int DisablesScalesNodeIndex = 1;

		/// <summary>
		/// Индекс элемента деревьев узлов торговых залов, отображающего все весы
		/// </summary>
		private static readonly int AllScalesNodeIndex = 2;

		/// <summary>
		/// Запись в дерева узлов торговых залов, используемая для выделения весов отключенных
		/// </summary>
		private static readonly int DisabledScalesSAreaID = -3;

		/// <summary>
		/// Запись в дерева узлов торговых залов, используемая для выделения весов с ошибками
		/// </summary>
		private static readonly int ErrorScalesSAreaID = -2;

		/// <summary>
		/// Запись в дереве узлов торговых залов, отображающая все весы
		/// </summary>
		private static readonly int ZerroSAreaID = 0;


		/// <summary>
		/// Делегат запуска действий по очистке ненужных данных в грид весов.
		/// </summary>
		/// <param name="clearScales">Требуется ли очистка данных о выключенных и красных весах.</param>
		private delegate void StartCleaningMessage(bool clearScales);

		/// <summary>
		/// Типы иконок, представляющих состоняния Менеджера весов.
		/// В миниатюре Менеджера весов отображаются по очереди:
		/// пока не запущена синхронизация - неактивная, после запуска - активная,
		/// при наличии весов с ошибками в течение нескольких секунд - ошибка.
		/// </summary>
		private enum ScaleMgrIcon
		{
			icoStarted = 1,
			icoStopped = 2,
			icoErr = 3
		}

		/// <summary>
		/// Делегат обновления информации о синхронизации в статус-баре
		/// </summary>
		/// <param name="msg">Информация отображаемая пользователю</param>
		private delegate void InfoMessage(string msg);
		/// <summary>
		/// Делегат обновления иконки в тревожной панели
		/// </summary>
		/// <param name="isErrorBlinkStep">
		/// True добавить очередной период для иконки с ошибкой весов
		/// false вернуть обычную иконку</param>
		private delegate void BlinkMessage(bool isErrorBlinkStep);
		/// <summary>
		/// Делегат обновления информации о синхронизации в релевантном окне
		/// </summary>
		/// <param name="args">Аргументы содержащие сообщение синхронизации</param>
		private delegate void AsyncInfoMessage(InfoEventArgs args);
		/// <summary>
		/// Делегат обновления списка клиентов.
		/// </summary>
		private delegate void ClientsListUpdateMessage();
		/// <summary>
		/// Делегат обновления списка торговых отделов.
		/// </summary>
		private delegate void SDeptUpdateMessage();

		/// <summary>
		/// Обработка события импорта весов
		/// </summary>
		private void menuItemScalesImport_Click(object sender, System.EventArgs e)
		{
			if (scalesOpenFileDialog.ShowDialog() != DialogResult.OK) return;

			DataSet ds = new DataSet();
			try
			{
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				// A DTD in the file makes reading fail instead of being processed, and with no
				// resolver no external resource named in the file is fetched.
				readerSettings.DtdProcessing = DtdProcessing.Prohibit;
				readerSettings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(scalesOpenFileDialog.FileName, readerSettings))
				{
					// The file carries its own schema, as written by the export below with
					// WriteSchema, so column types come back as they were saved.
					ds.ReadXml(reader, XmlReadMode.ReadSchema);
				}

				// If the file has no scales table the indexer returns null, and the exception ends
				// in the catch below with nothing written.
				if (ds.Tables[SyncConst.Scale.TableName].Rows.Count == 0)
				{
					MPMessage.ShowWarning(CultureStrings.XmlScalesListEmpty);
					return;
				}

				int dupScalesCount = 0;

				DataTable tblMaster = mpSettings.DBAccessor.GetDirSchema(QuaneRen.MP2003.Globals.SyncConst.Scale.TableName);
				DataTable tblMasterLinks = mpSettings.DBAccessor.GetDirSchema(QuaneRen.MP2003.Globals.SyncConst.ScaleParam.TableName);

				foreach (DataRow tblScalesRow in ds.Tables[SyncConst.Scale.TableName].Rows)
				{
					int scaleID = Convert.ToInt32(tblScalesRow[SyncConst.Scale.ScaleID]);
					int sDeptID = Convert.ToInt32(tblScalesRow[SyncConst.Scale.SDeptID]);

					// A scale whose ID is already in the database is skipped with its parameters
					// and only counted for the closing warning.
					if (Domain.Scale.Exists(mpSettings.DBAccessor, scaleID))
					{
						dupScalesCount++;
						continue;
					}

					bool isSDeptSupported = mpSettings.IsSDeptSupported(sDeptID);

					DataRow tblMasterRow = tblMaster.NewRow();
					// A scale whose department is not supported is still imported, but without a
					// department and marked with a load error.
					if (!isSDeptSupported)
					{
						tblMasterRow[SyncConst.Scale.SDeptID] = DBNull.Value;
						tblMasterRow[SyncConst.Scale.ScaleError] = CultureStrings.SDeptLoadErr;
						tblMasterRow[SyncConst.Scale.ErrorNum] = Domain.Scale.DefaultScaleErrorID;
					}

					// Every column of the database schema must exist in the file's scales table; a
					// missing one throws and aborts the whole import.
					foreach (DataColumn cln in tblMaster.Columns)
					{
						if (String.Compare(cln.ColumnName, SyncConst.Scale.ScaleStatus, true) == 0)
						{
							// Imported scales always start deactivated, whatever status the file
							// holds.
							tblMasterRow[cln] = ScaleStatus.DeActivated;
						}
						else if ((isSDeptSupported)
							|| ((String.Compare(cln.ColumnName, SyncConst.Scale.SDeptID, true) != 0)
							&& (String.Compare(cln.ColumnName, SyncConst.Scale.ScaleError, true) != 0)
							&& (String.Compare(cln.ColumnName, SyncConst.Scale.ErrorNum, true) != 0)))
						{
							tblMasterRow[cln] = tblScalesRow[cln.ColumnName];
						}
					}

					tblMaster.Rows.Add(tblMasterRow);

					// Привязываем параметры к новым весам
					string condition = String.Format("{0}={1}",
						SyncConst.ScaleParam.ScaleID,
						tblMasterRow[SyncConst.Scale.ScaleID]);

					// Only parameter rows of scales actually added are copied, so parameters of
					// skipped duplicates never reach the database.
					DataRow[] rows = ds.Tables[SyncConst.ScaleParam.TableName].Select(condition);
					if (rows.Length == 0)
						continue;

					foreach (DataRow row in rows)
					{
						DataRow tblRow = tblMasterLinks.NewRow();

						foreach (DataColumn dr in tblMasterLinks.Columns)
						{
							tblRow[dr] = row[dr.ColumnName];
						}

						tblMasterLinks.Rows.Add(tblRow);
					}
				}

				// Scales and their parameters are written in one transaction, so a failure in
				// either leaves neither in the database.
				mpSettings.DBAccessor.BeginTransaction();
				mpSettings.DBAccessor.UpdateDir(tblMaster);
				mpSettings.DBAccessor.UpdateDir(tblMasterLinks);
				mpSettings.DBAccessor.EndTransaction(true);

				// Runs only after a successful commit, so the views show exactly what was saved.
				OnDataFullReload();

				if (dupScalesCount == 0)
				{
					MPMessage.ShowInfo(CultureStrings.ScalesImported);
				}
				else
				{
					string msg = String.Format(CultureStrings.ScalesImportedWrn, dupScalesCount);
					MPMessage.ShowWarning(msg);
				}
			}
			catch (Exception ex)
			{
				// Rolls back whatever was written before the failure.
				mpSettings.DBAccessor.EndTransaction(false);

				Log.Write(ex);

				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
				return;
			}
		}

		/// <summary>
		/// Обработка события экспорта весов
		/// </summary>
		private void menuItemScalesExport_Click(object sender, System.EventArgs e)
		{
			DataTable tblMaster = mpSettings.GetDir(SyncConst.Scale.TableName);
			if (tblScales.Rows.Count == 0)
			{
				MPMessage.ShowInfo(CultureStrings.ScaleListEmpty);
				return;
			}

			if (scalesSaveFileDialog.ShowDialog() != DialogResult.OK) return;

			DataTable tblMasterLinks = mpSettings.GetDir(SyncConst.ScaleParam.TableName);

			DataSet ds = new DataSet();
			ds.Tables.Add(tblMaster);
			ds.Tables.Add(tblMasterLinks);

			try
			{
				// The schema is written with the data so the import can read the file back with
				// ReadSchema.
				ds.WriteXml(scalesSaveFileDialog.FileName, XmlWriteMode.WriteSchema);

				MPMessage.ShowInfo(CultureStrings.ScalesExported);
			}
			catch (Exception ex)
			{
				Log.Write(ex);

				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
				return;
			}
		}

		private void OnDataFullReload()
		{
			// The department tree is rebuilt before the scales, and the "all scales" node (ID 0)
			// is selected before the selection-dependent updates run.
			FillSDeptList();
			LoadScalesList();
			ctlSDeptList.SelectedNode = GetSAreaNode(ZerroSAreaID);
			UpdateSelectedSDept();
			UpdateSDeptColor();
			UpdateScaleControls();
		}

		private void menuItemScaleColumns_Click(object sender, System.EventArgs e)
		{
			OnScaleGridParam();
		}

		private void menuItemStart_Click(object sender, System.EventArgs e)
		{
			StartService();
		}

		private void menuItemStop_Click(object sender, System.EventArgs e)
		{
			StopService();
		}

		private void menuItemBeginNewLog_Click(object sender, System.EventArgs e)
		{
			OnNewLog();
		}

		/// <summary>
		/// Перезапускать ли приложение в случае обработки корректного выхода
		/// </summary>
		public bool RestartApplication
		{
			get
			{
				return restartApplication;
			}

			private set
			{
				restartApplication = value;
			}
		}

		/// <summary>
		/// Обработка события нажатия на кнопку блокировки
		/// </summary>
		private void btnLock_Click(object sender, System.EventArgs e)
		{
			OnLock();
		}

		/// <summary>
		/// Обработка события нажатия на пункт меню блокировки
		/// </summary>
		private void menuItemLock_Click(object sender, System.EventArgs e)
		{
			OnLock();
		}

		/// <summary>
		/// Производит блокировку всего приложения
		/// </summary>
		private void OnLock()
		{
			try
			{
				lockForm.Lock(this, AppInfo.GetAppName(MPSettings.LocalSystemType), mpSettings.LockPassword);
			}
			catch (Exception ex)
			{
				Log.Write(ex);
			}
		}

		/// <summary>
		/// Вызывается после окончания блокировки
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnUnlocked(object sender, EventArgs args)
		{
			Activate();
		}

		/// <summary>
		/// Mono drops WM_CLOSE to a disabled form, and exit and restart disable the form before
		/// Close(): the form is enabled again when it is their close.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x0010 && !Enabled && (closedByDbChange || appClosedByUser))
				Enabled = true;
			base.WndProc(ref m);
		}

		/// <summary>
		/// Предотвращает закрытие окна
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The app really closes only when the database changed, the user chose exit, or
			// Windows shuts down; any other close only hides it to the tray.
			if (closedByDbChange || appClosedByUser || (e.CloseReason == CloseReason.WindowsShutDown))
			{
				Log.Write(CultureStrings.ScaleMgrStopping, Log.MessageType.FINISHING, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.ScaleMgrStopping));
				
				// The cleaner is stopped before the sync service, and the notify observer last.
				StopBaseCleaner();
				StopService();

				baseCleaner.Exit();
				StopNotifyObserver();

				Log.Write(CultureStrings.ScaleMgrStopped, Log.MessageType.FINISHING, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.ScaleMgrStopping));
			}
			else
			{
				Minimize();
				// Cancelling keeps the form and the running synchronisation alive.
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Трей: минимизация
		/// </summary>
		private void trayMenuItemMinimize_Click(object sender, System.EventArgs e)
		{
			Minimize();
		}

		/// <summary>
		/// Минимизация
		/// </summary>
		private void Minimize()
		{
			// Hiding first keeps the minimised window out of sight before the state change.
			this.Visible = false;
			this.WindowState = FormWindowState.Minimized;

			UpdateInfoWindowsState();
		}

		/// <summary>
		/// Обработка появления формы. Если не загружени логон, то загружает и проверяет пользователя
		/// </summary>
		private void MainForm_Shown(object sender, EventArgs e)
		{
			// An autorun start skips the login prompt and starts synchronisation straight away,
			// minimised and off the taskbar.
			if (autorunService)
			{
				this.ShowInTaskbar = false;
				this.WindowState = FormWindowState.Minimized;

				logonProceeded = true;
				StartService();

				return;
			}

			PasswordForm pf = new PasswordForm();
			pf.ShowInTaskbar = true; // иначе не работает с минимизированной формой

			DialogResult dr = pf.Execute(CultureStrings.SystemLogin, mpSettings.LockPassword);
			if (dr != DialogResult.OK)
				OnExit();

			logonProceeded = true;
		}

		/// <summary>
		/// Загружает записи системного журнала
		/// </summary>
		private DataTable LoadSysLog(string cond, string orderBy)
		{
			bool tranBegin = false;
			try
			{
				// Reuses a transaction that is already open; only one opened here is ended here.
				if (!mpSettings.DBAccessor.InTransaction()) // Был уже открыт при выполнении запроса
				{
					// ReadUncommitted lets the log be read without waiting on rows locked by other
					// writers.
					mpSettings.DBAccessor.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);
					tranBegin = true;
				}

				return mpSettings.DBAccessor.GetDir(
					QuaneRen.MP2003.Globals.SyncConst.SysLog.TableName, cond, orderBy, "", false);
			}
			finally
			{
				if (tranBegin)
					mpSettings.DBAccessor.EndTransaction(false);
			}
		}

		/// <summary>
		/// Обработка события нажатия на кнопку просмотра данных весов
		/// </summary>
		private void menuItemScalesViewData_Click(object sender, EventArgs e)
		{
			OnScaleViewData();
		}

		/// <summary>
		/// Просмотр данных весов
		/// </summary>
		private void OnScaleViewData()
		{
			try
			{
				// UndefinedID means no scale is selected in the grid.
				if (SelectedScaleID == DomainHelper.UndefinedID)
				{
					MPMessage.ShowInfo(CultureStrings.ScalesNotSelected);
					return;
				}

				ScaleDataForm dataForm = new ScaleDataForm();
				dataForm.Execute(SelectedScaleID, mpSettings.DBAccessor);
			}
			catch (Exception ex)
			{
				Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.ScaleViewData));
				MPMessage.ShowErrorEx(CultureStrings.ScalesCreatingErr, ex);
				return;
			}
		}

		/// <summary>
		/// Просмотр данных весов
		/// </summary>
		private void btnScalesViewData_Click(object sender, EventArgs e)
		{
			OnScaleViewData();
		}
	}
}
