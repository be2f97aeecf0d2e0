/*
 * Assembles a PropertyGrp from four sources: the group row itself, then its string, number and
 * binary properties. Each kind of property is loaded by the group's ID through its own gateway,
 * and all of these are created in the constructor with the same context manager and permission
 * checker.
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
    public class PropertyGrpGateway : BaseDbGateway, IPropertyGrpGateway
    {
        private PropertyGrpDbExecutor propertyGrpDbExecutor;
        private StrPropertyGateway strPropertyGateway;
        private BinPropertyGateway binPropertyGateway;
        private NumPropertyGateway numPropertyGateway;

        public PropertyGrpGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            propertyGrpDbExecutor = new PropertyGrpDbExecutor(contextManager, false);
            strPropertyGateway = new StrPropertyGateway(contextManager, permissionChecker);
            binPropertyGateway = new BinPropertyGateway(contextManager, permissionChecker);
            numPropertyGateway = new NumPropertyGateway(contextManager, permissionChecker);
        }

        public PropertyGrp Load(int propertyGrpID)
        {
            // An unknown ID returns null before any property query runs.
            var table = propertyGrpDbExecutor.Load(propertyGrpID);

            if (table.Rows.Count == 0)
                return null;

            var result = PropertyGrpMapper.CreateFromRow(table.Rows[0]);
            // All three lookups use result.Id from the mapped row and run in string, number,
            // binary order. Each dictionary comes straight from its gateway, so a group with no
            // properties of a kind gets whatever that gateway's mapper makes of an empty table.
            result.StringProperties = strPropertyGateway.Load(result.Id);
            result.NumberProperties = numPropertyGateway.Load(result.Id);
            result.BinaryProperties = binPropertyGateway.Load(result.Id);

            return result;
        }
    }
}
