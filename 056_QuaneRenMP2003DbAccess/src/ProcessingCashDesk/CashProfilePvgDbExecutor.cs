using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBExecutors
{
    /// <summary>
    /// Isolation layer for CASHPROFILEPVG: the numeric/boolean parameters of an online cash profile.
    /// </summary>
    public class CashProfilePvgDbExecutor : DbExecutor
    {
        private const string CashProfilePvgKey = "CASHPROFILEPVGKEY";

        public CashProfilePvgDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// The parameter row of one profile and key; an empty table when the profile lacks it.
        /// </summary>
        public DataTable Load(int cashProfileId, int pvgKey)
        {
            string sqlCommand = string.Format("select * from {0}", SyncConst.CashProfilePvg.TableName);
            string sqlWhere = string.Format("{1} = {0}{1} and {2} = {0}{2}",
                QueryParam.ParamsPref, SyncConst.CashProfilePvg.CashProfileId, CashProfilePvgKey);

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(SyncConst.CashProfilePvg.TableName, SyncConst.CashProfilePvg.CashProfileId,
                SyncConst.CashProfilePvg.CashProfileId, cashProfileId));
            parameters.Add(new QueryParam(SyncConst.CashProfilePvg.TableName, CashProfilePvgKey, CashProfilePvgKey, pvgKey));

            return ExecSql(sqlCommand, sqlWhere, parameters);
        }
    }
}
