/*
 * Reads and updates requests sent by sales areas: a header row, its parameter rows and a problem
 * log row, tied by sales area, system and request number. LoadRequests picks pending headers and
 * builds each request with its parameters through CreateRequest on one context. Callers then
 * delete a handled request, set the NonIntegrity code on it, or log a failure, and
 * MarkBackNonItegrityRequests resets the NonIntegrity code so those requests pass the filter
 * again. Unlike the client form gateway, a request keeps its delete flag and update number, and
 * any update number of 0 or above counts as pending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.RequestDataAccess
{
	/// <summary>
	/// Запросы с точек (SAMREQUESTSYNC, параметры в SAMREQUESTITEMSSYNC). Ждет выполнения запрос
	/// с UPDATENUM не меньше 0 (0 или номер обновления, который ставит синхронизация) без записи
	/// в журнале проблем IMPORTREQUESTLOG; пометки ставятся в UPDATENUM
	/// (см. RequestUpdateNumberCodes), причина проблемы — в IMPORTREQUESTLOG.
	/// </summary>
	public class RequestGateway : BaseDbGateway
	{
		private const string RequestTable = SyncConst.RequestSync.SAMTableName;
		private const string ItemsTable = SyncConst.RequestItemsSync.SAMTableName;
		/// <summary>
		/// Log rows are found and deleted with the request-table key column names, and LoadRequests
		/// joins on them too, so this table must use the same names for those three columns.
		/// </summary>
		private const string LogTable = SyncConst.ImportRequestLog.TableName;

		public RequestGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		/// <summary>
		/// Pending means a zero delete flag, an update number of 0 or above, and no log row for the
		/// key; results come oldest request time first, then by key, with topCount passed to
		/// ExecSql as the row limit.
		/// </summary>
		public IEnumerable<SAMRequest> LoadRequests(int topCount)
		{
			// A code written by MarkRequestAsNonItegrity keeps a request out of this query only
			// while that code is below zero, because the filter is UPDATENUM >= 0.
			string sql = string.Format(
				"SELECT * FROM {0} r WHERE r.{1} = 0 AND r.{2} >= 0 AND NOT EXISTS (SELECT 1 FROM {3} l WHERE l.{4} = r.{4} AND l.{5} = r.{5} AND l.{6} = r.{6}) ORDER BY r.{7}, r.{4}, r.{5}, r.{6}",
				RequestTable, SyncConst.DelFlagField, SyncConst.UpdateNumField, LogTable,
				SyncConst.RequestSync.SAreaID, SyncConst.RequestSync.SystemID, SyncConst.RequestSync.RequestID,
				SyncConst.RequestSync.RequestTime);
			List<SAMRequest> result = new List<SAMRequest>();
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				DataTable table = context.ExecSql(new PrepQuery(sql, new QueryParamCollection()), topCount);
				foreach (DataRow row in table.Rows)
					result.Add(CreateRequest(context, row));
			}
			return result;
		}

		/// <summary>
		/// Only the update number changes and no log row is written, so MarkBackNonItegrityRequests
		/// can later return the request to NotAssigned.
		/// </summary>
		public void MarkRequestAsNonItegrity(SAMRequest request)
		{
			SetUpdateNumber(request, (int)RequestUpdateNumberCodes.NonIntegrity);
		}

		public void MarkBackNonItegrityRequests()
		{
			// Two parameters sit on the same column: the one named after the column holds the new
			// value NotAssigned, and the one named NONINTEGRITY holds the value matched in WHERE;
			// every request holding that code is reset.
			string sql = string.Format("UPDATE {0} SET {1} = {2}{1} WHERE {1} = {2}{3}",
				RequestTable, SyncConst.UpdateNumField, QueryParam.ParamsPref, "NONINTEGRITY");
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(RequestTable, SyncConst.UpdateNumField, SyncConst.UpdateNumField, (int)RequestUpdateNumberCodes.NotAssigned));
			parameters.Add(new QueryParam(RequestTable, SyncConst.UpdateNumField, "NONINTEGRITY", (int)RequestUpdateNumberCodes.NonIntegrity));
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				context.ExecNonQuery(new PrepQuery(sql, parameters));
			}
		}

		/// <summary>
		/// Sets the update number, deletes any earlier log row for the key, then inserts one new
		/// row with problemType, message (null stored as empty) and the current time in log format,
		/// so each request has at most one log row.
		/// </summary>
		public void MarkRequestAsProblem(SAMRequest request, RequestUpdateNumberCodes updateNumberValue, ProblemRequestType problemType, string message)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				SetUpdateNumber(request, (int)updateNumberValue);
				context.ExecNonQuery(KeyQuery("DELETE FROM " + LogTable, LogTable, request));
				// The INSERT names its key parameters after ImportRequestLog columns while
				// KeyParameters names them after RequestSync columns, so the two sets of constants
				// must hold the same strings for the parameters to match.
				string sql = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}{1}, {7}{2}, {7}{3}, {7}{4}, {7}{5}, {7}{6})",
					LogTable, SyncConst.ImportRequestLog.SAreaID, SyncConst.ImportRequestLog.SystemID, SyncConst.ImportRequestLog.RequestID,
					SyncConst.ImportRequestLog.ErrorCode, SyncConst.ImportRequestLog.Message, SyncConst.ImportRequestLog.TimeParsed,
					QueryParam.ParamsPref);
				QueryParamCollection parameters = KeyParameters(LogTable, request);
				parameters.Add(new QueryParam(LogTable, SyncConst.ImportRequestLog.ErrorCode, SyncConst.ImportRequestLog.ErrorCode, (int)problemType));
				parameters.Add(new QueryParam(LogTable, SyncConst.ImportRequestLog.Message, SyncConst.ImportRequestLog.Message, message != null ? message : string.Empty));
				parameters.Add(new QueryParam(LogTable, SyncConst.ImportRequestLog.TimeParsed, SyncConst.ImportRequestLog.TimeParsed, DateTimeHelper.ToLogDate(DateTime.Now)));
				context.ExecNonQuery(new PrepQuery(sql, parameters));
			}
		}

		/// <summary>
		/// Deletes the parameters, then the header, then the log row, each by the same three-part
		/// key.
		/// </summary>
		public void DeleteRequest(SAMRequest request)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				context.ExecNonQuery(KeyQuery("DELETE FROM " + ItemsTable, ItemsTable, request));
				context.ExecNonQuery(KeyQuery("DELETE FROM " + RequestTable, RequestTable, request));
				context.ExecNonQuery(KeyQuery("DELETE FROM " + LogTable, LogTable, request));
			}
		}

		/// <summary>
		/// Проблемные запросы: по записи журнала проблем на каждый.
		/// </summary>
		public IEnumerable<SAMProblemRequest> LoadProblemRequests()
		{
			List<SAMProblemRequest> result = new List<SAMProblemRequest>();
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				// The inner join drops log rows whose request header no longer exists; results are
				// ordered by the time the problem was logged.
				string sql = string.Format("SELECT l.{0} AS PROBLEMTYPE, l.{1} AS PROBLEMMESSAGE, l.{2} AS PROBLEMTIME, r.* FROM {3} l JOIN {4} r ON l.{5} = r.{5} AND l.{6} = r.{6} AND l.{7} = r.{7} ORDER BY l.{2}",
					SyncConst.ImportRequestLog.ErrorCode, SyncConst.ImportRequestLog.Message, SyncConst.ImportRequestLog.TimeParsed,
					LogTable, RequestTable, SyncConst.RequestSync.SAreaID, SyncConst.RequestSync.SystemID, SyncConst.RequestSync.RequestID);
				DataTable table = context.ExecSql(new PrepQuery(sql, new QueryParamCollection()));
				foreach (DataRow row in table.Rows)
				{
					SAMRequest request = CreateRequest(context, row);
					// A null message becomes an empty string, and the stored error code is cast to
					// ProblemRequestType without checking that it is defined.
					string message = row["PROBLEMMESSAGE"] == DBNull.Value ? string.Empty : row["PROBLEMMESSAGE"].ToString();
					result.Add(new SAMProblemRequest(request, (ProblemRequestType)Convert.ToInt32(row["PROBLEMTYPE"]), message,
						DateTimeHelper.LogToDate(row["PROBLEMTIME"].ToString())));
				}
			}
			return result;
		}

		private void SetUpdateNumber(SAMRequest request, int value)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			// KeyQuery appends the WHERE clause, and the new-value parameter is added afterwards
			// to the same collection.
			string sql = string.Format("UPDATE {0} SET {1} = {2}{1}", RequestTable, SyncConst.UpdateNumField, QueryParam.ParamsPref);
			PrepQuery query = KeyQuery(sql, RequestTable, request);
			query.Parameters.Add(new QueryParam(RequestTable, SyncConst.UpdateNumField, SyncConst.UpdateNumField, value));
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				context.ExecNonQuery(query);
			}
		}

		private SAMRequest CreateRequest(IDbAccessContext context, DataRow row)
		{
			int sAreaId = Convert.ToInt32(row[SyncConst.RequestSync.SAreaID]);
			int systemId = Convert.ToInt32(row[SyncConst.RequestSync.SystemID]);
			int requestId = Convert.ToInt32(row[SyncConst.RequestSync.RequestID]);
			// A request carrying only the key lets KeyQuery address the parameter rows before the
			// full request is built; its other fields are never read.
			SAMRequest key = new SAMRequest(sAreaId, systemId, requestId, 0, DateTime.MinValue, 0, new SAMRequestItem[0], 0, 0);
			DataTable itemsTable = context.ExecSql(KeyQuery("SELECT * FROM " + ItemsTable, ItemsTable, key));
			List<SAMRequestItem> items = new List<SAMRequestItem>(itemsTable.Rows.Count);
			foreach (DataRow itemRow in itemsTable.Rows)
			{
				items.Add(new SAMRequestItem(Convert.ToInt32(itemRow[SyncConst.RequestItemsSync.RequestKey]),
					itemRow[SyncConst.RequestItemsSync.RequestVal] == DBNull.Value ? null : itemRow[SyncConst.RequestItemsSync.RequestVal].ToString()));
			}
			// Type, delete flag and update number are copied from the header row; the type is cast
			// without checking that it is defined, and ItemsCount is the header's figure, not the
			// number of parameter rows read.
			return new SAMRequest(sAreaId, systemId, requestId,
				(RequestType)Convert.ToInt32(row[SyncConst.RequestSync.RequestType]),
				DateTimeHelper.LogToDate(row[SyncConst.RequestSync.RequestTime].ToString()),
				Convert.ToInt32(row[SyncConst.RequestSync.ItemsCount]), items,
				Convert.ToInt32(row[SyncConst.DelFlagField]), Convert.ToInt32(row[SyncConst.UpdateNumField]));
		}

		private static QueryParamCollection KeyParameters(string tableName, SAMRequest request)
		{
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(tableName, SyncConst.RequestSync.SAreaID, SyncConst.RequestSync.SAreaID, request.SAreaId));
			parameters.Add(new QueryParam(tableName, SyncConst.RequestSync.SystemID, SyncConst.RequestSync.SystemID, request.SystemId));
			parameters.Add(new QueryParam(tableName, SyncConst.RequestSync.RequestID, SyncConst.RequestSync.RequestID, request.RequestId));
			return parameters;
		}

		/// <summary>
		/// Дописывает к тексту условие по ключу запроса.
		/// </summary>
		private static PrepQuery KeyQuery(string sqlHead, string tableName, SAMRequest request)
		{
			// Produces "<sqlHead> WHERE k1 = pk1 AND k2 = pk2 AND k3 = pk3" with p the parameter
			// prefix, so sqlHead must not already contain a WHERE clause.
			string sql = string.Format("{0} WHERE {1} = {4}{1} AND {2} = {4}{2} AND {3} = {4}{3}", sqlHead,
				SyncConst.RequestSync.SAreaID, SyncConst.RequestSync.SystemID, SyncConst.RequestSync.RequestID, QueryParam.ParamsPref);
			return new PrepQuery(sql, KeyParameters(tableName, request));
		}
	}
}
