/*
 * Looks up DCard rows by one of three columns: identifier, code or client. Each method builds a
 * select that compares the column with a prefixed parameter of the same name, adds one QueryParam
 * holding the value, and wraps both in a PrepQuery. The query then runs on a new context from
 * ContextManager. The delete-flag column is required to be 0 by literal SQL, so the
 * loadDeletedRecords flag given to the constructor has no effect in these methods.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class DCardDbExecutor : DbExecutor
    {
        public DCardDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
        { }

        /// <summary>
        /// The card identifier is taken as a string, like the code in LoadByCode, while
        /// LoadByClientID passes an int.
        /// </summary>
        public DataTable LoadByID(string cardID)
        {
            string query = String.Format(
                    @" select * " +
                    @" from {2} " +
                    @" where {3} = {0}{3} and {1} = 0 ",
                    QueryParam.ParamsPref,
                    DataMapperHelper.DelFlag,
                    SyncConst.DCard.TableName,
                    SyncConst.DCard.DCardID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.DCard.TableName, SyncConst.DCard.DCardID, SyncConst.DCard.DCardID, cardID));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
        }

        /// <summary>
        /// This has the same shape as LoadByID; only the filter column and its parameter change to
        /// the code column, so several rows come back if codes repeat.
        /// </summary>
        public DataTable LoadByCode(string cardCode)
        {
            string query = String.Format(
                    @" select * " +
                    @" from {2} " +
                    @" where {3} = {0}{3} and {1} = 0 ",
                    QueryParam.ParamsPref,
                    DataMapperHelper.DelFlag,
                    SyncConst.DCard.TableName,
                    SyncConst.DCard.DCardCode);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.DCard.TableName, SyncConst.DCard.DCardCode, SyncConst.DCard.DCardCode, cardCode));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
        }

        /// <summary>
        /// Filters on the client column, so one client can yield several rows in the returned
        /// table, and a client with no cards gives an empty table.
        /// </summary>
        public DataTable LoadByClientID(int clientID)
        {
            string query = String.Format(
                    @" select * " +
                    @" from {2} " +
                    @" where {3} = {0}{3} and {1} = 0 ",
                    QueryParam.ParamsPref,
                    DataMapperHelper.DelFlag,
                    SyncConst.DCard.TableName,
                    SyncConst.DCard.ClntID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.DCard.TableName, SyncConst.DCard.ClntID, SyncConst.DCard.ClntID, clientID));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
        }
    }
}
