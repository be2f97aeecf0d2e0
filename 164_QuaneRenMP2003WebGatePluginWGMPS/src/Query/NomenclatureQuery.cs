/*
 * Returns the priced items of one sale area. Items are joined to their packs, pack prices and the
 * sale area through its price level, and rows whose deletion flags are set are skipped. The sale
 * area ID is required. The group, item and pack IDs each optionally add an AND condition. When no
 * pack ID is given, the query keeps only the default pack of each item. Iniialize builds the base
 * query once, and ExecuteQuery extends it for each request, binds whichever parameters were added
 * and runs it through QueryBase.GetResultDataset.
 */
using System.Collections.Specialized;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate;


namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
    public class NomenclatureQuery : QueryBase, IWGMPStateQuery
    {
        #region Private fields
        /// <summary>
        /// These four names are both request keys and SQL parameter names, so each must match the
        /// text embedded in the query conditions.
        /// </summary>
        private readonly string SAreaID = "SAreaID";
        private readonly string GrpID = "GrpID";
        private readonly string ArtID = "ArtID";
        private readonly string PackID = "PackID";

        #endregion

        #region .ctor

        public NomenclatureQuery()
        {
            #region Nomenclature query description
            /*Nomenclature 
                * входящие параметры:  
                * SAreaID			- идентификатор торговой точки
                * GrpID  - идентификатор группы
                * ArtID  - идентификатор товара
                * PackID - идентификатор упаковки
                * OUTPUT: сериализованный датасет
                * 
                * описание: Выдается номенклатура:
                * с указанием Groupid, ArtID, PackID - запрашиваемые позиции;  
                * с указанием GroupID - запрашиваемая группа;
                * без указания GroupID, ArtID, PackID - выдается вся номенклатура SAREAID 
                */
            #endregion
            ID = "D55EABB3-0569-45a0-A1D0-DAE8D8B626B4";
            Name = "Nomenclature";
            Description = CultureStrings.NomenclatureDesc;
            ConnectionID = Service.SettingsManager.GetConnectionIDByItsName(Service.PluginConst.MobileDataServerDBName);

            // Only the sale area is declared with true. The other three are optional filters.
            queryParamList.Add(new WGMPStateQueryParam(SAreaID, true));
            queryParamList.Add(new WGMPStateQueryParam(GrpID, false));
            queryParamList.Add(new WGMPStateQueryParam(ArtID, false));
            queryParamList.Add(new WGMPStateQueryParam(PackID, false));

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

            // The sale area is checked before any text is built, so a bad request never reaches
            // the database.
            int? sareaId = ConvertToInt32(queryParams[SAreaID]);
            if (sareaId == null)
                throw new WebGateBadRequestException(string.Format(CultureStrings.ArgumentError, SAreaID));           

            string fullQueryText = baseQueryText;
            QueryParamCollection pc = new QueryParamCollection();
            // The sale area parameter is always added, because the base text always references it.
            pc.Add(new QueryParam(SyncConst.SArea.TableName, SyncConst.SArea.SAreaID, this.SAreaID));

            // Like the other optional values, a non-integer group ID is ignored rather than
            // rejected.
            int? grpId = ConvertToInt32(queryParams[GrpID]);
            if (grpId != null)
            {
                // Conditions are qualified with the table name because the joined tables share
                // column names such as ARTID and PACKID.
                fullQueryText += string.Format(" AND {1}.{2} = {0}{3} ", QueryParam.ParamsPref, SyncConst.ART.TableName, SyncConst.ART.GrpID, this.GrpID);
                pc.Add(new QueryParam(SyncConst.ART.TableName, SyncConst.ART.GrpID, this.GrpID));
            }

            int? artID = ConvertToInt32(queryParams[ArtID]);
            if (artID != null)
            {
                fullQueryText += string.Format(" AND {1}.{2} = {0}{3} ", QueryParam.ParamsPref, SyncConst.ART.TableName, SyncConst.ART.ArtID, this.ArtID);
                pc.Add(new QueryParam(SyncConst.ART.TableName, SyncConst.ART.ArtID, this.ArtID));
            }

            // The pack filter chooses between two conditions: a given PackID selects that pack,
            // and its absence restricts each item to its default pack.
            int? packID = ConvertToInt32(queryParams[PackID]);
            if (packID != null)
            {
                fullQueryText += string.Format(" AND {1}.{2} = {0}{3} ", QueryParam.ParamsPref, SyncConst.Pack.TableName, SyncConst.Pack.PackID, this.PackID);
                pc.Add(new QueryParam(SyncConst.Pack.TableName, SyncConst.Pack.PackID, this.PackID));
            }
            else
            {
                // This condition has no parameter, so nothing is added to pc for it. Without it,
                // an item with three packs would appear three times.
                fullQueryText += string.Format(" AND {0}.{1} = 1 ",
                SyncConst.Pack.TableName, SyncConst.Pack.IsDefault);
            }

            PrepQuery prepQuery = new PrepQuery(fullQueryText, pc);
            // The sale area value is set unconditionally, because its parameter is always present.
            prepQuery.Parameters.SetValue(SAreaID, sareaId);

            //Устанавливаем все остальные параметры которые заданы:
            if (prepQuery.Parameters.HasParameter(GrpID))
                prepQuery.Parameters.SetValue(GrpID, grpId);

            // Only the filters whose clauses were appended have parameters to set, hence the
            // HasParameter checks.
            if (prepQuery.Parameters.HasParameter(ArtID))
                prepQuery.Parameters.SetValue(ArtID, artID);

            if (prepQuery.Parameters.HasParameter(PackID))
                prepQuery.Parameters.SetValue(PackID, packID);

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
            //Если определен ArtID, то возвращаем быстрый запрос, иначе - сериализованный.
            int? artID = ConvertToInt32(queryParams[SyncConst.ART.ArtID]);
            // The value is read under the ArtID column constant of SyncConst.ART rather than under
            // the ArtID field. The result is true (exclusive connection) when that value is absent
            // or not an integer.
            return (artID == null);
        }

        #endregion

        #region Private methods
        private void CreateQueryText()
        {
            // The base text ends with the sale area condition so that ExecuteQuery can append
            // conditions starting with AND.
            baseQueryText = string.Format(" SELECT ART.ARTID, ART.GRPID, ART.ARTNAME, " +
                "  PACK.PACKID, PACK.PACKNAME, PACK.PACKDTYPE, PACK.QUANTMASK, PACKPRC.PACKPRICE " + 
                " FROM ART INNER JOIN PACK " +
                "  ON ART.ARTID = PACK.ARTID AND PACK.DELFLAG = 0 INNER JOIN PACKPRC " +
                "   ON PACK.PACKID = PACKPRC.PACKID AND PACKPRC.DELFLAG = 0 INNER JOIN SAREA " +
                "   ON PACKPRC.PRCLEVELID = SAREA.PRCLEVELID AND SAREA.DELFLAG = 0 " +
                "  WHERE ART.DELFLAG = 0 AND SAREA.SAREAID = {0}{1} ", 
                QueryParam.ParamsPref, SAreaID);
        }

        #endregion
    }
}
