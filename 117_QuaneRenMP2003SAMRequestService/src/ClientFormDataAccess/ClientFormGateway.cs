/*
 * Reads and updates filled-in client forms sent in by sales areas: a header row, its answer rows
 * and a problem log row, all tied by the same three key columns (sales area, system, result
 * number). LoadRequests picks pending headers and builds each one with its answers through
 * CreateRequest on one context. Callers then either delete a handled form with DeleteRequest, set
 * the NonIntegrity code on it with MarkRequestAsNonItegrity, or log a failure with
 * MarkRequestAsProblem. MarkBackNonItegrityRequests resets the NonIntegrity code so those forms
 * pass the pending filter again. Every single-form statement gets its WHERE clause and key
 * parameters from KeyQuery and KeyParameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.ClientFormEntities;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;

namespace QuaneRen.MP2003.SAMRequestService.ClientFormDataAccess
{
	/// <summary>
	/// Анкеты клиентов, заполненные на точках (SAMCLNTFORMRESULT, ответы в
	/// SAMCLNTFORMRESULTITEMS). Ждет записи анкета с UPDATENUM = 0 без записи в журнале проблем
	/// SAMCLNTFORMREQUESTLOG.
	/// </summary>
	public class ClientFormGateway : BaseDbGateway
	{
		/// <summary>
		/// Any row here for a form's key, whatever its error code, keeps that form out of
		/// LoadRequests until DeleteRequest removes it.
		/// </summary>
		public const string LogTableName = "SAMCLNTFORMREQUESTLOG";
		private const string ResultTable = SyncConst.SAMClntFormResult.TableName;
		private const string ItemsTable = SyncConst.SAMClntFormResultItems.TableName;

		public ClientFormGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		/// <summary>
		/// A form is pending when its delete flag and update number are both 0 and no log row has
		/// its key, so any non-zero update number or any log row removes it from the batch. Results
		/// come oldest fill time first, then by key, and topCount is handed to ExecSql as the row
		/// limit.
		/// </summary>
		public IEnumerable<SAMClientFormResult> LoadRequests(int topCount)
		{
			string sql = string.Format(
				"SELECT * FROM {0} r WHERE r.{1} = 0 AND r.{2} = 0 AND NOT EXISTS (SELECT 1 FROM {3} l WHERE l.{4} = r.{4} AND l.{5} = r.{5} AND l.{6} = r.{6}) ORDER BY r.{7}, r.{4}, r.{5}, r.{6}",
				ResultTable, SyncConst.DelFlagField, SyncConst.UpdateNumField, LogTableName,
				SyncConst.SAMClntFormResult.SAreaID, SyncConst.SAMClntFormResult.SystemID, SyncConst.SAMClntFormResult.ClntFormResultID,
				SyncConst.SAMClntFormResult.FillTime);
			List<SAMClientFormResult> result = new List<SAMClientFormResult>();
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				// Answers are loaded inside CreateRequest on this same context, one extra query
				// per header row.
				DataTable table = context.ExecSql(new PrepQuery(sql, new QueryParamCollection()), topCount);
				foreach (DataRow row in table.Rows)
					result.Add(CreateRequest(context, row));
			}
			return result;
		}

		/// <summary>
		/// Only the update number changes and no log row is written, so the form stays out of
		/// LoadRequests until MarkBackNonItegrityRequests resets it.
		/// </summary>
		public void MarkRequestAsNonItegrity(SAMClientFormResult request)
		{
			SetUpdateNumber(request, (int)RequestUpdateNumberCodes.NonIntegrity);
		}

		public void MarkBackNonItegrityRequests()
		{
			// The statement uses two parameters on the same column: the one named after the column
			// carries the new value NotAssigned, and the one named NONINTEGRITY carries the value
			// matched in WHERE. With prefix p it reads SET col = pcol WHERE col = pNONINTEGRITY,
			// and it touches every form holding that code.
			string sql = string.Format("UPDATE {0} SET {1} = {2}{1} WHERE {1} = {2}{3}",
				ResultTable, SyncConst.UpdateNumField, QueryParam.ParamsPref, "NONINTEGRITY");
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(ResultTable, SyncConst.UpdateNumField, SyncConst.UpdateNumField, (int)RequestUpdateNumberCodes.NotAssigned));
			parameters.Add(new QueryParam(ResultTable, SyncConst.UpdateNumField, "NONINTEGRITY", (int)RequestUpdateNumberCodes.NonIntegrity));
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				context.ExecNonQuery(new PrepQuery(sql, parameters));
			}
		}

		/// <summary>
		/// Records a failure in three steps: the update number is set to updateNumberValue, any
		/// earlier log row for the key is deleted, and one new log row is inserted. Deleting first
		/// keeps at most one log row per form, so a form marked twice shows up only once in
		/// LoadProblemRequests with the latest reason.
		/// </summary>
		public void MarkRequestAsProblem(SAMClientFormResult request, RequestUpdateNumberCodes updateNumberValue, ProblemRequestType problemType, string message)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				// SetUpdateNumber opens its own context rather than using the one created above.
				SetUpdateNumber(request, (int)updateNumberValue);
				context.ExecNonQuery(KeyQuery("DELETE FROM " + LogTableName, LogTableName, request));
				// The log row's key columns are written under the result-table column names, which
				// is also how LoadRequests and LoadProblemRequests join the two tables.
				string sql = string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}, {5}, {6}) VALUES ({7}{1}, {7}{2}, {7}{3}, {7}{4}, {7}{5}, {7}{6})",
					LogTableName, SyncConst.SAMClntFormResult.SAreaID, SyncConst.SAMClntFormResult.SystemID, SyncConst.SAMClntFormResult.ClntFormResultID,
					SyncConst.ImportRequestLog.ErrorCode, SyncConst.ImportRequestLog.Message, SyncConst.ImportRequestLog.TimeParsed,
					QueryParam.ParamsPref);
				QueryParamCollection parameters = KeyParameters(LogTableName, request);
				parameters.Add(new QueryParam(LogTableName, SyncConst.ImportRequestLog.ErrorCode, SyncConst.ImportRequestLog.ErrorCode, (int)problemType));
				// A null message is stored as an empty string; the time is stored as text made by
				// DateTimeHelper.ToLogDate and read back with LogToDate.
				parameters.Add(new QueryParam(LogTableName, SyncConst.ImportRequestLog.Message, SyncConst.ImportRequestLog.Message, message != null ? message : string.Empty));
				parameters.Add(new QueryParam(LogTableName, SyncConst.ImportRequestLog.TimeParsed, SyncConst.ImportRequestLog.TimeParsed, DateTimeHelper.ToLogDate(DateTime.Now)));
				context.ExecNonQuery(new PrepQuery(sql, parameters));
			}
		}

		/// <summary>
		/// Пункт есть в анкете (CLNTFORMITEMS) и не удален.
		/// </summary>
		public bool CheckClientFormItem(int clientFormId, int clientFormItemId)
		{
			// Counts rows for the form and item pair that have a zero delete flag; any count above
			// zero gives true, so deleted items and unknown pairs both give false.
			string sql = string.Format("SELECT COUNT(*) FROM {0} WHERE {1} = {3}{1} AND {2} = {3}{2} AND {4} = 0",
				SyncConst.ClntFormItems.TableName, SyncConst.ClntFormItems.ClntFormID, SyncConst.ClntFormItems.ClntFormItemID,
				QueryParam.ParamsPref, SyncConst.DelFlagField);
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(SyncConst.ClntFormItems.TableName, SyncConst.ClntFormItems.ClntFormID, SyncConst.ClntFormItems.ClntFormID, clientFormId));
			parameters.Add(new QueryParam(SyncConst.ClntFormItems.TableName, SyncConst.ClntFormItems.ClntFormItemID, SyncConst.ClntFormItems.ClntFormItemID, clientFormItemId));
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return Convert.ToInt32(context.GetScalar(new PrepQuery(sql, parameters))) > 0;
			}
		}

		/// <summary>
		/// Removes the answers, then the header, then the log row, each by the same three-part key;
		/// removing the log row also drops the form from the problem list.
		/// </summary>
		public void DeleteRequest(SAMClientFormResult request)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				context.ExecNonQuery(KeyQuery("DELETE FROM " + ItemsTable, ItemsTable, request));
				context.ExecNonQuery(KeyQuery("DELETE FROM " + ResultTable, ResultTable, request));
				context.ExecNonQuery(KeyQuery("DELETE FROM " + LogTableName, LogTableName, request));
			}
		}

		/// <summary>
		/// The inner join returns one entry per log row whose form header still exists, oldest log
		/// time first; answers for each entry are loaded through CreateRequest on the same context.
		/// </summary>
		public IEnumerable<SAMClientFormProblemRequest> LoadProblemRequests()
		{
			List<SAMClientFormProblemRequest> result = new List<SAMClientFormProblemRequest>();
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				string sql = string.Format("SELECT l.{0} AS PROBLEMTYPE, l.{1} AS PROBLEMMESSAGE, l.{2} AS PROBLEMTIME, r.* FROM {3} l JOIN {4} r ON l.{5} = r.{5} AND l.{6} = r.{6} AND l.{7} = r.{7} ORDER BY l.{2}",
					SyncConst.ImportRequestLog.ErrorCode, SyncConst.ImportRequestLog.Message, SyncConst.ImportRequestLog.TimeParsed,
					LogTableName, ResultTable, SyncConst.SAMClntFormResult.SAreaID, SyncConst.SAMClntFormResult.SystemID, SyncConst.SAMClntFormResult.ClntFormResultID);
				DataTable table = context.ExecSql(new PrepQuery(sql, new QueryParamCollection()));
				foreach (DataRow row in table.Rows)
				{
					SAMClientFormResult request = CreateRequest(context, row);
					// A null message becomes an empty string, and the stored error code is cast
					// back to ProblemRequestType without checking that it is defined.
					string message = row["PROBLEMMESSAGE"] == DBNull.Value ? string.Empty : row["PROBLEMMESSAGE"].ToString();
					result.Add(new SAMClientFormProblemRequest(request, (ProblemRequestType)Convert.ToInt32(row["PROBLEMTYPE"]), message,
						DateTimeHelper.LogToDate(row["PROBLEMTIME"].ToString())));
				}
			}
			return result;
		}

		private void SetUpdateNumber(SAMClientFormResult request, int value)
		{
			if (request == null)
				throw new ArgumentNullException("request");
			// The UPDATE text has no WHERE; KeyQuery appends it, and the new-value parameter is
			// added afterwards, so the query carries four parameters: three key values and the
			// update number.
			string sql = string.Format("UPDATE {0} SET {1} = {2}{1}", ResultTable, SyncConst.UpdateNumField, QueryParam.ParamsPref);
			PrepQuery query = KeyQuery(sql, ResultTable, request);
			query.Parameters.Add(new QueryParam(ResultTable, SyncConst.UpdateNumField, SyncConst.UpdateNumField, value));
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				context.ExecNonQuery(query);
			}
		}

		/// <summary>
		/// Reads the key columns first because the answer query needs them, then fills the rest of
		/// the form from the header row.
		/// </summary>
		private SAMClientFormResult CreateRequest(IDbAccessContext context, DataRow row)
		{
			int sAreaId = Convert.ToInt32(row[SyncConst.SAMClntFormResult.SAreaID]);
			int systemId = Convert.ToInt32(row[SyncConst.SAMClntFormResult.SystemID]);
			int resultId = Convert.ToInt32(row[SyncConst.SAMClntFormResult.ClntFormResultID]);
			// A form carrying only the key is built so KeyQuery can address the answer rows before
			// the full object exists; its other fields are never read.
			SAMClientFormResult key = new SAMClientFormResult(sAreaId, systemId, resultId, 0, null, DateTime.MinValue, 0, new SAMClientFormResultItem[0]);
			DataTable itemsTable = context.ExecSql(KeyQuery("SELECT * FROM " + ItemsTable, ItemsTable, key));
			List<SAMClientFormResultItem> items = new List<SAMClientFormResultItem>(itemsTable.Rows.Count);
			foreach (DataRow itemRow in itemsTable.Rows)
			{
				items.Add(new SAMClientFormResultItem(Convert.ToInt32(itemRow[SyncConst.SAMClntFormResultItems.ClntFormItemID]),
					itemRow[SyncConst.SAMClntFormResultItems.ClntFormItemVal] == DBNull.Value ? null : itemRow[SyncConst.SAMClntFormResultItems.ClntFormItemVal].ToString()));
			}
			// The client column may be null, in which case ClientId stays null.
			int? clientId = null;
			if (row[SyncConst.SAMClntFormResult.ClntID] != DBNull.Value)
				clientId = Convert.ToInt32(row[SyncConst.SAMClntFormResult.ClntID]);
			// ItemsCount comes from the header column, not from the number of answer rows read, so
			// the two can differ; SAMClientFormResult.IsInIntegralState compares them.
			return new SAMClientFormResult(sAreaId, systemId, resultId,
				Convert.ToInt32(row[SyncConst.SAMClntFormResult.ClntFormID]), clientId,
				DateTimeHelper.LogToDate(row[SyncConst.SAMClntFormResult.FillTime].ToString()),
				Convert.ToInt32(row[SyncConst.SAMClntFormResult.ItemsCount]), items);
		}

		/// <summary>
		/// Parameters are always named after the result-table key columns whatever tableName is,
		/// matching the names KeyQuery writes into its WHERE clause.
		/// </summary>
		private static QueryParamCollection KeyParameters(string tableName, SAMClientFormResult request)
		{
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(tableName, SyncConst.SAMClntFormResult.SAreaID, SyncConst.SAMClntFormResult.SAreaID, request.SAreaId));
			parameters.Add(new QueryParam(tableName, SyncConst.SAMClntFormResult.SystemID, SyncConst.SAMClntFormResult.SystemID, request.SystemId));
			parameters.Add(new QueryParam(tableName, SyncConst.SAMClntFormResult.ClntFormResultID, SyncConst.SAMClntFormResult.ClntFormResultID, request.ClientFormResultId));
			return parameters;
		}

		/// <summary>
		/// Produces "&lt;sqlHead&gt; WHERE k1 = pk1 AND k2 = pk2 AND k3 = pk3" with p the parameter
		/// prefix, so sqlHead must not already contain a WHERE clause.
		/// </summary>
		private static PrepQuery KeyQuery(string sqlHead, string tableName, SAMClientFormResult request)
		{
			string sql = string.Format("{0} WHERE {1} = {4}{1} AND {2} = {4}{2} AND {3} = {4}{3}", sqlHead,
				SyncConst.SAMClntFormResult.SAreaID, SyncConst.SAMClntFormResult.SystemID, SyncConst.SAMClntFormResult.ClntFormResultID, QueryParam.ParamsPref);
			return new PrepQuery(sql, KeyParameters(tableName, request));
		}
	}
}
