/*
 * Builds parameterized SQL statements, each returned as a new PrepQuery holding the query text and
 * its parameter list, for sync request data. One group reads pending requests and their items from
 * fixed local tables named in SyncConst. The other group checks for, and inserts, request and item
 * rows in tables whose names the caller passes in, and those names go into the text as given. In
 * every statement, format slot {0} is QueryParam.ParamsPref, and it is written directly before a
 * column name to form a parameter marker. Each marker gets a QueryParam named after the same
 * column, so the text and the list stay matched. No state is kept between calls.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService
{
	/// <summary>
	/// Holds only static builders and no fields, so calls are independent and can happen in any
	/// order.
	/// </summary>
	internal class RequestQueryBuilder
	{
		#region Select data query

		/// <summary>
		/// Select query for local sync requests that are for target system
		/// </summary>
		public static PrepQuery SelectLocalRequestQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// Picks request rows whose update-number field is 0 and whose target-system column
			// equals the bound marker, oldest request time first (SQL's default ascending order).
			string strQuery = string.Format(
				"select * from {1} where {2}=0 and {3}={0}{3} order by {4}",
				QueryParam.ParamsPref,
				SyncConst.LocalRequest.TableName,
				SyncConst.UpdateNumField,
				SyncConst.LocalRequest.TargetSystem,
				SyncConst.LocalRequest.RequestTime
				);

			// The single marker in the text is the prefix plus the target-system column name, so
			// this is the only parameter needed.
			queryParams.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.TargetSystem, SyncConst.LocalRequest.TargetSystem));

			return new PrepQuery(strQuery, queryParams);
		}

		/// <summary>
		/// Select query for local sync requests items that are for target system
		/// </summary>
		public static PrepQuery SelectLocalRequestItemsByIDQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// The area, system and request ID columns together select the items of one request,
			// and all three markers must be bound for the query to run.
			string strQuery = string.Format(
				"select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
				QueryParam.ParamsPref,
				SyncConst.LocalRequestItems.TableName,
				SyncConst.LocalRequestItems.SAreaID,
				SyncConst.LocalRequestItems.SystemID,
				SyncConst.LocalRequestItems.RequestID
				);

			// Parameters are added in the same order as their markers appear in the text.
			queryParams.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.SAreaID, SyncConst.LocalRequestItems.SAreaID));
			queryParams.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.SystemID, SyncConst.LocalRequestItems.SystemID));
			queryParams.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.RequestID, SyncConst.LocalRequestItems.RequestID));

			return new PrepQuery(strQuery, queryParams);
		}

		/// <summary>
		/// Select query for not parsed local sync requests items 
		/// that are for target system
		/// </summary>
		public static PrepQuery SelectNotParsedLocalRequestItemsQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// Joins requests to items through the comma-separated FROM list and three key
			// equalities in the WHERE clause. For example, {1}.{3}={2}.{4} matches the request's
			// area ID to the item's area ID. The result keeps only item columns, for items whose
			// update-number is 0 and whose parent request's update-number is 1. The update-number
			// column is qualified with each table name because both tables carry it.
			string strQuery = string.Format(
				"select {2}.* from {1},{2} where {2}.{9}=0 and {1}.{9}=1 "
				// Target system must be system for parsing
				+ " and {10}={0}{10} "
				+ "and {1}.{3}={2}.{4} and {1}.{5}={2}.{6} and {1}.{7}={2}.{8}",
				QueryParam.ParamsPref,
				SyncConst.LocalRequest.TableName,
				SyncConst.LocalRequestItems.TableName,
				SyncConst.LocalRequest.SAreaID,
				SyncConst.LocalRequestItems.SAreaID,
				SyncConst.LocalRequest.SystemID,
				SyncConst.LocalRequestItems.SystemID,
				SyncConst.LocalRequest.RequestID,
				SyncConst.LocalRequestItems.RequestID,
				SyncConst.UpdateNumField,
				SyncConst.LocalRequest.TargetSystem
				);

			// Registered under the request table because the target-system column belongs to that
			// table.
			queryParams.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.TargetSystem, SyncConst.LocalRequest.TargetSystem));

			return new PrepQuery(strQuery, queryParams);
		}

		#endregion


		#region DS query

		/// <summary>
		/// Select query for checking request exitst or not in target DS
		/// </summary>
		public static PrepQuery IsRequestSyncExistsQuery(string requestSyncTableName)
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// "select 1" returns one row per match and no rows when the request is absent, so only
			// the presence of a row carries meaning.
			string strQuery = string.Format(
				"select 1 from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
				QueryParam.ParamsPref,
				requestSyncTableName,
				SyncConst.RequestSync.SAreaID,
				SyncConst.RequestSync.SystemID,
				SyncConst.RequestSync.RequestID
				);

			// The caller-supplied table name is passed to each parameter as well as being placed
			// in the text.
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.SAreaID, SyncConst.RequestSync.SAreaID));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.SystemID, SyncConst.RequestSync.SystemID));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.RequestID, SyncConst.RequestSync.RequestID));

			return new PrepQuery(strQuery, queryParams);
		}

		/// <summary>
		/// Select query for checking request items exitst or not in target DS
		/// </summary>
		public static PrepQuery IsRequestItemsSyncExistsQuery(string requestItemsSyncTableName)
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// Adds the request key to the three request keys, so the check targets a single item
			// row rather than the whole request.
			string strQuery = string.Format(
				"select 1 from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}={0}{5}",
				QueryParam.ParamsPref,
				requestItemsSyncTableName,
				SyncConst.RequestItemsSync.SAreaID,
				SyncConst.RequestItemsSync.SystemID,
				SyncConst.RequestItemsSync.RequestID,
				SyncConst.RequestItemsSync.RequestKey
				);

			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.SAreaID, SyncConst.RequestItemsSync.SAreaID));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.SystemID, SyncConst.RequestItemsSync.SystemID));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.RequestID, SyncConst.RequestItemsSync.RequestID));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.RequestKey, SyncConst.RequestItemsSync.RequestKey));

			return new PrepQuery(strQuery, queryParams);
		}

		/// <summary>
		/// Insert query for creating request in target DS
		/// </summary>
		public static PrepQuery CreateRequestSyncQuery(string requestSyncTableName)
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// The same slot numbers {2} to {9} fill both the column list and the VALUES list,
			// which keeps all eight columns aligned with their markers. Adding a column means
			// extending both lists and adding a matching QueryParam below.
			string strQuery = string.Format(
				"insert into {1} ({2},{3},{4},{5},{6},{7},{8},{9}) "
				+ "values({0}{2},{0}{3},{0}{4},{0}{5},{0}{6},{0}{7},{0}{8},{0}{9})",
				QueryParam.ParamsPref,
				requestSyncTableName,
				SyncConst.RequestSync.SAreaID,
				SyncConst.RequestSync.SystemID,
				SyncConst.RequestSync.RequestID,
				SyncConst.RequestSync.ItemsCount,
				SyncConst.RequestSync.RequestTime,
				SyncConst.RequestSync.RequestType,
				SyncConst.DelFlagField,
				SyncConst.UpdateNumField
				);

			// One parameter per inserted column, in column-list order, including the delete-flag
			// and update-number fields.
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.SAreaID, SyncConst.RequestSync.SAreaID));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.SystemID, SyncConst.RequestSync.SystemID));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.RequestID, SyncConst.RequestSync.RequestID));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.ItemsCount, SyncConst.RequestSync.ItemsCount));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.RequestTime, SyncConst.RequestSync.RequestTime));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.RequestSync.RequestType, SyncConst.RequestSync.RequestType));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.DelFlagField, SyncConst.DelFlagField));
			queryParams.Add(new QueryParam(requestSyncTableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));

			return new PrepQuery(strQuery, queryParams);
		}

		/// <summary>
		/// Insert query for creating request item in target DS
		/// </summary>
		public static PrepQuery CreateRequestItemsSyncQuery(string requestItemsSyncTableName)
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// Seven columns here: the three request keys, the item key and value, the delete flag
			// and the update number. They are listed twice through the shared slot numbers so each
			// column meets its own marker.
			string strQuery = string.Format(
				"insert into {1} ({2},{3},{4},{5},{6},{7},{8}) "
				+ "values({0}{2},{0}{3},{0}{4},{0}{5},{0}{6},{0}{7},{0}{8})",
				QueryParam.ParamsPref,
				requestItemsSyncTableName,
				SyncConst.RequestItemsSync.SAreaID,
				SyncConst.RequestItemsSync.SystemID,
				SyncConst.RequestItemsSync.RequestID,
				SyncConst.RequestItemsSync.RequestKey,
				SyncConst.RequestItemsSync.RequestVal,
				SyncConst.DelFlagField,
				SyncConst.UpdateNumField
				);

			// Mirrors the column order above; a missing entry here would leave a marker in the
			// text with no parameter.
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.SAreaID, SyncConst.RequestItemsSync.SAreaID));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.SystemID, SyncConst.RequestItemsSync.SystemID));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.RequestID, SyncConst.RequestItemsSync.RequestID));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.RequestKey, SyncConst.RequestItemsSync.RequestKey));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.RequestItemsSync.RequestVal, SyncConst.RequestItemsSync.RequestVal));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.DelFlagField, SyncConst.DelFlagField));
			queryParams.Add(new QueryParam(requestItemsSyncTableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));

			return new PrepQuery(strQuery, queryParams);
		}

		#endregion
	}
}
