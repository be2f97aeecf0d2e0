/*
 * Answers the ArticleInfo query. Given a sales area ID and an article ID from the request, it
 * returns one row per non-deleted pack of that article, with the pack's price at the area's price
 * level and the area's remaining quantity. Iniialize must run once before ExecuteQuery: it builds
 * the SQL text with named placeholders. ExecuteQuery then parses the request values, binds them to
 * those placeholders and hands the prepared query to GetResultDataset.
 */
using System;
using System.Data;
using System.Collections.Specialized;

using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.Globals;

using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query
{
    /// <summary>
    /// DataSet providing Article info query (returns information about specific article with specified receipt profile and sales area)
    /// </summary>
    public class ArticleInfoQuery : QueryBase, IWGMPStateQuery
    {
        #region Fields

        /// <summary>
        /// These strings serve as request keys, SQL parameter names and error-message arguments at
        /// once, so renaming one changes all three.
        /// </summary>
        private readonly string SAreaID = "SAreaID";
        private readonly string ArtID = "ArtID";
        
        #endregion

        #region Constructors

        public ArticleInfoQuery()
        {
            // Initializes all query properties
            ID = "E42DC2F9-D890-4e46-9EA4-D1C6975D246B";
            Name = "ArticleInfo";
            Description = CultureStrings.ArticleInfoDesc;
            // Reads the static connection list filled by SettingsManager, so a query built before
            // that list exists, or whose name is not in it, gets connection ID 0.
            ConnectionID = SettingsManager.GetConnectionIDByItsName(PluginConst.MobileDataServerDBName);

            queryParamList.Add(new WGMPStateQueryParam(SAreaID, true));
            queryParamList.Add(new WGMPStateQueryParam(ArtID, true));
        }

        #endregion

        #region IWGMPStateQuery implementation

        public void Iniialize()
        {
            if(IsInitialized)
                throw new MPException(String.Format(CultureStrings.QueryAlreadyInitialized, ID));

            CreateQueryText();

            IsInitialized = true;
        }

        public DataSet ExecuteQuery(NameValueCollection queryParams, DataProviders.DataProvider dataProvider, byte[] body)
        {
            if(!IsInitialized)
                throw new MPException(CultureStrings.QueryNotInitialized);

            // Missing or non-numeric values come back null and are answered as a bad request
            // naming the key, before any database work starts.
            int? saID = ConvertToInt32(queryParams[SAreaID]);
            if(saID == null)
                throw new WebGateBadRequestException(String.Format(CultureStrings.ArgumentError, SAreaID));
            int? artID = ConvertToInt32(queryParams[ArtID]);
            if(artID == null)
                throw new WebGateBadRequestException(String.Format(CultureStrings.ArgumentError, ArtID));

            // Ties each placeholder name to the table and column it is compared with in the WHERE
            // clause.
            DataProviders.QueryParamCollection paramDesc = new DataProviders.QueryParamCollection();
            paramDesc.Add(new DataProviders.QueryParam(SyncConst.SArea.TableName, SyncConst.SArea.SAreaID, SAreaID));
            paramDesc.Add(new DataProviders.QueryParam(SyncConst.ART.TableName, SyncConst.ART.ArtID, ArtID));

            DataProviders.PrepQuery prepQual = new DataProviders.PrepQuery(baseQueryText, paramDesc);
            prepQual.Parameters.SetValue(SAreaID, saID);
            prepQual.Parameters.SetValue(ArtID, artID);

            return GetResultDataset(prepQual, dataProvider);
        }

        public bool IsNeedExclusiveConnection(NameValueCollection queryParams)
        {
            // Every call asks for an exclusive connection, whatever the parameters.
            return true;
        }

        #endregion

        private void CreateQueryText()
        {
            // Placeholders are ParamsPref followed by the parameter name, matching the names whose
            // values ExecuteQuery sets. The INNER JOIN through SAREA.PRCLEVELID keeps only packs
            // priced at that area's level. The LEFT OUTER JOIN on REST keeps packs with no stock
            // row for the area, and the CASE turns their missing quantity into 0.
            baseQueryText = String.Format(
				" SELECT ART.ARTID, ART.ARTSNAME, ART.ARTNAME, " +
				" (CASE WHEN REST.RESTQUANT IS NULL THEN 0 ELSE REST.RESTQUANT END) AS RESTQUANT," +
				" PACK.PACKID, " +
				"  PACK.PACKNAME, PACK.ISDEFAULT, PACK.PACKDTYPE, PACK.QUANTMASK, PACKPRC.PACKPRICE " +
				" FROM ART INNER JOIN " +
				"  PACK ON ART.ARTID = PACK.ARTID AND PACK.DELFLAG = 0 INNER JOIN " +
				"  PACKPRC ON PACK.PACKID = PACKPRC.PACKID AND PACKPRC.DELFLAG = 0 INNER JOIN " +
				"  SAREA ON PACKPRC.PRCLEVELID = SAREA.PRCLEVELID AND SAREA.DELFLAG = 0 LEFT OUTER JOIN " +
				"  REST ON PACK.PACKID = REST.PACKID AND REST.SAREAID = SAREA.SAREAID AND REST.DELFLAG = 0 " +
				" WHERE ART.DELFLAG = 0 AND SAREA.SAREAID = {0}{1} AND ART.ARTID = {0}{2} ",
				DataProviders.QueryParam.ParamsPref, SAreaID, ArtID);
        }
    }
}
