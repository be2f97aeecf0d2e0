/*
 * Gives application code access to virtual devices and articles stored in the database. Each
 * public method asks StoredVirtualDeviceDbExecutor for a DataTable or a write, passing the shared
 * context manager, and hands any table to StoredVirtualDeviceMapper to build objects. Single-row
 * loads return null when the query yields no rows and otherwise map only the first row. Writes
 * unpack a StoredVirtualDevice into its scalar fields for the executor; add and save also pass the
 * primary key holder, while delete passes only the id.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.DeviceDbAccess
{
    /// <summary>
    /// Класс предназначен для работы с хранимыми в базе данных объектами на уровне приложения.
    /// </summary>
    public sealed class StoredVirtualDeviceGateway
    {
        #region Поля

        /// <summary>
        /// Handed only to the executor's add and save calls; the constructor guarantees that it and
        /// contextManager are non-null.
        /// </summary>
        private DbPrimaryKeyHolder primaryKeyHolder;
        private IDbContextManager contextManager;

        /// <summary>
        /// Created together with the gateway; every call goes through these two instances.
        /// </summary>
        private StoredVirtualDeviceDbExecutor dbExecutor = new StoredVirtualDeviceDbExecutor();
        private StoredVirtualDeviceMapper mapper = new StoredVirtualDeviceMapper();

        #endregion

        #region Конструкторы

        public StoredVirtualDeviceGateway(DbPrimaryKeyHolder primaryKeyHolder, IDbContextManager contextManager)
        {
            if (primaryKeyHolder == null)
            {
                throw new ArgumentNullException("primaryKeyHolder");
            }
            
            if (contextManager == null)
            {
                throw new ArgumentNullException("contextManager");
            }
            
            this.primaryKeyHolder = primaryKeyHolder;
            this.contextManager = contextManager;
        }        

        #endregion

        #region Методы для работы с пакетами

        /// <summary>
        /// The mapper reads the first cell of the first row, so an empty result throws
        /// ArgumentException rather than returning 0.
        /// </summary>
        public int GetVirtualDeviceCount()
        {
            DataTable table = dbExecutor.GetVirtualDeviceCount(contextManager);
            return mapper.GetVirtualDeviceCount(table);
        }

        public IEnumerable<StoredVirtualDevice> LoadVirtualDevices()
        {
            DataTable table = dbExecutor.LoadVirtualDeviceTable(contextManager);
            return mapper.CreateFromTable(table);
        }

        /// <summary>
        /// Returns null when the query for deviceDbId yields no rows; when several rows come back,
        /// only the first is mapped.
        /// </summary>
        public StoredVirtualDevice LoadDevicesUsedDevice(int deviceDbId) {

            DataTable table = dbExecutor.LoadVirtualDeviceUsedDevice(contextManager, deviceDbId);

            if (table.Rows.Count < 1) {
                return null;
            }

            return mapper.CreateFromRow(table.Rows[0]);
        }



        /// <summary>
        /// Returns the int reported by the executor's AddVirtualDevice. DbId is not passed, so the
        /// device's current id plays no part in the insert.
        /// </summary>
        public int AddNewVirtualDevice(StoredVirtualDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            return dbExecutor.AddVirtualDevice(contextManager, primaryKeyHolder, device.Name,
                device.PackID, device.IsActive, device.InputDeviceId, device.OutputDeviceId, 
                device.ActionDeviceId, device.PaymentDeviceId, device.ReceiptPrinterId, 
                device.TicketDeviceId, device.PaymentType,device.BlockingTime);
        }

        public void SaveVirtualDevice(StoredVirtualDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            dbExecutor.SaveVirtualDevice(contextManager, primaryKeyHolder, device.DbId, device.Name,
                device.PackID, device.IsActive, device.InputDeviceId, device.OutputDeviceId, 
                device.ActionDeviceId, device.PaymentDeviceId, device.ReceiptPrinterId, 
                device.TicketDeviceId, device.PaymentType, device.BlockingTime);
        }

        /// <summary>
        /// Only DbId identifies the row to delete; the device's other fields are ignored.
        /// </summary>
        public void DeleteVirtulaDevice(StoredVirtualDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            dbExecutor.DeleteVirtualDevice(device.DbId, contextManager);
        }

        /// <summary>
        /// Returns null when no rows come back; otherwise the first row becomes a BaseArticle
        /// through the mapper.
        /// </summary>
        public BaseArticle GetArticle(int articleId) 
        {
            DataTable table = dbExecutor.LoadArticle(contextManager, articleId);

            if (table.Rows.Count < 1)
            {
                return null;
            }

            return mapper.CreateBaseArticleFromRow(table.Rows[0]);
        }

        public StoredVirtualDevice LoadVirtualDevice(int deviceId) {
               DataTable table = dbExecutor.LoadVirtualDeviceTable(contextManager, deviceId);

            if (table.Rows.Count < 1) {
                return null;
            }

            return mapper.CreateFromRow(table.Rows[0]);
        }
        #endregion
    }
}
