/*
 * Supplies the SysLog queries that TableBoundsCleaner runs to purge the log in time windows: a row
 * count, a probe for the newest deletable time, a windowed delete and an unbounded fast delete.
 * All four share one event-code rule. Rows whose code lies in 10000–99999 or 100000–145000 are
 * removed only when the update-number field is non-zero, unless the table is marked for forced
 * deletion. Rows with codes outside those ranges are removed whatever that field holds. Only the
 * windowed delete also bounds time from below; the other queries take everything at or before the
 * high bound.
 */
using System.Collections;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DBManager.Cleaner
{
	// Чистит таблицу SysLog

	internal class SysLogCleaner : TableBoundsCleaner
	{
		private const string PRM_EVTCODE_LOW = "EVTCODE_LOW";
		private const string PRM_EVTCODE_HIGH = "EVTCODE_HIGH";

		public SysLogCleaner(RoleType role, IMPDataBase dataBase
									, ArrayList forceDelDirs
									, IsTerminatedHandler isTerminatedHandler)
									: base(role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		public override void ClearRecords(string actualTime)
		{
			ClearRecords(actualTime, SyncConst.SysLog.TableName);
		}

		// Удаление по частям, с контролем интервала

		protected override PrepQuery DeleteByBoundsQuery(bool isDirToForceDelete)
		{
			string addPart = "";
			QueryParamCollection prms = new QueryParamCollection();
			// Without forced deletion, rows in the listed code ranges whose update number is 0
			// stay; e.g. a row with code 20000 and update number 0 survives, while a row with code
			// 5000 is deleted.
			if (!isDirToForceDelete)
			{
				addPart = string.Format(" and {0}!=0", SyncConst.UpdateNumField);
			}
			string queryStr = string.Format("delete from {1} where ({2}>={0}{3} and {2}<={0}{4} {5} and ({6}>={9} and {6}<={10} or {6}>={11} and {6}<={12})) or ({2}>={0}{3} and {2}<={0}{4} and ({6}<{9} or {6}>{10} and {6}<{11} or {6}>{12}))"
						, QueryParam.ParamsPref, SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime
						, PRM_TIME_LOW, PRM_TIME_HIGH, addPart, SyncConst.SysLog.EventCode, PRM_EVTCODE_LOW, PRM_EVTCODE_HIGH
						, 10000, 99999
						, 100000, 145000
						);
			// Only the two time parameters are registered, because the event-code limits are
			// written into the SQL text as literal numbers; the caller sets both time values
			// before each run.
			prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime, PRM_TIME_HIGH));
			prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime, PRM_TIME_LOW));
			return new PrepQuery(queryStr, prms);
		}

		// Вычисление верхней границы очередного блока на удаление

		protected override PrepQuery GetHighBoundQuery(bool isDirToForceDelete)
		{
			// Returns the newest event time at or before the high bound among rows that would be
			// deleted, or a null result when none remain; the cleaning loop stops on that null.
			string queryStr = string.Format("select max({1}) from {0} where {2}"
					, SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime
					, SysLogCommonCondition(isDirToForceDelete)
					);
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime, PRM_TIME_HIGH));
			return new PrepQuery(queryStr, prms);
		}

		// Подсчет количества удаляемых записей

		protected override PrepQuery GetRecordsCountQuery(bool isDirToForceDelete)
		{
			string queryStr = string.Format("select count(*) from {0} where {1}"
					, SyncConst.SysLog.TableName
					, SysLogCommonCondition(isDirToForceDelete)
					);
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime, PRM_TIME_HIGH));
			return new PrepQuery(queryStr, prms);
		}

		// Чистка без контроля интервалов

		protected override PrepQuery FastDeleteQuery(bool isDirToForceDelete)
		{
			string queryStr = string.Format("delete from {0} where {1}"
					, SyncConst.SysLog.TableName
					, SysLogCommonCondition(isDirToForceDelete)
					);
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime, PRM_TIME_HIGH));
			return new PrepQuery(queryStr, prms);
		}

		// Формирует SQL-выражение для выбора записей на удаление 

		private static string SysLogCommonCondition(bool isDirToForceDelete)
		{
			string addPart = "";
			if (!isDirToForceDelete)
			{
				addPart = string.Format(" and {0}!=0", SyncConst.UpdateNumField);
			}
			string condition = string.Format("({1}<={0}{2} {3} and ({4}>={7} and {4}<={8} or {4}>={9} and {4}<={10})) or ({1}<={0}{2} and ({4}<{7} or {4}>{8} and {4}<{9} or {4}>{10}))"
				, QueryParam.ParamsPref, SyncConst.SysLog.EventTime, PRM_TIME_HIGH
				, addPart, SyncConst.SysLog.EventCode, PRM_EVTCODE_LOW, PRM_EVTCODE_HIGH
				, 10000, 99999
				, 100000, 145000
				);
			return condition;
		}
	}
}
