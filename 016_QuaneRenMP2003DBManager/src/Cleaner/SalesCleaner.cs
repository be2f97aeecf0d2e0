/*
 * Deletes work days that started before a given time from the database, along with every row
 * recorded under them in WorkDayEnd, ZRep, Sess, SessEnd, Sales, SalesExt and CashIO, and runs
 * only for the Bank, BackOffice and POSClient roles. ClearRecords gets candidate days from
 * SelectWorkDay. For each day it asks WorkDayCanBeDeleted, which calls SessionCanBeDeleted per
 * session, whether any related row still has an update number of 0. If none does, it deletes the
 * dependent rows first and the work day row last. A table in the force-delete list skips both that
 * zero check and the non-zero filter on its delete, so all matching rows go. Progress, log
 * messages and stop checks go through CleanerBase members.
 */
namespace QuaneRen.MP2003.DBManager.Cleaner
{
	using System;
	using System.Data;
	using QuaneRen.Globals;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.DBManager;
	using QuaneRen.MP2003.DataProviders;

	/// <summary>
	/// Sales-table cleaner that holds no fields of its own; role, database, force-delete list and
	/// termination callback all live in CleanerBase.
	/// </summary>
	internal class SalesCleaner:CleanerBase
	{
		/// <summary>
		/// Passes every argument to CleanerBase unchanged.
		/// </summary>
		public SalesCleaner(RoleType role, IMPDataBase dataBase, 
			System.Collections.ArrayList forceDelDirs, CleanerBase.IsTerminatedHandler isTerminatedHandler) :
			base(role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		// другой сетевой юзер в процессе обработки еще не удаленной записи, когда процесс чистки удаляет её, будет брошен exception. При сетевой работе с БАзой данных это решается только выделенным сервером или объединением процессов чистки и процессов обработки в одном клиенте

		public override void ClearRecords(string actualTime)
		{
			// Any other role returns before a single query runs, so nothing is read or deleted.
			if (! (RoleType == RoleType.Bank 
				||	RoleType == RoleType.BackOffice 
				||	RoleType == RoleType.POSClient))
				return;

			// Each flag is read once per run and decides, per table, whether that table's deletes
			// keep the UpdateNumField!=0 filter; SelectWorkDay and the two check methods call
			// IsDirToForceDelete again on their own.
			bool fdWorkDay = IsDirToForceDelete(SyncConst.WorkDay.TableName);
			bool fdWorkDayEnd = IsDirToForceDelete(SyncConst.WorkDayEnd.TableName);
			bool fdZRep = IsDirToForceDelete(SyncConst.ZRep.TableName);
			bool fdCashIO = IsDirToForceDelete(SyncConst.CashIO.TableName);
			bool fdSales = IsDirToForceDelete(SyncConst.Sales.TableName);
			bool fdSalesExt = IsDirToForceDelete(SyncConst.SalesExt.TableName);
			bool fdSess = IsDirToForceDelete(SyncConst.Sess.TableName);
			bool fdSessEnd = IsDirToForceDelete(SyncConst.SessEnd.TableName);

			// Appended to a delete only when its table is not force-deleted, so rows whose update
			// number is 0 survive the delete.
			string additionalFilter = String.Format(" and {0}!=0", SyncConst.UpdateNumField);
			// {0} is QueryParam.ParamsPref and {1} the table; {2} to {4} are three key columns,
			// each compared with a parameter written as the prefix followed by that column name.
			// For example, WorkDayEnd with SAreaID, SystemID and WorkDayID yields a delete on
			// those three parameters, and the three QueryParam objects added afterwards carry the
			// same column names.
			string sqlCommandPrefix = 
@"delete from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}";

			#region Удаление уже получеников обработанных рабочих дней

			SendCleaningInfoMsg(String.Format(CultureStrings.DirReading, SyncConst.WorkDay.TableName));

			// Reading the directory counts as one step out of one; the range is then reset for the
			// work-day loop.
			SendInitProgress(1, 1);
			// Rows hold only SAreaID, SystemID and WorkDayID, the columns SelectWorkDay selects.
			DataTable wDayTable = DataBase.GetDir(SelectWorkDay(actualTime), false);
			SendStepProgress();

			// The range is the work-day count, while SendStepProgress is called once per denied
			// day and once per session handled below.
			SendInitProgress(1, wDayTable.Rows.Count);

			foreach(DataRow wDayRow in wDayTable.Rows)
			{
				string cmdText = "";
				QueryParamCollection paramCol = null;

				// Checked before every work day and, below, before every session, so a stop
				// request is seen between units; the WorkDay row of a day in progress is deleted
				// last, so it stays in place if processing ends early.
				CheckClearTerminated();

				// These three keys identify the day; every check and delete for it is restricted
				// to these values.
				int saID = Convert.ToInt32(wDayRow[SyncConst.WorkDay.SAreaID]);
				int wdID = Convert.ToInt32(wDayRow[SyncConst.WorkDay.WorkDayID]);
				int sysID = Convert.ToInt32(wDayRow[SyncConst.WorkDay.SystemID]);
			
				SendCleaningInfoMsg(CultureStrings.RecVerifyingProcess);

				// Logged before the check, so every candidate day appears in the log whether or
				// not it is then deleted.
				string logMsg = String.Format(CultureStrings.SalesPacketVerifyingProcess, saID,sysID,wdID);
				Log.Write(logMsg, Log.MessageType.Custom, MPLogInfoHolder.GetLogInfo(MsgCommon));

				// One blocking row anywhere in the day skips the whole day, including all of its
				// sessions, with nothing deleted for it.
				if(!WorkDayCanBeDeleted(saID, sysID, wdID))
				{
					Log.Write(CultureStrings.PacketDelDenied, Log.MessageType.Custom, MPLogInfoHolder.GetLogInfo(MsgCommon));
					// A denied day still advances progress by one step.
					SendStepProgress();
					continue;
				}

				//удаление получеников окончания рабочих дней
				cmdText = String.Format(sqlCommandPrefix, QueryParam.ParamsPref, 
					SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SAreaID,
					SyncConst.WorkDayEnd.SystemID, SyncConst.WorkDayEnd.WorkDayID);
				if(!fdWorkDayEnd)
				{
					cmdText += additionalFilter;
				}

				paramCol = new QueryParamCollection();

				paramCol.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SAreaID,
					SyncConst.WorkDayEnd.SAreaID, saID));
				paramCol.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SystemID,
					SyncConst.WorkDayEnd.SystemID, sysID));
				paramCol.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.WorkDayID,
					SyncConst.WorkDayEnd.WorkDayID, wdID));
				ClearDir(new PrepQuery(cmdText, paramCol), true);
				// очистка каталога окончания рабочих дней

				//удаление получеников контрольных лент
				cmdText = String.Format(sqlCommandPrefix, QueryParam.ParamsPref, 
					SyncConst.ZRep.TableName, SyncConst.ZRep.SAreaID,
					SyncConst.ZRep.SystemID, SyncConst.ZRep.WorkDayID);
				if(!fdZRep)
				{
					cmdText += additionalFilter;
				}

				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.ZRep.TableName, SyncConst.ZRep.SAreaID,
					SyncConst.ZRep.SAreaID, saID));
				paramCol.Add(new QueryParam(SyncConst.ZRep.TableName, SyncConst.ZRep.SystemID,
					SyncConst.ZRep.SystemID, sysID));
				paramCol.Add(new QueryParam(SyncConst.ZRep.TableName, SyncConst.ZRep.WorkDayID,
					SyncConst.ZRep.WorkDayID, wdID));
				ClearDir(new PrepQuery(cmdText, paramCol), true);
				// очистка каталога конртольных лент

				
				cmdText = String.Format("select {2} from {1} where {3}={0}{3} and {4}={0}{4} and {5}={0}{5}", 
					QueryParam.ParamsPref, 
					SyncConst.Sess.TableName, // 1
					SyncConst.Sess.SessID, // 2
					SyncConst.Sess.SAreaID, // 3
					SyncConst.Sess.SystemID, // 4
					SyncConst.Sess.WorkDayID);

				// Session IDs for the day are read into memory once, before any session row is
				// deleted, so the loop below walks a fixed list.
				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID,
					SyncConst.Sess.SAreaID, saID));
				paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SystemID,
					SyncConst.Sess.SystemID, sysID));
				paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID,
					SyncConst.Sess.WorkDayID, wdID));
				DataTable sessTable = DataBase.GetDir(new PrepQuery(cmdText, paramCol), false);

				// цикл по результат выборки
				foreach(DataRow  sessRow in  sessTable.Rows)
				{
					CheckClearTerminated();
					// Read as a string here, while SessionCanBeDeleted reads it as an int; here it
					// only ever serves as a parameter value.
					string sessID = Convert.ToString(sessRow[SyncConst.Sess.SessID]);
					
					//удаление получеников кассовых операции
					cmdText = String.Format(sqlCommandPrefix, QueryParam.ParamsPref, 
						SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID,
						SyncConst.CashIO.SessID, SyncConst.CashIO.SystemID);
					// From here on, deletes are keyed on SAreaID, SessID and SystemID instead of
					// the work-day key, using the same three-slot template.
					if(!fdCashIO)
					{
						cmdText += additionalFilter;
					}

					paramCol = new QueryParamCollection();
					paramCol.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID,
						SyncConst.CashIO.SAreaID, saID));
					paramCol.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SystemID,
						SyncConst.CashIO.SystemID, sysID));
					paramCol.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SessID,
						SyncConst.CashIO.SessID, sessID));
					ClearDir(new PrepQuery(cmdText, paramCol), true);
					// очистка каталога кассовых операций сессий

					//удаление получеников расширенной таблицы чеков
					cmdText = String.Format(sqlCommandPrefix, QueryParam.ParamsPref, 
						SyncConst.SalesExt.TableName, SyncConst.SalesExt.SAreaID,
						SyncConst.SalesExt.SessID, SyncConst.SalesExt.SystemID);
					if(!fdSalesExt)
					{
						cmdText += additionalFilter;
					}

					paramCol = new QueryParamCollection();
					paramCol.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.SalesExt.SAreaID,
						SyncConst.SalesExt.SAreaID, saID));
					paramCol.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.SalesExt.SystemID,
						SyncConst.SalesExt.SystemID, sysID));
					paramCol.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.SalesExt.SessID,
						SyncConst.SalesExt.SessID, sessID));
					ClearDir(new PrepQuery(cmdText, paramCol), true);
					// очистка каталога расширенной таблицы чеков сессий

					//удаление получеников таблицы чеков
					cmdText = String.Format(sqlCommandPrefix, QueryParam.ParamsPref, 
						SyncConst.Sales.TableName, SyncConst.Sales.SAreaID,
						SyncConst.Sales.SessID, SyncConst.Sales.SystemID);
					if(!fdSales)
					{
						cmdText += additionalFilter;
					}

					paramCol = new QueryParamCollection();
					paramCol.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SAreaID,
						SyncConst.Sales.SAreaID, saID));
					paramCol.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SystemID,
						SyncConst.Sales.SystemID, sysID));
					paramCol.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SessID,
						SyncConst.Sales.SessID, sessID));
					ClearDir(new PrepQuery(cmdText, paramCol), true);
					// очистка каталога чеков сессий

					//удаление получеников конца сессии
					cmdText = String.Format(sqlCommandPrefix, QueryParam.ParamsPref, 
						SyncConst.SessEnd.TableName, SyncConst.SessEnd.SAreaID,
						SyncConst.SessEnd.SessID, SyncConst.SessEnd.SystemID);
					if(!fdSessEnd)
					{
						cmdText += additionalFilter;
					}

					paramCol = new QueryParamCollection();
					paramCol.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SAreaID,
						SyncConst.SessEnd.SAreaID, saID));
					paramCol.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SystemID,
						SyncConst.SessEnd.SystemID, sysID));
					paramCol.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SessID,
						SyncConst.SessEnd.SessID, sessID));
					ClearDir(new PrepQuery(cmdText, paramCol), true);
					// очистка каталога конца сессий

					//удаление получеников сессии
					cmdText = String.Format(sqlCommandPrefix, QueryParam.ParamsPref, 
						SyncConst.Sess.TableName, SyncConst.Sess.SAreaID,
						SyncConst.Sess.SessID, SyncConst.Sess.SystemID);
					// The Sess row is deleted after the CashIO, SalesExt, Sales and SessEnd rows
					// of the same session, so the session keys are the last to go.
					if(!fdSess)
					{
						cmdText += additionalFilter;
					}

					paramCol = new QueryParamCollection();
					paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID,
						SyncConst.Sess.SAreaID, saID));
					paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SystemID,
						SyncConst.Sess.SystemID, sysID));
					paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SessID,
						SyncConst.Sess.SessID, sessID));
					int effected = ClearDir(new PrepQuery(cmdText, paramCol), true);

					// One progress step per session handled.
					SendStepProgress();
				}
				
				// удаление получеников рабочих дней
				cmdText = String.Format(sqlCommandPrefix, QueryParam.ParamsPref, 
					SyncConst.WorkDay.TableName, SyncConst.WorkDay.SAreaID,
					SyncConst.WorkDay.SystemID, SyncConst.WorkDay.WorkDayID);
				// Runs only after every session of the day has gone through the loop above.
				if(!fdWorkDay)
				{
					cmdText += additionalFilter;
				}

				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.WorkDay.TableName, SyncConst.WorkDay.SAreaID,
					SyncConst.WorkDay.SAreaID, saID));
				paramCol.Add(new QueryParam(SyncConst.WorkDay.TableName, SyncConst.WorkDay.SystemID,
					SyncConst.WorkDay.SystemID, sysID));
				paramCol.Add(new QueryParam(SyncConst.WorkDay.TableName, SyncConst.WorkDay.WorkDayID,
					SyncConst.WorkDay.WorkDayID, wdID));
				ClearDir(new PrepQuery(cmdText, paramCol), true);
				// очистка каталога рабочих дней
			}

			#endregion
		}

		#region  проверка наличия получеников 
		/// <summary>
		/// Returns false on the first checked table with a row for this day whose update-number
		/// field equals 0; force-deleted tables are not queried. The order is ZRep, then
		/// WorkDayEnd, then each session through SessionCanBeDeleted. A day with no sessions and no
		/// such ZRep or WorkDayEnd rows returns true. Example: two ZRep rows with update number 0
		/// give count 2, which is greater than 0, so the result is false and ClearRecords logs
		/// PacketDelDenied and skips the day.
		/// </summary>
		private bool WorkDayCanBeDeleted(int sareaID, int systemID, int workDayID)
		{
			string cmdText = "";
			QueryParamCollection paramCol = new QueryParamCollection();

			// 1 - таблица
			// 2 - фильтр по sareaID
			// 3 - фильтр по wdID
			// 4 - фильтр по systemID
			// 5 - фильтр по номеру обновления
			string cmdTemplate = 
@"select count(*) from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}=0";
			// GetScalar is reached through IMPDbCommandExecuter, so DataBase is cast to it; the
			// explicit cast throws InvalidCastException if the object does not implement that
			// interface.
			IMPDbCommandExecuter dBase = (IMPDbCommandExecuter)DataBase;

			#region  проверка на наличие получеников контрольных лент
			if(!IsDirToForceDelete(SyncConst.ZRep.TableName))
			{
				cmdText = string.Format(cmdTemplate, QueryParam.ParamsPref, 
					SyncConst.ZRep.TableName, SyncConst.ZRep.SAreaID,
					SyncConst.ZRep.WorkDayID, SyncConst.ZRep.SystemID,
					SyncConst.UpdateNumField);

				paramCol = new QueryParamCollection();
				
				paramCol.Add(new QueryParam(SyncConst.ZRep.TableName, SyncConst.ZRep.SAreaID,
					SyncConst.ZRep.SAreaID, sareaID));
				paramCol.Add(new QueryParam(SyncConst.ZRep.TableName, SyncConst.ZRep.SystemID,
					SyncConst.ZRep.SystemID, systemID));
				paramCol.Add(new QueryParam(SyncConst.ZRep.TableName, SyncConst.ZRep.WorkDayID,
					SyncConst.ZRep.WorkDayID, workDayID));

				// count(*) arrives as a scalar; any non-zero count blocks the day.
				if(Convert.ToInt32(dBase.GetScalar(new PrepQuery(cmdText, paramCol))) > 0)
					return false;
			}
			#endregion

			#region проверка на наличие получеников окончания рабочих дней
			if(!IsDirToForceDelete(SyncConst.WorkDayEnd.TableName))
			{
				cmdText = String.Format(cmdTemplate, QueryParam.ParamsPref, 
					SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SAreaID,
					SyncConst.WorkDayEnd.WorkDayID, SyncConst.WorkDayEnd.SystemID,
					SyncConst.UpdateNumField);

				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SAreaID,
					SyncConst.WorkDayEnd.SAreaID, sareaID));
				paramCol.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SystemID,
					SyncConst.WorkDayEnd.SystemID, systemID));
				paramCol.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.WorkDayID,
					SyncConst.WorkDayEnd.WorkDayID, workDayID));

				if(Convert.ToInt32(dBase.GetScalar(new PrepQuery(cmdText, paramCol))) > 0)
					return false;
			}
			#endregion
			
			#region цикл по всем сессиям в рабочем дне
			cmdText = String.Format(
@"select {2} from {1} where {3}={0}{3} and {4}={0}{4} and {5}={0}{5}", 
				QueryParam.ParamsPref, 
				SyncConst.Sess.TableName, // 1
				SyncConst.Sess.SessID, // 2
				SyncConst.Sess.SAreaID, // 3
				SyncConst.Sess.SystemID, // 4
				SyncConst.Sess.WorkDayID); // 5

			paramCol = new QueryParamCollection();
			paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID,
				SyncConst.Sess.SAreaID, sareaID));
			paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SystemID,
				SyncConst.Sess.SystemID, systemID));
			paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID,
				SyncConst.Sess.WorkDayID, workDayID));
			// Sessions are read even when ZRep and WorkDayEnd are force-deleted, since each
			// session is still checked on its own.
			DataTable sessTable = DataBase.GetDir(new PrepQuery(cmdText, paramCol), false);

			// The first blocked session ends the check with false; CheckClearTerminated lets a
			// stop request interrupt a long session list.
			foreach(DataRow sessRow in sessTable.Rows)
			{
				CheckClearTerminated();

				int sessID = Convert.ToInt32(sessRow[SyncConst.Sess.SessID]);
				if(!SessionCanBeDeleted(sareaID, sessID, systemID))
					return false;
			}
			#endregion

			return true;
		}

		/// <summary>
		/// Checks Sess, Sales, SalesExt, CashIO and SessEnd in that order for rows of this session
		/// with update number 0, skipping force-deleted tables, and returns false on the first hit.
		/// If all five tables are force-deleted, no query runs and the result is true.
		/// </summary>
		private bool SessionCanBeDeleted(int sareaID, int sessID, int systemID)
		{
			string cmdText = "";
			QueryParamCollection paramCol = new QueryParamCollection();
			// 1 - таблица
			// 2 - фильтр по sareaID
			// 3 - фильтр по sessID
			// 4 - фильтр по systemID
			// 5 - фильтр по номеру обновления
			string cmdTemplate = 
				@"select count(*) from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}=0";
			IMPDbCommandExecuter dBase = (IMPDbCommandExecuter)DataBase;

			#region проверка на наличие получеников сессии
			// The session's own Sess row counts too: a session whose update number is 0 blocks its
			// whole work day unless Sess is force-deleted.
			if(!IsDirToForceDelete(SyncConst.Sess.TableName))
			{
				cmdText = String.Format(cmdTemplate, QueryParam.ParamsPref, 
					SyncConst.Sess.TableName, SyncConst.Sess.SAreaID,
					SyncConst.Sess.SessID, SyncConst.Sess.SystemID,
					SyncConst.UpdateNumField);

				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID,
					SyncConst.Sess.SAreaID, sareaID));
				paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SystemID,
					SyncConst.Sess.SystemID, systemID));
				paramCol.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SessID,
					SyncConst.Sess.SessID, sessID));
				if(Convert.ToInt32(dBase.GetScalar(new PrepQuery(cmdText, paramCol))) > 0)
					return false;
			}
			#endregion
			
			#region проверка на наличие получеников таблицы чеков
			if(!IsDirToForceDelete(SyncConst.Sales.TableName))
			{
				cmdText = String.Format(cmdTemplate, QueryParam.ParamsPref, 
					SyncConst.Sales.TableName, SyncConst.Sales.SAreaID,
					SyncConst.Sales.SessID, SyncConst.Sales.SystemID,
					SyncConst.UpdateNumField);

				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SAreaID,
					SyncConst.Sales.SAreaID, sareaID));
				paramCol.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SystemID,
					SyncConst.Sales.SystemID, systemID));
				paramCol.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SessID,
					SyncConst.Sales.SessID, sessID));

				if(Convert.ToInt32(dBase.GetScalar(new PrepQuery(cmdText, paramCol))) > 0)
					return false;
			}
			#endregion

			#region проверка на наличие получеников расширенной таблицы чеков
			if(!IsDirToForceDelete(SyncConst.SalesExt.TableName))
			{
				cmdText = String.Format(cmdTemplate, QueryParam.ParamsPref, 
					SyncConst.SalesExt.TableName, SyncConst.SalesExt.SAreaID,
					SyncConst.SalesExt.SessID, SyncConst.SalesExt.SystemID,
					SyncConst.UpdateNumField);

				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.SalesExt.SAreaID,
					SyncConst.SalesExt.SAreaID, sareaID));
				paramCol.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.SalesExt.SystemID,
					SyncConst.SalesExt.SystemID, systemID));
				paramCol.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.SalesExt.SessID,
					SyncConst.SalesExt.SessID, sessID));
				if(Convert.ToInt32(dBase.GetScalar(new PrepQuery(cmdText, paramCol))) > 0)
					return false;
			}
			#endregion

			#region проверка на наличие получеников кассовых документов
			if(!IsDirToForceDelete(SyncConst.CashIO.TableName))
			{
				cmdText = String.Format(cmdTemplate, QueryParam.ParamsPref, 
					SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID,
					SyncConst.CashIO.SessID, SyncConst.CashIO.SystemID,
					SyncConst.UpdateNumField);

				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID,
					SyncConst.CashIO.SAreaID, sareaID));
				paramCol.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SystemID,
					SyncConst.CashIO.SystemID, systemID));
				paramCol.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SessID,
					SyncConst.CashIO.SessID, sessID));

				if(Convert.ToInt32(dBase.GetScalar(new PrepQuery(cmdText, paramCol))) > 0)
					return false;
			}
			#endregion
			
			#region проверка на наличие получеников окончания сессии
			if(!IsDirToForceDelete(SyncConst.SessEnd.TableName))
			{
				cmdText = String.Format(cmdTemplate, QueryParam.ParamsPref, 
					SyncConst.SessEnd.TableName, SyncConst.SessEnd.SAreaID,
					SyncConst.SessEnd.SessID, SyncConst.SessEnd.SystemID,
					SyncConst.UpdateNumField);

				paramCol = new QueryParamCollection();
				paramCol.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SAreaID,
					SyncConst.SessEnd.SAreaID, sareaID));
				paramCol.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SystemID,
					SyncConst.SessEnd.SystemID, systemID));
				paramCol.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SessID,
					SyncConst.SessEnd.SessID, sessID));

				if(Convert.ToInt32(dBase.GetScalar(new PrepQuery(cmdText, paramCol))) > 0)
					return false;
			}
			#endregion

			return true;
		}
		#endregion

		#region создание запросов выборки рабочих дней 
		/// <summary>
		/// Selects candidate days whose WorkDayStart is less than actualTime. Unless WorkDay is
		/// force-deleted, days with update number 0 are excluded here, and WorkDayCanBeDeleted has
		/// no WorkDay check of its own.
		/// </summary>
		private PrepQuery SelectWorkDay(string actualTime)
		{
			string additionalFilter = "";
			if(!IsDirToForceDelete(SyncConst.WorkDay.TableName))
			{
				// The format string below already puts a space before {6}; when WorkDay is forced,
				// {6} is empty and only the start-time condition remains.
				additionalFilter = String.Format("and {0}!=0", SyncConst.UpdateNumField);
			}
			
			QueryParamCollection paramCol = new QueryParamCollection();
			// 1 - таблица
			// 2 - sareaid
			// 3 - systemid
			// 4 - рабочий день
			// 5 - начало рабочего дня
			string cmdText =String.Format("select {2},{3},{4} from {1} where {5}<{0}{5} {6}",  
				QueryParam.ParamsPref, 
				SyncConst.WorkDay.TableName, 
				SyncConst.WorkDay.SAreaID ,
				SyncConst.WorkDay.SystemID, 
				SyncConst.WorkDay.WorkDayID,
				SyncConst.WorkDay.WorkDayStart,	
				additionalFilter);

			// The only bound parameter is the WorkDayStart comparison, and actualTime is passed
			// exactly as received.
			paramCol.Add(new QueryParam(SyncConst.WorkDay.TableName, SyncConst.WorkDay.WorkDayStart,
				SyncConst.WorkDay.WorkDayStart, actualTime));

			return new PrepQuery(cmdText, paramCol);
		}
		#endregion
	}
}
