/*
 * Loads PRCLEVEL rows into a caller's table: one level by id, either alive only or regardless of
 * the deletion flag; all alive levels; or the alive levels reachable from a given SArea. Each
 * method clears the table, sets the query parameter where the query has one, and runs its
 * per-instance prepared query while holding the lock on the shared data provider. The SArea lookup
 * merges two link paths into one result.
 */
using System.Data.OleDb;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public sealed class PrcLevelGateway : Gateway
	{
		private PrepQuery loadAlivePrcLevelQuery = GetAlivePrcLevelQuery();
		private PrepQuery loadPrcLevelQuery = GetPrcLevelQuery();
		private PrepQuery loadAllAlivePrcLevelQuery = GetAllAlivePrcLevelQuery();
		private PrepQuery loadAlivePrcLevelBySAreaIDQuery = GetAlivePrcLevelBySAreaIDQuery();

		public PrcLevelGateway(DataProvider dataProvider):base(dataProvider) {}

		public void LoadAlive(int prcLevelID, CompanyDataSet.PRCLEVELDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				// The value goes under the id column name, matching the {0}{2} placeholder built
				// in GetAlivePrcLevelQuery.
				loadAlivePrcLevelQuery.Parameters.SetValue(SyncConst.PrcLevel.PrcLevelID, prcLevelID);

				dataProvider.LoadData(table, loadAlivePrcLevelQuery);
			}
		}
		
		public void Load(int prcLevelID, CompanyDataSet.PRCLEVELDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				loadPrcLevelQuery.Parameters.SetValue(SyncConst.PrcLevel.PrcLevelID, prcLevelID);

				dataProvider.LoadData(table, loadPrcLevelQuery);
			}
		}
		
		public void LoadAllAlive(CompanyDataSet.PRCLEVELDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();
				
				// The all-alive query has no placeholder, so there is no parameter to set.
				dataProvider.LoadData(table, loadAllAlivePrcLevelQuery);
			}
		}
		
		public void LoadAliveBySAreaID(int sareaID, CompanyDataSet.PRCLEVELDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				// One value is set, and the same placeholder appears in both branches of the union
				// query, so it filters both.
				loadAlivePrcLevelBySAreaIDQuery.Parameters.SetValue(SyncConst.SArea.SAreaID, sareaID);

				dataProvider.LoadData(table, loadAlivePrcLevelBySAreaIDQuery);
			}
		}

		#region Common queries

		private static PrepQuery GetAlivePrcLevelQuery()
		{

			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			query = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,				
				SyncConst.PrcLevel.TableName,
				SyncConst.PrcLevel.PrcLevelID,
				SyncConst.DelFlagField);

			generalParamsList.Add(new QueryParam(SyncConst.PrcLevel.TableName, SyncConst.PrcLevel.PrcLevelID,
				SyncConst.PrcLevel.PrcLevelID));

			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetPrcLevelQuery()
		{

			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			query = string.Format("select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,				
				SyncConst.PrcLevel.TableName,
				SyncConst.PrcLevel.PrcLevelID);

			generalParamsList.Add(new QueryParam(SyncConst.PrcLevel.TableName, SyncConst.PrcLevel.PrcLevelID,
				SyncConst.PrcLevel.PrcLevelID));

			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetAllAlivePrcLevelQuery()
		{
			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			// No ParamsPref argument is passed here, so the indexes shift: {0} is the table name
			// and {1} is the deletion flag column.
			query = string.Format("select * from {0} where {1}=0",	
				SyncConst.PrcLevel.TableName,
				SyncConst.DelFlagField);

			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetAlivePrcLevelBySAreaIDQuery()
		{
			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			// The first branch returns the levels linked through SAreaPrc rows for the SArea id,
			// requiring both the level and the link to be alive. The second branch returns the
			// level that the SArea row names directly in its PrcLevelID column, checking only the
			// level's deletion flag. Union drops duplicate rows, so a level reached both ways
			// appears once.
			query = string.Format(@"select {1}.* from {1},{2} where {2}.{4}={0}{4} and {1}.{5}={2}.{6} and {1}.{9}=0 and {2}.{9}=0 union select {1}.* from {1},{3} where {3}.{7}={0}{4} and {3}.{8}={1}.{5} and {1}.{9}=0",	
				QueryParam.ParamsPref,				
				SyncConst.PrcLevel.TableName,
				SyncConst.SAreaPrc.TableName,
				SyncConst.SArea.TableName,
				SyncConst.SAreaPrc.SAreaID,
				SyncConst.PrcLevel.PrcLevelID,
				SyncConst.SAreaPrc.PrcLevelID,
				SyncConst.SArea.SAreaID,
				SyncConst.SArea.PrcLevelID,
				SyncConst.DelFlagField);

			// The parameter is registered under the SArea id column name, the name
			// LoadAliveBySAreaID uses when it sets the value.
			generalParamsList.Add(new QueryParam(SyncConst.SArea.TableName, SyncConst.SArea.SAreaID,
				SyncConst.SArea.SAreaID));

			return new PrepQuery(query, generalParamsList);
		}

		#endregion
	}


}
