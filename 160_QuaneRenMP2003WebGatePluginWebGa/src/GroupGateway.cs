/*
 * Loads, checks, saves and deletes plugin group rows through the shared DataProvider singleton,
 * following the same pattern as FunctionGateway. Statements are built once per instance, parameter
 * values are set right before each run, and rows pass to and from domain objects via DataMapper.
 * CreateNewGroup reserves an id and builds a group that stays unsaved until SetGroup is called.
 */
using System;
using System.Linq;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlDBDataAccess {
	public sealed class GroupGateway : IGroupGateway {
		PrepQuery selectAllGroupsQuery = GetSelectAllGroupsQuery();
		PrepQuery selectGroupCountByNameQuery = GetSelectGroupCountByNameQuery();
		PrepQuery deleteGroupQuery = GetDeleteGroupQuery();

		private static PrepQuery GetSelectAllGroupsQuery() {
			var pc = new QueryParamCollection();
			return new PrepQuery(String.Format("SELECT * FROM {0}",
				SyncConst.WGPluginGrp.TableName), pc);
		}

		/// <summary>
		/// The format arguments are ordered differently from the function queries: {1} is the name
		/// column, {2} the table and {3} the id column. The count leaves out the group's own id, so
		/// a group can be saved again under its unchanged name.
		/// </summary>
		private static PrepQuery GetSelectGroupCountByNameQuery() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"SELECT COUNT({3}) FROM {2} WHERE {1}={0}{1} AND NOT {3}={0}{3}",
				QueryParam.ParamsPref, SyncConst.WGPluginGrp.PluginGrpName,
				SyncConst.WGPluginGrp.TableName, SyncConst.WGPluginGrp.PluginGrpID);
			collection.Add(new QueryParam(
				SyncConst.WGPluginGrp.TableName,
				SyncConst.WGPluginGrp.PluginGrpName,
				SyncConst.WGPluginGrp.PluginGrpName));
			collection.Add(new QueryParam(
				SyncConst.WGPluginGrp.TableName,
				SyncConst.WGPluginGrp.PluginGrpID,
				SyncConst.WGPluginGrp.PluginGrpID));
			return new PrepQuery(query, collection);
		}

		private static PrepQuery GetDeleteGroupQuery() {
			var collection = new QueryParamCollection();
			var query = String.Format(
				"delete from {1} where {2} = {0}{2}",
				QueryParam.ParamsPref, SyncConst.WGPluginGrp.TableName,
				SyncConst.WGPluginGrp.PluginGrpID);
			collection.Add(new QueryParam(
				SyncConst.WGPluginGrp.TableName,
				SyncConst.WGPluginGrp.PluginGrpID,
				SyncConst.WGPluginGrp.PluginGrpID));
			return new PrepQuery(query, collection);
		}

		public Group[] GetGroups() {
			var dt = new SqlPluginDataSet.WGPLUGINGRPDataTable();
			DataProvider.Instance.LoadData(dt, selectAllGroupsQuery);
			return DataMapper.ParseTable(dt);
		}
		
		/// <summary>
		/// Returns true only when no other group already has this name; a nonzero count means the
		/// name is taken by a different id.
		/// </summary>
		public bool CanBeSaved(Group group) {
			selectGroupCountByNameQuery.Parameters.SetValue(SyncConst.WGPluginGrp.PluginGrpName, group.Name);
			selectGroupCountByNameQuery.Parameters.SetValue(SyncConst.WGPluginGrp.PluginGrpID, group.DbId);
			return Convert.ToInt32(DataProvider.Instance.GetScalar(selectGroupCountByNameQuery)) == 0;
		}
		/// <summary>
		/// Saves through a fresh single-row table, so SaveData receives one row in the Added state,
		/// as in the function gateway.
		/// </summary>
		public void SetGroup(Group group) {
			var dt = new SqlPluginDataSet.WGPLUGINGRPDataTable();
			var row = dt.NewWGPLUGINGRPRow();
			DataMapper.ParseToRow(group, row);
			dt.Rows.Add(row);
			DataProvider.Instance.SaveData(dt);
		}
		
		public void DeleteGroup(Group group) {
			// The commit runs only after the delete succeeds; a failed delete is rolled back.
			// Functions of the group are not deleted here.
			DataProvider.Instance.BeginTransaction();
			try {
				deleteGroupQuery.Parameters.SetValue(SyncConst.WGPluginGrp.PluginGrpID, group.DbId);
				DataProvider.Instance.ExecuteNonQuery(deleteGroupQuery);
			} catch {
				DataProvider.Instance.Rollback();
				throw;
			}
			DataProvider.Instance.Commit();
		}

		/// <summary>
		/// Only reserves the next PluginGrpID and builds the group with the given connection, the
		/// default name and true. Nothing is stored until SetGroup is called.
		/// </summary>
		public void CreateNewGroup(out Group group, Connection connection) {
			int nextDbId = DataProvider.Instance.GetNextID(SyncConst.WGPluginGrp.TableName, SyncConst.WGPluginGrp.PluginGrpID);
			group = new Group(nextDbId, connection, DBAccessStrings.NewGroupName, true);
		}
	}
}
