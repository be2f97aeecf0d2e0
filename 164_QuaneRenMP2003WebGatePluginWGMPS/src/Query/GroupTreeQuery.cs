/*
 * Builds and runs a parameterized SQL query that returns group rows (ID, name, parent ID) whose
 * deletion flag is 0. The query can be narrowed by group ID, by parent group ID, or by both. The
 * constructor sets the query's identity and connection and declares both request parameters.
 * Iniialize must be called exactly once before ExecuteQuery, because it builds the base text that
 * ExecuteQuery extends. ExecuteQuery appends one AND clause per parsed parameter, binds the values
 * and hands the prepared query to QueryBase.GetResultDataset.
 */
using System.ComponentModel;
using QuaneRen.MP2003.DataProviders;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate;
using System.Collections.Specialized;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
    /// <summary>
    /// Операция получения дерева групп.
    /// </summary>
    public class GroupTreeQuery : QueryBase, IWGMPStateQuery
    {
        /// <summary>
        /// Each name serves twice: as the key read from the request and as the SQL parameter name
        /// placed after QueryParam.ParamsPref.
        /// </summary>
        private readonly string GrpID = "GrpID";
        private readonly string ParentGrpID = "ParentGrpID";


        public GroupTreeQuery()
        {
            #region GroupTree query description
            /* GroupTree
                * входящие параметры:
                *  необязательные:
                *  GrpID - идентификатор группы
                *  ParentGrpID - идентификатор родительской группы
                *  
                * OUTPUT: сериализованный датасет
                * 
                * описание: 
                * если не задано ни одного параметра, то выбираются все группы 
                * если GrpID != null, то выбирается конкретная группа с указанным идентификатором
                * если ParentGrpID != null, то выбираются дочерние группы для указанной родительской группы
                */
            #endregion

            ID = "3C066B97-98AF-4aa8-BFA6-F7ADECD190DF";
            Name = "GroupTree";
            Description = CultureStrings.GroupTreeDesc;
            ConnectionID = Service.SettingsManager.GetConnectionIDByItsName(Service.PluginConst.MobileDataServerDBName);

            // Both are declared with false, unlike the parameters that other queries reject when
            // missing, which are declared with true.
            queryParamList.Add(new WGMPStateQueryParam(GrpID, false));
            queryParamList.Add(new WGMPStateQueryParam(ParentGrpID, false));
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
            string fullQueryText = baseQueryText;
            QueryParamCollection pc = new QueryParamCollection();
            // A missing or non-integer value becomes null, so GrpID=abc is treated as absent and
            // does not narrow the result.
            int? grpId = ConvertToInt32(queryParams[GrpID]);

            if (grpId != null)
            {
                // Appends a clause comparing the group ID column with the prefixed parameter named
                // GrpID. The QueryParam added next must carry that same name so PrepQuery can bind
                // it.
                fullQueryText += string.Format(" AND {1} = {0}{2} ",
                        QueryParam.ParamsPref, SyncConst.Grp.GrpID, this.GrpID);
                pc.Add(new QueryParam(SyncConst.Grp.TableName, SyncConst.Grp.GrpID, this.GrpID));
            }
            // The filters combine: GrpID=5 together with ParentGrpID=2 appends both AND clauses,
            // so at most one row can match.
            int? parentGrpId = ConvertToInt32(queryParams[ParentGrpID]);
            if (parentGrpId != null)
            {
                fullQueryText += string.Format(" AND {1} = {0}{2} ",
                        QueryParam.ParamsPref, SyncConst.Grp.ParentGrpID, this.ParentGrpID);
                pc.Add(new QueryParam(SyncConst.Grp.TableName, SyncConst.Grp.ParentGrpID, this.ParentGrpID));
            }

            PrepQuery prepQuery = new PrepQuery(fullQueryText, pc);
            // A parameter exists only if its clause was appended above, so each value is set only
            // when its filter is in use.
            if (prepQuery.Parameters.HasParameter(GrpID))
                prepQuery.Parameters.SetValue(GrpID, grpId);
            if (prepQuery.Parameters.HasParameter(ParentGrpID))
                prepQuery.Parameters.SetValue(ParentGrpID, parentGrpId);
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
            //Если определен GrpID, то возвращаем быстрый запрос, иначе - сериализованный.
            int? grpId = ConvertToInt32(queryParams[GrpID]);
            // True (exclusive connection) whenever GrpID is absent or unparsable, even if
            // ParentGrpID is given.
            return (grpId == null);
        }

        #endregion

        #region Private methods

        private void CreateQueryText()
        {
            // The text ends with the deletion-flag condition so that ExecuteQuery can append
            // further conditions starting with AND.
            baseQueryText = string.Format(" SELECT {2}, {3}, {4}  " +
                    "FROM {1} WHERE {0} = 0 ",
                        SyncConst.DelFlagField, SyncConst.Grp.TableName,
                        SyncConst.Grp.GrpID, SyncConst.Grp.GrpName,
                        SyncConst.Grp.ParentGrpID);
        }
        #endregion
    }
}
