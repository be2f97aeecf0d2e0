/*
 * Turns database rows into request entities. GetRequestLogPrimaryKey reads the three-part key from
 * a log row. CreateItemsFromTable maps item rows to SAMRequestItem objects. CreateProblemRequest
 * first builds a SAMRequest from a request row and those items, then adds the error code, message
 * and parse time from the log row. Values are converted with Convert.ToInt32 and
 * DateTimeHelper.LogToDate, so a missing or badly formed column throws rather than giving a
 * default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;


namespace QuaneRen.MP2003.ProcessingCenter.RequestDataAccess
{
	internal class RequestMapper
	{
		public RequestMapper()
		{
		}
		
		#region getting PK's from DataRow's
		public void GetRequestLogPrimaryKey(DataRow row, out int sAreaId, out int systemId, out int requestId)
		{
			// The key is read using the SyncConst.RequestItemsSync column names. A NULL in any key
			// column makes Convert.ToInt32 throw InvalidCastException.
			sAreaId = Convert.ToInt32(row[SyncConst.RequestItemsSync.SAreaID]);
			systemId = Convert.ToInt32(row[SyncConst.RequestItemsSync.SystemID]);
			requestId = Convert.ToInt32(row[SyncConst.RequestItemsSync.RequestID]);
		}
		#endregion
		#region creating entities from DataRow's
		public IEnumerable<SAMRequestItem> CreateItemsFromTable(DataTable table)
		{
			if (table == null) {
				throw new ArgumentNullException("table");
			}
			// Item order follows the row order of the table.
			List<SAMRequestItem> result = new List<SAMRequestItem>(table.Rows.Count);
			foreach (DataRow row in table.Rows) {
				result.Add(CreateItemFromRow(row));
			}
			return result;
		}
		
		public SAMRequest CreateRequest(DataRow row, IEnumerable<SAMRequestItem> items)
		{
			if (row == null) {
				throw new ArgumentNullException("row");
			}
			if (items == null) {
				throw new ArgumentNullException("items");
			}
			int sAreaId = Convert.ToInt32(row[SyncConst.RequestSync.SAreaID]);
			int systemId = Convert.ToInt32(row[SyncConst.RequestSync.SystemID]);
			int requestId = Convert.ToInt32(row[SyncConst.RequestSync.RequestID]);
			// The stored integer is cast without a range check, so an undefined value stays as a
			// plain number in the enum.
			RequestType requestType = (RequestType)Convert.ToInt32(row[SyncConst.RequestSync.RequestType]);
			// The time is stored as text and is parsed by DateTimeHelper.LogToDate after ToString.
			DateTime requestTime = DateTimeHelper.LogToDate(row[SyncConst.RequestSync.RequestTime].ToString());
			// The stored items count is taken as stored and is not compared with the number of
			// items passed in.
			int itemsCount = Convert.ToInt32(row[SyncConst.RequestSync.ItemsCount]);
			SAMRequestItemCollection itemsCollection = new SAMRequestItemCollection(items);
			int delFlag = Convert.ToInt32(row[SyncConst.DelFlagField]);
			int updateNum = Convert.ToInt32(row[SyncConst.UpdateNumField]);
			
			return new QuaneRen.MP2003.Entities.RequestEntities.SAMRequest(sAreaId, systemId, requestId, requestType, requestTime, itemsCount, itemsCollection, delFlag, updateNum);
		}
		
		public ProblemRequest CreateProblemRequest(DataRow requestRow, IEnumerable<SAMRequestItem> items, DataRow logRow)
		{
			if (requestRow == null) {
				throw new ArgumentNullException("requestRow");
			}
			if (items == null) {
				throw new ArgumentNullException("items");
			}
			if (logRow == null) {
				throw new ArgumentNullException("logRow");
			}
			SAMRequest request = CreateRequest(requestRow, items);
			// The error code is cast to LogEventCodes.ProcessingServer without validation.
			LogEventCodes.ProcessingServer errorCode = (LogEventCodes.ProcessingServer)Convert.ToInt32(logRow[SyncConst.ImportRequestLog.ErrorCode]);
			// A NULL message becomes an empty string. The other log columns have no NULL handling.
			string message = (logRow[SyncConst.ImportRequestLog.Message] != DBNull.Value) ? logRow[SyncConst.ImportRequestLog.Message].ToString() : string.Empty;
			DateTime timeParsed = DateTimeHelper.LogToDate(logRow[SyncConst.ImportRequestLog.TimeParsed].ToString());
			
			return new ProblemRequest(request, errorCode, message, timeParsed);
		}
		
		/// <summary>
		/// Each row yields a key and its value, with the value read as text through ToString.
		/// </summary>
		private SAMRequestItem CreateItemFromRow(DataRow row)
		{
			if (row == null) {
				throw new ArgumentNullException("row");
			}
			int itemKey = Convert.ToInt32(row[SyncConst.RequestItemsSync.RequestKey]);
			string itemValue = row[SyncConst.RequestItemsSync.RequestVal].ToString();
			
			return new SAMRequestItem(itemKey, itemValue);
		}
		#endregion
	}
}
