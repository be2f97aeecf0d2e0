/*
 * Loads non-deleted account-type rows by id into an OfferDataSet table. The query is built once
 * per gateway and reused. Load clears the table, writes the id into the query's one parameter and
 * runs it under a lock on the provider, so the parameter write and the run cannot interleave
 * across threads sharing this gateway.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public sealed class AccountTypeGateway : Gateway
	{
		private PrepQuery loadAccountTypeQuery = GetAccountTypeQuery();

		public AccountTypeGateway( DataProvider dataProvider )
			: base( dataProvider )
		{
		}

		public void Load( int accountTypeID, OfferDataSet.ACCOUNTTYPEDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				loadAccountTypeQuery.Parameters.SetValue( SyncConst.AccountType.AccountTypeID, accountTypeID );
				dataProvider.LoadData( table, loadAccountTypeQuery );
			}
		}

		/// <summary>
		/// возвращает запрос на получение типа счета по id
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetAccountTypeQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			// With a column X and the prefix P, the filter reads X=PX, a parameter named after the
			// column, plus a deleted flag of zero.
			sql = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.AccountType.TableName,
				SyncConst.AccountType.AccountTypeID,
				SyncConst.DelFlagField );

			paramList.Add( new QueryParam(
				SyncConst.AccountType.TableName,
				SyncConst.AccountType.AccountTypeID,
				SyncConst.AccountType.AccountTypeID ) );

			return new PrepQuery( sql, paramList );
		}
	}
}
