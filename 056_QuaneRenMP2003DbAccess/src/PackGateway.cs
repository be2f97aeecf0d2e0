/*
 * Loads pack records by article or by pack id through a PackDbExecutor and turns the returned
 * tables into Pack objects with PackMapper. It also fetches a pack's unit, property group and
 * external barcodes through three nested gateways, using the ids stored on that pack. The
 * constructor builds all three gateways from the same context manager and permission checker. The
 * gateway passes itself to the mapper and also implements the loader methods.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

namespace QuaneRen.MP2003.DbAccess
{
    public sealed class PackGateway : BaseDbGateway, IPackGateway, IPackLoader
    {
        private PackDbExecutor dbExecutor;
        private UnitGateway unitGateway;
        private PropertyGrpGateway propertyGrpGateway;
        private ExBarcGateway _exBarcGateway;

        //				-----	Constructors	-----

        public PackGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            dbExecutor = new PackDbExecutor(contextManager);
            unitGateway = new UnitGateway(contextManager, permissionChecker);
            propertyGrpGateway = new PropertyGrpGateway(contextManager, permissionChecker);
            _exBarcGateway = new ExBarcGateway(contextManager, permissionChecker);
        }


        //				-----	IPackGateway members	-----

        #region IPackGateway members

        public Pack[] LoadByArtId(int artId)
        {
            Pack[] result = PackMapper.CreateFromTable(dbExecutor.LoadByArticleId(artId), this);

            foreach (Pack p in result)
            {
                // Unit and ExBarcs are filled here for every pack, which costs two related loads
                // per pack; an article with 3 packs means 1 pack load plus 6 related loads.
                p.Unit = GetUnit(p);
                p.ExBarcs = GetExBarcs(p);
            }

            return result;
        }

        public Pack LoadById(int packId)
        {
            DataTable tb = dbExecutor.LoadByPackId(packId);

            // Only the first matching row is mapped, and this path does not itself set Unit or
            // ExBarcs; an unknown id gives null.
            if (tb.Rows.Count > 0)
            {
                return PackMapper.CreateFromRow(tb.Rows[0], this);
            }

            return null;
        }

        #endregion


        //				-----	IPackLoader members	-----

        #region IPackLoader members

        public Unit GetUnit(Pack pack)
        {
            return unitGateway.Load(pack.UnitId);
        }

        public PropertyGrp GetPropertyGrp(Pack pack)
        {
            // A pack with no property group id gets null without a load being attempted.
            if (!pack.PropertyGrpId.HasValue)
            {
                return null;
            }

            return propertyGrpGateway.Load(pack.PropertyGrpId.Value);
        }

        public ExBarc[] GetExBarcs(Pack pack)
        {
            return _exBarcGateway.LoadByPackId(pack.DbId);
        }

        #endregion
    }
}
