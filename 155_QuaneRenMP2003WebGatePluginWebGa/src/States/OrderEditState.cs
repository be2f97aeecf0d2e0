/*
 * Edits one restaurant order at one table through an in-memory SimpleRestaurantReceipt. Every
 * item, modificator, quantity and tariffication call works on that receipt. One constructor loads
 * an existing order from RestaurantServiceExecutor by hall, table and order number. The other
 * opens a blank receipt for a chair, after checking that no saved order at the table already uses
 * that chair. Changes stay local until SaveOrder serializes the receipt into an Order, stores it
 * on the server, prints it and passes the print info to FiscalService. Receipt calls that fail
 * return false or null and leave the reason in LastMessage, which becomes an OperationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.RestaurantServiceSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.States
{
    internal class OrderEditState : BaseState
    {
        /// <summary>
        /// Set once by either constructor. Hall and table key the server lookups (GetOrder,
        /// GetOrders), TarifficationStart, and every Order built for saving or billing.
        /// </summary>
        int hallId;
        int tableId;
        /// <summary>
        /// Only the new-order constructor sets this. It stays null for an edited order, so
        /// SaveOrder rewrites ChairNumber only on receipts created here.
        /// </summary>
        int? chairId;
        /// <summary>
        /// 0 for a new order until its first non-empty SaveOrder, which replaces it with the number
        /// the server returns. For an edited order it is the number passed in.
        /// </summary>
        int orderNumber;
        /// <summary>
        /// The receipt every operation edits. ReloadSavedReceipt replaces it, and ProceedDispose
        /// sets it to null.
        /// </summary>
        SimpleRestaurantReceipt receipt;
        /// <summary>
        /// The last Order fetched by ReloadSavedReceipt. Its OrderData is the serialized receipt
        /// that the reload deserializes.
        /// </summary>
        Order savedOrderData;

        /// <summary>
        /// True from the new-order constructor until the first non-empty save succeeds. While true,
        /// an empty save returns without doing anything and CancelOrderChanges keeps the current
        /// receipt, because no server copy exists yet.
        /// </summary>
        bool isNewOrder;

        /// <summary>
        /// Each public method asks these helpers for a fresh DataTable, so the caller gets only the
        /// rows of that call, not a shared table.
        /// </summary>
        OrderItemTableHelper orderItemTableHelper = new OrderItemTableHelper();
        OrderInfoTableHelper orderInfoTableHelper = new OrderInfoTableHelper();
        ArtInfoTableHelper artInfoTableHelper = new ArtInfoTableHelper();

        /// <summary>
        /// Режим редактирования существующего заказа.
        /// </summary>
        /// <param name="hallId">Номер зала.</param>
        /// <param name="tableId">Номер стола.</param>
        /// <param name="orderNumber">Номер заказа.</param>
        /// <param name="userSession">Текущая сессия пользователя.</param>
        /// <exception cref="OperationException">Ошибка выполнения операции.</exception>
        public OrderEditState(int hallId, int tableId, int orderNumber,
            UserSessionImplementation userSession)
            : base(userSession)
        {
            this.hallId = hallId;
            this.tableId = tableId;
            this.orderNumber = orderNumber; 

            // isNewOrder is still false at this point, so the guard in ReloadSavedReceipt passes.
            // Any StateException, PermissionException, PrintException or OperationException it
            // raises leaves the constructor.
            ReloadSavedReceipt();
        }

        /// <summary>
        /// Режим создания нового заказа.
        /// </summary>
        /// <param name="hallId">Номер зала.</param>
        /// <param name="tableId">Номер стола.</param>
        /// <param name="userSession">Текущая сессия пользователя.</param>
        /// <param name="chairId">Номер места за столом (не 'Id', а просто цифра).</param>
        public OrderEditState(int hallId, int tableId, UserSessionImplementation userSession, int chairId)
            : base(userSession)
        {
            // Checked before any field is set or the server is called, so a user without create
            // rights opens no receipt.
            CheckPermission(CashierPermissions.CAN_CREATE_ORDERS);

            this.hallId = hallId;
            this.tableId = tableId;
            this.chairId = chairId;

            try
            {
                // Reads every saved order for this table from the server. A chair clash raises
                // InvalidOperationException, which the catch below turns into an
                // OperationException with the same message.
                CheckChairIdCollision(userSession);

                // Unlike the reload path, this receipt is built without serialized order data, so
                // it starts with no items.
                receipt = new SimpleRestaurantReceipt(SessionId, SAreaId, CashDeskId, CashierId,
                    CashierName, WorkDayId, (System.Collections.Hashtable)null, SystemTypeValue, ProfileId);
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }

            // Open signals failure by returning false and leaves the reason in LastMessage.
            if (!receipt.Open())
            {
                throw new OperationException(receipt.LastMessage);
            }
            // The new receipt gets cash payment and its hall, table and chair numbers up front, so
            // they are part of whatever SerializeReceipt later stores.
            receipt.SetPaymentType(CashDeskPaymentType.PAY_BY_CASH);
            receipt.HallNumber = hallId;
            receipt.PlaceNumber = tableId;
            receipt.ChairNumber = chairId;

            // This 0 goes into the Order of the first save, and the number the server returns
            // replaces it.
            orderNumber = 0; // заказ ещё не сохранён
            isNewOrder = true; // создание нового заказа
        }

        /// <summary>
        /// Строки заказа и тарифицируемый товар, если есть.
        /// </summary>
        /// <returns></returns>
        public DataTable GetOrderItems(IDbAccessContext context)
        {
            // Copies the receipt's items into a list, so the tariffication entry can be replaced
            // in the list without changing the array the receipt returned.
            var receiptItemsList = new List<SimpleReceiptItem>(receipt.GetReceiptItems());

            // The tariffication item is refreshed before the table is built. If the refresh
            // returns false, its LastMessage is raised.
            SimpleReceiptItem ti = receipt.TarifficationItem;
            if (ti != null)
            {
                if (!receipt.RefreshTarifficationStatus(ti.ItemID))
                {
                    throw new OperationException(receipt.LastMessage);
                }
                // After a refresh that succeeds, TarifficationItem may be null. The list then
                // keeps the entries it already has.
                if (receipt.TarifficationItem != null)
                {
                    // The refreshed object replaces the old entry with the same ItemID in the same
                    // position. For example, items A, B, T become rows A, B, T', so the row order
                    // does not change.
                    ti = receipt.TarifficationItem;
                    SimpleReceiptItem oldItem = null;
                    foreach (SimpleReceiptItem item in receiptItemsList)
                    {
                        if (item.ItemID == ti.ItemID)
                        {
                            oldItem = item;
                            break;
                        }
                    }

                    // A refreshed tariffication item that matches no listed item by ItemID means
                    // the receipt and its item array disagree, and no table is built.
                    if (oldItem == null)
                        throw new InvalidOperationException();

                    int idx = receiptItemsList.IndexOf(oldItem);
                    receiptItemsList[idx] = ti;
                }
            }

            // One row per item, in the order the receipt returned them, with any refreshed
            // tariffication entry already in place.
            DataTable dt = orderItemTableHelper.CreateOrderItemsTable();
            foreach (SimpleReceiptItem item in receiptItemsList)
            {
                orderItemTableHelper.AddItem(dt, item);
            }

            return dt;
        }

        /// <summary>
        /// Добавить товар в заказ
        /// </summary>
        /// <param name="pack">Добавляемый товар и его количество</param>
        public DataTable AddOrderItem(AddedPack pack)
        {
            SimpleReceiptItem addedItem = null;
            try
            {
                // A rejected add comes back as null with the reason in LastMessage. Exceptions
                // thrown by the receipt are wrapped in OperationException.
                addedItem = receipt.AddTrackedReceiptItem(pack.PackId, pack.Quantity);
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }
            if (addedItem == null)
            {
                throw new OperationException(receipt.LastMessage);
            }
            try
            {
                // The tariffication permission can only be checked once the item exists and
                // reports IsTariffication. If the check fails, the item is cancelled again so it
                // does not stay in the receipt, and PermissionException is rethrown unwrapped.
                if (addedItem.IsTariffication)
                {
                    CheckPermission(CashierPermissions.CAN_TARIFFICATE_ITEMS);
                }
            }
            catch (PermissionException)
            {
                receipt.CancelReceiptItem(addedItem.ItemID);
                throw;
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }

            // The table holds exactly one row, the item just added, not the whole order.
            DataTable dt = orderItemTableHelper.CreateOrderItemsTable();
            orderItemTableHelper.AddItem(dt, addedItem);
            return dt;
        }

        /// <summary>
        /// Добавляет модификатор в заказ заказ.
        /// Перед добавлением модификатора должен быть добавлен родительский товар.
        /// В случае успеха возвращается таблица, содержащая информацию только
        /// об одном модификаторе.
        /// </summary>
        /// <param name="modificatorPackId">Идентификатор модификатора.</param>
        /// <param name="parentItemId">Идентификатор родительского товара заказа.
        /// Это позиция заказа, к которой добавляется модификатор.</param>
        public DataTable AddModificator(int modificatorPackId, int parentItemId)
        {
            SimpleReceiptItem addedItem = null;
            try
            {
                // Passes the parent's item id first and the modificator pack id second. Failures
                // are reported like AddOrderItem: thrown exceptions are wrapped, and a null result
                // raises LastMessage.
                addedItem = receipt.AddTrackedReceiptItem(parentItemId, modificatorPackId);
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }
            if (addedItem == null)
            {
                throw new OperationException(receipt.LastMessage);
            }

            // A single-row table for the new modificator, as the summary states.
            DataTable dt = orderItemTableHelper.CreateOrderItemsTable();
            orderItemTableHelper.AddItem(dt, addedItem);
            return dt;
        }

        /// <summary>
        /// Удалить товар из заказа с указанием причины аннулирования
        /// </summary>
        /// <param name="itemId">Идентификатор товара.</param>
        /// <param name="cancelReasonInfo">Причина аннулирования.</param>
        public void RemoveItem(int itemId, CancelReasonInfo cancelReasonInfo)
        {
            // Checked before the receipt is touched, so a denied void changes nothing.
            CheckPermission(CashierPermissions.CAN_VOID_ITEMS);
            bool succeed;
            try
            {
                // With a reason, its three TxtBin values go to the cancel overload. With null, the
                // plain cancel is used.
                if (cancelReasonInfo != null)
                    succeed = receipt.CancelReceiptItem(itemId,
                        cancelReasonInfo.TxtBinId,
                        cancelReasonInfo.TxtBinCls,
                        cancelReasonInfo.TxtBinKey);
                else
                    succeed = receipt.CancelReceiptItem(itemId);
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }

            // Cancel returns false when the receipt refuses. The reason is taken from LastMessage
            // after the try block.
            if (!succeed)
            {
                throw new OperationException(receipt.LastMessage);
            }
        }

        /// <summary>
        /// Удалить ранее добавленный товар из заказа.
        /// </summary>
        /// <param name="itemId">Идентификатор товара.</param>
        public void RemoveCreatedItem(int itemId)
        {
            try
            {
                // Unlike RemoveItem, there is no permission check and no cancel reason here.
                if (!receipt.CancelReceiptItem(itemId))
                {
                    throw new OperationException(receipt.LastMessage);
                }
            }
            catch (OperationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }
        }

        /// <summary>
        /// Сохранить заказ.
        /// </summary>
        /// <exception cref="PermissionException">Недостаточно прав.</exception>
        /// <exception cref="RestaurantServiceException">Ошибка взаимодействия с сервером MIDAS PC_Restaurant.</exception>
        /// <exception cref="PrintException">Ошибка печати.</exception>
        /// <exception cref="OperationException">Ошибка выполнения операции.</exception>
        public void SaveOrder()
        {
            // Required for every save, including the first save of a new order and the saves made
            // by ChangeItemItemState.
            CheckPermission(CashierPermissions.CAN_EDIT_ORDERS);

            try
            {
                bool printResult = false;

                // An empty receipt means the order should disappear. A new order has nothing on
                // the server, so the method returns with no print check. An existing order is
                // cancelled locally and then deleted from the server.
                if (receipt.ItemsCount == 0)
                {
                    // Если заказ пуст, то остается последний сохраненный на сервере вариант
                    if (isNewOrder)
                    {
                        // Нечего сохранять
                        return;
                    }

                    // The Order is built from the receipt before CancelReceipt runs, so the delete
                    // request describes the order as it stood before cancelling.
                    int cashierId = receipt.OpenCashierID;
                    Money sum = receipt.ReceiptSum;
                    Money discount = receipt.TotalDiscount;
                    int guestCnt = receipt.GuestCount;
                    bool printed = receipt.PrintOrderFlag;
                    DateTime openTime = receipt.OpenTime;
                    DateTime closeTime = DateTime.Now;

                    // Текущая версия заказа на сервере PC_Restaurant
                    var savedOrder = new Order(receipt.SerializeReceipt(), tableId,
                        hallId, orderNumber, cashierId, sum, discount, guestCnt,
                        printed, openTime, closeTime);

                    // Отменяем заказ
                    try
                    {
                        // The cancel result is stored as printResult and checked at the end. A
                        // false result therefore ends in PrintException even though the deletions
                        // below have already run.
                        printResult = receipt.CancelReceipt();
                    }
                    catch
                    {
                        throw new OperationException(receipt.LastMessage);
                    }

                    // Удаляем заказ с сервера
                    RestaurantServiceExecutor.DeleteOrder(CashDeskId, savedOrder);
                    // The server deletion comes first. FiscalService is then told to cancel, using
                    // the order number as a string.
                    FiscalService.CancelOrder(savedOrder.OrderNum.ToString());
                }
                else
                {
                    // NoFirstSaved is cleared and modificators are blocked before
                    // SerializeReceipt, so both changes are part of the stored order data.
                    receipt.NoFirstSaved = false;

                    receipt.BlockModificators();

                    var cashierId = receipt.OpenCashierID;
                    var sum = receipt.ReceiptSum;
                    var discount = receipt.TotalDiscount;
                    var guestCnt = receipt.GuestCount;
                    var printed = receipt.PrintOrderFlag;
                    var openTime = receipt.OpenTime;
                    var closeTime = DateTime.Now;

                    // Only new orders carry chairId. Writing it again just before serializing
                    // keeps the stored chair equal to the one checked in CheckChairIdCollision.
                    if (chairId != null)
                    {
                        receipt.ChairNumber = chairId.Value;
                    }

                    var order = new Order(receipt.SerializeReceipt(), tableId,
                        hallId, orderNumber, cashierId, sum, discount, guestCnt,
                        printed, openTime, closeTime);

                    // The server returns the order number. For a new order this replaces 0, and
                    // clearing isNewOrder means a later empty save deletes the order instead of
                    // skipping.
                    orderNumber = RestaurantServiceExecutor.SaveOrder(CashDeskId, order, false);

                    isNewOrder = false;

                    // The number is written into the receipt before OnlinePrint and before
                    // PrintOrderInfo is read for FiscalService.
                    receipt.OrderNumber = orderNumber;
                    printResult = receipt.OnlinePrint();

                    FiscalService.SetOrder(receipt.PrintOrderInfo);
                    receipt.SetIsSaved();

                    // нужно ли стартовать тарификацию
                    if (receipt.TarifficationItem != null)
                    {
                        if (!receipt.RefreshTarifficationStatus(receipt.TarifficationItem.ItemID))
                        {
                            throw new OperationException(receipt.LastMessage);
                        }
                        if (receipt.TarifficationItem != null)
                        {
                            if (receipt.TarifficationItem.TarifficationStatus ==
                                SimpleReceiptItem.ReceiptItemTarifficationStatus.NotStarted)
                            {
                                if (!receipt.TarifficationStart(receipt.TarifficationItem.ItemID, hallId, tableId))
                                {
                                    throw new OperationException(receipt.LastMessage);
                                }
                            }
                        }
                    }
                }

                // Both branches end here. For example, a save that succeeds but whose OnlinePrint
                // returns false is already stored on the server when PrintException is raised.
                if (!printResult)
                {
                    throw new PrintException(CultureStrings.PrintingError);
                }
            }
            catch (PrintException)
            {
                throw;
            }
            catch (OperationException)
            {
                throw;
            }
            catch (RestaurantServiceException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // остальные исключения
                throw new OperationException(ex.Message);
            }
        }

        /// <summary>
        /// Отменить все изменения заказа.
        /// </summary>
        /// <exception cref="OperationException">Ошибка выполнения операции.</exception>
        public void CancelOrderChanges()
        {
            // A new order has no server copy, and ReloadSavedReceipt would throw
            // InvalidOperationException for it. So the current receipt, with its local changes,
            // stays as it is.
            if (isNewOrder)
            {
                // редактируется новый заказ,
                // отмена изменений не нужна
                return;
            }

            // Replaces the receipt with the server's last saved version, dropping every change
            // made since then.
            ReloadSavedReceipt();
        }

        protected override void ProceedDispose()
        {
            // Only the receipt reference is dropped; the other fields keep their values.
            receipt = null;
        }

        /// <summary>
        /// Перегрузить последний сохраненный на сервере вариант чека.
        /// </summary>
        /// <exception cref="OperationException">Ошибка выполнения операции.</exception>
        private void ReloadSavedReceipt()
        {
            // Guards the only call that could reach here with no server copy, a new order.
            if (isNewOrder)
            {
                // нет сохраненного чека
                throw new InvalidOperationException();
            }

            // запрос на сервер
            savedOrderData = RestaurantServiceExecutor.GetOrder(CashDeskId, hallId, tableId, orderNumber);

            // проверка заказа на NULL
            if (savedOrderData == null)
            {
                // Сгенерировать исключение для уничтожения диалога редактирования.
                throw new StateException();
            }

            // создание чека
            try
            {
                // The new receipt is rebuilt from OrderData, the serialized form SaveOrder and
                // PrintBill store. It is assigned to the field before the checks below run.
                receipt = new SimpleRestaurantReceipt(SessionId, SAreaId, CashDeskId, CashierId, CashierName,
                    WorkDayId, savedOrderData.OrderData, null, SystemTypeValue, ProfileId);
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }

            // Binds the rebuilt receipt to this state's hall, table and order number. A false
            // result raises LastMessage.
            if (!receipt.SetOrderData(hallId, tableId, orderNumber))
            {
                throw new OperationException(receipt.LastMessage);
            }

            // The receipt is already replaced when this check runs. A denial therefore leaves the
            // reloaded receipt in the field while the call fails.
            if (receipt.OpenCashierID != CashierId)
            {
                // Заказ открыт пользователем, проверяем, имеет ли текущий
                // пользователь право редактировать чужие заказы.
                CheckPermission(CashierPermissions.CAN_EDIT_FOREIGN_ORDERS);
            }

            // Checked last, so it is reported only for an order that loaded and that the user may
            // edit.
            if (receipt.NeedOnlinePrint) // была ошибка при печати
            {
                throw new PrintException(CultureStrings.NeedToPrintOrder);
            }
        }

        /// <summary>
        /// Указывает количество заказанного товара.
        /// Здесь же осуществляется проверка допустимости количества для позиций
        /// улица еды и ресторана.
        /// </summary>
        public DataTable SetItemQuantity(int itemId, Quantity quantity, CancelReasonInfo cancelReasonInfo)
        {
            SimpleReceiptItem item = null;
            try
            {
                // A quantity below RestForCanceledItemCount counts as a void and needs
                // CAN_VOID_ITEMS. Such a void uses DecreaseTrackedItemQuantity when a reason is
                // given. For example, with a rest of 3, quantity 2 takes the void path, while 3 or
                // 5 is a plain SetTrackedItemQuantity.
                SimpleReceiptItem foundItem = receipt.GetReceiptItem(itemId);
                if (quantity < foundItem.RestForCanceledItemCount)
                {
                    {
                        CheckPermission(CashierPermissions.CAN_VOID_ITEMS);
                    }
                    if (cancelReasonInfo != null)
                        item = receipt.DecreaseTrackedItemQuantity(itemId, quantity,
                            cancelReasonInfo.TxtBinId,
                            cancelReasonInfo.TxtBinCls,
                            cancelReasonInfo.TxtBinKey);
                    else
                        item = receipt.SetTrackedItemQuantity(itemId, quantity);
                }
                else
                {
                    item = receipt.SetTrackedItemQuantity(itemId, quantity);
                }
            }
            catch (PermissionException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }
            // A null result means the receipt rejected the change, and LastMessage gives the
            // reason.
            if (item == null)
            {
                throw new OperationException(receipt.LastMessage);
            }

            // The single returned row shows the item after the change.
            DataTable dt = orderItemTableHelper.CreateOrderItemsTable();
            orderItemTableHelper.AddItem(dt, item);
            return dt;
        }

        public DataTable GetOrderInfo()
        {
            // One row: hall, table and order number come from this state, and the totals and
            // counts from the receipt. For a new order that has not been saved, the order number
            // is 0.
            DataTable dt = orderInfoTableHelper.GetOrderInfoTable();
            orderInfoTableHelper.AddOrderInfoRecord(dt, hallId, tableId, orderNumber,
                receipt.CashierID, receipt.ReceiptSum, receipt.TotalDiscount,
                receipt.GuestCount, receipt.PrintOrderFlag, receipt.OpenTime,
                receipt.ItemsCount, receipt.ChairNumber, receipt.CashierName);
            return dt;
        }

        /// <summary>
        /// Отметить товар(ы), приготовленными, либо сбросить эту отметку.
        /// </summary>
        /// <param name="itemId">Идентификатор товар-операции.</param>
        /// <param name="state">Новое состояние флага. True - товар приготовлен.</param>
        public DataTable ChangeItemItemState(int itemId, bool state)
        {
            // Checked outside the try block, so a denial here passes through as
            // PermissionException.
            CheckPermission(CashierPermissions.CAN_EDIT_ORDERS);

            try
            {
                // The flag is changed, then the item's row is built, and then SaveOrder stores and
                // prints the order at once. The catch below turns every failure, including
                // PermissionException or PrintException from SaveOrder, into an
                // OperationException.
                if (!receipt.SetItemWasServedUp(itemId, state))
                {
                    throw new OperationException(receipt.LastMessage);
                }

                // Looks the item up again by ItemID after the flag change, so the row shows the
                // updated item.
                SimpleReceiptItem item = FindItem(itemId);
                if (item == null)
                {
                    throw new InvalidOperationException();
                }
                DataTable dt = orderItemTableHelper.CreateOrderItemsTable();
                orderItemTableHelper.AddItem(dt, item);
                SaveOrder();
                return dt;
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }
        }

        public DataTable GetItemModificators(int itemId)
        {
            try
            {
                // One row per ArtInfoWrapper that GetModificators returns for the item. Any
                // failure becomes an OperationException with its message.
                var modificators = receipt.GetModificators(itemId);

                DataTable dt = artInfoTableHelper.CreateArtInfoTable();

                foreach (ArtInfoWrapper modificator in modificators)
                {
                    artInfoTableHelper.AddArtInfoRow(modificator, dt);
                }

                return dt;

            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }
        }

        /// <summary>
        /// Проверить наличие модификаторов у товара.
        /// </summary>
        /// <param name="itemId">Идентификатор товар-операции, заданный в Receipt.</param>
        /// <returns>Возращает true, если у товара есть модификаторы, в противном случае false</returns>
        public bool HasModificators(int itemId)
        {
            // The item must be present in the current receipt; otherwise the CannotLoadItemById
            // message is raised before GetModificators is called.
            if (FindItem(itemId) == null)
            {
                throw new OperationException(CultureStrings.CannotLoadItemById);
            }
            try
            {
                // Any failure inside GetModificators is reported with the receipt's LastMessage,
                // not the exception's own text.
                return receipt.GetModificators(itemId).Length > 0;
            }
            catch
            {
                throw new OperationException(receipt.LastMessage);
            }
        }

        /// <summary>
        /// Удаляет все модификторы для заказанного товара.
        /// </summary>
        /// <param name="itemId">Идентификатор родительского товара.</param>
        /// <exception cref="OperationException">Ошибка выполнения операции.</exception>
        public void DeleteItemModificators(int itemId)
        {
            try
            {
                // Matches are collected first and cancelled afterwards, so cancelling does not run
                // inside the scan of the item array.
                SimpleReceiptItem[] items = receipt.GetReceiptItems();
                List<SimpleReceiptItem> list = new List<SimpleReceiptItem>();
                foreach (SimpleReceiptItem item in items)
                {
                    // Only items marked IsModificator whose ParentItemID equals itemId are
                    // removed; the parent item stays.
                    if (item.IsModificator && (item.ParentItemID == itemId))
                    {
                        list.Add(item);
                    }
                }
                foreach (SimpleReceiptItem item in list)
                {
                    // Stops at the first cancel that fails. Modificators cancelled before it stay
                    // cancelled, and LastMessage is raised as an OperationException.
                    if (!receipt.CancelReceiptItem(item.ItemID))
                    {
                        throw new InvalidOperationException(receipt.LastMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }
        }

        public void SetTarifficationItemStatus(int itemId, SimpleReceiptItem.ReceiptItemTarifficationStatus status)
        {
            // Each target status needs its own permission: Started, Paused and Completed. Any
            // other status is rejected before the receipt is touched.
            if (status == SimpleReceiptItem.ReceiptItemTarifficationStatus.Started)
            {
                CheckPermission(CashierPermissions.CAN_TARIFFICATE_ITEMS);
            }
            else if (status == SimpleReceiptItem.ReceiptItemTarifficationStatus.Paused)
            {
                CheckPermission(CashierPermissions.CAN_PAUSE_TARIFFICATION);
            }
            else if (status == SimpleReceiptItem.ReceiptItemTarifficationStatus.Completed)
            {
                CheckPermission(CashierPermissions.CAN_STOP_TARIFFICATION);
            }
            else
            {
                throw new InvalidOperationException(CultureStrings.InvalidTarifficationStatus);
            }

            try
            {
                // The status is applied with the receipt's start, pause or stop call. A false
                // result or any exception becomes an OperationException.
                if (status == SimpleReceiptItem.ReceiptItemTarifficationStatus.Started)
                {
                    if (!receipt.TarifficationStart(itemId, hallId, tableId))
                    {
                        throw new InvalidOperationException(receipt.LastMessage);
                    }
                }
                else if (status == SimpleReceiptItem.ReceiptItemTarifficationStatus.Paused)
                {
                    if (!receipt.TarifficationPause(itemId))
                    {
                        throw new InvalidOperationException(receipt.LastMessage);
                    }
                }
                else if (status == SimpleReceiptItem.ReceiptItemTarifficationStatus.Completed)
                {
                    if (!receipt.TarifficationStop(itemId))
                    {
                        throw new InvalidOperationException(receipt.LastMessage);
                    }
                }
                else
                {
                    throw new InvalidOperationException(CultureStrings.InvalidTarifficationStatus);
                }
            }
            catch (Exception ex)
            {
                throw new OperationException(ex.Message);
            }
        }

        public void PrintBill()
        {
            // The bill permission is always needed. The foreign-order permission is needed only
            // while the receipt is open and another cashier opened it.
            CheckPermission(CashierPermissions.CAN_PRINT_BILLS);

            if (receipt.IsOpen)
            {
                if (receipt.OpenCashierID != CashierId)
                {
                    // Заказ открыт пользователем, проверяем, имеет ли текущий
                    // пользователь право редактировать чужие заказы.
                    CheckPermission(CashierPermissions.CAN_EDIT_FOREIGN_ORDERS);
                }
            }

            // A bill is refused while the receipt still has a tariffication item.
            if (receipt.TarifficationItem != null)
            {
                throw new InvalidOperationException(CultureStrings.InvalidTarifficationStatus);
            }

            // FiscalService receives the order and bills it by number. The print flag is then set
            // and the order is stored again, so the server copy records it as printed.
            var orderInfo = receipt.PrintOrderInfo;
            FiscalService.SetOrder(orderInfo);
            FiscalService.BillOrder(orderInfo.OrderNum);

            receipt.PrintOrderFlag = true;

            var cashierId = receipt.OpenCashierID;
            var sum = receipt.ReceiptSum;
            var discount = receipt.TotalDiscount;
            var guestCnt = receipt.GuestCount;
            var printed = receipt.PrintOrderFlag;
            var openTime = receipt.OpenTime;
            var closeTime = DateTime.Now;

            var order = new Order(receipt.SerializeReceipt(), tableId,
                hallId, orderNumber, cashierId, sum, discount, guestCnt,
                printed, openTime, closeTime);

            // The order number returned here is not stored, unlike in SaveOrder.
            RestaurantServiceExecutor.SaveOrder(CashDeskId, order, false);
        }

        /// <summary>
        /// Read again from the ServicesLauncher singleton on every access.
        /// </summary>
        static FiscalService FiscalService
        {
            get { return ServicesLauncher.Instance.FiscalService; }
        }

        /// <summary>
        /// Проверяет, что номер места уникален в пределах стола.
        /// </summary>
        void CheckChairIdCollision(UserSessionImplementation userSession)
        {
            // Deserializes each saved order for the table through GetSavedReceipt and compares its
            // chair number with chairId. For example, with saved chairs 1 and 3, a new chair 3
            // fails and chair 2 passes. An empty array passes.
            var savedOrders = RestaurantServiceExecutor.GetOrders(
                userSession.CashDeskId, hallId, tableId);
            for (int i = 0; i < savedOrders.Length; i++)
            {
                // This local receipt hides the field of the same name and is used only for the
                // comparison.
                var receipt = GetSavedReceipt(savedOrders[i].OrderData);
                var saveId = receipt.ChairNumber;
                if (saveId == chairId)
                {
                    throw new InvalidOperationException(
                        "Номер места должен быть уникальным в пределах стола");
                }
            }
        }

        /// <summary>
        /// A linear scan of the receipt's items by ItemID. It returns null when nothing matches,
        /// and each caller decides what error to raise.
        /// </summary>
        SimpleReceiptItem FindItem(int itemId)
        {
            foreach (SimpleReceiptItem item in receipt.GetReceiptItems())
            {
                if (item.ItemID == itemId)
                {
                    return item;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Carries no message. It is raised when the server returns no order for the hall, table and
    /// number.
    /// </summary>
    class StateException : Exception { }
}
