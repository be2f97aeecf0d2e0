/*
 * Supplies the queries that the Linked2TablesCleaner base uses to purge BackRequest headers and
 * their BackRequestItems lines up to a time bound. ClearRecords passes both table names to the
 * base. The other overrides return prepared queries: the greatest RequestTime and the header count
 * at or below TIME_HIGH, header keys at or below TIME_HIGH or between TIME_LOW and TIME_HIGH, a
 * count of one header's items, and deletes of one header or of its items by SAreaID, SystemID and
 * RequestID. Unless BackRequest is on the force-delete list, the header queries only consider rows
 * with non-zero UpdateNum.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DBManager.Cleaner
{
	#region Пример таблиц
//
//CREATE TABLE dbo.BackRequest (
//	SAreaID int NOT NULL ,
//	SystemID int NOT NULL ,
//	RequestID int NOT NULL ,
//	RequestTime datetime NOT NULL ,
//	ExportTime datetime NULL ,
//	UpdateNum bigint NULL 
//)
//ALTER TABLE dbo.BackRequest WITH NOCHECK ADD 
//	CONSTRAINT PK_BackRequest PRIMARY KEY  NONCLUSTERED 
//	(
//		SAreaID,
//		SystemID,
//		RequestID
//	)
//
//CREATE TABLE dbo.BackRequestItems (
//	SAreaID int NOT NULL ,
//	SystemID int NOT NULL ,
//	RequestID int NOT NULL ,
//	GUID uniqueidentifier NOT NULL ,
//	PointID int NOT NULL ,
//	Amount real NOT NULL ,
//	IsTemporary tinyint NOT NULL ,
//	UpdateNum bigint NULL 
//)
//ALTER TABLE dbo.BackRequestItems WITH NOCHECK ADD 
//	CONSTRAINT PK_BackRequestItems PRIMARY KEY  NONCLUSTERED 
//	(
//		GUID
//	)
	#endregion

	internal class BackRequestsCleaner: Linked2TablesCleaner
	{
		public BackRequestsCleaner(RoleType role, IMPDataBase dataBase, System.Collections.ArrayList forceDelDirs, IsTerminatedHandler isTerminatedHandler)
			: base(role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		
		public override void  ClearRecords(string actualTime)
		{
			ClearRecords(actualTime, SyncConst.BackRequest.TableName, SyncConst.BackRequestItems.TableName);
		}
		
		/// <summary>
		/// Returns the largest RequestTime not later than the TIME_HIGH parameter. The parameter is
		/// added here without a value, so it has to be given one before the query runs. Without
		/// force deletion, headers whose UpdateNum is zero or NULL are ignored.
		/// </summary>
		protected override PrepQuery GetHighBoundQuery()
		{
			string addTextQuery = "";

			if (!IsDirToForceDelete(SyncConst.BackRequest.TableName))
			{
				addTextQuery = string.Format("and {0}!=0", SyncConst.UpdateNumField);
			} 

			QueryParamCollection qCol = new QueryParamCollection();
			string commText = string.Format("select max({2}) from {1} where {2}<={0}{4} {3}", 
				QueryParam.ParamsPref, 
				SyncConst.BackRequest.TableName, 
				SyncConst.BackRequest.RequestTime, 
				addTextQuery,
				PRM_TIME_HIGH);
			qCol.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_TIME_HIGH));
			return new PrepQuery(commText, qCol);
		}

		/// <summary>
		/// Counts the same rows that GetHighBoundQuery takes its maximum over, with the identical
		/// filter, so both results describe one set of headers.
		/// </summary>
		protected override PrepQuery GetRecordsCountQuery()
		{
			string addTextQuery = "";

			if (!IsDirToForceDelete(SyncConst.BackRequest.TableName))
			{
				addTextQuery = string.Format("and {0}!=0", SyncConst.UpdateNumField);
			}

			QueryParamCollection qCol = new QueryParamCollection();
			string commText = string.Format("select count(*) from {1} where {2}<={0}{4} {3}", 
				QueryParam.ParamsPref, 
				SyncConst.BackRequest.TableName, 
				SyncConst.BackRequest.RequestTime, 
				addTextQuery,
				PRM_TIME_HIGH);
			qCol.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_TIME_HIGH));
			return new PrepQuery(commText, qCol);
			
		}

		/// <summary>
		/// Selects the three key columns, in SAreaID, SystemID, RequestID order, for every header
		/// up to TIME_HIGH. These column names are also the parameter names of both delete queries
		/// below.
		/// </summary>
		protected override PrepQuery ParentTableSelectPKQuery()
		{
			string addTextQuery = "";

			if (!IsDirToForceDelete(SyncConst.BackRequest.TableName))
			{
				addTextQuery = string.Format("and {0}!=0", SyncConst.UpdateNumField);
			}

			QueryParamCollection qCol = new QueryParamCollection();
			string commText = string.Format("select {2},{3},{4} from {1} where {6}<={0}{7} {5}", 
				QueryParam.ParamsPref, 
				SyncConst.BackRequest.TableName, 
				SyncConst.BackRequest.SAreaID, 
				SyncConst.BackRequest.SystemID, 
				SyncConst.BackRequest.RequestID, 
				addTextQuery,
				SyncConst.BackRequest.RequestTime,
				PRM_TIME_HIGH);
			qCol.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_TIME_HIGH));
			return new PrepQuery(commText, qCol);
		}

		/// <summary>
		/// Selects the same keys but only inside a closed time window. When TIME_LOW equals
		/// TIME_HIGH, only headers stamped at exactly that moment match.
		/// </summary>
		protected override PrepQuery ParentTableSelectPKByBoundsQuery()
		{
			string addTextQuery = "";
			if (!IsDirToForceDelete(SyncConst.BackRequest.TableName))
			{
				addTextQuery = string.Format("and {0}!=0", SyncConst.UpdateNumField);
			}

			QueryParamCollection qCol = new QueryParamCollection();
			string commText = string.Format("select {2},{3},{4} from {1} where {6}>={0}{7} and {6}<={0}{8} {5}", 
				QueryParam.ParamsPref, 
				SyncConst.BackRequest.TableName, 
				SyncConst.BackRequest.SAreaID, 
				SyncConst.BackRequest.SystemID, 
				SyncConst.BackRequest.RequestID, 
				addTextQuery,
				SyncConst.BackRequest.RequestTime,
				PRM_TIME_LOW,
				PRM_TIME_HIGH);
			qCol.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_TIME_LOW));
			qCol.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_TIME_HIGH));
			return new PrepQuery(commText, qCol);
			
		}

		/// <summary>
		/// Deletes exactly one header. Each placeholder is ParamsPref plus a key column name, and
		/// each parameter has that same name, so a key row read by the select queries maps onto
		/// this query column by column.
		/// </summary>
		protected override PrepQuery ParentTableDeleteQuery()
		{
			QueryParamCollection qCol = new QueryParamCollection();
			string delTextQuery = string.Format("delete from {1} where  {2}={0}{2} and {3}={0}{3} and {4}={0}{4}", 
				QueryParam.ParamsPref, 
				SyncConst.BackRequest.TableName, 
				SyncConst.BackRequest.SAreaID, 
				SyncConst.BackRequest.SystemID, 
				SyncConst.BackRequest.RequestID);
			qCol.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.SAreaID, SyncConst.BackRequest.SAreaID));
			qCol.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.SystemID, SyncConst.BackRequest.SystemID));
			qCol.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestID, SyncConst.BackRequest.RequestID));
			return new PrepQuery(delTextQuery, qCol);
		}

		/// <summary>
		/// Deletes all items of one request. It is keyed by the same three columns, which
		/// BackRequestItems repeats from the header.
		/// </summary>
		protected override PrepQuery ChildTableDeleteQuery()
		{
			QueryParamCollection qCol = new QueryParamCollection();
			string delTextQuery = string.Format("delete from {1} where  {2}={0}{2} and {3}={0}{3} and {4}={0}{4}", 
				QueryParam.ParamsPref, 
				SyncConst.BackRequestItems.TableName, 
				SyncConst.BackRequestItems.SAreaID, 
				SyncConst.BackRequestItems.SystemID, 
				SyncConst.BackRequestItems.RequestID);
			qCol.Add(new QueryParam(SyncConst.BackRequestItems.TableName, SyncConst.BackRequestItems.SAreaID, SyncConst.BackRequestItems.SAreaID));
			qCol.Add(new QueryParam(SyncConst.BackRequestItems.TableName, SyncConst.BackRequestItems.SystemID, SyncConst.BackRequestItems.SystemID));
			qCol.Add(new QueryParam(SyncConst.BackRequestItems.TableName, SyncConst.BackRequestItems.RequestID, SyncConst.BackRequestItems.RequestID));
			return new PrepQuery(delTextQuery, qCol);
		}


		/// <summary>
		/// Counts the items of one request whose UpdateNum is still zero. Items with NULL UpdateNum
		/// do not satisfy =0 and are not counted. If BackRequestItems is on the force-delete list
		/// the filter is dropped and every item of the request is counted.
		/// </summary>
		protected override PrepQuery GetChildTableNotSentCountQuery()
		{
			QueryParamCollection qCol = new QueryParamCollection();


			string addTextQuery = "";

			// The check uses the child table name rather than BackRequest, so each of the two
			// tables can be forced on its own.
			if (!IsDirToForceDelete(SyncConst.BackRequestItems.TableName))
			{
				addTextQuery = string.Format("and {0}=0", SyncConst.UpdateNumField);
			}

			string delTextQuery = string.Format("select count(*) from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} {5}", 
				QueryParam.ParamsPref, 
				SyncConst.BackRequestItems.TableName, 
				SyncConst.BackRequestItems.SAreaID, 
				SyncConst.BackRequestItems.SystemID, 
				SyncConst.BackRequestItems.RequestID,
				addTextQuery);
			qCol.Add(new QueryParam(SyncConst.BackRequestItems.TableName, SyncConst.BackRequestItems.SAreaID, SyncConst.BackRequestItems.SAreaID));
			qCol.Add(new QueryParam(SyncConst.BackRequestItems.TableName, SyncConst.BackRequestItems.SystemID, SyncConst.BackRequestItems.SystemID));
			qCol.Add(new QueryParam(SyncConst.BackRequestItems.TableName, SyncConst.BackRequestItems.RequestID, SyncConst.BackRequestItems.RequestID));
			return new PrepQuery(delTextQuery, qCol);
		}	
	}
}
