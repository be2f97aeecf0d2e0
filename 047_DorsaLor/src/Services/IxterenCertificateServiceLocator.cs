/*
 * Builds, once per process, the objects that certificate handling shares. These are a remote
 * service configured from the cash profile, a local transaction storage chosen by the database
 * type in the file settings, and a synchronizer that links the two. The constructor reads the
 * current cash profile, so the cash desk domain service must already have a profile when Instance
 * is first used.
 */
using DorsaLor.Services.Remote;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using CashParameters = QuaneRen.MP2003.CashDesk.Globals.CashProfile.ProfileParameters;
using QuaneRen.MP2003.Globals.CashDesk;
using DorsaLor.Services.Storage;
using QuaneRen.Globals;

namespace DorsaLor.Services
{
    internal class IxterenCertificateServiceLocator
    {
        /// <summary>
        /// Set by the static initializer on first use of the class, so an exception in the
        /// constructor surfaces as a type initialization error.
        /// </summary>
        public static IxterenCertificateServiceLocator Instance { get; private set; } = new IxterenCertificateServiceLocator();

        public CertificateRemoteService RemoteService { get; private set; }
        public ICertificateTransactionStorage TransactionStorage { get; private set; }
        public CertificateTransactionSynchronizer TransactionSynchronizer { get; private set; }

        public IxterenCertificateServiceLocator()
        {
            CashParameters cashParams = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters;

            // The remote service and the storage are created before the synchronizer, which
            // receives both.
            RemoteService = CreateRemoteService(cashParams);
            TransactionStorage = CreateTransactionStorage();

            var syncInterval = GetSyncInterval(cashParams);
            // Falls back to 60 when the profile parameter is missing or not an integer: "abc"
            // gives 60 and "30" gives 30.
            TransactionSynchronizer = syncInterval != null
                ? new CertificateTransactionSynchronizer(RemoteService, TransactionStorage, syncInterval.Value)
                : new CertificateTransactionSynchronizer(RemoteService, TransactionStorage, 60);
        }

        private static CertificateRemoteService CreateRemoteService(CashParameters cashParams)
        {
            // The base address and the key are read from these two profile parameters; the third
            // constructor argument is passed as given.
            string baseUrl = cashParams.GetStringParameter(CashSPvg.CustomServerIP);
            string apiKey = cashParams.GetStringParameter(CashSPvg.DiscountCardSystemUserName);
            return new CertificateRemoteService(baseUrl, apiKey, 100000);
        }

        private static ICertificateTransactionStorage CreateTransactionStorage()
        {
            // Only this exact setting value selects SQL Server; any other value, including a
            // missing one, selects Firebird. Both branches build the connection string from the
            // same file settings for server, database and credentials.
            if (FileSettings.GetString("dbTypeCashDesk") == "dbMSSqlServer2000")
            {
                var connectionString = string.Format(
                    "Data Source={0};Initial Catalog={1};User Id={2};Password={3};Connection Timeout=600",
                    FileSettings.GetString("srvLocation"),
                    FileSettings.GetString("dbName"),
                    FileSettings.GetString("login"),
                    FileSettings.GetString("psw"));
                return new MsSqlServerCertificateTransactionStorage(connectionString);
            }
            else
            {
                var connectionString = string.Format(
                    "data source={0};initial catalog={1};user id={2};password={3};dialect=3;pooling=True;character set=UNICODE_FSS",
                    FileSettings.GetString("srvLocation"),
                    FileSettings.GetString("dbName"),
                    FileSettings.GetString("login"),
                    FileSettings.GetString("psw"));
                return new FirebirdCertificateTransactionStorage(connectionString);
            }
        }

        private static int? GetSyncInterval(CashParameters cashParams)
        {
            var result = cashParams.GetStringParameter(CashSPvg.AzsModeServer);
            // Empty, missing or non-numeric text yields null, which the constructor turns into the
            // default interval.
            return !string.IsNullOrEmpty(result) && int.TryParse(result, out int interval) ? (int?)interval : null;
        }
    }
}
