/*
 * Loads LoyaltyClub rows for one identifier. It builds an unfiltered select and a separate
 * condition comparing the identifier column with a prefixed parameter of the same name, then
 * passes both with the parameter collection to the inherited ExecSql.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class LoyaltyClubDbExecutor : DbExecutor
    {
        public LoyaltyClubDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
		{ }

        public DataTable Load(int loyaltyClubID)
        {
            string query = String.Format("select * from {0}",
                SyncConst.LoyaltyClub.TableName);
            // No WHERE keyword is written here, because the condition goes to ExecSql as its own
            // argument.
            string condition = String.Format("{1}={0}{1}",
                QueryParam.ParamsPref, SyncConst.LoyaltyClub.LoyaltyClubID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.LoyaltyClub.TableName, SyncConst.LoyaltyClub.LoyaltyClubID, SyncConst.LoyaltyClub.LoyaltyClubID, loyaltyClubID));

            return ExecSql(query, condition, queryParams);
        }
    }
}
