/*
 * Loads an SAreaClientGroup for an SArea ID and client group ID pair. It passes itself to
 * SAreaClientGroupMapper as an IClientGroupLoader, whose GetDiscont and GetBonus methods delegate
 * to a DiscGateway and a BonusGateway built with the same context manager and permission checker.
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
    public class SAreaClientGroupGateway : BaseDbGateway, ISAreaClientGroupGateway, IClientGroupLoader
    {
        private SAreaClientGroupDbExecutor sareaClientGroupDbExecutor;
        private DiscGateway discGateway;
        private BonusGateway bonusGateway;

        public SAreaClientGroupGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            sareaClientGroupDbExecutor = new SAreaClientGroupDbExecutor(contextManager, false);
            discGateway = new DiscGateway(contextManager, permissionChecker);
            bonusGateway = new BonusGateway(contextManager, permissionChecker);
        }

        public SAreaClientGroup Load(int sareaID, int clientGroupID)
        {
            // Both keys go to the executor together. No row gives null, and only the first row is
            // mapped.
            var table = sareaClientGroupDbExecutor.Load(sareaID, clientGroupID);

            if (table.Rows.Count == 0)
                return null;

            // Passing this gives the mapper access to GetDiscont and GetBonus while it builds the
            // group.
            return SAreaClientGroupMapper.CreateFromRow(table.Rows[0], this);
        }

        public Disc GetDiscont(int discID)
        {
            // Returns null when no Disc row has this ID, exactly as DiscGateway.Load does.
            return discGateway.Load(discID);
        }

        public Bonus GetBonus(int bonusID)
        {
            // The result comes straight from BonusGateway.Load, with no further checks here.
            return bonusGateway.Load(bonusID);
        }
    }
}
