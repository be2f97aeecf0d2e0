/*
 * Loads the number properties of one property group as a NumberPropertyDictionary. The class is
 * internal, and PropertyGrpGateway uses it alongside the string and binary property gateways.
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
    class NumPropertyGateway : BaseDbGateway, INumPropertyGateway
    {
        private NumbersDbExecutor numPropertyDbExecutor;

        public NumPropertyGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            numPropertyDbExecutor = new NumbersDbExecutor(contextManager, false);
        }

        public NumberPropertyDictionary Load(int propertyGrpId)
        {
            // There is no row check here, so whatever table the executor returns, empty included,
            // goes straight to NumbersMapper.MapNumberProperties.
            return NumbersMapper.MapNumberProperties(numPropertyDbExecutor.Load(propertyGrpId));
        }
    }
}
