/*
 * Writes single request items for LocalRequestGateway, which calls Save once per item after it has
 * written the request row itself.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbAccess
{
    /// <summary>
    /// Saves request items through a LocalRequestItemsDbExecutor; the item shape comes from
    /// LocalRequestItemMapper.
    /// </summary>
    public class LocalRequestItemGateway : BaseDbGateway, IRequestItemGateway
    {
        /// <summary>
        /// Built in the constructor and used by every Save call on this instance.
        /// </summary>
        private LocalRequestItemsDbExecutor localRequestItemsDbExecutor;

        public LocalRequestItemGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            localRequestItemsDbExecutor = new LocalRequestItemsDbExecutor(contextManager, false);
        }

        public void Save(RequestItem requestItem)
        {
            // Each call maps and saves exactly one item; it reads nothing back and returns
            // nothing.
            localRequestItemsDbExecutor.Save(LocalRequestItemMapper.CreateTable(requestItem));
        }
    }
}
