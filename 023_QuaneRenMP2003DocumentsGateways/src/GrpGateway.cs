/*
 * Loads GRP rows into a caller's table in three ways: one group by id, the children of a given
 * parent id, or the root groups whose parent is null. In all three, rows whose deletion flag is
 * set are excluded. Each method clears the table, sets the query parameter if there is one, and
 * runs its prepared query while holding the lock on the shared provider. The three queries share
 * one column list, differing only in the where clause.
 */
using System.Data.OleDb;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public sealed class GrpGateway : Gateway
	{

		private PrepQuery loadGrpQuery = GetGrpQuery();
		private PrepQuery loadChildGrpQuery = GetChildGrpQuery();
		private PrepQuery loadRootGrpQuery = GetRootGrpQuery();

		public GrpGateway(DataProvider dataProvider):base(dataProvider)
		{}

		public void LoadGrp(int grpID, ArticleDataSet.GRPDataTable table)
		{
			lock(this.dataProvider)
			{
				// Clearing first means the table holds only this call's result.
				table.Clear();

				loadGrpQuery.Parameters.SetValue(SyncConst.Grp.GrpID, grpID);

				dataProvider.LoadData(table, loadGrpQuery);
			}
		}

		public void LoadChildGrp(int grpID, ArticleDataSet.GRPDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				// The id passed is a parent id, so the table receives the groups directly under
				// it; an id with no alive children leaves the table empty.
				loadChildGrpQuery.Parameters.SetValue(SyncConst.Grp.ParentGrpID, grpID);

				dataProvider.LoadData(table, loadChildGrpQuery);
			}
		}

		public void LoadRootGrp(ArticleDataSet.GRPDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				dataProvider.LoadData(table, loadRootGrpQuery);
			}
		}

		#region Common queries

		private static PrepQuery GetGrpQuery()
		{
			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			// The picture column is returned as null under its own name, so the table keeps that
			// column while no picture data is read from the database.
			query = string.Format("select {2},{3},{4},{5}, null as {6}, {7},{8} from {1} where {2}={0}{2} and {8}=0",
				QueryParam.ParamsPref,				
				SyncConst.Grp.TableName,
				SyncConst.Grp.GrpID,
				SyncConst.Grp.OfferID,
				SyncConst.Grp.ParentGrpID,
				SyncConst.Grp.GrpName,
				SyncConst.Grp.GrpPicture,
				SyncConst.UpdateNumField,
				SyncConst.DelFlagField);

			generalParamsList.Add(new QueryParam(SyncConst.Grp.TableName, SyncConst.Grp.GrpID,
				SyncConst.Grp.GrpID));

			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetChildGrpQuery()
		{
			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			query = string.Format("select {2},{3},{4},{5}, null as {6}, {7},{8} from {1} where {4}={0}{4} and {8}=0",
				QueryParam.ParamsPref,				
				SyncConst.Grp.TableName,
				SyncConst.Grp.GrpID,
				SyncConst.Grp.OfferID,
				SyncConst.Grp.ParentGrpID,
				SyncConst.Grp.GrpName,
				SyncConst.Grp.GrpPicture,
				SyncConst.UpdateNumField,
				SyncConst.DelFlagField);

			// The parameter is registered under the parent column name to match the {0}{4}
			// placeholder, which is what LoadChildGrp sets.
			generalParamsList.Add(new QueryParam(SyncConst.Grp.TableName, SyncConst.Grp.ParentGrpID, SyncConst.Grp.ParentGrpID));
			
			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetRootGrpQuery()
		{
			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			// Root groups are matched with "is null" because an equality test against null never
			// matches; with no placeholder, the parameter collection is left empty.
			query = string.Format("select {2},{3},{4},{5}, null as {6}, {7},{8} from {1} where {4} is null and {8}=0",
				QueryParam.ParamsPref,				
				SyncConst.Grp.TableName,
				SyncConst.Grp.GrpID,
				SyncConst.Grp.OfferID,
				SyncConst.Grp.ParentGrpID,
				SyncConst.Grp.GrpName,
				SyncConst.Grp.GrpPicture,
				SyncConst.UpdateNumField,
				SyncConst.DelFlagField);
			
			return new PrepQuery(query, generalParamsList);
		}

		#endregion
	}
}
