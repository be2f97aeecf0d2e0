/*
 * Looks up a discount card by its number and returns the card name, client name, client group
 * name, birthday and client sum from a single parameterized query. The SQL is built once in
 * Iniialize, and ExecuteQuery binds the card number and runs it through the base class.
 */
using System;
using System.Data;
using System.Collections.Specialized;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate;

using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
	/// <summary>
	/// Must be initialized once before ExecuteQuery, which throws otherwise.
	/// </summary>
	public class IdentificationCardQuery : QueryBase, IWGMPStateQuery
	{
		private readonly string DCardID = "DCardID";

		public IdentificationCardQuery()
		{
			ID = "48B943A4-9A33-4746-8587-8C321AB1CB8E";
			Name = "IdentificationCard";
			Description = CultureStrings.IdentificationCardDesc;
			ConnectionID = SettingsManager.GetConnectionIDByItsName(PluginConst.MobileDataServerDBName);

			// DCardID is the only parameter, and it is mandatory.
			queryParamList.Add(new WGMPStateQueryParam(DCardID, true));
		}

		#region IWGMPStateQuery Members

		/// <summary>
		/// Инициализация
		/// </summary>
		public void Iniialize()
		{
			if(IsInitialized)
				throw new MPException(string.Format(CultureStrings.QueryAlreadyInitialized, ID));

			CreateQueryText();
			IsInitialized = true;
		}

		/// <summary>
		/// Выполнение запроса 
		/// </summary>
		/// <param name="queryParams">Набор входных параметров</param>
		/// <param name="dataProvider">Поставщик данных</param>
		/// <param name="body">POST-данные</param>
		/// <returns>Dataset с результатом запроса</returns>
		public DataSet ExecuteQuery(NameValueCollection queryParams, DataProvider dataProvider, byte[] body)
		{
			if(!IsInitialized)
				throw new MPException(CultureStrings.QueryNotInitialized);

			string dcardID = queryParams[DCardID];
			// Null and empty values are rejected as a bad request; the value is bound as a string
			// without numeric conversion.
			if(dcardID == null || dcardID == string.Empty)
				throw new WebGateBadRequestException(String.Format(CultureStrings.ArgumentError, DCardID));

			QueryParamCollection inputParams = new QueryParamCollection();
			inputParams.Add(new QueryParam(SyncConst.DCard.TableName, SyncConst.DCard.DCardID, DCardID));
			PrepQuery prepQuery = new PrepQuery(baseQueryText, inputParams);

			// Устанавливаем значение номера дисконтной карты
			prepQuery.Parameters.SetValue(DCardID, dcardID);

			// Runs over a shared connection, since IsNeedExclusiveConnection returns false.
			return GetResultDataset(prepQuery, dataProvider);
		}

		/// <summary>
		/// Возвращает признак необходимости использования эксклюзивного соединения
		/// с БД для выполнения данного запроса
		/// </summary>
		/// <param name="queryParams">Входные параметры запроса</param>
		/// <returns></returns>
		public bool IsNeedExclusiveConnection(NameValueCollection queryParams)
		{
			return false;
		}

		#endregion

		#region Query Text

		/// <summary>
		/// Slots: {0} prefix, {1} delete-flag field, {2}/{3} card table and ID, {4}/{5} client
		/// table and ID, {6}/{7} group table and ID, {8}/{9} sum table and client column, {10}
		/// parameter name. The inner join drops cards without a non-deleted client, while the left
		/// joins keep the client and return null group or sum. The delete-flag tests for the group
		/// and sum tables sit in the join conditions, so deleted rows there blank those columns
		/// instead of removing the client.
		/// </summary>
		private void CreateQueryText()
		{
			baseQueryText = string.Format(
				" SELECT {2}.DCARDNAME, {4}.CLNTNAME,  " +
				"  {6}.CLNTGRPNAME, {4}.CLNTBIRTHDAY, {8}.CLNTSUM " +
				" FROM {2} INNER JOIN {4} " +
				"   ON {2}.CLNTID = {4}.{5}" +
				" LEFT OUTER JOIN {6}   " +
				"   ON {4}.CLNTGRPID = {6}.{7} AND {6}.{1} = 0" +
				" LEFT OUTER JOIN {8}     " +
				"   ON {8}.{9} = {4}.{5} AND {8}.{1} = 0 " +
				" WHERE {2}.{1} = 0 AND {4}.{1} = 0 AND {2}.{3} = {0}{10} ",
				QueryParam.ParamsPref,
				SyncConst.DelFlagField,
				SyncConst.DCard.TableName,
				SyncConst.DCard.DCardID,
				SyncConst.Clnt.TableName,
				SyncConst.Clnt.ClntID,
				SyncConst.ClntGrp.TableName,
				SyncConst.ClntGrp.ClntGrpID,
				SyncConst.ClntSum.TableName,
				SyncConst.ClntSum.ClntID,
				DCardID);
		}

		#endregion
	}
}
