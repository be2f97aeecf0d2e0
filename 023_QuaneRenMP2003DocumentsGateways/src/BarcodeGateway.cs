/*
 * Loads barcode rows into an ArticleDataSet table, either by barcode id or by pack id, and skips
 * rows whose deleted flag is set. Each lookup has its own prepared query, created when the gateway
 * is constructed. A load clears the table, sets that query's parameter and runs it while holding a
 * lock on the provider, which keeps the parameter write and the execution together.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public class BarcodeGateway : Gateway
	{
		private PrepQuery loadByIDQuery			= GetByIDQuery();
		private PrepQuery loadByPackIDQuery		= GetByPackIDQuery();

		public BarcodeGateway( DataProvider dataProvider ) : base( dataProvider )
		{
		}

		public void LoadByID(int barcodeID, ArticleDataSet.EXBARCDataTable table)
		{
			lock (dataProvider)
			{
				table.Clear();
				loadByIDQuery.Parameters.SetValue(SyncConst.Exbarc.ExBarcID, barcodeID);
				dataProvider.LoadData(table, loadByIDQuery);
			}
		}

		/// <summary>
		/// Unlike the id lookup, nothing here limits the result to one row: every non-deleted
		/// barcode with this pack id is loaded.
		/// </summary>
		public void LoadByPackID( int packID, ArticleDataSet.EXBARCDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();
				loadByPackIDQuery.Parameters.SetValue( SyncConst.Exbarc.PackID, packID );
				dataProvider.LoadData( table, loadByPackIDQuery );
			}
		}


		/// <summary>
		/// возвращает запрос на получение шабкода по id
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetByIDQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.Exbarc.TableName,
				SyncConst.Exbarc.ExBarcID,
				SyncConst.DelFlagField);

			paramList.Add( new QueryParam(
				SyncConst.Exbarc.TableName,
				SyncConst.Exbarc.ExBarcID,
				SyncConst.Exbarc.ExBarcID ) );

			return new PrepQuery( sql, paramList );
		}


		/// <summary>
		/// возвращает запрос на получение шабкода по packID
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetByPackIDQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.Exbarc.TableName,
				SyncConst.Exbarc.PackID,
				SyncConst.DelFlagField );

			// The parameter is registered under the pack id column name, the same key LoadByPackID
			// passes to SetValue.
			paramList.Add( new QueryParam(
				SyncConst.Exbarc.TableName,
				SyncConst.Exbarc.PackID,
				SyncConst.Exbarc.PackID ) );

			return new PrepQuery( sql, paramList );
		}

	}
}
