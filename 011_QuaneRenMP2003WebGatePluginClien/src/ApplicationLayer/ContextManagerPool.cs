/*
 * Pools database context managers for the plugin's data access. The constructor turns the
 * connection settings into one parameter table. Every item the pool creates later gets its own
 * data provider and primary-key holder built from that same table, and it is connected before it
 * is returned. Disposing an item disconnects it.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer
{
    using CommonUnits.DataAccess;
    using Globals = MP2003.Globals;
    using CommonUnits.MonitoredPoolSupport;

    class ContextManagerPool: MonitoredLeasePool<DbContextManager>
    {
        private System.Collections.Hashtable parameters;
        private string dbName;
        private string dbLocation;
        private Globals.DBType dbType;
        private string dbLogin;
        private string dbPassword;

        public ContextManagerPool(string dbName, string dbLocation, Globals.DBType dbType, string dbLogin, string dbPassword)
        {
            this.dbName = dbName;
            this.dbLocation = dbLocation;
            this.dbType = dbType;
            this.dbLogin = dbLogin;
            this.dbPassword = dbPassword;

            // Built once here and reused by each CreateNewMonitoredItem call, so every pooled item
            // connects with the settings passed to this constructor.
            this.parameters = ConnectionParametersHelper.CreateConnectionParameters(dbName, dbLocation, dbType, dbLogin, dbPassword);
        }

        protected override DbContextManager CreateNewMonitoredItem()
        {
            DbDataProvider dataProvider = new DbDataProvider(this.parameters);
            DbPrimaryKeyHolder primaryKeyHolder = new DbPrimaryKeyHolder(this.parameters);
            DbContextManager dbContextManager = new DbContextManager(dataProvider, primaryKeyHolder, false);
            dbContextManager.ConnectionManager.Connect();
            return dbContextManager;
        }

        protected override void DisposeMonitoredItem(DbContextManager item)
        {
            item.ConnectionManager.Disconnect();
        }
    }
}
