/*
 * Looks up one group by its integer identifier and returns its identifier, name and picture
 * columns as a DataSet. The constructor sets the query's identity, its connection and its single
 * GrpID parameter. Iniialize must then run exactly once to build the SQL text into baseQueryText,
 * and only after that does ExecuteQuery accept calls. ExecuteQuery parses the request value, binds
 * it to a prepared query and hands that query to the base class to run against the given provider.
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
	/// Класс для работы с информацией о группе
	/// </summary>
	public class GroupInfoQuery : QueryBase, IWGMPStateQuery
	{
		private readonly string GrpID = "GrpID";

		#region Constructor
		public GroupInfoQuery()
		{
			this.ID			= "3D6FE72B-4644-49d9-91CE-AC4870E4B498";
			this.Name		= "GroupInfo";
			this.Description= CultureStrings.GroupInfoDesc;
			this.ConnectionID = SettingsManager.GetConnectionIDByItsName(Service.PluginConst.MobileDataServerDBName);

			// The flag true matches ExecuteQuery, which rejects any request that lacks a valid
			// integer GrpID.
			this.queryParamList.Add(new WGMPStateQueryParam(this.GrpID, true));
		}
		#endregion

		#region IWGMPStateQuery Members
		/// <summary>
		/// Инициализация связки запрос-провайдер
		/// </summary>
		public void Iniialize()
		{
			// A second call throws instead of rebuilding the text, so setup happens once per
			// instance.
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

			// When ConvertToInt32 yields no value, the request ends with
			// WebGateBadRequestException naming GrpID instead of running an unfiltered query.
			int? intGrpID = this.ConvertToInt32(queryParams[this.GrpID]);
			if (!intGrpID.HasValue)
			{
				throw new QuaneRen.MP2003.WebGate.WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, this.GrpID));
			}

			MP2003.DataProviders.QueryParamCollection queryCollection =
				new MP2003.DataProviders.QueryParamCollection();

			queryCollection.Add(new MP2003.DataProviders.QueryParam(
				MP2003.Globals.SyncConst.Grp.TableName,
				MP2003.Globals.SyncConst.Grp.GrpID,
				this.GrpID));

			MP2003.DataProviders.PrepQuery query2Do = new MP2003.DataProviders.PrepQuery(
				this.baseQueryText, queryCollection);

			// The parsed value is bound under the name "GrpID", the same name given to the
			// parameter added above.
			query2Do.Parameters.SetValue(GrpID, intGrpID);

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

		/// <summary>
		/// Produces roughly " SELECT id, name, picture FROM table WHERE delflag = 0 AND id =
		/// &lt;prefix&gt;&lt;id column&gt;", so rows whose delete flag is not 0 never match. The
		/// placeholder is the parameter prefix followed by the group identifier column constant.
		/// </summary>
		private void CreateQueryText()
		{
			this.baseQueryText = string.Format(
				" SELECT {2}, {3}, {4}  " +
				"FROM {1} WHERE {0} = 0 " +
				" AND {2} = {5}{2}",
				MP2003.Globals.SyncConst.DelFlagField ,
				MP2003.Globals.SyncConst.Grp.TableName ,
				MP2003.Globals.SyncConst.Grp.GrpID,
				MP2003.Globals.SyncConst.Grp.GrpName,
				MP2003.Globals.SyncConst.Grp.GrpPicture,
				MP2003.DataProviders.QueryParam.ParamsPref);
		}
	}
}
