/*
 * Reads the system log rows for one system from the database and turns them into SystemEvent
 * objects. LoadSystemLog opens a connection through an MPBaseMediator and builds a parameterized
 * query from the filter's time window, a fixed event-code range and the system id. It runs the
 * query and hands the resulting DataTable to SystemEventMapper. The connection is closed in the
 * finally block even when the query or the mapping throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.SystemEventLoading
{
	internal class SystemEventLoader
	{
		private IMPDataBase dataBase;
		private SystemEventMapper mapper;

		public SystemEventLoader()
		{
			dataBase = new MPBaseMediator();
			mapper = new SystemEventMapper();
		}

		public ICollection<SystemEvent> LoadSystemLog(SystemEventFilter filter, int systemId)
		{
			if(filter == null)
			{
				throw new ArgumentNullException("filter");
			}

			try
			{
				dataBase.Open(null, false, false);
				//Формирование запроса в БД по фильтру или фильтрам
				string lowEventCodeParameterName = "lowEventCodeParameterName";
				string hightEventCodeParameterName = "hightEventCodeParameterName";
				// Placeholder {4} is the parameter prefix, so {4}{3} and {4}{9} are parameters
				// named after their columns. Rows with a nonzero delete flag are excluded, and
				// results run from newest event time and highest sequence down.
				string sqlCmdString = string.Format
					(
					"SELECT * FROM {0} WHERE {3} >= {4}{3} AND {5} = 0 AND {6} >= {4}{7} AND {6} <= {4}{8} AND {9} = {4}{9} ORDER BY {1} DESC, {2} DESC", 
					SyncConst.SysLog.TableName,		//0
					SyncConst.SysLog.EventTime,		//1
					SyncConst.SysLog.Seq,			//2
					SyncConst.SysLog.EventTime,		//3
					QueryParam.ParamsPref,			//4
					SyncConst.DelFlagField,			//5
					SyncConst.SysLog.EventCode,		//6
					lowEventCodeParameterName,//7
					hightEventCodeParameterName,		//8
					SyncConst.SysLog.SystemID);		//9
				
				// The cut-off is measured back from the local clock: with LastSecondsLimit 3600 at
				// 12:00, only events at or after 11:00 match. It is formatted with ToLogDate, the
				// counterpart of the LogToDate the mapper applies to stored times.
				DateTime exceptedTime = DateTime.Now.AddSeconds(-filter.LastSecondsLimit);
				string exceptedTimeString = DateTimeHelper.ToLogDate(exceptedTime);
				QueryParamCollection paramCollection = new QueryParamCollection();
				QueryParam dateTimeParameter = new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime, SyncConst.SysLog.EventTime, exceptedTimeString);
				paramCollection.Add(dateTimeParameter);
				// Codes 156000 to 161999 are exactly the union of the ranges
				// SystemEventMapper.GetLogEventType accepts, so the code range alone never makes
				// mapping throw.
				QueryParam eventCodeParameter = new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventCode, lowEventCodeParameterName, 156000);
				paramCollection.Add(eventCodeParameter);
				QueryParam eventCodeParameter2 = new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventCode, hightEventCodeParameterName, 161999);
				paramCollection.Add(eventCodeParameter2);
				QueryParam serverIdParameter = new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.SystemID, SyncConst.SysLog.SystemID, systemId);
				paramCollection.Add(serverIdParameter);

				PrepQuery getSystemLogQuery = new PrepQuery(sqlCmdString, paramCollection);
				DataTable resultTable = dataBase.GetDir(getSystemLogQuery, false);
				//Получили множество записей "по фильтрам"
				//Необходимо превратить множество записей в множество объектов класса доменной модели.
				return mapper.GetSystemEvents(resultTable);
			}
			finally
			{
				dataBase.Close();
			}

		}
	}
}
