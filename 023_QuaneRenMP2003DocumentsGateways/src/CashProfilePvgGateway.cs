/*
 * Loads the rows of two tables that belong to one cash profile ID into matching typed data tables,
 * skipping rows whose delete-flag field is nonzero. Each instance builds its two prepared queries
 * once, through the static builders, and reuses them on every call. Each Load call locks the
 * shared data provider, clears the target table, binds the ID into the query's single parameter
 * and runs the query. The lock keeps another caller from changing that shared parameter value
 * between SetValue and LoadData.
 */
namespace QuaneRen.MP2003.Documents.Gateways
{
	using DataProviders;

	public sealed class CashProfilePvgGateway : Gateway
	{
		#region Str.constructions

		private QuaneRen.MP2003.DataProviders.PrepQuery loadPvgQuery = GetPvgQuery();
		private QuaneRen.MP2003.DataProviders.PrepQuery loadSPvgQuery = GetSPvgQuery();

		public CashProfilePvgGateway(DataProvider dataProvider) :
			base(dataProvider) { }

		#endregion

		public void Load(int cashProfileID, ProfileDataSet.CASHPROFILEPVGDataTable table)
		{
			lock (dataProvider)
			{
				// Clearing first leaves the table holding only the rows for this ID, rather than
				// adding them to rows from an earlier load.
				table.Clear();

				// The key must be the same column name the parameter was registered under in
				// GetPvgQuery.
				loadPvgQuery.Parameters.SetValue(Globals.SyncConst.CashProfilePvg.CashProfileId, cashProfileID);
				dataProvider.LoadData(table, loadPvgQuery);
			}
		}

		public void Load(int cashProfileID, ProfileDataSet.CASHPROFILESPVGDataTable table)
		{
			lock (dataProvider)
			{
				table.Clear();

				loadSPvgQuery.Parameters.SetValue(Globals.SyncConst.CashProfileSPvg.CashProfileId, cashProfileID);
				dataProvider.LoadData(table, loadSPvgQuery);
			}
		}

		#region Str.static

		private static PrepQuery GetPvgQuery()
		{
			QueryParamCollection incomeParams = new QueryParamCollection();
			string sql = "";

			// {0} is the parameter prefix, so "{0}{2}" names the parameter after the ID column,
			// and the QueryParam added next is keyed by that same column.
			sql = string.Format(@"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, Globals.SyncConst.CashProfilePvg.TableName, Globals.SyncConst.CashProfilePvg.CashProfileId, Globals.SyncConst.DelFlagField);

			incomeParams.Add(new QueryParam(Globals.SyncConst.CashProfilePvg.TableName, Globals.SyncConst.CashProfilePvg.CashProfileId, Globals.SyncConst.CashProfilePvg.CashProfileId));
			return new PrepQuery(sql, incomeParams);
		}

		private static PrepQuery GetSPvgQuery()
		{
			QueryParamCollection incomeParams = new QueryParamCollection();
			string sql = "";

			// This is the same query shape as GetPvgQuery, but it is built from the
			// CashProfileSPvg table and its ID column.
			sql = string.Format(@"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, Globals.SyncConst.CashProfileSPvg.TableName, Globals.SyncConst.CashProfileSPvg.CashProfileId, Globals.SyncConst.DelFlagField);

			incomeParams.Add(new QueryParam(Globals.SyncConst.CashProfileSPvg.TableName, Globals.SyncConst.CashProfileSPvg.CashProfileId, Globals.SyncConst.CashProfileSPvg.CashProfileId));
			return new PrepQuery(sql, incomeParams);
		}

		#endregion
	}
}
