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
	/// Запрос для получения состояния столиков
	/// Входные параметры запроса: 
	/// HallID - задает код зала; обязательный; Integer; 
	/// PlaceID - задает код стола; необязательный; Integer; если задан, то в выходную 
	/// DataTable вернется строка только по запрошенному столику, иначе - по всем.
	/// Выходные данные: Datatable PlaceInfo
	/// </summary>
	public class PlaceStateQuery : QueryBase, IWGMPStateQuery
	{
		/// <summary>
		/// The names double as SQL parameter names, so the query text and the SetValue calls must
		/// agree.
		/// </summary>
		private readonly string hallIDName = "HallID";
		private readonly string placeIDName = "PlaceID";

		public PlaceStateQuery()
		{
			ID = "CC34925A-E406-4a17-A5E6-541EEEA00F98";
			Name = "PlaceState";
			Description = CultureStrings.PlaceStateDesc;
			ConnectionID = SettingsManager.GetConnectionIDByItsName(PluginConst.MobileDataServerDBName);

			queryParamList.Add(new WGMPStateQueryParam(hallIDName, true));
			queryParamList.Add(new WGMPStateQueryParam(placeIDName, false));
		}

		#region IWGMPStateQuery Members

		/// <summary>
		/// Инициализация
		/// </summary>
		public void Iniialize()
		{
			if(IsInitialized)
				throw new MPException(String.Format(CultureStrings.QueryAlreadyInitialized, ID));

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

			int? hallID = ConvertToInt32(queryParams[hallIDName]);
			if(!hallID.HasValue)
				throw new WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, hallIDName));

			string preparedQuery = baseQueryText;
			QueryParamCollection queryParamCollection = new QueryParamCollection();
			// The hall filter is part of the base text, so its parameter is always registered.
			queryParamCollection.Add(new QueryParam(SyncConst.Place.TableName, "HALLID", hallIDName));

			// Проверка опциональных параметров
			int? placeID = ConvertToInt32(queryParams[placeIDName]);
			// An absent or non-numeric PlaceID returns every table in the hall rather than an
			// error.
			if(placeID.HasValue)
			{
				preparedQuery += string.Format(" AND {1}.PLACEID = {0}{2} ", 
					QueryParam.ParamsPref, SyncConst.Place.TableName, placeIDName);
				
				queryParamCollection.Add(new QueryParam(SyncConst.Place.TableName, "PLACEID", placeIDName));
			}

			PrepQuery prepQuery = new PrepQuery(preparedQuery, queryParamCollection);
			
			// Устанавливаем значение кода зала
			prepQuery.Parameters.SetValue(hallIDName, hallID);

			// Заполняем код стола, если он задан
			if(prepQuery.Parameters.HasParameter(placeIDName))
		 		prepQuery.Parameters.SetValue(placeIDName, placeID);
			
			return this.GetResultDataset(prepQuery, dataProvider);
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

		/// <summary>
		/// Orders are counted per hall and table in a subquery, so each table appears once; tables
		/// with no order get OrderCount 0 through ISNULL, and a count above 0 means the table is
		/// occupied. Deleted tables are excluded.
		/// </summary>
		private void CreateQueryText()
		{
			// Если запись присутствует в таблице RSORDER, значит столик занят
			baseQueryText = string.Format(
				" SELECT PLACE.PLACEID, " +
				"   ISNULL(RSORDER.OrderCount, 0) AS OrderCount " +
				" FROM PLACE LEFT OUTER JOIN " +
				"   (SELECT RSHALLID, RSPLACEID, COUNT(*) AS OrderCount " +
				"    FROM RSORDER GROUP BY RSHALLID, RSPLACEID) AS RSORDER " +
				"      ON PLACE.HALLID = RSORDER.RSHALLID AND PLACE.PLACEID = RSORDER.RSPLACEID " +
				" WHERE PLACE.{1} = 0 AND PLACE.HALLID = {0}{2} ",
				QueryParam.ParamsPref, SyncConst.DelFlagField,
				this.hallIDName);
		}
	}
}
