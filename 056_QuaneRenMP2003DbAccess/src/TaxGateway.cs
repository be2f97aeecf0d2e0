/*
 * Reads the taxes that belong to one tax group. The executor returns a table, and TaxMapper turns
 * each row into a Tax, keeping the table's row order. The executor is created once in the
 * constructor from the context manager and is reused for every call.
 */
using System.Collections.Generic;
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
    /// <summary> Tax gateway implementation.         </summary>
    public class TaxGateway : BaseDbGateway, ITaxGateway
    {
        private TaxDbExecutor taxDbExecutor;

        //                              -----   Constructor(s)  -----

        public TaxGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker) : base(contextManager, permissionChecker)
        {
            taxDbExecutor = new TaxDbExecutor(contextManager, false);
        }


        //                              -----   ITaxGateway members     -----

        #region ITaxGateway Members

        /// <summary>Loads all taxes from database for specified tax group</summary>
        /// <param name="taxGroupID">tax group identifier</param>
        /// <returns>array with taxes</returns>
        public Tax[] LoadByGroupID(int taxGroupID)
        {
            var list = new List<Tax>();

            // A group with no tax rows gives an empty array, not null, so callers can iterate the
            // result without a check.
            foreach (DataRow row in taxDbExecutor.LoadByGroupID(taxGroupID).Rows)
            {
                // Each row is mapped on its own, and no gateway reference is handed to the mapper.
                list.Add(TaxMapper.CreateFromRow(row));
            }

            return list.ToArray();
        }

        #endregion

    }
}
