/*
 * Loads article rows by article group, by ID or by external group. The group and external-group
 * lookups write complete SQL with their own deletion-flag tests and run it on a context made for
 * the call. LoadById instead hands a bare SELECT, a WHERE fragment and its parameters to the
 * inherited ExecSql overload.
 */
using System.Data;
using System.Linq;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы ART (Артикула)
    /// </summary>
    public sealed class ArticleDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public ArticleDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// Функция возвращает товары для данной группы
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public DataTable LoadArticleByGroupId(int groupId)
        {
            // The tax-group join is written as LEFT JOIN, but WHERE requires the tax group's
            // deletion flag to be 0. For an article with no matching tax group that column is
            // NULL, so the test fails. Such articles are not returned, nor are those whose tax
            // group is deleted. The deletion tests here use SyncConst.DelFlagField, and only
            // article columns are selected.
            string sqlCommand = string.Format
                (
                    @"SELECT {0}.* FROM {0} LEFT JOIN {1} ON {0}.{2} = {1}.{3} WHERE {1}.{4} = 0 AND {0}.{4} = 0 AND {0}.{5} = {6}{5}",
                    ART.TableName,
                    TaxGrp.TableName,
                    ART.TaxGrpID,
                    TaxGrp.TaxGrpID,
                    SyncConst.DelFlagField,
                    ART.GrpID,
                    QueryParam.ParamsPref
                );

            //Конструируем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            // The parameter is named after the group column, matching the name that follows the
            // prefix in the SQL.
            parameters.Add
            (
                new QueryParam(ART.TableName, ART.GrpID, ART.GrpID, groupId)
            );

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }

        /// <summary>
        /// Unlike the other lookups, no deletion-flag test is written here. The SELECT, the WHERE
        /// fragment comparing the ID column with its prefixed parameter, and the parameter list go
        /// separately to the inherited ExecSql, so any further filtering is up to that method.
        /// </summary>
        public DataTable LoadById(int artId)
        {
            string sqlCommand = string.Format
                (
                "select * from {0}",
                ART.TableName
                );

            string sqlWhere = string.Format
                (
                "{1}={0}{1}",
                QueryParam.ParamsPref,
                ART.ArtID
                );

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(ART.TableName, ART.ArtID, ART.ArtID, artId));

            return ExecSql(sqlCommand, sqlWhere, parameters);
        }

        public DataTable LoadByExtGroupID(int extGroupID)
        {
            // An article is returned only if a link row ties it to the requested external group
            // and both the link and the article have deletion flag 0. An article linked to the
            // group by two live link rows would appear twice, since nothing collapses duplicates.
            string sqlCommand = string.Format
            (
                "select {2}.* from {2} "
             + "inner join {3} " //ArtExtGrp
             + " on {3}.{4} = {2}.{5} and {3}.{1} = 0 "
             + " where {3}.{6} = {0}{6} AND {2}.{1} = 0 ",
                QueryParam.ParamsPref,
                DataMapperHelper.DelFlag, //{1}
                ART.TableName,            //{2}
                ArtExtGrp.TableName,      //{3}
                ArtExtGrp.ArtID,          //{4}
                ART.ArtID,                //{5}
                ArtExtGrp.ExtGrpID        //{6}
             );

            //Конструируем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add
            (
                new QueryParam(ArtExtGrp.TableName, ArtExtGrp.ExtGrpID, ArtExtGrp.ExtGrpID, extGroupID)
            );

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }
    }
}
