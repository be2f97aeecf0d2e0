/*
 * Loads Firm rows for one identifier by giving the inherited ExecSql three pieces. These are a
 * bare select over the table, a separate condition comparing the identifier column with a prefixed
 * parameter of the same name, and the collection holding that parameter.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class FirmDbExecutor : DbExecutor
    {
        public FirmDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
		{ }

        public DataTable Load(int firmID)
        {
            string query = String.Format("select * from {0}",
                SyncConst.Firm.TableName);
            string condition = String.Format("{1}={0}{1}",
                QueryParam.ParamsPref, SyncConst.Firm.FirmID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.Firm.TableName, SyncConst.Firm.FirmID, SyncConst.Firm.FirmID, firmID));

            return ExecSql(query, condition, queryParams);
        }
    }
}
