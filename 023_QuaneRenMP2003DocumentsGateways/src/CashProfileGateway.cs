/*
 * Loads a non-deleted cash profile row by id into a ProfileDataSet table. The lookup query is
 * built once per gateway instance. Each Load empties the table, fills in the id parameter and runs
 * the query inside a lock on the provider, so the shared parameter and the load happen as one
 * step.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public sealed class CashProfileGateway : Gateway
	{
		private PrepQuery loadProfileQuery = GetProfileQuery();

		public CashProfileGateway( DataProvider dataProvider )
			: base( dataProvider )
		{
		}

		public void Load( int cashProfileID, ProfileDataSet.CASHPROFILEDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				// The key is the same column name that GetProfileQuery registers the parameter
				// under.
				loadProfileQuery.Parameters.SetValue( SyncConst.CashProfile.CashProfileId, cashProfileID );
				dataProvider.LoadData( table, loadProfileQuery );
			}
		}

		/// <summary>
		/// возвращает запрос на получение профайла кассы по id
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetProfileQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.CashProfile.TableName,
				SyncConst.CashProfile.CashProfileId,
				SyncConst.DelFlagField );

			paramList.Add( new QueryParam(
				SyncConst.CashProfile.TableName,
				SyncConst.CashProfile.CashProfileId,
				SyncConst.CashProfile.CashProfileId ) );

			return new PrepQuery( sql, paramList );
		}
	}
}
