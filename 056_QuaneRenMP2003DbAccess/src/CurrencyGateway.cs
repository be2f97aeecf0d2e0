/*
 * Reads currency records through a CurrencyDbExecutor created in the constructor and turns each
 * returned DataTable row into a Currency with CurrencyMapper. LoadByID gives one currency or null,
 * and LoadAll gives one Currency for every row the executor returns.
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
    public class CurrencyGateway : BaseDbGateway, ICurrencyGateway
    {
        private CurrencyDbExecutor currencyDbExecutor;

        public CurrencyGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
            : base(contextManager, permissionChecker)
        {
            currencyDbExecutor = new CurrencyDbExecutor(contextManager, false);
        }

        public Currency LoadByID(int ID)
        {
            // Only the first row is mapped, so any further rows for the same ID are ignored. No
            // rows yields null rather than an exception.
            var table = currencyDbExecutor.LoadByID(ID);

            if (table.Rows.Count == 0)
                return null;

            return CurrencyMapper.CreateFromRow(table.Rows[0]);
        }

        public Currency[] LoadAll()
        {
            // Rows are mapped in the order the executor returns them, and an empty table gives an
            // empty array, never null.
            var result = new List<Currency>();

            foreach (DataRow dbTableRow in currencyDbExecutor.LoadAll().Rows)
                result.Add(CurrencyMapper.CreateFromRow(dbTableRow));

            return result.ToArray();
        }
    }
}
