/*
 * Looks up a single bonus by its ID through BonusDbExecutor and maps the row into a Bonus entity
 * with BonusMapper.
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
    /// Loads bonuses by ID.
    /// </summary>
    public class BonusGateway : BaseDbGateway
    {
        private BonusDbExecutor bonusDbExecutor;

        public BonusGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            bonusDbExecutor = new BonusDbExecutor(contextManager, false);
        }

        /// <summary>
        /// Returns null when no bonus row matches the ID.
        /// </summary>
        public Bonus Load(int bonusID)
        {
            var table = bonusDbExecutor.Load(bonusID);

            if (table.Rows.Count == 0)
                return null;

            // If the executor returns more than one row, only the first one becomes the Bonus.
            return BonusMapper.CreateFromRow(table.Rows[0]);
        }
    }
}
