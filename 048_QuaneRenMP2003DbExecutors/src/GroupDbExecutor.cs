/*
 * Reads Grp rows without deriving from DbExecutor: it keeps its own context manager, rejects null
 * at construction, and opens a new context for each query. The public LoadById and LoadAllGroups
 * pass false to private overloads, so public callers always get the delete-flag filter. That
 * filter is bound as a parameter with value 0 rather than written as a literal.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public sealed class GroupDbExecutor
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards, which is why the query methods do
        /// not check it.
        /// </summary>
        private IDbContextManager contextManager;
        public GroupDbExecutor(IDbContextManager contextManager)
		{
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            this.contextManager = contextManager;
		}

        public DataTable LoadById(int id)
        {
            return LoadById(id, false);
        }

        public DataTable LoadAllGroups()
        {
            return LoadAllGroups(false);
        }

        /// <summary>
        /// Selects six named columns instead of *, so callers see only those. The identifier column
        /// appears twice in the arguments because {2} serves the filter and {3} the select list.
        /// </summary>
        private DataTable LoadById(int id, bool loadDeletedRecords)
        {
            string query = String.Format(
                    " select {3}, {4}, {5}, {6}, {7}, {8} " +
                    " from {1} " +
                    " where {2} = {0}{2}",
                QueryParam.ParamsPref,
                SyncConst.Grp.TableName,
                SyncConst.Grp.GrpID,
                SyncConst.Grp.GrpID,
                SyncConst.Grp.OfferID,
                SyncConst.Grp.ParentGrpID,
                SyncConst.Grp.GrpName,
                SyncConst.DelFlagField,
                SyncConst.UpdateNumField);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.Grp.TableName, SyncConst.Grp.GrpID, SyncConst.Grp.GrpID, id));

            if (!loadDeletedRecords)
            {
                // Appended after the id filter, so with prefix P and flag column F the tail reads
                // AND F = PF. The QueryParam on the next line must carry that same column name and
                // the value 0.
                query += String.Format(" AND {0} = {1}{0}", DataMapperHelper.DelFlag, QueryParam.ParamsPref);
                queryParams.Add(new QueryParam(SyncConst.Grp.TableName, DataMapperHelper.DelFlag, DataMapperHelper.DelFlag, 0));
            }

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = contextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
        }

        private DataTable LoadAllGroups(bool loadDeletedRecords)
        {
            string query = String.Format(
                    "SELECT * FROM {0}",
                    SyncConst.Grp.TableName);

            QueryParamCollection queryParams = new QueryParamCollection();
            if (!loadDeletedRecords)
            {
                // With no earlier filter here, the clause opens with WHERE; unfiltered, the query
                // would return every row of the table.
                query += String.Format(" WHERE {0} = {1}{0}", DataMapperHelper.DelFlag, QueryParam.ParamsPref);
                queryParams.Add(new QueryParam(SyncConst.Grp.TableName, DataMapperHelper.DelFlag, DataMapperHelper.DelFlag, 0));
            }

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = contextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
        }

    }
}
