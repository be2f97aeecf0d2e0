/*
 * Removes old client form results from the server database: a parent table of results and a child
 * table of their items, linked by the three columns SAreaID, SystemID and ClntFormResultID.
 * ClearRecords hands both table names to the inherited two-table routine. The overrides below
 * supply the prepared queries that routine uses: a maximum fill time and a row count up to a high
 * bound, and parent key selects up to that bound or between a low and a high bound. They also
 * supply key-based deletes for parent and child rows and a count of child rows for one parent.
 */
using System.Collections;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	/// <summary>
	/// Clears Server side tables (ClntFormResult and ClntFormResultItems)
	/// </summary>
	internal class ClinetFormResultCleaner : Linked2TablesCleaner
	{
		public ClinetFormResultCleaner(RoleType role, IMPDataBase dataBase, ArrayList forceDelDirs, 
										IsTerminatedHandler isTerminatedHandler)
			: base( role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		/// <summary>
		/// Passes the parent table first and the child table second, and passes the time string on
		/// unchanged.
		/// </summary>
		public override void ClearRecords(string actualTime)
		{
			ClearRecords(actualTime, SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResultItems.TableName);
		}

		#region implenets virtual

		protected override PrepQuery GetHighBoundQuery()
		{
			// Stays empty when the parent table is listed for forced deletion, so the query then
			// takes every row up to the bound whatever its update number is.
			string addPrm = "";
			if (!IsDirToForceDelete( SyncConst.ClntFormResult.TableName))
			{
				// synced data are deleted only
				addPrm = string.Format("and {0}!=0", SyncConst.UpdateNumField);
			}

			QueryParamCollection prms = new QueryParamCollection();
			// Placeholders are {0} parameter prefix, {1} table, {2} FillTime, {3} the optional
			// filter and {4} the high-bound parameter name, giving "select max(FillTime) from
			// <table> where FillTime<=<prefix><high name> and <update field>!=0"; when no row
			// matches, max gives SQL NULL.
			string query = string.Format(
				"select max({2}) from {1} where {2}<={0}{4} {3}", 
				QueryParam.ParamsPref,
				SyncConst.ClntFormResult.TableName,
				SyncConst.ClntFormResult.FillTime,
				addPrm,
				PRM_TIME_HIGH);
			// The parameter is tied to the FillTime column but named by PRM_TIME_HIGH, so it
			// matches the placeholder in the text, and it is created without a value.
			prms.Add( new QueryParam( SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.FillTime, PRM_TIME_HIGH));
					
			return new PrepQuery(query, prms);
		}
	
		protected override PrepQuery GetRecordsCountQuery()
		{
			string addPrm = "";
			if (!IsDirToForceDelete( SyncConst.ClntFormResult.TableName))
			{
				// synced data are deleted only
				addPrm = string.Format("and {0}!=0", SyncConst.UpdateNumField);
			}

			QueryParamCollection prms = new QueryParamCollection();
			
			// Counts the same rows the high-bound query ranges over, with the same filter and the
			// same parameter.
			string query = string.Format("select count(*) from {1} where {2}<={0}{4} {3}", 
				QueryParam.ParamsPref,
				SyncConst.ClntFormResult.TableName,
				SyncConst.ClntFormResult.FillTime,
				addPrm,
				PRM_TIME_HIGH);
			prms.Add( new QueryParam( SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.FillTime, PRM_TIME_HIGH));
			return new PrepQuery(query, prms);
			
		}

		protected override PrepQuery ParentTableSelectPKQuery()
		{
			string addPrm = "";
			if (!IsDirToForceDelete( SyncConst.ClntFormResult.TableName))
			{
				// synced data are deleted only
				addPrm = string.Format("and {0}!=0", SyncConst.UpdateNumField);

			}
			QueryParamCollection prms = new QueryParamCollection();
			// Returns only the three key columns, in the order SAreaID, SystemID,
			// ClntFormResultID, for rows whose FillTime is at or below the high bound.
			string query = string.Format(
				"select {2},{3},{4} from {1} where {6}<={0}{7} {5}",
				QueryParam.ParamsPref,
				SyncConst.ClntFormResult.TableName,
				SyncConst.ClntFormResult.SAreaID,
				SyncConst.ClntFormResult.SystemID,
				SyncConst.ClntFormResult.ClntFormResultID,
				addPrm,
				SyncConst.ClntFormResult.FillTime,
				PRM_TIME_HIGH);
			prms.Add( new QueryParam( SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.FillTime, PRM_TIME_HIGH));
			return new PrepQuery(query, prms);
		}
		
		protected override PrepQuery ParentTableSelectPKByBoundsQuery()
		{
			string addPrm = "";
			if (!IsDirToForceDelete( SyncConst.ClntFormResult.TableName))
			{
				// synced data are deleted only
				addPrm = string.Format("and {0}!=0", SyncConst.UpdateNumField);

			}
			QueryParamCollection prms = new QueryParamCollection();
			// Both bounds are inclusive, so a row whose FillTime equals either the low or the high
			// bound is selected.
			string query = string.Format(
				"select {2},{3},{4} from {1} where {6}>={0}{7} and {6}<={0}{8} {5}",
				QueryParam.ParamsPref,
				SyncConst.ClntFormResult.TableName,
				SyncConst.ClntFormResult.SAreaID,
				SyncConst.ClntFormResult.SystemID,
				SyncConst.ClntFormResult.ClntFormResultID,
				addPrm,
				SyncConst.ClntFormResult.FillTime,
				PRM_TIME_LOW,
				PRM_TIME_HIGH);
			prms.Add( new QueryParam( SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.FillTime, PRM_TIME_LOW));
			prms.Add( new QueryParam( SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.FillTime, PRM_TIME_HIGH));
			return new PrepQuery(query, prms);
		}
		
		protected override PrepQuery ParentTableDeleteQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			// Deletes a single parent row by its full three-column key, with no time or
			// update-number filter; each column name is reused as its parameter name, as in
			// SAreaID=<prefix>SAreaID.
			string query = string.Format(
				"delete from {1} where  {2}={0}{2} and {3}={0}{3} and {4}={0}{4}", 
				QueryParam.ParamsPref,
				SyncConst.ClntFormResult.TableName,
				SyncConst.ClntFormResult.SAreaID,
				SyncConst.ClntFormResult.SystemID,
				SyncConst.ClntFormResult.ClntFormResultID);
			// These parameter names equal the column names returned by the key selects above, so
			// the values of a selected row can be matched to them by name.
			prms.Add( new QueryParam( SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.SAreaID, SyncConst.ClntFormResult.SAreaID)); 
			prms.Add( new QueryParam( SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.SystemID, SyncConst.ClntFormResult.SystemID)); 
			prms.Add( new QueryParam( SyncConst.ClntFormResult.TableName, SyncConst.ClntFormResult.ClntFormResultID, SyncConst.ClntFormResult.ClntFormResultID)); 
			return new PrepQuery(query, prms);
			
		}

		protected override PrepQuery ChildTableDeleteQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			// Has the same key-based shape as the parent delete but runs on the items table, so it
			// removes every item row that shares the parent's three-part key.
			string query = string.Format(
				"delete from {1} where  {2}={0}{2} and {3}={0}{3} and {4}={0}{4}", 
				QueryParam.ParamsPref,
				SyncConst.ClntFormResultItems.TableName,
				SyncConst.ClntFormResultItems.SAreaID,
				SyncConst.ClntFormResultItems.SystemID,
				SyncConst.ClntFormResultItems.ClntFormResultID);
			prms.Add( new QueryParam( SyncConst.ClntFormResultItems.TableName, SyncConst.ClntFormResultItems.SAreaID, SyncConst.ClntFormResultItems.SAreaID)); 
			prms.Add( new QueryParam( SyncConst.ClntFormResultItems.TableName, SyncConst.ClntFormResultItems.SystemID, SyncConst.ClntFormResultItems.SystemID)); 
			prms.Add( new QueryParam( SyncConst.ClntFormResultItems.TableName, SyncConst.ClntFormResultItems.ClntFormResultID, SyncConst.ClntFormResultItems.ClntFormResultID)); 
			return new PrepQuery(query, prms);
			
		}

		protected override PrepQuery GetChildTableNotSentCountQuery()
		{
			string addPrm = "";
			// Checks the items table, not the parent, for forced deletion, and filters on an
			// update number equal to zero. The count therefore covers a parent's items with a zero
			// update number, or all of its items when the items table is forced.
			if (!IsDirToForceDelete( SyncConst.ClntFormResultItems.TableName))
			{
				// synced data are deleted only
				addPrm = string.Format("and {0}=0", SyncConst.UpdateNumField);
			}

			QueryParamCollection prms = new QueryParamCollection();
			// {5} is the optional filter, placed after the three key conditions.
			string query = string.Format(
				"select count(*) from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} {5}", 
				QueryParam.ParamsPref,
				SyncConst.ClntFormResultItems.TableName,
				SyncConst.ClntFormResultItems.SAreaID,
				SyncConst.ClntFormResultItems.SystemID,
				SyncConst.ClntFormResultItems.ClntFormResultID,
				addPrm);
			prms.Add( new QueryParam( SyncConst.ClntFormResultItems.TableName, SyncConst.ClntFormResultItems.SAreaID, SyncConst.ClntFormResultItems.SAreaID)); 
			prms.Add( new QueryParam( SyncConst.ClntFormResultItems.TableName, SyncConst.ClntFormResultItems.SystemID, SyncConst.ClntFormResultItems.SystemID)); 
			prms.Add( new QueryParam( SyncConst.ClntFormResultItems.TableName, SyncConst.ClntFormResultItems.ClntFormResultID, SyncConst.ClntFormResultItems.ClntFormResultID)); 
			return new PrepQuery(query, prms);
			
		}						

		#endregion
	}
}
