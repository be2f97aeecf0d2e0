/*
 * Reads recent system events from the system log table. Both methods open the database, build a
 * parameterized query with an event-time lower bound and an inclusive event-code range, and
 * exclude rows marked deleted. The rows are sorted newest first by time and then by Seq, and the
 * table is handed to SystemEventMapper. The connection is closed in finally even if the query or
 * the mapping fails.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.DataProviders;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.SystemEventLoading {
	internal class SystemEventLoader {
		private IMPDataBase dataBase;
		private SystemEventMapper mapper;

		#region Конструкторы 

		public SystemEventLoader() {
			dataBase = new MPBaseMediator();
			mapper = new SystemEventMapper();
		}

		#endregion

		public ICollection<SystemEvent> LoadSystemEvents(SystemEventFilter filter) {
			if (filter == null) {
				throw new ArgumentNullException("filter");
			}

			try{
				dataBase.Open(null);
				// These strings are only parameter names. eventCodeLessThan is bound to the lower
				// bound, used as EventCode >= …, and eventCodeMoreThan to the upper bound, used as
				// EventCode <= ….
				String eventCodeLessThan = "lowEventCodeParameterName";
				String eventCodeMoreThan = "hightEventCodeParameterName";
				// The parameter for the time bound is named after the EventTime column itself, so
				// its placeholder is the parameter prefix followed by that column name. The second
				// sort key, Seq, orders events that share the same time.
				String queryString = String.Format(
					"SELECT * FROM {0} WHERE {3} >= {4}{3} AND {5} = 0  AND {6} >= {4}{7} " +
					"AND {6} <= {4}{8} ORDER BY {1} DESC, {2} DESC",
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.EventTime,
					SyncConst.SysLog.Seq,
					SyncConst.SysLog.EventTime,
					QueryParam.ParamsPref,
					SyncConst.DelFlagField,
					SyncConst.SysLog.EventCode,
					eventCodeLessThan,
					eventCodeMoreThan);

				// The window ends now. With LastSecondsLimit = 3600 at 12:00:00, earliest is
				// 11:00:00 and only events at or after that time match. Because the time is
				// compared as the string from ToLogDate, the order depends on that format.
				DateTime earliest = DateTime.Now.AddSeconds(-filter.LastSecondsLimit);
				String earliestDbString = DateTimeHelper.ToLogDate(earliest);

				QueryParamCollection queryParamCollection = new QueryParamCollection();
				QueryParam param = new QueryParam(
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.EventTime,
					SyncConst.SysLog.EventTime,
					earliestDbString);
				queryParamCollection.Add(param);

				// Together with the next parameter, this keeps codes from 700 to 1299 inclusive.
				// Both bounds are fixed here and do not come from the filter.
				QueryParam paramEventCodeLessThan = new QueryParam(
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.EventCode,
					eventCodeLessThan,
					700);
				queryParamCollection.Add(paramEventCodeLessThan);

				QueryParam paramEventCodeMoreThan = new QueryParam(
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.EventCode,
					eventCodeMoreThan,
					1299);
				queryParamCollection.Add(paramEventCodeMoreThan);

				PrepQuery query = new PrepQuery(queryString, queryParamCollection);
				DataTable dataTable = dataBase.GetDir(query, false);
				// The mapper gets the table in query order. Log entries from the other method go
				// through GetLogEvents instead.
				return mapper.GetSystemEvents(dataTable);
			} finally {
				dataBase.Close();
			}
		}

		public ICollection<SystemEvent> LoadSystemLog(SystemEventFilter filter, Int32 systemId) {
			if (filter == null) {
				throw new ArgumentNullException("filter");
			}

			try {
				dataBase.Open(null);
				String eventCodeLessThan = "lowEventCodeParameterName";
				String eventCodeMoreThan = "hightEventCodeParameterName";
				// The same query as LoadSystemEvents, with one more condition that limits rows to
				// the given SystemID.
				String queryString = String.Format(
					"SELECT * FROM {0} WHERE {3} >= {4}{3} AND {5} = 0 AND {6} >= {4}{7} " +
					"AND {6} <= {4}{8} AND {9} = {4}{9} ORDER BY {1} DESC, {2} DESC",
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.EventTime,
					SyncConst.SysLog.Seq,
					SyncConst.SysLog.EventTime,
					QueryParam.ParamsPref,
					SyncConst.DelFlagField,
					SyncConst.SysLog.EventCode,
					eventCodeLessThan,
					eventCodeMoreThan,
					SyncConst.SysLog.SystemID);

				DateTime earliest = DateTime.Now.AddSeconds(-filter.LastSecondsLimit);
				String earliestDbString = DateTimeHelper.ToLogDate(earliest);

				QueryParamCollection queryParamCollection = new QueryParamCollection();
				QueryParam param = new QueryParam(
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.EventTime,
					SyncConst.SysLog.EventTime,
					earliestDbString);
				queryParamCollection.Add(param);

				// Together with the next parameter, this keeps codes from 146000 to 149999
				// inclusive.
				QueryParam paramEventCodeLessThan = new QueryParam(
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.EventCode,
					eventCodeLessThan,
					146000);
				queryParamCollection.Add(paramEventCodeLessThan);

				QueryParam paramEventCodeMoreThan = new QueryParam(
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.EventCode,
					eventCodeMoreThan,
					149999);
				queryParamCollection.Add(paramEventCodeMoreThan);

				// Named after the SystemID column, matching the {9} = {4}{9} placeholder in the
				// query.
				QueryParam paramSystemID = new QueryParam(
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.SystemID,
					SyncConst.SysLog.SystemID,
					systemId);
				queryParamCollection.Add(paramSystemID);

				PrepQuery query = new PrepQuery(queryString, queryParamCollection);
				DataTable dataTable = dataBase.GetDir(query, false);
				return mapper.GetLogEvents(dataTable);
			} finally {
				dataBase.Close();
			}
		}
	}
}
