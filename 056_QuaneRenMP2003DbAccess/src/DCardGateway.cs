/*
 * Looks up DCard entities through a DCardDbExecutor and maps each row with DCardMapper. Lookups by
 * ID and by code return one card or null, while LoadByClientID collects every matching row into an
 * array.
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
    public class DCardGateway : BaseDbGateway, IDCardGateway
    {
        private DCardDbExecutor cardDbExecutor;

        public DCardGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            cardDbExecutor = new DCardDbExecutor(contextManager, false);
        }

        public DCard LoadByID(string ID)
        {
            // The ID here is a string, unlike the int IDs of the other gateways, and it goes to
            // the executor unchanged. No rows gives null, and if several rows come back only the
            // first is mapped.
            var table = cardDbExecutor.LoadByID(ID);

            if (table.Rows.Count == 0)
                return null;

            return DCardMapper.CreateFromRow(table.Rows[0]);
        }

        public DCard LoadByCode(string code)
        {
            // Follows the same single-row rule as LoadByID: null when nothing matches, otherwise
            // the first row only.
            var table = cardDbExecutor.LoadByCode(code);

            if (table.Rows.Count == 0)
                return null;

            return DCardMapper.CreateFromRow(table.Rows[0]);
        }

        public DCard[] LoadByClientID(int clientID)
        {
            // A client with no cards yields an empty array, not null.
            var result = new List<DCard>();

            foreach (DataRow dbTableRow in cardDbExecutor.LoadByClientID(clientID).Rows)
                result.Add(DCardMapper.CreateFromRow(dbTableRow));

            return result.ToArray();
        }
    }
}
