/*
 * Builds the parameterized SQL that moves request data both ways. It reads, marks and deletes
 * RequestSync rows, reads their RequestItemsSync rows on the PC tables, and checks for or inserts
 * ImportRequestLog entries. Every keyed query addresses rows by the triple SAreaID, SystemID and
 * RequestID. UpdateNumField, imported from SyncConst, works as a mark: the request select skips
 * rows where it is negative, and the clear query turns -1 back into 0 so those rows are returned
 * again. Each method is static and returns a new PrepQuery.
 */
using System.Runtime.Remoting;
using System.Windows.Forms;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	#region RequestQueryBuilder

	internal class RequestQueryBuilder
	{
		#region Syncing from RequestSync (PC -> TComp + AM)
		public static PrepQuery SelectPCRequestSyncQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// There are no placeholders, so the collection stays empty. Rows are returned in
			// ascending RequestTime order when the mark is 0 or more; a row marked -1 is left out,
			// while rows marked 0 or 5 are returned.
			string query = string.Format(
				"select * from {0} where {1}>=0 order by {2}",
				RequestSync.PCTableName,
				UpdateNumField,
				RequestSync.RequestTime);
			return new PrepQuery(query, queryParams);
		}


		public static PrepQuery SelectPCRequestItemsSyncQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Fetches the item rows of one request by the same three-part key that identifies its
			// RequestSync row.
			string query = string.Format(
				"select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
				QueryParam.ParamsPref, 
				RequestItemsSync.PCTableName, 
				RequestItemsSync.SAreaID, RequestItemsSync.SystemID, 
				RequestItemsSync.RequestID);
			queryParams.Add(new QueryParam(RequestItemsSync.PCTableName, RequestItemsSync.SAreaID, RequestItemsSync.SAreaID));
			queryParams.Add(new QueryParam(RequestItemsSync.PCTableName, RequestItemsSync.SystemID, RequestItemsSync.SystemID));
			queryParams.Add(new QueryParam(RequestItemsSync.PCTableName, RequestItemsSync.RequestID, RequestItemsSync.RequestID));
			return new PrepQuery(query, queryParams);
		}


		public static PrepQuery SetPCRequestSyncUpdateNumByIDQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Writes the given mark into UpdateNumField for one request. Setting it to -1 hides
			// the row from SelectPCRequestSyncQuery until ClearPartialPCRequestSyncMarkQuery runs,
			// while any value of 0 or more keeps it selectable.
			string query = string.Format(
				"update {1} set {2}={0}{2} where {3}={0}{3} and {4}={0}{4} and {5}={0}{5}",
				QueryParam.ParamsPref, 
				RequestSync.PCTableName, 
				UpdateNumField,
				RequestSync.SAreaID, RequestSync.SystemID, 
				RequestSync.RequestID);
			queryParams.Add(new QueryParam(RequestSync.PCTableName, RequestSync.SAreaID, RequestSync.SAreaID));
			queryParams.Add(new QueryParam(RequestSync.PCTableName, RequestSync.SystemID, RequestSync.SystemID));
			queryParams.Add(new QueryParam(RequestSync.PCTableName, RequestSync.RequestID, RequestSync.RequestID));
			queryParams.Add(new QueryParam(RequestSync.PCTableName, UpdateNumField, UpdateNumField));

			return new PrepQuery(query, queryParams);
		}

		/// <summary>
		/// —брасывает в 0 отметки о загрузке "неполного" RequestSync
		/// </summary>
		/// <returns></returns>
		public static PrepQuery ClearPartialPCRequestSyncMarkQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Both values are formatted into the SQL text instead of being bound, so no parameters
			// are needed. Only rows whose mark is exactly -1 change; other negative marks stay as
			// they are.
			string query = string.Format(
				"update {0} set {1}=0 where {1}={2}",
				RequestSync.PCTableName,
				UpdateNumField,
				-1
				);
			return new PrepQuery(query, queryParams);
		}

		public static PrepQuery DeletePCRequestSyncByIDQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Deletes one request row only when all three key parts match.
			string query = string.Format(
				"delete from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
				QueryParam.ParamsPref, 
				RequestSync.PCTableName, 
				RequestSync.SAreaID, RequestSync.SystemID, 
				RequestSync.RequestID);
			queryParams.Add(new QueryParam(RequestSync.PCTableName, RequestSync.SAreaID, RequestSync.SAreaID));
			queryParams.Add(new QueryParam(RequestSync.PCTableName, RequestSync.SystemID, RequestSync.SystemID));
			queryParams.Add(new QueryParam(RequestSync.PCTableName, RequestSync.RequestID, RequestSync.RequestID));
			
			return new PrepQuery(query, queryParams);
		}

		#endregion

		#region Syncing in ImportRequestLog (AM/TComp -> PC)

		/// <summary>
		/// ¬озвращает признак того,
		/// что готова в ImportRequestLog уже есть
		/// </summary>
		/// <returns></returns>
		public static PrepQuery IsImportRequestLogExistsQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Returns the constant 1 for a matching key triple, so the result only tells whether
			// an entry for that request is already logged.
			string query = string.Format(
				"select 1 from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
				QueryParam.ParamsPref, 
				ImportRequestLog.TableName, 
				ImportRequestLog.SAreaID, ImportRequestLog.SystemID, 
				ImportRequestLog.RequestID);
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.SAreaID, ImportRequestLog.SAreaID));
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.SystemID, ImportRequestLog.SystemID));
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.RequestID, ImportRequestLog.RequestID));
			
			return new PrepQuery(query, queryParams);
		}


		public static PrepQuery CreateImportRequestLogQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Writes the key triple together with ErrorCode, Message and TimeParsed. Unlike the
			// transaction log, this table has no update query, so each key is only inserted.
			string query = string.Format(
				"insert into {1} ({2},{3},{4},{5},{6},{7}) values({0}{2},{0}{3},{0}{4},{0}{5},{0}{6},{0}{7})",
				QueryParam.ParamsPref, 
				ImportRequestLog.TableName, 
				ImportRequestLog.SAreaID, ImportRequestLog.SystemID, ImportRequestLog.RequestID, ImportRequestLog.ErrorCode, ImportRequestLog.Message, ImportRequestLog.TimeParsed);
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.SAreaID, ImportRequestLog.SAreaID));
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.SystemID, ImportRequestLog.SystemID));
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.RequestID, ImportRequestLog.RequestID));
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.ErrorCode, ImportRequestLog.ErrorCode));
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.Message, ImportRequestLog.Message));
			queryParams.Add(new QueryParam(ImportRequestLog.TableName, ImportRequestLog.TimeParsed, ImportRequestLog.TimeParsed));
			
			return new PrepQuery(query, queryParams);
		}
		#endregion
	}
	#endregion
}
