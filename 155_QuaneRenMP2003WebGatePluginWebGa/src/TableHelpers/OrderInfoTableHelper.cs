/*
 * Produces the OrderInfo DataTable that describes orders for the client. A static constructor
 * builds a twelve-column template once. GetOrderInfoTable returns an empty copy of it, and three
 * AddOrderInfoRecord overloads append one row to such a copy. The overloads fill the same columns
 * from different sources: explicit values, a database row with RSOrder columns, or an Order
 * wrapper. Chair id and cashier name are always passed separately, because none of the sources
 * supplies them.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers
{
    #region Using Directives

    using System.Data;

    using QuaneRen.Globals;
    using QuaneRen.Globals.Units;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.Globals.ServiceInterfaces;
    using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
    using QuaneRen.MP2003.Wrappers;

    #endregion

    class OrderInfoTableHelper
    {
        #region Static Fields

        /// <summary>
        /// Shared schema template that is only ever copied, never filled, so each table handed out
        /// starts with no rows.
        /// </summary>
        private static DataTable orderInfoTable;

        #endregion

        #region Construction

        static OrderInfoTableHelper()
        {
            // The table name is set on the template, so every copy carries it too.
            orderInfoTable = new DataTable(GetOrderInfoConstants.OrderInfoTebleName);

            DataColumn colHallId =
                new DataColumn(GetOrderInfoConstants.HallIdField, typeof(int));
            DataColumn colTableId =
                new DataColumn(GetOrderInfoConstants.TableIdField, typeof(int));
            DataColumn colChairId =
                new DataColumn(GetOrderInfoConstants.ChairIdField, typeof(int));
            DataColumn colOrderNumber =
                new DataColumn(GetOrderInfoConstants.OrderNumberField, typeof(int));
            DataColumn colCashierId =
                new DataColumn(GetOrderInfoConstants.CashierIdtField, typeof(int));
            DataColumn colCashierName =
                new DataColumn(GetOrderInfoConstants.CashierNameField, typeof(string));
            // Money values are stored as plain ints; the overloads write the Amount of a Money
            // value here, not the Money object.
            DataColumn colTotalCost =
                new DataColumn(GetOrderInfoConstants.TotalCostField, typeof(int));
            DataColumn colDiscount =
                new DataColumn(GetOrderInfoConstants.DiscountField, typeof(int));
            DataColumn colGuestsCount =
                new DataColumn(GetOrderInfoConstants.GuestsCountField, typeof(int));
            // Printed state is an int column, so callers that hold a bool convert it to 1 or 0.
            DataColumn colWasPrinted =
                new DataColumn(GetOrderInfoConstants.WasPrintedField, typeof(int));
            // Open time is a string column because two of the overloads fill it with
            // DateTimeHelper.ToLogDate text.
            DataColumn colOpenTime =
                new DataColumn(GetOrderInfoConstants.OpenTimeField, typeof(string));
            DataColumn colItemsCount = 
                new DataColumn(GetOrderInfoConstants.ItemsCountField, typeof(int));

            orderInfoTable.Columns.Add(colHallId);
            orderInfoTable.Columns.Add(colTableId);
            orderInfoTable.Columns.Add(colChairId);
            orderInfoTable.Columns.Add(colOrderNumber);
            orderInfoTable.Columns.Add(colCashierId);
            orderInfoTable.Columns.Add(colCashierName);
            orderInfoTable.Columns.Add(colTotalCost);
            orderInfoTable.Columns.Add(colDiscount);
            orderInfoTable.Columns.Add(colGuestsCount);
            orderInfoTable.Columns.Add(colWasPrinted);
            orderInfoTable.Columns.Add(colOpenTime);
            orderInfoTable.Columns.Add(colItemsCount);
        }

        #endregion

        #region Instance Methods

        public OrderInfoTableHelper()
        { }

        /// <summary>
        /// Returns schema of OrderInfo table.
        /// </summary>
        /// <returns>DataTable instance.</returns>
        public DataTable GetOrderInfoTable()
        {
            // Copy gives the caller an independent table, so rows added to it do not leak into
            // later copies.
            return orderInfoTable.Copy();
        }

        /// <summary>
        /// Adds new row in OrderInfo table based on the parameters provided.
        /// </summary>
        /// <param name="table">Table with defined structure and new OrderInfo row should be added.</param>
        /// <param name="hallId">ID of the hall.</param>
        /// <param name="tableId">ID of the table.</param>
        /// <param name="orderNumber">Order number.</param>
        /// <param name="cashierId">ID of the cashier.</param>
        /// <param name="totalCost">Total cost for the order.</param>
        /// <param name="discount">Discount for the order.</param>
        /// <param name="guestsCount">Guests count.</param>
        /// <param name="wasPrinted">Whether the order was printed.</param>
        /// <param name="openTime">When order was opened.</param>
        /// <param name="itemsCount">Count of items that currently exists in the order.</param>
        public void AddOrderInfoRecord(
            DataTable table,
            int hallId,
            int tableId,
            int orderNumber,
            int cashierId,
            Money totalCost,
            Money discount,
            int guestsCount,
            bool wasPrinted,
            System.DateTime openTime,
            int itemsCount,
            int chairId, 
            string cashierName)
        {
            // chairId and cashierName come last in the parameter list but fill early columns. The
            // table must come from GetOrderInfoTable, or the named assignments throw
            // ArgumentException.
            DataRow resultRow = table.NewRow();
            resultRow[GetOrderInfoConstants.HallIdField] = hallId;
            resultRow[GetOrderInfoConstants.TableIdField] = tableId;
            resultRow[GetOrderInfoConstants.ChairIdField] = chairId;
            resultRow[GetOrderInfoConstants.OrderNumberField] = orderNumber;
            resultRow[GetOrderInfoConstants.CashierIdtField] = cashierId;
            resultRow[GetOrderInfoConstants.CashierNameField] = cashierName;
            // Only the Amount of each Money value is stored, matching the int type of the cost and
            // discount columns.
            resultRow[GetOrderInfoConstants.TotalCostField] = totalCost.Amount;
            resultRow[GetOrderInfoConstants.DiscountField] = discount.Amount;
            resultRow[GetOrderInfoConstants.GuestsCountField] = guestsCount;
            // A bool becomes an int flag; for example, wasPrinted true is stored as 1 and false as
            // 0.
            resultRow[GetOrderInfoConstants.WasPrintedField] = wasPrinted ? 1 : 0;
            // Formatted to text here, which is why the column is typed string.
            resultRow[GetOrderInfoConstants.OpenTimeField] = DateTimeHelper.ToLogDate(openTime);
            resultRow[GetOrderInfoConstants.ItemsCountField] = itemsCount;

            table.Rows.Add(resultRow);
        }

        /// <summary>
        /// Adds new row in OrderInfo table based on the parameters provided.
        /// </summary>
        /// <param name="table">Table with defined structure and new OrderInfo row should be added.</param>
        /// <param name="orderRow">Represents one order row from database.</param>
        public void AddOrderInfoRecord(DataTable table, DataRow orderRow, int chairId, string cashierName)
        {
            // orderRow must expose the RSOrder hall, place, number, cashier, sum, discount, guest
            // count, status and open time columns, as the query in
            // OrderBaseDbExecutor.LoadTableOrders selects.
            DataRow resultRow = table.NewRow();
            resultRow[GetOrderInfoConstants.HallIdField] = orderRow[SyncConst.RSOrder.RSHallId];
            resultRow[GetOrderInfoConstants.TableIdField] = orderRow[SyncConst.RSOrder.RSPlaceId];
            resultRow[GetOrderInfoConstants.ChairIdField] = chairId;
            resultRow[GetOrderInfoConstants.OrderNumberField] = orderRow[SyncConst.RSOrder.RSOrderNum];
            resultRow[GetOrderInfoConstants.CashierIdtField] = orderRow[SyncConst.RSOrder.RSOrderCashierId];
            resultRow[GetOrderInfoConstants.CashierNameField] = cashierName;
            resultRow[GetOrderInfoConstants.TotalCostField] = orderRow[SyncConst.RSOrder.RSOrderSum];
            resultRow[GetOrderInfoConstants.DiscountField] = orderRow[SyncConst.RSOrder.RSOrderDiscountSum];
            resultRow[GetOrderInfoConstants.GuestsCountField] = orderRow[SyncConst.RSOrder.RSOrderGuestCount];
            // The printed column is filled from the order status column unchanged, so whatever
            // values that column holds pass straight through.
            resultRow[GetOrderInfoConstants.WasPrintedField] = orderRow[SyncConst.RSOrder.RSOrderStatus];
            // The open time is copied from the row as is, without going through
            // DateTimeHelper.ToLogDate as the other overloads do.
            resultRow[GetOrderInfoConstants.OpenTimeField] = orderRow[SyncConst.RSOrder.RSOrderOpenTime];
            // The database row carries no item count, so this overload always writes 0.
            resultRow[GetOrderInfoConstants.ItemsCountField] = 0;

            table.Rows.Add(resultRow);
        }

        /// <summary>
        /// Fills the same columns from an Order wrapper. Its money fields go through Amount, and
        /// its open time goes through ToLogDate, as in the first overload.
        /// </summary>
        public void AddOrderInfoRecord(DataTable table, Order order, int chairId, string cashierName)
        {
            DataRow resultRow = table.NewRow();
            resultRow[GetOrderInfoConstants.HallIdField] = order.Hall;
            resultRow[GetOrderInfoConstants.TableIdField] = order.Place;
            resultRow[GetOrderInfoConstants.ChairIdField] = chairId;
            resultRow[GetOrderInfoConstants.OrderNumberField] = order.OrderNum;
            resultRow[GetOrderInfoConstants.CashierIdtField] = order.CashierId;
            resultRow[GetOrderInfoConstants.CashierNameField] = cashierName;
            resultRow[GetOrderInfoConstants.TotalCostField] = order.OrderSum.Amount;
            resultRow[GetOrderInfoConstants.DiscountField] = order.OrderDiscount.Amount;
            resultRow[GetOrderInfoConstants.GuestsCountField] = order.GuestCount;
            resultRow[GetOrderInfoConstants.WasPrintedField] = order.PrintOrder;
            resultRow[GetOrderInfoConstants.OpenTimeField] = DateTimeHelper.ToLogDate(order.OpenTime);
            // The item count is the length of the order's OrderData array; an order holding three
            // entries yields 3.
            resultRow[GetOrderInfoConstants.ItemsCountField] = order.OrderData.Length;

            table.Rows.Add(resultRow);
        } 

        #endregion
    }
}
