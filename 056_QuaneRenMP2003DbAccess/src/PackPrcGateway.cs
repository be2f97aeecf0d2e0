/*
 * Loads PackPrc records in two ways. One Load overload gathers every PackPrc row for a pack and
 * attaches a full PrcLevel to each through a PrcLevelGateway. The other fetches the single PackPrc
 * for a given pack and PrcLevel.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using System.Collections.Generic;
using System.Data;

namespace QuaneRen.MP2003.DbAccess
{
    public class PackPrcGateway : BaseDbGateway, IPackPrcGareway
    {
        private PackPrcDbExecutor packPrcDbExecutor;
        /// <summary>
        /// Built as a PrcLevelGateway, which in turn loads the SAreaPrc list of each level.
        /// </summary>
        private IPrcLevelGateway prcLevelGateway;

        public PackPrcGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            packPrcDbExecutor = new PackPrcDbExecutor(contextManager, false);
            prcLevelGateway = new PrcLevelGateway(contextManager, permissionChecker);
        }

        public PackPrc[] Load(int packID)
        {
            var result = new List<PackPrc>();

            foreach (DataRow priceTableItem in packPrcDbExecutor.LoadByPackID(packID).Rows)
            {
                var packPrc = PackPrcMapper.CreateFromRow(priceTableItem);
                // Makes one level lookup per row, so a pack with five rows makes five
                // PrcLevelGateway.Load calls. PriceLevel is null when no level row has that ID.
                packPrc.PriceLevel = prcLevelGateway.Load(packPrc.PrcLevelID);
                result.Add(packPrc);
            }

            return result.ToArray();
        }

        public PackPrc Load(Pack pack, PrcLevel priceLevel)
        {
            // Reads pack.DbId and priceLevel.PrcLevelID, so both arguments must be non-null.
            var dbTable = packPrcDbExecutor.Load(pack.DbId, priceLevel.PrcLevelID);

            if (dbTable.Rows.Count == 0)
                return null;

            // Unlike the array overload, this overload does not assign PriceLevel itself.
            return PackPrcMapper.CreateFromRow(dbTable.Rows[0]);
        }
    }
}
