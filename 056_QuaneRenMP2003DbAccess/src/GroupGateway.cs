/*
 * Reads groups through a GroupDbExecutor. LoadAllGroups hands the whole table to
 * GroupMapper.CreateFromTable, while LoadById maps a single row or returns null. Unlike the other
 * gateways here, the executor is built with only the context manager.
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
    public sealed class GroupGateway : BaseDbGateway, IGroupGateway
    {
        private GroupDbExecutor dbExecutor;

        public GroupGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            dbExecutor = new GroupDbExecutor(contextManager);
        }

        public Group[] LoadAllGroups()
        {
            // Converting the whole table, including the empty case, is left entirely to
            // GroupMapper.CreateFromTable.
            return GroupMapper.CreateFromTable(dbExecutor.LoadAllGroups());
        }
        public Group LoadById(int id)
        {
            // No rows gives null, and only the first row is mapped.
            var table = dbExecutor.LoadById(id);

            if (table.Rows.Count == 0)
                return null;

            return GroupMapper.CreateFromRow(table.Rows[0]);
        }
    }
}
