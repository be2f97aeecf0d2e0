/*
 * Keeps a pool of database context managers that all share one set of connection parameters, built
 * once in the constructor. Each new manager is connected as soon as it is created and disconnected
 * when the base pool disposes it. Callers take a manager with LeaseMonitoredItem and must return
 * that same instance with ReleaseMonitoredItem. The leased dictionary maps each handed-out manager
 * to its pool wrapper, so callers hold only the manager and the wrapper can still be found on
 * release.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer
{
    using System.Collections;
    using System.Collections.Generic;
    using QuaneRen.MP2003.CommonUnits.DataAccess;
    using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
    using QuaneRen.MP2003.Globals;

    /// <summary>
    /// Пул контекстов.    
    /// </summary>
    internal class ContextManagerPool : MonitoredLeasePool<DbContextManager>
    {
        /// <summary>
        /// Built once from the constructor arguments and shared by the data provider and key holder
        /// of every manager this pool creates.
        /// </summary>
        private Hashtable parameters;

        private string dbName;
        private string dbLocation;
        private DBType dbType;
        private string dbLogin;
        private string dbPassword;

        public ContextManagerPool( string dbName, string dbLocation, DBType dbType, string dbLogin, string dbPassword )
        {
            this.dbName = dbName;
            this.dbLocation = dbLocation;
            this.dbType = dbType;
            this.dbLogin = dbLogin;
            this.dbPassword = dbPassword;

            // параметры подключения
            this.parameters = ConnectionParametersHelper.CreateConnectionParameters( dbName, dbLocation, dbType, dbLogin, dbPassword );
        }

        /// <summary>
        /// Пул-элементы выданных менеджеров (для возврата по самому менеджеру).
        /// </summary>
        private Dictionary<DbContextManager, MonitoredLeasePoolItem<DbContextManager>> leased =
            new Dictionary<DbContextManager, MonitoredLeasePoolItem<DbContextManager>>();

        /// <summary>
        /// Берет менеджер из пула; вернуть его - ReleaseMonitoredItem.
        /// </summary>
        public DbContextManager LeaseMonitoredItem()
        {
            MonitoredLeasePoolItem<DbContextManager> poolItem = Lease();
            lock ( this.leased )
            {
                // Uses the indexer rather than Add, so leasing an already-present manager
                // overwrites its entry instead of throwing.
                this.leased[poolItem.Item] = poolItem;
            }
            return poolItem.Item;
        }

        /// <summary>
        /// Возвращает в пул менеджер, взятый LeaseMonitoredItem.
        /// </summary>
        public void ReleaseMonitoredItem( DbContextManager item )
        {
            MonitoredLeasePoolItem<DbContextManager> poolItem;
            lock ( this.leased )
            {
                // A manager that was never leased here, or was already released, is ignored, so a
                // second release of the same manager does nothing.
                if ( !this.leased.TryGetValue( item, out poolItem ) )
                {
                    return;
                }
                this.leased.Remove( item );
            }
            // The release time is stamped outside the lock, after the dictionary entry is gone,
            // and just before the wrapper goes back to the base pool.
            poolItem.LastReleaseTime = System.DateTime.Now;
            Release( poolItem );
        }

        protected override DbContextManager CreateNewMonitoredItem()
        {
            DbDataProvider dataProvider = new DbDataProvider( this.parameters );
            DbPrimaryKeyHolder primaryKeyHolder = new DbPrimaryKeyHolder( this.parameters );

            DbContextManager resultManager = new DbContextManager( dataProvider, primaryKeyHolder, false );

            // Connects right away, so every leased manager is already connected, and a connection
            // failure surfaces while the item is being created.
            resultManager.ConnectionManager.Connect();

            return resultManager;
        }

        protected override void DisposeMonitoredItem( DbContextManager item )
        {
            // The counterpart of the Connect in CreateNewMonitoredItem.
            item.ConnectionManager.Disconnect();
        }
    }
}
