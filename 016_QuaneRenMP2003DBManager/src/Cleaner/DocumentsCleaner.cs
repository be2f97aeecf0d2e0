/*
 * Deletes old documents and their items by supplying SQL to the two-table base cleaner. It
 * provides the highest DocDate and the count up to a bound, a selection of parent keys up to a
 * bound or within a range, deletes by key in both tables, and a count of unsynced items per
 * document. Unless Doc is a force-delete table, parent queries see only rows whose update number
 * is non-zero. Each query's parameters are added in the order of their placeholders.
 */
using System.Collections;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DBManager.Cleaner
{
	/// <summary>
	/// Clears Server side documents (Doc and DocItems) older than actualTime by DocDate
	/// </summary>
	internal class DocumentsCleaner : Linked2TablesCleaner
	{
		public DocumentsCleaner(RoleType role, IMPDataBase dataBase, ArrayList forceDelDirs, 
										IsTerminatedHandler isTerminatedHandler)
			: base( role, dataBase, forceDelDirs, isTerminatedHandler)
		{
		}

		public override void ClearRecords(string actualTime)
		{
			// Both table names go to the base overload, which runs the queries below.
			ClearRecords(actualTime, SyncConst.Doc.TableName, SyncConst.DocItems.TableName);
		}

		// synced data are deleted only
		private string SyncedFilter()
		{
			// For a force-delete table the filter is empty, so rows count whatever their sync
			// state.
			if (IsDirToForceDelete(SyncConst.Doc.TableName))
				return "";
			// The filter starts with "and" because it is appended after the date condition.
			return string.Format("and {0}!=0", SyncConst.UpdateNumField);
		}

		protected override PrepQuery GetHighBoundQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			// {0}{4} joins the parameter prefix and PRM_TIME_HIGH into the placeholder that the
			// QueryParam below binds, and {3} appends the sync filter last.
			string query = string.Format("select max({2}) from {1} where {2}<={0}{4} {3}", 
				QueryParam.ParamsPref, SyncConst.Doc.TableName, SyncConst.Doc.DocDate, SyncedFilter(), PRM_TIME_HIGH);
			prms.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_TIME_HIGH));
			return new PrepQuery(query, prms);
		}

		protected override PrepQuery GetRecordsCountQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			string query = string.Format("select count(*) from {1} where {2}<={0}{4} {3}", 
				QueryParam.ParamsPref, SyncConst.Doc.TableName, SyncConst.Doc.DocDate, SyncedFilter(), PRM_TIME_HIGH);
			prms.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_TIME_HIGH));
			return new PrepQuery(query, prms);
		}

		protected override PrepQuery ParentTableSelectPKQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			// Selects the three-part key (SAreaID, SystemID, DocID) of every parent at or before
			// the high bound.
			string query = string.Format("select {2},{3},{4} from {1} where {6}<={0}{7} {5}", 
				QueryParam.ParamsPref, SyncConst.Doc.TableName, 
				SyncConst.Doc.SAreaID, SyncConst.Doc.SystemID, SyncConst.Doc.DocID, 
				SyncedFilter(), SyncConst.Doc.DocDate, PRM_TIME_HIGH);
			prms.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_TIME_HIGH));
			return new PrepQuery(query, prms);
		}

		protected override PrepQuery ParentTableSelectPKByBoundsQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			// The range includes both ends. The low parameter is added before the high one,
			// matching their order in the text.
			string query = string.Format("select {2},{3},{4} from {1} where {6}>={0}{7} and {6}<={0}{8} {5}", 
				QueryParam.ParamsPref, SyncConst.Doc.TableName, 
				SyncConst.Doc.SAreaID, SyncConst.Doc.SystemID, SyncConst.Doc.DocID, 
				SyncedFilter(), SyncConst.Doc.DocDate, PRM_TIME_LOW, PRM_TIME_HIGH);
			prms.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_TIME_LOW));
			prms.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_TIME_HIGH));
			return new PrepQuery(query, prms);
		}

		protected override PrepQuery ParentTableDeleteQuery()
		{
			// Deletes one document by its full key. KeyQuery binds each key column under its own
			// name, so the placeholders are {0}{2}, {0}{3} and {0}{4}.
			return KeyQuery("delete from {1} where  {2}={0}{2} and {3}={0}{3} and {4}={0}{4}", 
				SyncConst.Doc.TableName, SyncConst.Doc.SAreaID, SyncConst.Doc.SystemID, SyncConst.Doc.DocID, "");
		}

		protected override PrepQuery ChildTableDeleteQuery()
		{
			return KeyQuery("delete from {1} where  {2}={0}{2} and {3}={0}{3} and {4}={0}{4}", 
				SyncConst.DocItems.TableName, SyncConst.DocItems.SAreaID, SyncConst.DocItems.SystemID, SyncConst.DocItems.DocID, "");
		}

		protected override PrepQuery GetChildTableNotSentCountQuery()
		{
			string addPrm = "";
			// This is the inverse of SyncedFilter: it counts items of one document whose update
			// number is 0. For a force-delete DocItems table every item counts.
			if (!IsDirToForceDelete(SyncConst.DocItems.TableName))
				addPrm = string.Format("and {0}=0", SyncConst.UpdateNumField);
			return KeyQuery("select count(*) from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} {5}", 
				SyncConst.DocItems.TableName, SyncConst.DocItems.SAreaID, SyncConst.DocItems.SystemID, SyncConst.DocItems.DocID, addPrm);
		}

		/// <summary>
		/// The format must put the table at {1}, the key columns at {2} to {4} and the extra
		/// condition at {5}. Each key column becomes a parameter named after itself.
		/// </summary>
		private static PrepQuery KeyQuery(string format, string table, string sareaID, string systemID, string docID, string addPrm)
		{
			QueryParamCollection prms = new QueryParamCollection();
			string query = string.Format(format, QueryParam.ParamsPref, table, sareaID, systemID, docID, addPrm);
			prms.Add(new QueryParam(table, sareaID, sareaID));
			prms.Add(new QueryParam(table, systemID, systemID));
			prms.Add(new QueryParam(table, docID, docID));
			return new PrepQuery(query, prms);
		}
	}
}
