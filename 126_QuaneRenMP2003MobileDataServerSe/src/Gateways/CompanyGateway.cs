using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents.Gateways
{
	/// <summary>
	/// Шлюз для загрузки и выгрузки бизнес объектов Company из БД.
	/// </summary>
	public sealed class CompanyGateway : ServiceGatewayBase
	{
		/// <summary>
		/// Запрос для загрузки всех групп контрагентов.
		/// </summary>
		private PrepQuery loadAllCompanyGrpQuery = GetAllCompanyGrpQuery();

		/// <summary>
		/// Возвращает все группы контрагентов
		/// </summary>
		public ITableReadStream GetAllCompanyGrp()
		{
			//Контролируем вызовы методов после удаления объекта
			CheckDisposed();

			// Same pattern as the article gateway: a fresh table filled on each call and returned
			// with its read stream open.
			CompanyDataSet.COMPANYGRPDataTable table = new CompanyDataSet.COMPANYGRPDataTable();
			DataProvider.LoadData( table, loadAllCompanyGrpQuery );
			TableStorage data = new TableStorage( table );
			data.OpenReadStream();
			return data;
		}

		/// <summary>
		/// Возвращает запрос всех групп контрагентов
		/// </summary>
		private static PrepQuery GetAllCompanyGrpQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();
			string sql = "";
			// Unfiltered select over the whole table; the empty parameter collection matches a
			// query with no placeholders.
			sql = string.Format( "select * from {0}", SyncConst.CompanyGrp.TableName );
			return new PrepQuery( sql, prms );
		}
	}
}
