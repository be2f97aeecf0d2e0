/*
 * Reads PackPrc rows, either all rows for a pack or the row for a pack at one price level. Both
 * methods add the delete-flag test as literal SQL and open a new context from the inherited
 * ContextManager for each call.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class PackPrcDbExecutor : DbExecutor
    {
        public PackPrcDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
        { }

		public DataTable LoadByPackID(int packID)
		{
			string query = String.Format(
				" SELECT * " +
				" FROM {2} " +
				" WHERE {3} = {0}{3} AND {1} = 0 ", 
				QueryParam.ParamsPref, 
				DataMapperHelper.DelFlag, 
				SyncConst.PackPrc.TableName, 
				SyncConst.PackPrc.PackID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.PackPrc.TableName, SyncConst.PackPrc.PackID, SyncConst.PackPrc.PackID, packID));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
		}		

		/// <summary>
		/// Filters on two columns, each compared with a prefixed parameter named after it. With
		/// prefix P, pack column A and level column B, the filter reads A = PA AND B = PB AND flag
		/// = 0.
		/// </summary>
		public DataTable Load(int packId, int priceLevelId)
		{
			string query = String.Format(
				" SELECT * " +
				" FROM {2} " +
				" WHERE {3} = {0}{3} AND {4} = {0}{4} AND {1} = 0 ", 
				QueryParam.ParamsPref, 
				DataMapperHelper.DelFlag, 
				SyncConst.PackPrc.TableName, 
				SyncConst.PackPrc.PackID,
				SyncConst.PackPrc.PrcLevelID);
			/* *
			 * Словарь параметров запроса
			 * */
            QueryParamCollection queryParams = new QueryParamCollection();
            // There is one QueryParam per placeholder, each keyed by the column whose name follows
            // the prefix in the SQL.
            queryParams.Add(new QueryParam(SyncConst.PackPrc.TableName, SyncConst.PackPrc.PackID, SyncConst.PackPrc.PackID, packId));
            queryParams.Add(new QueryParam(SyncConst.PackPrc.TableName, SyncConst.PackPrc.PrcLevelID, SyncConst.PackPrc.PrcLevelID, priceLevelId));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
		}
    }
}
