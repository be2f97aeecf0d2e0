/*
 * Loads the string properties of one property group as a StringPropertyDictionary. The class is
 * internal, and PropertyGrpGateway uses it alongside the number and binary property gateways.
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
    class StrPropertyGateway : BaseDbGateway, IStrPropertyGateway
    {
        private StringsDbExecutor strPropertyDbExecutor;

        public StrPropertyGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            strPropertyDbExecutor = new StringsDbExecutor(contextManager, false);
        }

        public StringPropertyDictionary Load(int propertyGrpId)
        {
            // The executor's table goes unchecked to StringsMapper.MapStringProperties, so the
            // empty case is settled there.
            return StringsMapper.MapStringProperties(strPropertyDbExecutor.Load(propertyGrpId));
        }
    }
}
