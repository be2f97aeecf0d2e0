/*
 * Hands out leased SQL Server accessors for the monitor's database from one process-wide pool.
 * Initialze builds the pool and disposes any earlier one, Instance returns it, and DisposeInstance
 * tears it down. All three share the static instance, and Instance throws until Initialze has run.
 * When the pool needs an item, it builds a connection string from the launcher's current settings
 * and opens a new accessor. When it drops an item, it closes and then disposes it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.Launcher;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess
{
    /// <summary>
    /// Pool of SQL Server accessors to the monitored DataServer database (the plug-in's
    /// settings: server, database, login or integrated security). An accessor connects when the
    /// pool first leases it.
    /// </summary>
    internal sealed class SqlDataAccessorPool : MonitoredLeasePool<IDbAccessor>
    {
        /// <summary>
        /// Serialises Initialze and DisposeInstance, so only one of them replaces or clears
        /// instance at a time.
        /// </summary>
        private static readonly object syncRoot = new object();
        private static SqlDataAccessorPool instance;

        private SqlDataAccessorPool()
        {
        }

        /// <summary>
        /// Creates the pool; a pool already made is disposed first.
        /// </summary>
        public static void Initialze()
        {
            lock (syncRoot)
            {
                if (instance != null)
                    instance.Dispose();
                instance = new SqlDataAccessorPool();
            }
        }

        /// <exception cref="InvalidOperationException">The pool was not created.</exception>
        public static SqlDataAccessorPool Instance
        {
            get
            {
                // Read into a local once, so the null check and the return see the same reference.
                SqlDataAccessorPool result = instance;
                if (result == null)
                    throw new InvalidOperationException(ApplicationLayer.ApplicationLayerStrings.ServicesAreNotRunning);
                return result;
            }
        }

        public static void DisposeInstance()
        {
            lock (syncRoot)
            {
                if (instance != null)
                {
                    instance.Dispose();
                    // Cleared after disposal, so Instance throws instead of returning a disposed
                    // pool.
                    instance = null;
                }
            }
        }

        protected override IDbAccessor CreateNewMonitoredItem()
        {
            // The connection string is rebuilt for every new item, so items created after a
            // settings change connect with the new values.
            SqlDbAccessor accessor = new SqlDbAccessor(BuildConnectionString(ServicesLauncher.Instance.Settings));
            try
            {
                accessor.Open();
            }
            catch
            {
                // An accessor whose Open fails is disposed here because the pool never receives
                // it.
                accessor.Dispose();
                throw;
            }
            return accessor;
        }

        protected override void DisposeMonitoredItem(IDbAccessor item)
        {
            try
            {
                // Close runs first, and the finally makes Dispose run even when Close throws.
                item.Close();
            }
            finally
            {
                item.Dispose();
            }
        }

        internal static string BuildConnectionString(MonitorSettings settings)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = settings.ServerName;
            builder.InitialCatalog = settings.DataBaseName;
            // With integrated security the process's Windows identity is used and Login and
            // Password stay out of the string.
            if (settings.UseIntegratedSecurity)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = settings.Login;
                builder.Password = settings.Password;
            }
            // Turns off SqlClient's own connection pooling, so closing an accessor closes its
            // physical connection and reuse comes only from this lease pool.
            builder.Pooling = false;
            return builder.ConnectionString;
        }
    }

    /// <summary>
    /// IDbAccessor over SqlClient.
    /// </summary>
    internal sealed class SqlDbAccessor : DbAccessor
    {
        public SqlDbAccessor(string connectionString)
        {
            connection.ConnectionString = connectionString;
        }

        protected override IDbConnection InitializeConnection()
        {
            return new SqlConnection();
        }

        /// <summary>
        /// The command is cast to SqlCommand, so any other IDbCommand throws InvalidCastException.
        /// </summary>
        protected override IDataAdapter CreateDataAdapter(IDbCommand command)
        {
            return new SqlDataAdapter((SqlCommand)command);
        }

        protected override string GetParameterPrefix()
        {
            return "@";
        }

        /// <summary>
        /// parameter must be a SqlParameter, and dbType a boxed SqlDbType or its underlying int;
        /// otherwise a cast throws.
        /// </summary>
        public override void SetParameter(IDbDataParameter parameter, object dbType)
        {
            ((SqlParameter)parameter).SqlDbType = (SqlDbType)dbType;
        }
    }
}
