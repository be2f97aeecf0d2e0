/*
 * Reads Pack rows for one article or one pack, joining the Unit table. Only packs whose own row
 * and whose unit row both have the delete-flag column at 0 are returned. Like GroupDbExecutor, it
 * keeps its own context manager, rejects null, and opens a new context per query. Both queries
 * share one SQL template and differ only in the filter column.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public sealed class PackDbExecutor
    {
        private IDbContextManager contextManager;
        public PackDbExecutor(IDbContextManager contextManager)
		{
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            this.contextManager = contextManager;
		}

        public DataTable LoadByArticleId(int articleId)
        {
            // Only pack columns come back ({0}.*). The join is LEFT, but for a pack with no
            // matching unit the unit's flag column is NULL, the WHERE test on it fails, and that
            // pack is dropped as in an inner join.
            string query = String.Format(
                    "SELECT {0}.* FROM {0} LEFT JOIN {1} ON {0}.{2} = {1}.{3} " +
                    "WHERE {1}.{4} = 0 AND {0}.{4} = 0 AND {0}.{5} = {6}{5}",
                    SyncConst.Pack.TableName,
                    SyncConst.Unit.TableName,
                    SyncConst.Pack.UnitID,
                    SyncConst.Unit.UnitID,
                    SyncConst.DelFlagField,
                    SyncConst.Pack.ArtID,
                    QueryParam.ParamsPref);
            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.Pack.TableName, SyncConst.Pack.ArtID, SyncConst.Pack.ArtID, articleId));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = contextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
        }

        /// <summary>
        /// Uses the same template as LoadByArticleId, with the pack identifier column in {5} and
        /// packId bound to it.
        /// </summary>
        public DataTable LoadByPackId(int packId)
        {
            string query = String.Format(
                    "SELECT {0}.* FROM {0} LEFT JOIN {1} ON {0}.{2} = {1}.{3} " +
                    "WHERE {1}.{4} = 0 AND {0}.{4} = 0 AND {0}.{5} = {6}{5}",
                    SyncConst.Pack.TableName,
                    SyncConst.Unit.TableName,
                    SyncConst.Pack.UnitID,
                    SyncConst.Unit.UnitID,
                    SyncConst.DelFlagField,
                    SyncConst.Pack.PackID,
                    QueryParam.ParamsPref);
            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.Pack.TableName, SyncConst.Pack.PackID, SyncConst.Pack.PackID, packId));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = contextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
        }
    }
}
