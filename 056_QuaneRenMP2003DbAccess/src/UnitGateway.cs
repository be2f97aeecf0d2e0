/*
 * Loads one Unit by ID through a UnitDbExecutor's LoadByUnitID and UnitMapper, returning null when
 * no row matches.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

namespace QuaneRen.MP2003.DbAccess
{
    public class UnitGateway : BaseDbGateway, IUnitGateway
    {
        private UnitDbExecutor unitDbExecutor;

        public UnitGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            unitDbExecutor = new UnitDbExecutor(contextManager, false);
        }

        public Unit Load(int unitID)
        {
            // If several rows match, only the first is mapped.
            var table = unitDbExecutor.LoadByUnitID(unitID);

            if (table.Rows.Count == 0)
                return null;

            return UnitMapper.CreateFromRow(table.Rows[0]);
        }
    }
}
