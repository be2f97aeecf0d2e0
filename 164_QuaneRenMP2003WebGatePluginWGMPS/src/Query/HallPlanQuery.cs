/*
 * Returns the place rows of one hall that are not flagged deleted: position, size, view type,
 * colours and tariff. The hall ID is required, and a missing or non-integer value is rejected as a
 * bad request. Iniialize builds the fixed query text once. ExecuteQuery then binds the hall ID and
 * runs the query through QueryBase.GetResultDataset. This query never asks for an exclusive
 * connection.
 */
using System.ComponentModel;
using QuaneRen.MP2003.DataProviders;
using System.Data;
using QuaneRen.MP2003.Globals;

using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;
using QuaneRen.MP2003.WebGate;
using System.Collections.Specialized;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
    public class HallPlanQuery : QueryBase, IWGMPStateQuery
    {
        /// <summary>
        /// The key read from the request, reused as the SQL parameter name embedded in the query
        /// text.
        /// </summary>
        readonly string hallIDName = "HallID";

        /// <summary>
        ///Операция получения плана зала
        /// </summary>
        public HallPlanQuery()
        {
            #region HallPlan query description
            /* Hallplan
             * входящие параметры:  
             *  HallID - идентификатор
             * 
             * OUTPUT: сериализованный датасет
             * 
             * описание: запрашивается информация об одном зале, если HallID не задан,
             * то возвращается ошибка запроса 
             */
            #endregion

            ID = "C9F081DE-6EB4-4554-B366-7CB4D94EC48C";
            Name = "HallPlan";
            Description = CultureStrings.HallPlanDesc;
            ConnectionID = Service.SettingsManager.GetConnectionIDByItsName(PluginConst.MobileDataServerDBName);
            // Declared with true, matching the check in ExecuteQuery that rejects a request
            // without it.
            queryParamList.Add(new WGMPStateQueryParam(hallIDName, true));
        }

        #region IWGMPStateQuery Members

        public void Iniialize()
        {
            if (IsInitialized)
                throw new MPException(string.Format(CultureStrings.QueryAlreadyInitialized, ID));
            CreateQueryText();
            IsInitialized = true;
        }

        public DataSet ExecuteQuery(NameValueCollection queryParams, DataProvider dataProvider, byte[] body)
        {
            if (!IsInitialized)
                throw new MPException(CultureStrings.QueryNotInitialized);

            QueryParamCollection pc = new QueryParamCollection();
            // Both a missing key and a value such as 12a yield null and lead to the bad-request
            // exception below.
            int? hallId = ConvertToInt32(queryParams[hallIDName]);
            if (hallId == null)
                throw new WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, hallIDName));

            // The column name is written literally here, as it is in the query text built by
            // CreateQueryText.
            pc.Add(new QueryParam(SyncConst.Place.TableName, "HALLID", hallIDName));

            PrepQuery prepQuery = new PrepQuery(baseQueryText, pc);
            // The value can be set without checking HasParameter, because the only parameter is
            // always added above.
            prepQuery.Parameters.SetValue(hallIDName, hallId);
            return GetResultDataset(prepQuery, dataProvider);
        }

        /// <summary>
        /// Высчитывается входящий параметр для принятия решения о сериализации.
        /// (сериализовать - эксклюзивная, не сериализовать - движковая).
        /// </summary>
        /// <param name="queryParams">Параметры в запросе</param>
        /// <returns>Результат</returns>
        public bool IsNeedExclusiveConnection(NameValueCollection queryParams)
        {
            // Returns false for every request, whatever its parameters.
            return false;
        }

        #endregion

        #region Private members

        private void CreateQueryText()
        {
            // The hall condition is built into the base text itself, so ExecuteQuery appends
            // nothing further.
            baseQueryText = string.Format("SELECT PLACEID, PLACENAME, PLACEX, PLACEY, " +
                "   PLACESIZEX, PLACESIZEY, PLACEVIEWTYPE, PLACECOLOR, PLACEFONTCOLOR, PLACETARIFF " +
                " FROM {2} WHERE {1} = 0 AND HALLID = {0}{3} ",
                QueryParam.ParamsPref, SyncConst.DelFlagField, SyncConst.Place.TableName, hallIDName);
        }

        #endregion
    }
}
