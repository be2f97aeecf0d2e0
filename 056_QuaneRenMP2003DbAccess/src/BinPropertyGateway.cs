/*
 * Reads the binary properties of one property group through a BinaryDataDbExecutor and maps the
 * result into a BinaryPropertyDictionary with BinaryDataMapper.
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
    /// Loads the binary properties of a property group.
    /// </summary>
    class BinPropertyGateway : BaseDbGateway
    {
        private BinaryDataDbExecutor binPropertyDbExecutor;

        public BinPropertyGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            binPropertyDbExecutor = new BinaryDataDbExecutor(contextManager, false);
        }

        public BinaryPropertyDictionary Load(int propertyGrpId)
        {
            // Each call queries the database again; no result is kept between calls.
            return BinaryDataMapper.MapBinaryProperties(binPropertyDbExecutor.Load(propertyGrpId));
        }
    }
}
