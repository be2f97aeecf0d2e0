/*
 * Lists sale areas with their identifier, name and address columns: either all non-deleted areas,
 * or only the one named by an optional SAreaID request value. Iniialize builds the unfiltered text
 * once into baseQueryText. ExecuteQuery copies it into a local and appends a filter only when
 * SAreaID parses, so the shared text stays unchanged between calls.
 */
using System.Collections.Specialized;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
	/// <summary>
	/// Класс для работы со списком торговых групп
	/// </summary>
	public class SaleAreasQuery : QueryBase, IWGMPStateQuery
	{
		private readonly string SAreaID = "SAreaID";

		#region Constructor
		public SaleAreasQuery()
		{
			this.ID				= "57A211C2-C0D9-4fd6-8A58-F5F8303416B2";
			this.Name			= "SaleAreas";
			this.Description	= CultureStrings.SaleAreasDesc;
			this.ConnectionID	= SettingsManager.GetConnectionIDByItsName(Service.PluginConst.MobileDataServerDBName);

			// Flag false: a request without SAreaID is valid and returns every sale area that is
			// not flagged deleted.
			this.queryParamList.Add(new WGMPStateQueryParam(this.SAreaID, false));
		}
		#endregion

		#region IWGMPStateQuery Members
		/// <summary>
		/// Инициализация связки запрос-провайдер
		/// </summary>
		public void Iniialize()
		{
			if (this.IsInitialized)
			{
				throw new MPException(string.Format(CultureStrings.QueryAlreadyInitialized, this.ID));
			}
			this.CreateQueryText();
			this.IsInitialized = true;
		}

		/// <summary>
		/// Выполнение запроса
		/// </summary>
		/// <param name="queryParams">Параметры запроса</param>
		/// <param name="dataProvider">Провайдер данных</param>
		/// <param name="body">тело запроса</param>
		/// <returns>Результат выполнения запроса</returns>
		public DataSet ExecuteQuery(NameValueCollection queryParams, DataProvider dataProvider, byte[] body)
		{
			if (!this.IsInitialized)
			{
				throw new MPException(CultureStrings.QueryNotInitialized);
			}

			string queryText = this.baseQueryText;
			MP2003.DataProviders.QueryParamCollection queryCollection =
				new MP2003.DataProviders.QueryParamCollection();

			// A value that ConvertToInt32 cannot turn into an integer is treated like an absent
			// one and widens the query to all areas instead of failing.
			int? intSAreaID = this.ConvertToInt32(queryParams[this.SAreaID]);
			if (intSAreaID.HasValue)
			{
				// Example: SAreaID=5 appends " AND <area id column> = <prefix>SAreaID ", and the
				// parameter added next lets the value 5 be bound to it below.
				queryText += string.Format(" AND {1} = {0}{2} ",
					MP2003.DataProviders.QueryParam.ParamsPref,
					MP2003.Globals.SyncConst.SArea.SAreaID,
					this.SAreaID);
				queryCollection.Add(new MP2003.DataProviders.QueryParam(
					MP2003.Globals.SyncConst.SArea.TableName,
					MP2003.Globals.SyncConst.SArea.SAreaID,
					this.SAreaID));
			}

			MP2003.DataProviders.PrepQuery query2Do = new MP2003.DataProviders.PrepQuery(
				queryText, queryCollection);

			// The value is bound only when the filter and its parameter were added above;
			// otherwise the prepared query has no such parameter.
			if (query2Do.Parameters.HasParameter(SAreaID))
			{
				query2Do.Parameters.SetValue(SAreaID, intSAreaID);
			}

			return base.GetResultDataset(query2Do, dataProvider);
		}

		/// <summary>
		/// Возвращает флаг, указывающий требуется ли эксклюзивное подключение к БД для этого запроса
		/// </summary>
		/// <param name="queryParams">Параметры запроса</param>
		/// <returns>флаг</returns>
		public bool IsNeedExclusiveConnection(NameValueCollection queryParams)
		{
			return false;
		}
		#endregion

		private void CreateQueryText()
		{
			// The leading and trailing spaces let the optional AND clause be joined directly onto
			// this text.
			this.baseQueryText = string.Format(
				" SELECT {2}, {3}, {4}  " +
				"FROM {1} WHERE {0} = 0 ",
				MP2003.Globals.SyncConst.DelFlagField ,
				MP2003.Globals.SyncConst.SArea.TableName,
				MP2003.Globals.SyncConst.SArea.SAreaID,
				MP2003.Globals.SyncConst.SArea.SAreaName,
				MP2003.Globals.SyncConst.SArea.SAreaAddr);
		}
	}
}
