/*
 * Builds a cashier group from two queries keyed by the group ID: the group row and its permission
 * rows. Both are mapped with the gateway's PermissionChecker, and the permissions are passed into
 * the group when it is created.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbAccess
{
    /// <summary>
    /// Группа кассиров (CASHIERGRP) с её правами (CASHIERPVG).
    /// </summary>
    public class CashierGroupGateway : BaseDbGateway
    {
        private CashierGrpDbExecutor cashierGrpDbExecutor;
        private CashierPvgDbExecutor cashierPvgDbExecutor;

        public CashierGroupGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            cashierGrpDbExecutor = new CashierGrpDbExecutor(contextManager, false);
            cashierPvgDbExecutor = new CashierPvgDbExecutor(contextManager, false);
        }

        /// <summary>
        /// Returns null when there is no group with this ID.
        /// </summary>
        public CashierGroup Load(int cashierGroupID)
        {
            var table = cashierGrpDbExecutor.Load(cashierGroupID);

            if (table.Rows.Count == 0)
                return null;

            // Permissions are loaded only once the group row exists, so an unknown ID costs a
            // single query and returns null.
            var permissions = CashierPvgMapper.CreateFromTable(cashierPvgDbExecutor.Load(cashierGroupID), PermissionChecker);
            return CashierGrpMapper.CreateFromRow(table.Rows[0], permissions, PermissionChecker);
        }
    }
}
