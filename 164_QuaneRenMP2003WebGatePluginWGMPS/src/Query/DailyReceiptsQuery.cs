/*
 * Returns daily sales totals for one trading area as CashSum, CashlessSum, BonusSum and AltSum
 * columns, one row per SaleDate value. The constructor registers the accepted request parameters
 * and the connection. Iniialize must be called exactly once to build the base SQL text before any
 * ExecuteQuery call. ExecuteQuery then validates the request, appends the optional SystemID filter
 * and the GROUP BY footer to a copy of that text, binds the area and date bounds, and runs it
 * through the base class. The date range is half-open and defaults to the current day when bounds
 * are missing or malformed.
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
	/// Запрос для получения итогов по продажам за день
	/// Входные параметры:
	/// SAreaID - торговая площадка; обязательный; 
	/// SystemID - кассовая система; необязательный 
	/// SalesTimeFrom - нижняя граница по дате продажи; не обязательный;
	/// SalesTimeTo - верхняя граница по дате продажи; не обязательный;
	/// Дата указывается в формате ddmmyyyy
	/// Выходные данные:
	/// Datetable DailyReceipts с полями: CashSum - суммма наличными, CashlessSum - сумма безналом, 
	/// BonusSum - сумма бонусным счетом, AltSum - сумма альтернативными сертификатами
	/// </summary>
	public class DailyReceiptsQuery : QueryBase, IWGMPStateQuery
	{
		/// <summary>
		/// Each name serves both as the request key read from queryParams and as the SQL parameter
		/// name placed after QueryParam.ParamsPref in the query text.
		/// </summary>
		private readonly string SAreaID = "SAreaID";
		private readonly string SystemID = "SystemID";
		private readonly string dateFrom = "SalesTimeFrom";
		private readonly string dateTo = "SalesTimeTo";

		/// <summary>
		/// Groups by the same expression that produces SaleDate, so each result row carries one
		/// SaleDate value; it must stay the last clause of the text.
		/// </summary>
		private readonly string queryFooter = " GROUP BY CONVERT(char(8), SALES.SALESTIME) ";

		public DailyReceiptsQuery()
		{
			ID = "0EDFFC70-EB93-46a2-BAAA-E94E86339C51";
			Name = "DailyReceipts";
			Description = CultureStrings.DailyReceiptsDesc;
			ConnectionID = SettingsManager.GetConnectionIDByItsName(PluginConst.DataServerDBName);

			queryParamList.Add(new WGMPStateQueryParam(SAreaID, true));
			queryParamList.Add(new WGMPStateQueryParam(SystemID, false));
			queryParamList.Add(new WGMPStateQueryParam(dateFrom, false));
			queryParamList.Add(new WGMPStateQueryParam(dateTo, false));
		}

		#region IWGMPStateQuery Members

		/// <summary>
		/// Инициализация
		/// </summary>
		public void Iniialize()
		{
			// A second call throws instead of rebuilding the text, so initialization happens once
			// per instance.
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
			// baseQueryText is only filled by Iniialize, so running earlier would execute an empty
			// query.
			if(!IsInitialized)
				throw new MPException(CultureStrings.QueryNotInitialized);

			// SAreaID is mandatory: when the conversion yields no value, whether the key is absent
			// or not a number, the request is rejected as bad.
			int? tradeArea = ConvertToInt32(queryParams[SAreaID]);
			if(!tradeArea.HasValue)
				throw new WebGateBadRequestException(String.Format(CultureStrings.ArgumentError, SAreaID));

			string preparedQuery = baseQueryText;
			QueryParamCollection queryParamCollection = new QueryParamCollection();

			// The area and both date parameters are registered on every call because the base text
			// always references all three placeholders.
			queryParamCollection.Add(new QueryParam(SyncConst.Sales.TableName,
				SyncConst.Sales.SAreaID, SAreaID));

			queryParamCollection.Add(new QueryParam(SyncConst.Sales.TableName,
				SyncConst.Sales.SalesTime, dateFrom));

			queryParamCollection.Add(new QueryParam(SyncConst.Sales.TableName,
				SyncConst.Sales.SalesTime, dateTo));

			// Проверка опциональных параметров
			int? systemID = ConvertToInt32(queryParams[SystemID]);
			// The SystemID filter and its parameter are added only when the value converts to an
			// integer; otherwise sales of all cash systems are summed.
			if(systemID.HasValue)
			{
				// Format slots: {0} is the parameter prefix, {1}.{2} the table and column, {3} the
				// parameter name, giving "AND <table>.<column> = <prefix>SystemID".
				preparedQuery += string.Format(" AND {1}.{2} = {0}{3} ",
					QueryParam.ParamsPref, SyncConst.Sales.TableName, SyncConst.Sales.SystemID, SystemID);
				
				queryParamCollection.Add(new QueryParam(SyncConst.Sales.TableName,
					SyncConst.Sales.SystemID, SystemID));
			}

			// Lower bound defaults to today; a supplied value that converts but fails
			// IsFormatCorrect also falls back to today rather than rejecting the request.
			string dateFromValue = DateTimeHelper.ToLogDate(DateTime.Today);
			int? dateFromParam = ConvertToInt32(queryParams[dateFrom]);
			if(dateFromParam.HasValue)
			{
				dateFromValue = ConvertToLogDate(dateFromParam.Value);
				if(!DateTimeHelper.IsFormatCorrect(dateFromValue)) 
					dateFromValue = DateTimeHelper.ToLogDate(DateTime.Today); // Задано неверное значение, берем по умолчанию
			}
			
			// Upper bound defaults to tomorrow and is exclusive in the SQL (SALESTIME < upper), so
			// with no dates given only today's sales are counted.
			string dateToValue = DateTimeHelper.ToLogDate(DateTime.Today.AddDays(1));
			int? dateToParam = ConvertToInt32(queryParams[dateTo]);
			if(dateToParam.HasValue)
			{
				dateToValue = ConvertToLogDate(dateToParam.Value);
				if(!DateTimeHelper.IsFormatCorrect(dateToValue)) 
					dateToValue = DateTimeHelper.ToLogDate(DateTime.Today.AddDays(1)); // Задано неверное значение, берем по умолчанию
			}

			// The footer goes on after every optional AND clause, because GROUP BY must follow the
			// complete WHERE condition.
			preparedQuery += Environment.NewLine + queryFooter;

			PrepQuery prepQuery = new PrepQuery(preparedQuery, queryParamCollection);

			// Начало и верхняя грацица для фильтрации
			prepQuery.Parameters.SetValue(SAreaID, tradeArea);
			// Both bounds are bound as strings produced by ToLogDate or ConvertToLogDate, not as
			// DateTime values.
			prepQuery.Parameters.SetValue(dateFrom, dateFromValue);
			prepQuery.Parameters.SetValue(dateTo, dateToValue);

			// HasParameter is true only when the SystemID branch above registered it, so systemID
			// is never bound while null.
			if(prepQuery.Parameters.HasParameter(SystemID))
				prepQuery.Parameters.SetValue(SystemID, systemID);

			// The base class runs the prepared query through the caller's data provider and
			// returns its DataSet.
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
			// Always requests an exclusive connection, whatever parameters are passed.
			return true;
		}

		#endregion

		/// <summary>
		/// Builds the shared text once; the slots are {0} prefix, {1} lower bound, {2} upper bound,
		/// {3} area name.
		/// </summary>
		private void CreateQueryText()
		{
			// Each receipt row (SALES with SALESTAG = 2) is joined to sibling rows sharing
			// SALESNUM, SESSID, SYSTEMID and SAREAID, and ISNULL turns missing siblings into 0.
			// Cash is the remainder of the sales_full sum after the other payments and cash
			// refunds: full 1000, cashless 300, bonus 100, alternative 50, cash refund 20 gives
			// CashSum = 1000 - 300 - 100 - 50 - 20 = 530. The other three columns are their sale
			// sums minus their matching refund rows.
			baseQueryText = String.Format(@"SELECT
                 CONVERT(char(8), SALES.SALESTIME) AS SaleDate,
                 sum(isnull(sales_full.SALESSUM, 0)) - sum(isnull(sales_cashless.SALESSUM, 0)) - 
                   sum(isnull(sales_bonus.SALESSUM, 0)) - sum(isnull(sales_empty.SALESSUM, 0)) - 
                   sum(isnull(sales_cash_back.SALESSUM, 0)) as CashSum,
                 sum(isnull(sales_cashless.SALESSUM, 0)) - sum(isnull(sales_cashless_back.SALESSUM, 0)) as CashlessSum, 
                 sum(isnull(sales_bonus.SALESSUM, 0)) - sum(isnull(sales_bonus_back.SALESSUM, 0))  as BonusSum, 
                 sum(isnull(sales_empty.SALESSUM, 0)) - sum(isnull(sales_empty_back.SALESSUM, 0)) as AltSum
               FROM SALES
                LEFT OUTER JOIN SALES sales_full
                ON SALES.SALESNUM = sales_full.SALESNUM AND SALES.SESSID = sales_full.SESSID
                  AND SALES.SYSTEMID = sales_full.SYSTEMID AND SALES.SAREAID = sales_full.SAREAID
                  AND sales_full.SALESTAG = 2 AND sales_full.SALESREFUND = 0
                LEFT OUTER JOIN SALES sales_cashless
                ON SALES.SALESNUM = sales_cashless.SALESNUM AND SALES.SESSID = sales_cashless.SESSID
                  AND SALES.SYSTEMID = sales_cashless.SYSTEMID AND SALES.SAREAID = sales_cashless.SAREAID
                  AND sales_cashless.SALESTAG = 1 AND sales_cashless.SALESREFUND = 0 AND sales_cashless.SALESTYPE = 1
                LEFT OUTER JOIN SALES sales_bonus
                ON SALES.SALESNUM = sales_bonus.SALESNUM AND SALES.SESSID = sales_bonus.SESSID
                  AND SALES.SYSTEMID = sales_bonus.SYSTEMID AND SALES.SAREAID = sales_bonus.SAREAID
                  AND sales_bonus.SALESTAG = 1 AND sales_bonus.SALESREFUND = 0 AND sales_bonus.SALESTYPE = 2
                LEFT OUTER JOIN SALES sales_empty
                ON SALES.SALESNUM = sales_empty.SALESNUM AND SALES.SESSID = sales_empty.SESSID
                  AND SALES.SYSTEMID = sales_empty.SYSTEMID AND SALES.SAREAID = sales_empty.SAREAID
                  AND sales_empty.SALESTAG = 1 AND sales_empty.SALESREFUND = 0 AND sales_empty.SALESTYPE = 4
                LEFT OUTER JOIN SALES sales_cash_back
                ON SALES.SALESNUM = sales_cash_back.SALESNUM AND SALES.SESSID = sales_cash_back.SESSID
                  AND SALES.SYSTEMID = sales_cash_back.SYSTEMID AND SALES.SAREAID = sales_cash_back.SAREAID
                  AND sales_cash_back.SALESTAG = 1 AND sales_cash_back.SALESREFUND = 1 AND sales_cash_back.SALESTYPE = 0
                LEFT OUTER JOIN SALES sales_cashless_back
                ON SALES.SALESNUM = sales_cashless_back.SALESNUM AND SALES.SESSID = sales_cashless_back.SESSID
                  AND SALES.SYSTEMID = sales_cashless_back.SYSTEMID AND SALES.SAREAID = sales_cashless_back.SAREAID
                  AND sales_cashless_back.SALESTAG = 1 AND sales_cashless_back.SALESREFUND = 1 AND sales_cashless_back.SALESTYPE = 1
                LEFT OUTER JOIN SALES sales_bonus_back
                ON SALES.SALESNUM = sales_bonus_back.SALESNUM AND SALES.SESSID = sales_bonus_back.SESSID
                 AND SALES.SYSTEMID = sales_bonus_back.SYSTEMID AND SALES.SAREAID = sales_bonus_back.SAREAID
                  AND sales_bonus_back.SALESTAG = 1 AND sales_bonus_back.SALESREFUND = 1 AND sales_bonus_back.SALESTYPE = 2
                LEFT OUTER JOIN SALES sales_empty_back
                ON SALES.SALESNUM = sales_empty_back.SALESNUM AND SALES.SESSID = sales_empty_back.SESSID
                  AND SALES.SYSTEMID = sales_empty_back.SYSTEMID AND SALES.SAREAID = sales_empty_back.SAREAID
                  AND sales_empty_back.SALESTAG = 1 AND sales_empty_back.SALESREFUND = 1 AND sales_empty_back.SALESTYPE = 4" +
				"  WHERE SALES.DELFLAG = 0 " +
				"   AND SALES.SALESTAG = 2 " +
				"   AND SALES.SALESCANC = 0 " +
				"   AND SALES.SAREAID = {0}{3} " +
				"   AND SALES.SALESTIME >= {0}{1} " +
				"   AND SALES.SALESTIME < {0}{2} ",
				QueryParam.ParamsPref,
				dateFrom, dateTo, SAreaID);
		}

	}
}
