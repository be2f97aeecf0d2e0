/*
 * Represents the server-side state while one hall table is shown. It lists the table's orders and
 * deletes an order, using the service executor and cashier data inherited from BaseState. The
 * table's hall and table id are fixed at construction. Disposing the state releases the table's
 * block in the SCD service for this cash desk.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.States
{
    /// <summary>
    /// Обеспечивает состояния работы сервера, когда отображается экран
    /// с информацией о переданном столе.
    /// </summary>
    class TableViewState : BaseState
    {
        #region сtors
        /// <summary>
        /// The base constructor receives userSession before the null checks run, so a null session
        /// reaches BaseState first. The context is checked for null but is not kept.
        /// </summary>
        public TableViewState(
            int hallId,
            int tableId,
            UserSessionImplementation userSession,
            CommonUnits.DataAccess.IDbAccessContext context)
            : base(userSession)
        {
            if (userSession == null)
                throw new ArgumentNullException("userSession");
            if (context == null)
                throw new ArgumentNullException("context");
            this.hallId = hallId;
            this.tableId = tableId;
        }
        #endregion

        #region public props
        public int HallId
        { get { return hallId; } }
        public int TableId
        { get { return tableId; } }
        #endregion

        #region public methods
        /// <summary>
        /// Works in two passes over the orders returned by the service. First every order's stored
        /// data is turned into a receipt, then one row per order is added with that receipt's chair
        /// number and cashier name. The receipt at index i belongs to the order at index i. If any
        /// receipt fails to load, the exception leaves before a row is built. With zero orders the
        /// result is the empty table.
        /// </summary>
        public DataTable LoadTableOrders()
        {
            Globals.ServiceInterfaces.Order[] srvOrders = RestaurantServiceExecutor.GetOrders(CashDeskId, hallId, tableId);
            
            RestaurantReceipt[] restaurantReceipts = new RestaurantReceipt[srvOrders.Length];
            for (int i = 0; i < srvOrders.Length; i++)
            {
                RestaurantReceipt receipt = GetSavedReceipt(srvOrders[i].OrderData);
                restaurantReceipts[i] = receipt;
            }

            DataTable result = orderInfoTableHelper.GetOrderInfoTable();
            for (int i = 0; i < srvOrders.Length; i++)
            {
                orderInfoTableHelper.AddOrderInfoRecord(result, srvOrders[i], restaurantReceipts[i].ChairNumber, restaurantReceipts[i].CashierName );
            }

            return result;
        }

        public void DeleteOrder(int orderNumber, CancelReasonInfo cancelReasonInfo)
        {
            // The permission check runs outside the try block, so its exception is not wrapped in
            // OperationException.
            CheckPermission(CashierPermissions.DELETE_ORDERS);
            try
            {
                Globals.ServiceInterfaces.Order order = RestaurantServiceExecutor.GetOrder(CashDeskId, hallId, tableId, orderNumber);
                // A missing order throws StateException inside the try block, so it is handled by
                // the catch clauses below.
                if(order == null)
                    throw new StateException();
                // The receipt is rebuilt from the order's stored data, together with the session's
                // ids and the cashier name.
                SimpleRestaurantReceipt receipt =
                    new SimpleRestaurantReceipt(SessionId, SAreaId, CashDeskId, CashierId, CashierName, WorkDayId, order.OrderData, null, SystemTypeValue, ProfileId);
                // Проверка на то что заказ находится в оплаченном или частично тарифицированном состоянии
                if (receipt.TarifficationItem != null)
                {
                    // When the receipt has a tariffication item, its status is refreshed first. A
                    // failed refresh reports the receipt's last message. Deletion continues only
                    // if the item is Paid or PartialTarifficated, or if the refresh left no item.
                    if (!receipt.RefreshTarifficationStatus(receipt.TarifficationItem.ItemID))
                        throw new OperationException( receipt.LastMessage );
                    if (receipt.TarifficationItem != null &&
                        receipt.TarifficationItem.TarifficationStatus != Wrappers.SimpleReceiptItem.ReceiptItemTarifficationStatus.Paid &&
                        receipt.TarifficationItem.TarifficationStatus != Wrappers.SimpleReceiptItem.ReceiptItemTarifficationStatus.PartialTarifficated)
                    {
                        throw new InvalidOperationException(CultureStrings.DeleteOrderError);
                    }
                }

                bool printed = false;
                try
                {
                    // The cancellation uses the supplied reason when there is one. The return
                    // value records whether printing succeeded; it is false if cancellation ends
                    // without an exception but nothing was printed.
                    if (cancelReasonInfo != null)
                        printed = receipt.CancelReceipt(
                            cancelReasonInfo.TxtBinId,
                            cancelReasonInfo.TxtBinCls,
                            cancelReasonInfo.TxtBinKey);
                    else
                        printed = receipt.CancelReceipt();
                }
                catch
                {
                    // Any failure while cancelling is reported with the receipt's last message
                    // instead of the original exception, and the order is not deleted.
                    throw new OperationException(receipt.LastMessage);
                }

                // The order is removed from the SCD service first, then cancelled in the fiscal
                // service by its number as text.
                RestaurantServiceExecutor.DeleteOrder(CashDeskId, order);
                ServicesLauncher.Instance.FiscalService.CancelOrder(orderNumber.ToString());

                // A failed print is reported only after the order has been deleted and cancelled,
                // so a PrintException here means the deletion took place.
                if (!printed)
                {
                    throw new PrintException(CultureStrings.PrintingError);
                }
            }
            // просто пробрасываем разрешенные исключения.
            catch (PrintException) { throw; }
            catch (OperationException) { throw; }
            catch (RestaurantServiceSupport.RestaurantServiceException) { throw; }

            // непредсказуемые исключения заворачиваем 
            // в допустимые.
            catch (Exception x)
            {
                // Every other exception, including the InvalidOperationException above, is
                // re-raised as OperationException that keeps only the message.
                throw new OperationException(x.Message);
            }
        }

        protected override void ProceedDispose()
        {
            // Releases the block on this table held for this cash desk, so other cashiers can open
            // it.
            RestaurantServiceExecutor.ReleaseBlock(CashDeskId, hallId, tableId);
        }
        #endregion

        #region private fields
        int hallId;
        int tableId;

        /// <summary>
        /// A helper that builds the order list table with its columns and adds one row per order.
        /// </summary>
        OrderInfoTableHelper orderInfoTableHelper = new OrderInfoTableHelper();
        #endregion
    }
}
