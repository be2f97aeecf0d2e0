/*
 * Lists TxtBin records for one SArea ID and TxtBinCls value, mapping each row with TxtBinMapper.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

namespace QuaneRen.MP2003.DbAccess
{
    public class TxtBinGateway : BaseDbGateway, ITxtBinGateway
    {        
        private TxtBinDbExecutor txtBinDbExecutor;

        public TxtBinGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            txtBinDbExecutor = new TxtBinDbExecutor(contextManager, false);
        }

        public TxtBin[] Load(int sareaID, TxtBinCls txtBinCls)
        {
            var result = new List<TxtBin>();

            // Both filters go to the executor in a single call. Rows keep its order, and no match
            // gives an empty array, never null.
            foreach (DataRow dbTableRow in txtBinDbExecutor.Load(sareaID, txtBinCls).Rows)
                result.Add(TxtBinMapper.CreateFromRow(dbTableRow));

            return result.ToArray();
        }
    }
}
