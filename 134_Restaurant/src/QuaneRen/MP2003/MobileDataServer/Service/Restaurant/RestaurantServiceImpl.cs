/*
 * Serves restaurant order and table-place requests against one shared database mediator, held by a
 * single process-wide instance. Each public method except Ping locks the mediator, opens it,
 * checks the manager's running flag (GetNextOrderNum skips that check), works through a fresh
 * RSDataSet, and closes the database in a finally block. A place row carries a block number naming
 * the cash desk that holds it. GetOrders sets that number, SaveOrder with releaseBlock and both
 * ReleaseBlock overloads clear it, and CheckPlaceBlock throws when another desk holds the place.
 * Order numbers are reserved as keys through the mediator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.MobileDataServer.Service.Restaurant
{
    /// <summary>
    /// Derives from MarshalByRefObject, so remote callers work on this object by reference rather
    /// than on a copy; the private constructor leaves GetUniqueInstance as the only way to obtain
    /// it.
    /// </summary>
    class RestaurantServiceImpl : MarshalByRefObject
    {
        private static RestaurantServiceImpl uniqueInstance = null;
        /// <summary>
        /// This mediator is both the data access object and the lock object for every public
        /// method, so the calls are serialised. It is also cast to IMPDbCommandExecuter and
        /// IMPBaseKeysHolder, so the concrete object must implement both.
        /// </summary>
        private IMPDataBase dataBase = new MPBaseMediator();

        private RestaurantServiceImpl() : base() { }

        public static RestaurantServiceImpl GetUniqueInstance()
        {
            // The null check sits inside the lock, so two threads calling at the same time still
            // end up with one shared instance.
            lock (typeof(RestaurantServiceImpl))
            {
                if (uniqueInstance == null)
                {
                    uniqueInstance = new RestaurantServiceImpl();
                }
            }
            return uniqueInstance;
        }

        public bool IsRunning()
        {
            return RestaurantServiceManager.GetUniqueInstance().IsRunning;
        }

        /// <summary>
        /// The place is checked first and is created if it is unknown; an order numbered 0 gets a
        /// newly reserved number. The order is written as one RSORDER row. When releaseBlock is
        /// true the place block is cleared afterwards. The returned number is the one stored,
        /// including a newly assigned one.
        /// </summary>
        public int SaveOrder(int cashDeskId, Order order, bool releaseBlock)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    RSDataSet dataSet = new RSDataSet();
                    CheckPlaceBlock(dataSet, cashDeskId, order.Hall, order.Place);
                    if (order.OrderNum == 0)
                    {
                        // The number is stored on the order before the row is built, so the saved
                        // row and the return value match. For example, OrderNum 0 with a reserved
                        // key of 57 saves and returns 57.
                        order.OrderNum = NextOrderNum;
                    }
                    dataSet.RSORDER.AddRSORDERRow(order.OrderNum, order.Hall, order.Place, order.OrderData,
                        order.CashierId, order.OrderSum.DecimalAmount, order.OrderDiscount.DecimalAmount,
                        order.GuestCount, order.OrderStatus, QuaneRen.Globals.DateTimeHelper.ToLogDate(order.OpenTime),
                        QuaneRen.Globals.DateTimeHelper.ToLogDate(order.ChangeTime));
                    SaveDir(dataSet.RSORDER);
                    if (releaseBlock)
                    {
                        // Runs only after the order row is saved, so the place is never freed for
                        // an order that failed to save.
                        SetPlaceBlock(cashDeskId, order.Hall, order.Place, false);
                    }
                    return order.OrderNum;
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        public void DeleteOrder(int cashDeskId, Order order)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    RSDataSet dataSet = new RSDataSet();
                    CheckPlaceBlock(dataSet, cashDeskId, order.Hall, order.Place);
                    // Only the order number, hall and place matter in this placeholder row; the
                    // other columns are filler that the deletion does not use.
                    dataSet.RSORDER.AddRSORDERRow(order.OrderNum, order.Hall, order.Place, new byte[0], 0,
                        Decimal.Zero, Decimal.Zero, 0, 0, String.Empty, String.Empty);
                    // AcceptChanges marks the row as unchanged, so Delete then leaves it in the
                    // table in the Deleted state. Deleting a row that is still Added would remove
                    // it from the table outright, and ClearDir would get nothing.
                    dataSet.RSORDER.AcceptChanges();
                    dataSet.RSORDER[0].Delete();
                    DeleteRecords(dataSet.RSORDER);
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Clears the block only when the place is free or held by cashDeskId; when another desk
        /// holds it, CheckPlaceBlock throws first.
        /// </summary>
        public void ReleaseBlock(int cashDeskId, int hallId, int placeId)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    RSDataSet dataSet = new RSDataSet();
                    CheckPlaceBlock(dataSet, cashDeskId, hallId, placeId);
                    // The desk id passed here does not matter, because releasing does not write a
                    // block number.
                    SetPlaceBlock(0, hallId, placeId, false);
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Unlike the other overload, this clears the block whichever desk holds it.
        /// </summary>
        public void ReleaseBlock(int hallId, int placeId)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    SetPlaceBlock(0, hallId, placeId, false);
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Reading a place's orders also claims the place for the calling desk. A desk that already
        /// holds the place may read again, but another desk gets an exception from CheckPlaceBlock.
        /// </summary>
        public Order[] GetOrders(int cashDeskId, int hallId, int placeId)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    List<Order> orders = new List<Order>();
                    RSDataSet dataSet = new RSDataSet();
                    CheckPlaceBlock(dataSet, cashDeskId, hallId, placeId);            
                    GetOrdersTable(dataSet, hallId, placeId);
                    foreach (RSDataSet.RSORDERRow row in dataSet.RSORDER)
                    {
                        orders.Add(CreateOrder(row));
                    }
                    // The place is blocked only after the orders are read, so a failed read leaves
                    // the place unclaimed.
                    SetPlaceBlock(cashDeskId, hallId, placeId, true);
                    return orders.ToArray();
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Neither checks nor sets any place block. The query sorts the rows by place id.
        /// </summary>
        public Order[] GetOrdersByCashier(int hallId, int cashierId)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    List<Order> orders = new List<Order>();
                    RSDataSet dataSet = new RSDataSet();
                    GetOrdersTableByCashier(dataSet, hallId, cashierId);
                    foreach (RSDataSet.RSORDERRow row in dataSet.RSORDER)
                    {
                        orders.Add(CreateOrder(row));
                    }
                    return orders.ToArray();
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Checks the block but does not claim the place. Returns null when no order matches the
        /// hall, place and number.
        /// </summary>
        public Order GetOrder(int cashDeskId, int hallId, int placeId, int orderNumber)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    RSDataSet dataSet = new RSDataSet();
                    Order order = null;
                    CheckPlaceBlock(dataSet, cashDeskId, hallId, placeId);          
                    GetOrdersTable(dataSet, hallId, placeId, orderNumber);
                    if (dataSet.RSORDER.Count > 0)
                    {
                        order = CreateOrder(dataSet.RSORDER[0]);
                    }
                    return order;
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Only places that have an RSPLACE row appear in the result. A place held by another desk
        /// is Blocked. Otherwise it is Unreleased when it has at least one order, and Free when it
        /// has none. For desk 2, a place held by desk 3 is Blocked, while a place held by desk 2
        /// with one order is Unreleased.
        /// </summary>
        public Dictionary<int, PlaceStatus> GetPlacesStatus(int cashDeskId, int hallId)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    Dictionary<int, PlaceStatus> dictionary = new Dictionary<int, PlaceStatus>();
                    RSDataSet dataSet = new RSDataSet();
                    GetPlaceTable(dataSet, hallId);
                    foreach (RSDataSet.RSPLACERow row in dataSet.RSPLACE)
                    {
                        if (!row.IsRSPLACEBLOCKNUMNull() && row.RSPLACEBLOCKNUM != cashDeskId)
                        {
                            dictionary.Add(row.RSPLACEID, PlaceStatus.Blocked);
                        }
                        else if (GetCountForOrders(hallId, row.RSPLACEID) > 0)
                        {
                            dictionary.Add(row.RSPLACEID, PlaceStatus.Unreleased);
                        }
                        else
                        {
                            dictionary.Add(row.RSPLACEID, PlaceStatus.Free);
                        }
                    }
                    return dictionary;
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Runs under the database lock, like the other public methods; each call reserves a
        /// fresh key.
        /// </summary>
        public int GetNextOrderNum()
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    // Unlike the other public methods, this does not call CheckStarted, so it
                    // hands out numbers even while the service is stopped.
                    return NextOrderNum;
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        /// <summary>
        /// Touches no database and takes no lock; it only throws when the service is not running.
        /// </summary>
        public void Ping()
        {
            CheckStarted();
        }

        public int GetPlaceNumber(int hallId, int orderNumber)
        {
            lock (dataBase)
            {
                try
                {
                    OpenDataBase();
                    CheckStarted();
                    // In each filter, {0} followed by a column name forms a parameter name: the
                    // parameter prefix plus that column's name, which is also the name given to
                    // the matching QueryParam.
                    String query = String.Format("select {1} from {2} where {3}={0}{3} and {4}={0}{4}",
                        QueryParam.ParamsPref, SyncConst.RSOrder.RSPlaceId, SyncConst.RSOrder.TableName,
                        SyncConst.RSOrder.RSOrderNum, SyncConst.RSOrder.RSHallId);
                    QueryParamCollection list = new QueryParamCollection();
                    list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSOrderNum,
                        SyncConst.RSOrder.RSOrderNum, orderNumber));
                    list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSHallId,
                        SyncConst.RSOrder.RSHallId, hallId));
                    Object scalar = ((IMPDbCommandExecuter)dataBase).GetScalar(new PrepQuery(query, list));
                    // A missing row or a null column gives -1 instead of an exception.
                    if (scalar is DBNull || scalar == null)
                    {
                        return -1;
                    }
                    else
                    {
                        return Convert.ToInt32(scalar);
                    }
                }
                finally
                {
                    dataBase.Close();
                }
            }
        }

        private void GetOrdersTable(RSDataSet dataSet, int hallId, int placeId)
        {
            String query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3}",
                    QueryParam.ParamsPref, SyncConst.RSOrder.TableName,
                    SyncConst.RSOrder.RSPlaceId, SyncConst.RSOrder.RSHallId);
            QueryParamCollection list = new QueryParamCollection();
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSHallId,
                SyncConst.RSOrder.RSHallId, hallId));
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSPlaceId,
                SyncConst.RSOrder.RSPlaceId, placeId));
            // Merges with preserveChanges false, and drops columns that the typed dataset does not
            // define instead of adding them.
            dataSet.Merge(GetDir(new PrepQuery(query, list)), false, MissingSchemaAction.Ignore);
        }

        private void GetOrdersTable(RSDataSet dataSet, int hallId, int placeId, int orderNumber)
        {
            String query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
                    QueryParam.ParamsPref, SyncConst.RSOrder.TableName,
                    SyncConst.RSOrder.RSPlaceId, SyncConst.RSOrder.RSHallId,
                    SyncConst.RSOrder.RSOrderNum);
            QueryParamCollection list = new QueryParamCollection();
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSHallId,
                SyncConst.RSOrder.RSHallId, hallId));
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSPlaceId,
                SyncConst.RSOrder.RSPlaceId, placeId));
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSOrderNum,
                SyncConst.RSOrder.RSOrderNum, orderNumber));
            dataSet.Merge(GetDir(new PrepQuery(query, list)), false, MissingSchemaAction.Ignore);
        }

        private void GetPlaceTable(RSDataSet dataSet, int hallId, int placeId)
        {
            String query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3}",
                    QueryParam.ParamsPref, SyncConst.RSPlace.TableName,
                    SyncConst.RSPlace.RSPlaceId, SyncConst.RSPlace.RSHallId);
            QueryParamCollection list = new QueryParamCollection();
            list.Add(new QueryParam(SyncConst.RSPlace.TableName, SyncConst.RSPlace.RSHallId,
                SyncConst.RSPlace.RSHallId, hallId));
            list.Add(new QueryParam(SyncConst.RSPlace.TableName, SyncConst.RSPlace.RSPlaceId,
                SyncConst.RSPlace.RSPlaceId, placeId));
            dataSet.Merge(GetDir(new PrepQuery(query, list)), false, MissingSchemaAction.Ignore);
        }

        private void GetPlaceTable(RSDataSet dataSet, int hallId)
        {
            String query = String.Format("select * from {1} where {2}={0}{2}",
                    QueryParam.ParamsPref, SyncConst.RSPlace.TableName,
                    SyncConst.RSPlace.RSHallId);
            QueryParamCollection list = new QueryParamCollection();
            list.Add(new QueryParam(SyncConst.RSPlace.TableName, SyncConst.RSPlace.RSHallId,
                SyncConst.RSPlace.RSHallId, hallId));
            dataSet.Merge(GetDir(new PrepQuery(query, list)), false, MissingSchemaAction.Ignore);
        }

        private void GetOrdersTableByCashier(RSDataSet dataSet, int hallId, int cashierId)
        {
            String query = String.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} order by {4}",
                    QueryParam.ParamsPref, SyncConst.RSOrder.TableName,
                    SyncConst.RSOrder.RSOrderCashierId, SyncConst.RSOrder.RSHallId,
                    SyncConst.RSOrder.RSPlaceId);
            QueryParamCollection list = new QueryParamCollection();
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSHallId,
                SyncConst.RSOrder.RSHallId, hallId));
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSOrderCashierId,
                SyncConst.RSOrder.RSOrderCashierId, cashierId));
            dataSet.Merge(GetDir(new PrepQuery(query, list)), false, MissingSchemaAction.Ignore);
        }

        /// <summary>
        /// Returns 0 when the scalar is null or DBNull, so a place with no orders counts as having
        /// none.
        /// </summary>
        private int GetCountForOrders(int hallId, int placeId)
        {
            String query = String.Format("select count(*) from {1} where {2}={0}{2} and {3}={0}{3}",
                    QueryParam.ParamsPref, SyncConst.RSOrder.TableName,
                    SyncConst.RSOrder.RSPlaceId, SyncConst.RSOrder.RSHallId);
            QueryParamCollection list = new QueryParamCollection();
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSHallId,
                SyncConst.RSOrder.RSHallId, hallId));
            list.Add(new QueryParam(SyncConst.RSOrder.TableName, SyncConst.RSOrder.RSPlaceId,
                SyncConst.RSOrder.RSPlaceId, placeId));
            Object scalar = ((IMPDbCommandExecuter)dataBase).GetScalar(new PrepQuery(query, list));
            if (scalar is DBNull || scalar == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(scalar);
            }
        }

        /// <summary>
        /// Every public caller pairs this with dataBase.Close() in a finally block, so the
        /// connection is open only while one call holds the lock.
        /// </summary>
        private void OpenDataBase()
        {
            dataBase.Open((Hashtable)null, true, false);
        }

        /// <summary>
        /// Does nothing when the place has no row. Otherwise the fetched row is replaced by a new
        /// row that carries only the keys and, when blocking, the current time and the desk number.
        /// When releasing, the block fields stay null on the row passed to SaveDir. Other place
        /// columns are not copied into the new row.
        /// </summary>
        private void SetPlaceBlock(int cashDeskId, int hallId, int placeId, bool block)
        {
            RSDataSet dataSet = new RSDataSet();
            GetPlaceTable(dataSet, hallId, placeId);
            if (dataSet.RSPLACE.Count == 0)
            {
                return;
            }
            // Clearing removes the fetched row, so only the new row is in the table passed to
            // SaveDir.
            dataSet.RSPLACE.Clear();
            RSDataSet.RSPLACERow row = dataSet.RSPLACE.NewRSPLACERow();
            row.RSPLACEID = placeId;
            row.RSHALLID = hallId;
            if (block)
            {
                row.RSPLACEBLOCKDATE = QuaneRen.Globals.DateTimeHelper.ToLogDate(DateTime.Now);
                row.RSPLACEBLOCKNUM = cashDeskId;
            }
            dataSet.RSPLACE.AddRSPLACERow(row);
            SaveDir(dataSet.RSPLACE);
        }

        /// <summary>
        /// Loads the place into the caller's dataset and creates it when it is missing, so
        /// RSPLACE[0] exists afterwards. For example, a place held by desk 3 throws for desk 2 and
        /// passes for desk 3 or when no desk holds it.
        /// </summary>
        private void CheckPlaceBlock(RSDataSet dataSet, int cashDeskId, int hallId, int placeId)
        {
            GetPlaceTable(dataSet, hallId, placeId);
            if (dataSet.RSPLACE.Count == 0)
            {
                AddPlace(dataSet, hallId, placeId);
            }
            if (!dataSet.RSPLACE[0].IsRSPLACEBLOCKNUMNull() && dataSet.RSPLACE[0].RSPLACEBLOCKNUM != cashDeskId)
            {
                // The message includes the number of the desk that holds the place.
                throw new MPOnlineException(String.Format(CultureStrings.RSPlaceBlocked,
                    dataSet.RSPLACE[0].RSPLACEBLOCKNUM));
            }
        }

        /// <summary>
        /// Saves a hall row for hallId before the place row, so the place row is written after its
        /// hall.
        /// </summary>
        private void AddPlace(RSDataSet dataSet, int hallId, int placeId)
        {
            if (dataSet.RSPLACE.Count == 0)
            {
                dataSet.RSHALL.AddRSHALLRow(hallId, 0);
                SaveDir(dataSet.RSHALL);
                RSDataSet.RSPLACERow row = dataSet.RSPLACE.NewRSPLACERow();
                row.RSHALLID = hallId;
                row.RSPLACEID = placeId;
                dataSet.RSPLACE.AddRSPLACERow(row);
                SaveDir(dataSet.RSPLACE);
            }
        }

        private void CheckStarted()
        {
            if (!IsRunning())
            {
                throw new MPOnlineException(CultureStrings.OnlineServiceNotRunning);
            }
        }
        
        /// <summary>
        /// Each read reserves a new key, so reading this property twice uses up two order numbers.
        /// </summary>
        private int NextOrderNum
        {
            get { return ((IMPBaseKeysHolder)dataBase).ReservePK(SyncConst.RSOrderNum.TableName,
                SyncConst.RSOrderNum.TableName); }
        }

        private Order CreateOrder(RSDataSet.RSORDERRow row)
        {
            return new Order(row.RSORDERDATA, row.RSPLACEID, row.RSHALLID, row.RSORDERNUM,
                row.RSORDERCASHIERID, new QuaneRen.Globals.Units.Money(row.RSORDERSUM),
                new QuaneRen.Globals.Units.Money(row.RSORDERDISCOUNT), row.RSORDERGUESTCOUNT,
                row.RSORDERSTATUS == 1, QuaneRen.Globals.DateTimeHelper.LogToDate(row.RSORDEROPENTIME),
                QuaneRen.Globals.DateTimeHelper.LogToDate(row.RSORDERCHANGETIME));
        }

        private DataTable GetDir(PrepQuery prepQuery)
        {
            DataTable table = dataBase.GetDir(prepQuery, true);
            // A binary remoting format keeps the table compact when it is serialised across the
            // remoting boundary.
            table.RemotingFormat = SerializationFormat.Binary;
            return table;
        }

        private void SaveDir(DataTable dir)
        {
            dataBase.UpdateDir(dir);
        }

        private void DeleteRecords(DataTable dir)
        {
            // Hands the rows marked Deleted, as prepared in DeleteOrder, to the mediator for
            // removal.
            dataBase.ClearDir(dir, true);
        }
    }
}
