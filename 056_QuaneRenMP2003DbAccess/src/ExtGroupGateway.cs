/*
 * Loads an ExtGroup and fills in its articles in two steps. The group row is read and mapped
 * first, then the articles are loaded by the group's ID through an ArticleGateway and placed on
 * the group.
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
    public class ExtGroupGateway : BaseDbGateway, IExtGroupGateway
    {
        private ExtGroupDbExecutor extGroupDbExecutor;
        /// <summary>
        /// Built with the same context manager and permission checker as this gateway.
        /// </summary>
        private ArticleGateway articleGateway;

        public ExtGroupGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            extGroupDbExecutor = new ExtGroupDbExecutor(contextManager, false);
            articleGateway = new ArticleGateway(contextManager, permissionChecker);
        }

        public ExtGroup Load(int extGroupID)
        {
            var table = extGroupDbExecutor.Load(extGroupID);

            if (table.Rows.Count == 0)
                return null;

            var result = ExtGroupMapper.CreateFromRow(table.Rows[0]);
            // Uses result.ExtGrpID from the mapped row, not the extGroupID argument, so the
            // articles follow the ID the row holds. This step runs only when the group row exists.
            result.ReplaceAllArticles(articleGateway.LoadByExtGroupID(result.ExtGrpID));

            return result;
        }
    }
}
