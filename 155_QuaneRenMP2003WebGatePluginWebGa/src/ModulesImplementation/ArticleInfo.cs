using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Collections.Generic;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модмуль получения аннотации к услуге
    /// </summary>
    class ArticleInfo : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public ArticleInfo()
            : base( ArticleInfoConstants.MethodName, false )
        {
        }


        /// <summary>
        /// The article id is required for this module.
        /// </summary>
        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
                new IntegerParameter( ArticleInfoConstants.ArticleIdParameter, RequestSet.All, true, true ),
			};
            return new ParameterSet( parameters );
        }


        /// <summary>
        /// Реализация обработки модуля
        /// </summary>
        /// <param name="parameterSet">Входной набор параметров</param>
        /// <param name="context">Контекст доступа к БД</param>
        /// <returns>Параметры результата выполнения</returns>
        protected override DataSet ProceedModuleExecution( ParameterSet parameterSet, IDbAccessContext context )
        {
            // Rows come from the pack prices of the price level of the session's sales area, one
            // row per live pack of the article; stock is a LEFT JOIN, so a pack without a stock
            // row still appears with RESTQUANT 0.
            string queryText = string.Format(
                " SELECT ART.ARTID, ART.ARTSNAME, ART.ARTNAME,   (CASE WHEN REST.RESTQUANT IS NULL THEN  0 ELSE REST.RESTQUANT END )  AS RESTQUANT, PACK.PACKID, PACK.PACKNAME,   PACK.ISDEFAULT, PACK.PACKDTYPE, PACK.QUANTMASK, PACKPRC.PACKPRICE  " +
                "FROM ART INNER JOIN   PACK ON ART.ARTID = PACK.ARTID AND PACK.DELFLAG = 0 INNER JOIN   PACKPRC ON PACK.PACKID = PACKPRC.PACKID AND PACKPRC.DELFLAG = 0 INNER JOIN   SAREA ON PACKPRC.PRCLEVELID = SAREA.PRCLEVELID AND SAREA.DELFLAG = 0 LEFT OUTER JOIN   REST ON PACK.PACKID = REST.PACKID AND REST.SAREAID = SAREA.SAREAID AND REST.DELFLAG = 0  " +
                "WHERE ART.DELFLAG = 0 AND SAREA.SAREAID = {0}{1} AND ART.ARTID = {0}{2} ",
                QueryParam.ParamsPref, SyncConst.SArea.SAreaID, SyncConst.ART.ArtID );

            QueryParamCollection paramValues = new QueryParamCollection();

            // The sales area comes from the session, not the request, so the client sees prices
            // and stock only for its own area.
            int sAreaId = MSUserSession.SAreaId;
            int artId = parameterSet[ArticleInfoConstants.ArticleIdParameter].AsInteger.IntValue;
            paramValues.Add( new QueryParam( SyncConst.SArea.TableName, SyncConst.SArea.SAreaID, SyncConst.SArea.SAreaID, sAreaId ) );
            paramValues.Add( new QueryParam( SyncConst.ART.TableName, SyncConst.ART.ArtID, SyncConst.ART.ArtID, artId ) );
            
            PrepQuery prepQuery = new PrepQuery( queryText, paramValues );
            DataTable articleMeaningsDataTable = context.ExecSql( prepQuery );

            // An unknown or deleted article yields an empty table with the success code, not an
            // error.
            return this.PrepareDataSet( ResultCodesConstants.SuccessCode, articleMeaningsDataTable );
        }
    }
}
