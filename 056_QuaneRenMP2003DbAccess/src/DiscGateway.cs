/*
 * Loads one Disc by its ID through a DiscDbExecutor and DiscMapper, returning null when no row
 * matches. SAreaClientGroupGateway uses it to resolve a Disc by ID.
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
    public class DiscGateway : BaseDbGateway, IDiscGateway
    {
        private DiscDbExecutor discDbExecutor;

        public DiscGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            discDbExecutor = new DiscDbExecutor(contextManager, false);
        }

        public Disc Load(int discID)
        {
            // If several rows match, only the first becomes the Disc.
            var table = discDbExecutor.Load(discID);

            if (table.Rows.Count == 0)
                return null;

            return DiscMapper.CreateFromRow(table.Rows[0]);
        }
    }
}
