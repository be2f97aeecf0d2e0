/*
 * Loads a non-deleted bonus row by id into an OfferDataSet table. A single query is prepared per
 * gateway. Load clears the table, sets the id parameter and runs the query under a lock on the
 * provider, so concurrent callers cannot swap the parameter in the middle of a load.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public sealed class BonusGateway : Gateway
	{
		private PrepQuery loadBonusQuery = GetBonusQuery();

		public BonusGateway( DataProvider dataProvider )
			: base( dataProvider )
		{
		}

		public void Load( int bonusID, OfferDataSet.BONUSDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				loadBonusQuery.Parameters.SetValue( SyncConst.Bonus.BonusID, bonusID );
				dataProvider.LoadData( table, loadBonusQuery );
			}
		}

		/// <summary>
		/// возвращает запрос на получение бонуса по id
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetBonusQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.Bonus.TableName,
				SyncConst.Bonus.BonusID,
				SyncConst.DelFlagField );

			// Registered under the bonus id column name, which is the key Load uses with SetValue.
			paramList.Add( new QueryParam(
				SyncConst.Bonus.TableName,
				SyncConst.Bonus.BonusID,
				SyncConst.Bonus.BonusID ) );

			return new PrepQuery( sql, paramList );
		}
	}
}
