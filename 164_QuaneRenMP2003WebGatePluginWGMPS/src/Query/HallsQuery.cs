/*
 * Returns the halls of one sale area whose deletion flag is 0, with their name, sort key and
 * pictures. The sale area ID is mandatory, and a request without a valid integer for it is
 * rejected as a bad request. Iniialize must run once to build the query text. ExecuteQuery checks
 * that it has run, binds the value and returns the result from QueryBase.GetResultDataset. No
 * exclusive connection is ever requested.
 */
using System.ComponentModel;
using QuaneRen.MP2003.DataProviders;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate;
using System.Collections.Specialized;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;


namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
    /// <summary>
    /// Операция получения списка залов.
    /// </summary>
    public class HallsQuery : QueryBase, IWGMPStateQuery
    {

        /// <summary>
        /// Serves as both the request key and the SQL parameter name embedded after ParamsPref.
        /// </summary>
        private readonly string SAreaID = "SAreaID";

        #region .ctor

        public HallsQuery()
        {
            #region Halls query description
            /*Halls 
             * входящие параметры:  
             * SAreaID - идентификатор торговой точки
             * 
             * OUTPUT: сериализованный датасет
             * 
             * описание: возвращается список залов, принадлежащих точке продажи  
             */
            #endregion
            ID = "A4748215-BDB4-4636-B155-EC1C6C7BA02E";
            Name = "Halls";
            Description = CultureStrings.HallsDesc;
            ConnectionID = Service.SettingsManager.GetConnectionIDByItsName(Service.PluginConst.MobileDataServerDBName);

            // Declared with true, matching the rejection in ExecuteQuery when the value is
            // missing.
            queryParamList.Add(new WGMPStateQueryParam(SAreaID, true));
        }
        #endregion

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
            // Null here covers both an absent key and a non-integer value.
            int? sareaId = ConvertToInt32(queryParams[this.SAreaID]);
            if (sareaId == null)
                throw new WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, this.SAreaID));

            // The parameter pairs the hall table with the sale area ID column and is named
            // SAreaID, which is the name the base text uses.
            pc.Add(new QueryParam(SyncConst.Hall.TableName, SyncConst.SArea.SAreaID, this.SAreaID));

            PrepQuery prepQuery = new PrepQuery(baseQueryText, pc);
            // No HasParameter check is needed, because the single parameter is always added above.
            prepQuery.Parameters.SetValue(SAreaID, sareaId);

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
            // Returns false for every request.
            return false;
        }

        #endregion

        #region Private methods

        private void CreateQueryText()
        {
            // The sale area filter is part of the base text, so each execution uses the same SQL
            // and only the bound value changes.
            baseQueryText = string.Format("SELECT HALLID, HALLNAME, HALLSORTKEY, " +
                    "   HALLMINIPICTURE, HALLPICTURE FROM {2} "+
                    " WHERE {1} = 0 AND SAREAID = {0}{3}",
                        QueryParam.ParamsPref, SyncConst.DelFlagField,
                        SyncConst.Hall.TableName, SAreaID);
        }

        #endregion
    }
}
