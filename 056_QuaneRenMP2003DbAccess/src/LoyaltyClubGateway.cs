/*
 * Loads one LoyaltyClub by ID through a LoyaltyClubDbExecutor and LoyaltyClubMapper, returning
 * null when no row matches.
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
    public class LoyaltyClubGateway : BaseDbGateway, ILoyaltyClubGateway
    {
        private LoyaltyClubDbExecutor loyaltyClubDbExecutor;

        public LoyaltyClubGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            loyaltyClubDbExecutor = new LoyaltyClubDbExecutor(contextManager, false);
        }

        public LoyaltyClub Load(int loyaltyClubID)
        {
            // If the query returns several rows, only the first is mapped. An unknown ID gives
            // callers null, not an exception.
            var table = loyaltyClubDbExecutor.Load(loyaltyClubID);
            
            if (table.Rows.Count == 0)
                return null;

            return LoyaltyClubMapper.CreateFromRow(table.Rows[0]);
        }
    }
}
