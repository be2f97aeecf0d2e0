using System;
using System.Threading;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Cleaner;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	/// <summary>
	/// Процедура очистки с базы данных
	/// </summary>
	public sealed class DBCleaner
	{
		// таймаут выполнения операций удаления с БД при очистке, сек (2400 сек = 40 мин)
		const int TimeoutToClear = 2400;

		bool isTerminated = false;
		Thread cleanerThread = null;
		RoleType roleType;
		IMPDataBase dataBase;
		ArrayList forceDelDirs;
		int logDaysActual = 1000;
		int salesDaysActual = 1000;
		int postPonedRecDaysActual = 1000;

		#region Скоростные константы числовых ID для записи соответстувующих лог сообщений

		int ErrCommon { get { return LogEventCodes.ErrCommon(roleType); } }
		int WrnCommon { get { return LogEventCodes.WrnCommon(roleType); } }
		int MsgCommon { get { return LogEventCodes.MsgCommon(roleType); } }


		#endregion

		#region Конструктор

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="role">Роль доступа</param>
		public DBCleaner(RoleType role)
		{
			roleType = role;
		}

		#endregion

		#region Методы управления

		/// <summary>
		/// Запускает очистку
		/// </summary>
		/// <param name="logDays">интервал в днях для записей таблиц com_sys_log и data_sync_log
		/// записи, которые старее logDays будут удалены</param>
		/// <param name="salesDays">интервал в днях для записей таблиц прихода и расхода
		/// записи, которые старее salesDays будут удалены</param>		
		/// <param name="sourceBase">База данных</param>
		/// <param name="forceDelDirs">список папок, принудительная очистка от нерелевантных файлов</param>
		public void Start(int logDays,int salesDays,IMPDataBase sourceBase,ArrayList forceDelDirs)
		{
			Start(logDays,salesDays,salesDays,sourceBase,forceDelDirs);
		}
		
		/// <summary>
		/// Запускает очистку
		/// </summary>
		/// <param name="logDays">интервал в днях для записей таблиц com_sys_log и data_sync_log
		/// записи, которые старее logDays будут удалены</param>
		/// <param name="salesDays">интервал в днях для записей таблиц прихода и расхода
		/// записи, которые старее salesDays будут удалены</param>		
		/// <param name="postPonedRec">интервал в днях для записей таблицы rcl_postponed_rec, 
		/// записи, которые старее postPonedRec будут удалены</param>
		/// <param name="sourceBase">База данных</param>
		/// <param name="forceDelDirs">список папок, принудительная очистка от нерелевантных файлов</param>
		public void Start(int logDays,int salesDays,int postPonedRec,IMPDataBase sourceBase,ArrayList forceDelDirs)
		{
			// A second start while the worker thread is alive is refused, so the day limits and
			// database of a running pass are never swapped mid-run.
			if ( cleanerThread != null && cleanerThread.IsAlive )
			{
				Log.Write(CultureStrings.DBCleanerAlreadyRunning, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(ErrCommon));
				throw new MPBaseManagerException();
			}
			
			// These fields are read by the worker thread, so they must be assigned before the
			// thread is started below.
			logDaysActual = logDays;
			salesDaysActual = salesDays;
			postPonedRecDaysActual = postPonedRec;
			dataBase = sourceBase;
			this.forceDelDirs = forceDelDirs;
			
			// The same object is locked for the whole cleaning pass in Execute, so this check
			// waits until any other holder of the lock releases it.
			lock(dataBase)
			{
				if (!dataBase.IsOpened())
				{
					Log.Write(CultureStrings.DBCleanerBaseNotOpen, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(ErrCommon));
					throw new MPBaseManagerException();
				}
			}

			// A Thread object cannot be restarted once it has stopped, so a finished worker is
			// replaced with a new one; an unstarted one is reused.
			if (( cleanerThread == null )||(( cleanerThread.ThreadState & ThreadState.Stopped ) != 0 ))
				cleanerThread = new Thread(new ThreadStart(Execute));
			
			// запускаем новый поток, если это необходимо
			if (( cleanerThread != null )&&( cleanerThread.IsAlive == false ))
			{
				// Background thread, so a running cleanup does not keep the process alive on exit.
				cleanerThread.IsBackground = true;

				// Reset before starting so a stop request from the previous run does not abort the
				// new one at its first check.
				isTerminated = false;
				cleanerThread.Start();
			}
		}

		/// <summary>
		///  Синхронный останов очистки
		/// </summary>
		public void Stop()
		{
			// Stopping when nothing runs is a no-op rather than a Join on a null or finished
			// thread.
			if (!IsRunning) return;

			// The flag is only checked by the cleaners through CheckClearTerminated, so Join waits
			// until the current step reaches such a check.
			isTerminated = true;
			cleanerThread.Join();
		}

		/// <summary>
		/// Асинхронный останов очистки
		/// </summary>
		public void AsyncStop()
		{
			// Returns at once; completion is reported later through BaseCleaningFinished.
			if (!IsRunning) return;
			isTerminated = true;
		}

		
		public bool IsRunning
		{
			get 
			{
				// True only while the worker thread is alive; false before the first Start and
				// after the pass ends.
				if ( cleanerThread == null ) return false;
				if ( !cleanerThread.IsAlive ) return false;

				return true;
			}
		}	 
		
		#endregion

		#region События

		/// <summary>
		/// Событие происходит после завершения очистки
		/// </summary>
		public event BaseCleaningFinishedEventHandler BaseCleaningFinished;

		/// <summary>
		/// Событие происходит при возникновении ошибки при
		/// очистки
		/// </summary>
		public event ErrorBaseCleaningEventHandler ErrorBaseCleaning;

		/// <summary>
		/// Обрабатывается для передачи отладочной информации 
		/// </summary>
		public event InfoBaseCleaningEventHandler InfoBaseCleaning;

		/// <summary>
		/// Обрабатывается для передачи информации для инициализации 
		/// ProgressBar при опроведении различных операций 
		/// </summary>
		public event InitProgressEventHandler InitProgress;

		/// <summary>
		/// Обрабатывается для отображения прогресса 
		/// выполнения текущего этапа через ProgressBar
		/// </summary>
		public event StepProgressEventHandler StepProgress;

		/// <summary>
		/// Обрабатывается для отображения ProgressBar 
		/// </summary>
		public event ShowProgressEventHandler ShowProgress;

		#region Обработчики событий

		/// <summary>
		/// Обработчик отправки сообщения о завершении очистки
		/// </summary>
		private void SendCleaningFinishedMsg()
		{
			// All Send methods raise events on the worker thread, so handlers that touch UI must
			// marshal themselves.
			if (BaseCleaningFinished != null)
				BaseCleaningFinished(this, EventArgs.Empty);
		}

		/// <summary>
		/// Обработчик отправки сообщения об ошибки очитски 
		/// </summary>
		/// <param name="msg">сообщения об ошибки</param>
		private void SendCleaningErrorMsg(string msg)
		{
			if (ErrorBaseCleaning != null)
			{
				CleanerErrorEventArgs e = new CleanerErrorEventArgs(msg);
				ErrorBaseCleaning(this, e);
			}
		}

		/// <summary>
		/// Обработчик отправляет информации о очитске
		/// </summary>
		/// <param name="msg">информационное сообщение</param>
		private void SendCleaningInfoMsg(string msg)
		{
			if (InfoBaseCleaning != null )
			{
				CleanerInfoEventArgs e = new CleanerInfoEventArgs(msg);
				InfoBaseCleaning(this, e);
			}
		}
		
		/// <summary>
		/// Обработчик отправки информации для инициализации 
		/// ProgressBar при очистке 
		/// </summary>
		/// <param name="step">текущий Step</param>
		/// <param name="maxPos">текущий Max</param>
		private void SendInitProgress(int step, int maxPos)
		{
			if (InitProgress != null)
			{
				InitProgressEventArgs e = new InitProgressEventArgs(step, maxPos);
				InitProgress(this, e);
			}
		}

		/// <summary>
		/// Обработчик отправки прогресса текущего этапа при очистке
		/// </summary>
		private void SendStepProgress()
		{
			SendStepProgress(1);
		}

		/// <summary>
		/// Обработчик отправки прогресса текущего этапа при очистке
		/// </summary>
		/// <param name="step">текущий Step</param>
		private void SendStepProgress(int step)
		{
			if (StepProgress != null)
			{
				StepProgressEventArgs e = new StepProgressEventArgs(step);
				StepProgress(this, e);
			}
		}

		/// <summary>
		/// Обработчик посылки сообщения для отображения ProgressBar
		/// </summary>
		/// <param name="show">Отображать ли ProgressBar</param>
		private void SendShowProgress(bool show)
		{
			if (ShowProgress != null)
			{
				ShowProgressEventArgs e = new ShowProgressEventArgs(show);
				ShowProgress(this, e);
			}
		}

		#endregion

		#endregion

		#region Закрытые методы

		/// <summary>
		/// Делает очистку
		/// </summary>
		private void Execute()
		{
			// The database object stays locked for the whole pass, so other code locking it waits
			// until cleaning ends.
			lock(dataBase)
			{
				// A negative timeout is taken as unsupported: the long timeout is then not set and
				// nothing is restored in finally.
				int defaultTimeout = dataBase.GetTimeout();
				
				try
				{
					Log.Write(CultureStrings.DBCleanerStarted, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(MsgCommon));

					// Deletes over large tables can exceed the normal timeout, so it is raised to
					// 40 minutes for the pass and restored afterwards.
					if (defaultTimeout >= 0)
						dataBase.SetTimeout(TimeoutToClear);

					// Each limit is a whole number of days; a limit of 0 gives a cutoff of the
					// current moment.
					TimeSpan logSpanFromToday = new TimeSpan(logDaysActual,0,0,0);
					TimeSpan salesSpanFromToday = new TimeSpan(salesDaysActual,0,0,0);
					TimeSpan postPonedRecSpanFromToday = new TimeSpan(postPonedRecDaysActual,0,0,0);
                    
					// Cutoffs are computed from local time via ticks, e.g. Now minus 30 days keeps
					// the time of day; a limit larger than the ticks since year 1 gives a negative
					// tick count, which DateTime rejects.
					TimeSpan todayTimeSpan = new TimeSpan(DateTime.Now.Ticks);
					
					// Both system logs share one cutoff; sales, bonuses, advances, documents,
					// requests and form results share the sales cutoff.
					DateTime logDateTime = new DateTime((todayTimeSpan - logSpanFromToday).Ticks);
					string logActualTime = DateTimeHelper.ToLogDate(logDateTime);

					DateTime salesDateTime = new DateTime((todayTimeSpan - salesSpanFromToday).Ticks);
					string salesActualTime = DateTimeHelper.ToLogDate(salesDateTime);

					DateTime postponedRecDateTime = new DateTime((todayTimeSpan - postPonedRecSpanFromToday).Ticks);
					string postponedRecActualTime = DateTimeHelper.ToLogDate(postponedRecDateTime);
                    
					// очищаем таблицу
					ClearPostponedRec(postponedRecActualTime);
					// очищаем таблицу
					ClearDataSyncLog(logActualTime);
					// очищаем таблицу
					ClearSysLog(logActualTime);
					
					// очищаем таблицу
					ClearSales(salesActualTime);
					// очистка таблицы
					ClearSalesBonus(salesActualTime);
					// очистка таблицы
					CrearAvansRec(salesActualTime);
	
					// очистка таблицы
					ClearDocuments(salesActualTime);	

					// очищаем таблицу
					ClearRequestRegistry(salesActualTime);

					// очищаем таблицу 
					ClearLocalCompanyRequest(salesActualTime);

					ClearBackRequests(salesActualTime);
					ClearLocalRequests(salesActualTime);
					ClearClntFormResults(salesActualTime);

					// Device activity uses a fixed 14-day cutoff, independent of the configured
					// limits.
					ClearScaleActivity();
					CleardDataServerClientsActivity();
					
					Log.Write(CultureStrings.DBCleanerFinished, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(MsgCommon));
				}
					// завершены очисткой
				catch(ThreadAbortException taEx)
				{
					// Any open transaction is rolled back; an abort caused by a stop request is
					// not reported as an error.
					dataBase.EndTransaction(false);
					if (!isTerminated)
						SendCleaningErrorMsg(taEx.Message);
				}

					// отмена операции
				catch(MPBaseManagerException)
				{
					dataBase.EndTransaction(false);
				}

					// ловим все остальное
				catch(Exception e)
				{
					dataBase.EndTransaction(false);
					Log.Write(e, MPLogInfoHolder.GetLogInfo(ErrCommon));
					SendCleaningErrorMsg(e.Message);
					NotifyService.AddMessage(e);
				}
				finally
				{
					// Restoring the timeout must not block the finished event, so database errors
					// here are ignored.
					try
					{
						if (defaultTimeout >= 0)
							dataBase.SetTimeout(defaultTimeout);
					}
					catch (MPDbException){}

					// Raised on every exit path, including errors and stops.
					SendCleaningFinishedMsg();
				}
			}
		}

		/// <summary>
		/// Очистка таблицы com_sys_log
		/// </summary>
		bool ClearSysLog(string actualTime)
		{
			try
			{
				// Every per-table step catches all its exceptions, including the stop exception
				// from CheckClearTerminated, logs them and returns false, so one failing table
				// does not prevent the following steps; the return value is not used by Execute.
				SysLogCleaner mySysLogCleaner = new SysLogCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));
				mySysLogCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception ex)
			{
				Log.Write(ex, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		/// <summary>
		/// Очистка таблицы rcl_avans_rec
		/// </summary>
		private bool CrearAvansRec(string actualTime)
		{
			try
			{
				AvansRecCleaner myAvansRecCleaner = new AvansRecCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				myAvansRecCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}


		/// <summary>
		/// Очистка таблицы trd_sales
		/// </summary>
		private bool ClearSales(string actualTime)
		{
			try
			{
				SalesCleaner mySalesCleaner = new SalesCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				mySalesCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		/// <summary>
		/// Очистка записей активности клиентов сервера данных старше 14 дней
		/// </summary>
		private bool CleardDataServerClientsActivity()
		{
			try
			{
				// Fixed 14-day cutoff in local time, e.g. records older than Now minus 14 days are
				// removed.
				string actualTime = DateTimeHelper.ToLogDate(DateTime.Now - TimeSpan.FromDays(14));

				DataServerClientsActivityCleaner cleaner = new DataServerClientsActivityCleaner(roleType, dataBase, 
					forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				cleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		/// <summary>
		/// Очистка записей активности весов старше 14 дней
		/// </summary>
		private bool ClearScaleActivity()
		{
			try
			{
				string actualTime = DateTimeHelper.ToLogDate(DateTime.Now - TimeSpan.FromDays(14));

				ScaleActivityCleaner cleaner = new ScaleActivityCleaner(roleType, dataBase, 
					forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				cleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		private bool ClearSalesBonus(string actualTime)
		{
			try
			{
				SalesBonusCleaner mySalesBonusCleaner = new SalesBonusCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				mySalesBonusCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		private bool ClearDocuments(string actualTime)
		{
			try
			{
				DocumentsCleaner myDocumentsCleaner = new DocumentsCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				myDocumentsCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		private bool ClearBackRequests(string actualTime)
		{
			try
			{
				BackRequestsCleaner myBackRequestsCleaner = new BackRequestsCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				myBackRequestsCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		private bool ClearLocalRequests(string actualTime)
		{
			try
			{
				LocalRequestsCleaner myClearLocalRequests = new LocalRequestsCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				myClearLocalRequests.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		private bool ClearClntFormResults(string actualTime)
		{
			try
			{
				ClinetFormResultCleaner myClearClntFormResults = new ClinetFormResultCleaner(roleType, 
					dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				myClearClntFormResults.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		/// <summary>
		/// Очистка таблицы rcl_request_registry
		/// </summary>
		private bool ClearRequestRegistry(string actualTime)
		{
			try
			{
				RequestRegistryCleaner mySalesCleaner = new RequestRegistryCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				mySalesCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		/// <summary>
		/// Очистка таблицы rcl_local_company_request
		/// </summary>
		private bool ClearLocalCompanyRequest(string actualTime)
		{
			try
			{
				LocalCompanyRequestCleaner mySalesCleaner = new LocalCompanyRequestCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				mySalesCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		/// <summary>
		/// Очистка таблицы PostponedRec
		/// </summary>
		private bool ClearPostponedRec(string actualTime)
		{
			try
			{
				PostponedRecCleaner myPostponedRecCleaner = new PostponedRecCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));	
				myPostponedRecCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception e)
			{
				Log.Write(e, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		/// <summary>
		/// Очистка таблицы data_sync_log
		/// </summary>
		bool ClearDataSyncLog(string actualTime)
		{
			try
			{
				DataSyncLogCleaner myDataSyncLogCleaner = new DataSyncLogCleaner(roleType, dataBase, forceDelDirs, new CleanerBase.IsTerminatedHandler(CheckClearTerminated));				
				myDataSyncLogCleaner.ClearRecords(actualTime);
				return true;
			}
			catch(Exception ex)
			{
				Log.Write(ex, Log.MessageType.Info, MPLogInfoHolder.GetLogInfo(ErrCommon));
				return false;
			}
		}

		/// <summary>
		/// Исключение при установке признака останова извне
		/// </summary>
		void CheckClearTerminated()
		{
			// Passed to each cleaner as its termination callback; throwing is how a stop request
			// interrupts a cleaner partway through.
			if(isTerminated)
			{
				string msg = CultureStrings.CleaningAborted;
				Log.Write(msg, Log.MessageType.Critical, MPLogInfoHolder.GetLogInfo(WrnCommon));
				throw new MPBaseManagerException(msg);
			}
		}
		#endregion
	}
}
