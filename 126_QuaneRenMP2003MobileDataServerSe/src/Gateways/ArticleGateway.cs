using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.MobileDataServer.Service.Documents.Gateways
{
	/// <summary>
	/// Шлюз для загрузки и выгрузки бизнес объектов Artucle из БД.
	/// </summary>
	public sealed class ArticleGateway : ServiceGatewayBase
	{
		/// <summary>
		/// Запрос для загрузки всех групп.
		/// </summary>
		private PrepQuery loadAllGrpQuery = GetAllGrpQuery();

		/// <summary>
		/// Запрос для загрузки всех налоговых групп.
		/// </summary>
		private PrepQuery loadAllTaxGrpQuery = GetAllTaxGrpQuery();

		/// <summary>
		/// Запрос для загрузки всех баркодов.
		/// </summary>
		private PrepQuery loadAllBarcQuery = GetAllBarcQuery();

		/// <summary>
		/// Возвращает все группы товаров
		/// </summary>
		public ITableReadStream GetAllGrp()
		{
			//Контролируем вызовы методов после удаления объекта
			CheckDisposed();

			// A new table per call means each caller gets an independent snapshot; nothing is
			// cached between calls.
			ArticleDataSet.GRPDataTable table = new ArticleDataSet.GRPDataTable();
			DataProvider.LoadData( table, loadAllGrpQuery );
			TableStorage data = new TableStorage( table );
			// The storage is handed back with its read stream already open, so callers read from
			// it directly.
			data.OpenReadStream();
			return data;
		}

		/// <summary>
		/// Возвращает все налоговые группы
		/// </summary>
		public ITableReadStream GetAllTaxGrp()
		{
			//Контролируем вызовы методов после удаления объекта
			CheckDisposed();

			ArticleDataSet.TAXGRPDataTable table = new ArticleDataSet.TAXGRPDataTable();
			DataProvider.LoadData( table, loadAllTaxGrpQuery );
			TableStorage data = new TableStorage( table );
			data.OpenReadStream();
			return data;
		}
		/// <summary>
		/// Возвращает все баркоды
		/// </summary>
		public ITableReadStream GetAllBarc()
		{
			//Контролируем вызовы методов после удаления объекта
			CheckDisposed();

			ArticleDataSet.BARCDataTable table = new ArticleDataSet.BARCDataTable();
			DataProvider.LoadData( table, loadAllBarcQuery );
			TableStorage data = new TableStorage( table );
			data.OpenReadStream();
			return data;
		}


		/// <summary>
		/// Возвращает запрос всех групп товаров
		/// </summary>
		private static PrepQuery GetAllGrpQuery()
		{
			// The queries take no parameters, so the collection stays empty; table names come from
			// constants, not from input.
			QueryParamCollection prms = new QueryParamCollection();
			string sql = "";
			// Selects every column and row with no filter or ordering, so row order is whatever
			// the database returns.
			sql = string.Format( "select * from {0}", SyncConst.Grp.TableName );
			return new PrepQuery( sql, prms );
		}
		/// <summary>
		/// Возвращает запрос всех налоговых групп
		/// </summary>
		private static PrepQuery GetAllTaxGrpQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			string sql = "";
			sql = string.Format( "select * from {0}", SyncConst.TaxGrp.TableName );
			return new PrepQuery( sql, prms );
		}
		/// <summary>
		/// Возвращает запрос всех баркодов
		/// </summary>
		private static PrepQuery GetAllBarcQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			string sql = "";
			sql = string.Format( "select * from {0}", SyncConst.Barc.TableName );
			return new PrepQuery( sql, prms );
		}
	}
}
