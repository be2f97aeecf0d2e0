using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbAccess
{
    /// <summary>
    /// Loads the extra barcodes of a pack.
    /// </summary>
    public class ExBarcGateway : BaseDbGateway
    {
        private ExBarcDbExecutor exBarcDbExecutor;

        public ExBarcGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            exBarcDbExecutor = new ExBarcDbExecutor(contextManager, false);
        }

        /// <summary>
        /// Returns an empty array, never null, when the pack has no extra barcodes.
        /// </summary>
        public ExBarc[] LoadByPackId(int packId)
        {
            var result = new List<ExBarc>();

            foreach (DataRow row in exBarcDbExecutor.LoadByPackId(packId).Rows)
                result.Add(ExBarcMapper.CreateFromRow(row));

            return result.ToArray();
        }
    }
}
