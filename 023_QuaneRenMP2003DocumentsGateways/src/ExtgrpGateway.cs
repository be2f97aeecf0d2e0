/*
 * Reads group rows from one table into a typed data table in three ways: a single group by its ID,
 * every child of a given parent ID, and the root groups whose parent is null. All three read only
 * rows whose delete-flag field is 0. Each instance builds its three prepared queries once and
 * reuses them. Every load locks the shared data provider, clears the table and then runs the
 * query. The picture column is always selected as null, so loaded rows never carry a picture
 * value, even though the table keeps that column.
 */
namespace QuaneRen.MP2003.Documents.Gateways
{
	using DataProviders;

	public sealed class ExtGrpGateway : Gateway
	{
		#region Str.constructions

		private QuaneRen.MP2003.DataProviders.PrepQuery loadExtGrpQuery = GetExtGrpQuery();
		private QuaneRen.MP2003.DataProviders.PrepQuery loadChildExtGrpQuery = GetChildExtGrpQuery();
		private QuaneRen.MP2003.DataProviders.PrepQuery loadRootExtGrpQuery = GetRootExtGrpQuery();

		public ExtGrpGateway(DataProvider dataProvider) :
			base(dataProvider) { }

		#endregion

		public void LoadExtGrp(int extGrpID, ArticleDataSet.EXTGRPDataTable table)
		{
			lock (dataProvider)
			{
				table.Clear();

				// The ID query filters on the group ID column, so at most the rows with that one
				// ID are loaded.
				loadExtGrpQuery.Parameters.SetValue(Globals.SyncConst.ExtGrp.ExtGrpID, extGrpID);
				dataProvider.LoadData(table, loadExtGrpQuery);
			}
		}

		public void LoadChildExtGrp(int extGrpID, ArticleDataSet.EXTGRPDataTable table)
		{
			lock (dataProvider)
			{
				table.Clear();

				// The value is bound under the parent-ID key, because GetChildExtGrpQuery
				// registers its parameter under that column rather than the group ID.
				loadChildExtGrpQuery.Parameters.SetValue(Globals.SyncConst.ExtGrp.ParentExtGrpID, extGrpID);
				dataProvider.LoadData(table, loadChildExtGrpQuery);
			}
		}

		public void LoadRootExtGrp(ArticleDataSet.EXTGRPDataTable table)
		{
			lock (dataProvider)
			{
				table.Clear();
				// No SetValue call is needed here, because the root query has no parameters.
				dataProvider.LoadData(table, loadRootExtGrpQuery);
			}
		}

		#region Str.static

		private static PrepQuery GetExtGrpQuery()
		{
			QueryParamCollection incomeParams = new QueryParamCollection();
			string sql = "";

			// {6} is selected as "null as" the picture column, so the result keeps the table's
			// column set without reading picture data. The where clause matches the group ID
			// against the parameter named "{0}{2}".
			sql = string.Format(@"select {2},{3},{4},{5}, null as {6}, {7},{8} from {1} where {2}={0}{2} and {8}=0",
				QueryParam.ParamsPref, Globals.SyncConst.ExtGrp.TableName, Globals.SyncConst.ExtGrp.ExtGrpID, Globals.SyncConst.ExtGrp.SAreaID, Globals.SyncConst.ExtGrp.ParentExtGrpID, Globals.SyncConst.ExtGrp.ExtGrpName, 
				Globals.SyncConst.ExtGrp.ExtGrpPicture, Globals.SyncConst.UpdateNumField, Globals.SyncConst.DelFlagField);

			incomeParams.Add(new QueryParam(Globals.SyncConst.ExtGrp.TableName, Globals.SyncConst.ExtGrp.ExtGrpID, Globals.SyncConst.ExtGrp.ExtGrpID));
			return new PrepQuery(sql, incomeParams);
		}

		private static PrepQuery GetChildExtGrpQuery()
		{
			QueryParamCollection incomeParams = new QueryParamCollection();
			string sql = "";

			// This query differs from GetExtGrpQuery only in the where clause, which matches the
			// parent column ({4}) against the parameter, so it returns the direct children of that
			// ID.
			sql = string.Format(@"select {2},{3},{4},{5}, null as {6}, {7},{8} from {1} where {4}={0}{4} and {8}=0",
				QueryParam.ParamsPref, Globals.SyncConst.ExtGrp.TableName, Globals.SyncConst.ExtGrp.ExtGrpID, Globals.SyncConst.ExtGrp.SAreaID, Globals.SyncConst.ExtGrp.ParentExtGrpID, Globals.SyncConst.ExtGrp.ExtGrpName, 
				Globals.SyncConst.ExtGrp.ExtGrpPicture, Globals.SyncConst.UpdateNumField, Globals.SyncConst.DelFlagField);

			incomeParams.Add(new QueryParam(Globals.SyncConst.ExtGrp.TableName, Globals.SyncConst.ExtGrp.ParentExtGrpID, Globals.SyncConst.ExtGrp.ParentExtGrpID));
			return new PrepQuery(sql, incomeParams);
		}

		private static PrepQuery GetRootExtGrpQuery()
		{
			QueryParamCollection incomeParams = new QueryParamCollection();
			string sql = "";

			// Root groups are those with a null parent. The parameter collection stays empty, and
			// every call returns the same set of rows.
			sql = string.Format(@"select {2},{3},{4},{5}, null as {6}, {7},{8} from {1} where {4} is null and {8}=0",
				QueryParam.ParamsPref, Globals.SyncConst.ExtGrp.TableName, Globals.SyncConst.ExtGrp.ExtGrpID, Globals.SyncConst.ExtGrp.SAreaID, Globals.SyncConst.ExtGrp.ParentExtGrpID, Globals.SyncConst.ExtGrp.ExtGrpName, 
				Globals.SyncConst.ExtGrp.ExtGrpPicture, Globals.SyncConst.UpdateNumField, Globals.SyncConst.DelFlagField);

			return new PrepQuery(sql, incomeParams);
		}

		#endregion
	}
}
