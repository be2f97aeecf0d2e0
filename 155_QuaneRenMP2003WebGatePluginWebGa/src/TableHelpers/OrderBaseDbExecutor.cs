/*
 * Loads the order rows for one hall and table through an IDbAccessContext, joining each order to
 * its cashier record. The SQL text is assembled from SyncConst names, and the hall and table ids
 * are bound as query parameters rather than written into the text.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers
{
    #region Using Directives

    using System;
    using System.Data;

    using QuaneRen.MP2003.CommonUnits.DataAccess;
    using QuaneRen.MP2003.DataProviders;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;

    #endregion

    class OrderBaseDbExecutor
    {
        #region Instance Methods

        public OrderBaseDbExecutor()
        { }

        public DataTable LoadTableOrders(int hallId, int tableId, IDbAccessContext context)
        {
            // Checked up front so that a missing context fails with a clear argument error and not
            // later inside ExecSql.
            if (context == null)
                throw new ArgumentNullException("context");

            // {0} is the parameter prefix, {1} the order table and {2} the cashier table. {5} and
            // {6} serve both as column names and, after the prefix, as parameter names, so the
            // filter reads order.hallColumn = prefix+hallColumn. The result holds ten order
            // columns plus every cashier column.
            string query = string.Format(

                "SELECT {1}.{7}, {1}.{5}, {1}.{6}, {1}.{8}, {1}.{9}, {1}.{10}, {1}.{11}, {1}.{12}, {1}.{13}, {1}.{14}, {2}.* FROM {1}\r\n " +
                "INNER JOIN {2} ON {1}.{3} = {2}.{4}\r\n " +
                "WHERE {1}.{5}={0}{5} AND {1}.{6}={0}{6}",

                QueryParam.ParamsPref,
                SyncConst.RSOrder.TableName,
                SyncConst.Cashier.TableName,
                SyncConst.RSOrder.RSOrderCashierId,
                SyncConst.Cashier.CashierID,
                SyncConst.RSOrder.RSHallId,
                SyncConst.RSOrder.RSPlaceId,
                SyncConst.RSOrder.RSOrderNum,
                SyncConst.RSOrder.RSOrderCashierId,
                SyncConst.RSOrder.RSOrderSum,
                SyncConst.RSOrder.RSOrderDiscountSum,
                SyncConst.RSOrder.RSOrderGuestCount,
                SyncConst.RSOrder.RSOrderStatus,
                SyncConst.RSOrder.RSOrderOpenTime,
                SyncConst.RSOrder.RSOrderChangeTime);

            QueryParamCollection parameters = new QueryParamCollection();

            // These parameters reuse the hall and place column names that appear after the prefix
            // in the WHERE clause, and carry hallId and tableId.
            parameters.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSHallId, SyncConst.RSOrder.RSHallId, hallId));
            parameters.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSPlaceId, SyncConst.RSOrder.RSPlaceId, tableId));

            PrepQuery queryData = new PrepQuery(query, parameters);       

            return context.ExecSql(queryData);
        }

        #endregion
    }
}
