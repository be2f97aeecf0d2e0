/*
 * Builds and runs a per-shift takings report for one sales area. For each session started on a
 * chosen day it returns the session's start and end, the cashier name, and cash, cashless, bonus
 * and alternative payment totals net of refunds. The constructor registers the accepted request
 * parameters and the connection. Iniialize must be called once to build the base SQL text.
 * ExecuteQuery then appends the optional filters and the GROUP BY footer, binds the values and
 * passes the query to GetResultDataset. Calling ExecuteQuery before Iniialize, or calling
 * Iniialize a second time, throws MPException.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
    public class ShiftReceiptsQuery : QueryBase, IWGMPStateQuery, IDisposable
    {
        /// <summary>
        /// Each of these strings is used three ways: as the key read from the request, as the SQL
        /// placeholder name placed after QueryParam.ParamsPref, and as the name given to SetValue.
        /// </summary>
        private readonly string SAreaID = "SAreaID";
        private readonly string SessStart = "SessStart";
        private readonly string SessID = "SessID";
        private readonly string SystemID = "SystemID";

        /// <summary>
        /// These name the two bounds of the day window. They are only SQL placeholders and are
        /// never read from the request.
        /// </summary>
        private readonly string sessionStartFrom = "SESSSTARTFROM";
        private readonly string sessionStartTo = "SESSSTARTTO";

        /// <summary>
        /// Appended after any optional AND filters, because the WHERE conditions must come before
        /// GROUP BY. It groups by every non-aggregated column of the SELECT list.
        /// </summary>
        private readonly string queryFooter = " GROUP BY SESS.SESSID, SESS.SESSSTART, SESSEND.SESSEND,"
            + " CASHIER.CASHIERNAME  ORDER BY SESS.SESSID ";

        public ShiftReceiptsQuery()
		{
			ID = "200DF0A4-9255-4f4f-995F-F3729FCA505D";
			Name = "ShiftReceipts";
            Description = CultureStrings.ShiftReceiptsDesc;
            ConnectionID = QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service.SettingsManager.GetConnectionIDByItsName(QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service.PluginConst.DataServerDBName);
            // Only the sales area is registered with true; ExecuteQuery likewise rejects a request
            // without it and treats the other three as optional.
            queryParamList.Add(new WGMPStateQueryParam(SAreaID, true));
            queryParamList.Add(new WGMPStateQueryParam(SessStart, false));
            queryParamList.Add(new WGMPStateQueryParam(SessID, false));
            queryParamList.Add(new WGMPStateQueryParam(SystemID, false));
		}

        /// <summary>
        /// Builds the shared base text once; a second call throws instead of rebuilding it.
        /// </summary>
        public void Iniialize()
		{
			if(IsInitialized)
			{
				throw new MPException(string.Format(CultureStrings.QueryAlreadyInitialized, ID));
			}
			CreateQueryText();
			IsInitialized = true;
		}

        public DataSet ExecuteQuery(NameValueCollection queryParams, DataProvider dataProvider, byte[] body)
		{
			if(!IsInitialized)
			{
				throw new MPException(CultureStrings.QueryNotInitialized);
			}
			// Проверяем параметры
			int? saID = ConvertToInt32(queryParams[SAreaID]);
			if (!saID.HasValue)
            {
                throw new WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, SAreaID));
            }

            // The base text ends inside the WHERE clause, so each optional filter below can simply
            // be appended with a leading AND.
            string query = baseQueryText;
            QueryParamCollection parameters = new QueryParamCollection();
            // These three parameters match the placeholders already in the base text, so they are
            // added on every call.
            parameters.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID, SAreaID));
            parameters.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SessStartTime, sessionStartFrom));
            parameters.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SessStartTime, sessionStartTo));

            int? sessID = ConvertToInt32(queryParams[SessID]);
            if (sessID.HasValue)
            {
                // Produces text of the form AND <sessions table>.<column> = <prefix>SessID. The
                // placeholder name is the request key itself, which is why the same string is
                // later passed to SetValue.
                query += string.Format(" AND {1}.{2} = {0}{3} ",
                        QueryParam.ParamsPref, SyncConst.Sess.TableName, SyncConst.Sess.SessID, SessID);
                parameters.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SessID, SessID));
            }
            int? systemID = ConvertToInt32(queryParams[SystemID]);
            if (systemID.HasValue)
            {
                query += string.Format(" AND {1}.{2} = {0}{3} ",
                        QueryParam.ParamsPref, SyncConst.Sess.TableName, SyncConst.Sess.SystemID, SystemID);
                parameters.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SystemID, SystemID));
            }

            // The day defaults to today. A SessStart value that converts to a log date failing the
            // format check also falls back to today.
            string curDate = DateTimeHelper.ToLogDate(DateTime.Today);
            int? sessStart = ConvertToInt32(queryParams[SessStart]);
            if (sessStart.HasValue)
            {
                curDate = ConvertToLogDate(sessStart.Value);
                if (!DateTimeHelper.IsFormatCorrect(curDate))
                {
                    curDate = DateTimeHelper.ToLogDate(DateTime.Today);
                }
            }

            // The upper bound is the following day and is compared with <, so the window is
            // half-open. For day D, sessions with start >= D and < D+1 cover exactly that calendar
            // day.
            string nextDate = DateTimeHelper.ToLogDate(
                DateTimeHelper.LogToDate(curDate).AddDays(1));

            // The footer goes on a new line after all filters; adding another condition after this
            // point would land behind GROUP BY.
            query += Environment.NewLine + queryFooter;
            PrepQuery dataSource = new PrepQuery(query, parameters);
            dataSource.Parameters.SetValue(SAreaID, saID);
            dataSource.Parameters.SetValue(sessionStartFrom, curDate);
            dataSource.Parameters.SetValue(sessionStartTo, nextDate);

            // The optional parameters exist only when their filter was appended above, so
            // HasParameter keeps SetValue from targeting a placeholder that is not in the text.
            if (dataSource.Parameters.HasParameter(SessID))
            {
                dataSource.Parameters.SetValue(SessID, sessID);
            }
            if (dataSource.Parameters.HasParameter(SystemID))
            {
                dataSource.Parameters.SetValue(SystemID, systemID);
            }

            return GetResultDataset(dataSource, dataProvider);
		}

        /// <summary>
        /// Returns true for every request, whatever parameters it carries.
        /// </summary>
        public bool IsNeedExclusiveConnection(NameValueCollection queryParams)
        {
            return true;
        }

        private void CreateQueryText()
		{
            // The DISTINCT SALES subquery yields one row per receipt number in each session. Each
            // aliased join then picks that receipt's rows by SALESTAG, SALESREFUND and SALESTYPE,
            // and isnull turns unmatched joins into 0. CashSum is the full total minus the
            // cashless, bonus and alternative payments and the cash refunds; for example 100 - 30
            // - 10 - 0 - 5 = 55. The other sums are the payment of that type minus its refunds.
            // Placeholder {3} is the area, while {1} and {2} are the window bounds.
            baseQueryText = string.Format(@"SELECT
                SESS.SESSID, 
                SESS.SESSSTART, 
                SESSEND.SESSEND, 
                CASHIER.CASHIERNAME,
                sum(isnull(sales_full.SALESSUM, 0)) - sum(isnull(sales_cashless.SALESSUM, 0)) - 
                  sum(isnull(sales_bonus.SALESSUM, 0)) - sum(isnull(sales_empty.SALESSUM, 0)) - 
                  sum(isnull(sales_cash_back.SALESSUM, 0)) as CashSum,
                sum(isnull(sales_cashless.SALESSUM, 0)) - sum(isnull(sales_cashless_back.SALESSUM, 0)) as CashlessSum, 
                sum(isnull(sales_bonus.SALESSUM, 0)) - sum(isnull(sales_bonus_back.SALESSUM, 0))  as BonusSum, 
                sum(isnull(sales_empty.SALESSUM, 0)) - sum(isnull(sales_empty_back.SALESSUM, 0)) as AltSum
              FROM SESS LEFT OUTER JOIN SESSEND
                ON SESS.SESSID = SESSEND.SESSID AND SESS.SYSTEMID = SESSEND.SYSTEMID 
                  AND SESS.SAREAID = SESSEND.SAREAID AND SESSEND.DELFLAG = 0
                LEFT OUTER JOIN CASHIER 
                ON SESS.CASHIERID = CASHIER.CASHIERID AND CASHIER.DELFLAG = 0
                LEFT OUTER JOIN (SELECT DISTINCT SALESNUM, SESSID, SYSTEMID, SAREAID FROM SALES
                  WHERE DELFLAG = 0) SALES
                ON SALES.SESSID = SESS.SESSID AND SALES.SYSTEMID = SESS.SYSTEMID AND SALES.SAREAID = SESS.SAREAID  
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
                  AND sales_empty_back.SALESTAG = 1 AND sales_empty_back.SALESREFUND = 1 AND sales_empty_back.SALESTYPE = 4  WHERE SESS.DELFLAG = 0 AND SESS.SAREAID = {0}{3}    AND SESS.SESSSTART >= {0}{1} AND SESS.SESSSTART < {0}{2} ",
                QueryParam.ParamsPref, sessionStartFrom, sessionStartTo, SAreaID);
        }
    }
}
