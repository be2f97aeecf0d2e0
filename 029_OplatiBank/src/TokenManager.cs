using System;
using System.Threading;
using OplatiBank.DataBase;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace OplatiBank
{
    /// <summary>
    /// The cash desk's token, pending order number and shift, kept in the till's database (the
    /// IDbManager that the settings' dbType names), one manager per program. An order number stays
    /// until the service calls its payment final: StartClearOrderNumber asks the shift's payments
    /// every polling interval in the background and clears it then.
    /// </summary>
    public class TokenManager
    {
        private static readonly object SyncRoot = new object();
        private static TokenManager _manager;

        private readonly IDbManager _dbManager;
        private OplatiApiManager _apiManager;
        private int _pollingInterval;
        private Thread _clearThread;

        private TokenManager(IDbManager dbManager)
        {
            _dbManager = dbManager;
        }

        /// <summary>
        /// The program's manager; each call points it at the API manager and interval given.
        /// </summary>
        public static TokenManager GetManager(OplatiApiManager apiManager, int pollingInterval)
        {
            lock (SyncRoot)
            {
                if (_manager == null)
                {
                    _manager = new TokenManager(CreateDbManager());
                }
                _manager._apiManager = apiManager;
                _manager._pollingInterval = pollingInterval > 0 ? pollingInterval : 1;
                return _manager;
            }
        }

        /// <summary>
        /// dbTypeCashDesk wins over dbType; both the old names (dbFirebird, dbPostgre,
        /// dbMSSqlServer2000) and this tree's DBType names in any of their spellings (the till
        /// writes DBType's ToString, e.g. FIREBIRD) are taken.
        /// </summary>
        private static IDbManager CreateDbManager()
        {
            var dbType = FileSettings.IsParameterExist("dbTypeCashDesk") ? FileSettings.GetString("dbTypeCashDesk")
                : FileSettings.IsParameterExist("dbType") ? FileSettings.GetString("dbType") : string.Empty;
            DBType type;
            switch (dbType)
            {
                case "dbMSSqlServer2000":
                    return new MsSqlDbManager();
                case "dbPostgre":
                    return new PgSqlDbManager();
                case "dbFirebird":
                    return new FbDbManager();
            }
            if (Enum.TryParse(dbType, true, out type))
            {
                switch (type)
                {
                    case DBType.MSSQL:
                        return new MsSqlDbManager();
                    case DBType.PostgreSQL:
                        return new PgSqlDbManager();
                    case DBType.Firebird:
                        return new FbDbManager();
                }
            }
            throw new Exception("Не задан тип базы данных кассы (dbType).");
        }

        /// <summary>Токен; нет сохраненного - берется новый у сервиса</summary>
        public string Token
        {
            get
            {
                lock (SyncRoot)
                {
                    var token = _dbManager.Token;
                    if (string.IsNullOrEmpty(token))
                    {
                        token = _apiManager.GetToken();
                        _dbManager.Token = token;
                    }
                    return token;
                }
            }
            set
            {
                lock (SyncRoot)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        _dbManager.Token = value;
                    }
                }
            }
        }

        /// <summary>Номер заказа, итог которого еще не известен</summary>
        public string OrderNumber
        {
            get
            {
                lock (SyncRoot)
                {
                    return _dbManager.OrderNumber;
                }
            }
            set
            {
                lock (SyncRoot)
                {
                    _dbManager.OrderNumber = value;
                }
            }
        }

        /// <summary>Смена, под которой идут платежи</summary>
        public string Shift
        {
            get
            {
                lock (SyncRoot)
                {
                    return _dbManager.Shift;
                }
            }
            set
            {
                lock (SyncRoot)
                {
                    _dbManager.Shift = value;
                }
            }
        }

        /// <summary>Идет выяснение итога незавершенного заказа</summary>
        public bool IsStartClearOrderNumber
        {
            get
            {
                lock (SyncRoot)
                {
                    return _clearThread != null;
                }
            }
        }

        /// <summary>Итог заказа известен: номер больше не хранится</summary>
        public void ClearOrderNumber()
        {
            lock (SyncRoot)
            {
                _dbManager.DeleteOrderNumber();
            }
        }

        /// <summary>
        /// Starts finding out the pending order's outcome in the background; nothing to do without
        /// a pending order or while it is already being found out.
        /// </summary>
        public void StartClearOrderNumber()
        {
            lock (SyncRoot)
            {
                if (_clearThread != null || string.IsNullOrEmpty(_dbManager.OrderNumber))
                {
                    return;
                }
                _clearThread = new Thread(ClearOrderNumberLoop)
                {
                    IsBackground = true,
                    Name = "OplatiClearOrderNumber"
                };
                _clearThread.Start();
            }
        }

        private void ClearOrderNumberLoop()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        var orderNumber = OrderNumber;
                        if (string.IsNullOrEmpty(orderNumber))
                        {
                            return;
                        }

                        string newToken;
                        var payments = _apiManager.GetPaymentReports(Token, Shift ?? string.Empty, out newToken);
                        Token = newToken;
                        var payment = payments.Find(p => p.OrderNumber == orderNumber);
                        // Unknown to the service: the order never became a payment. Status 0: still pending.
                        if (payment == null || payment.Status != 0)
                        {
                            lock (SyncRoot)
                            {
                                if (_dbManager.OrderNumber == orderNumber)
                                {
                                    _dbManager.DeleteOrderNumber();
                                }
                            }
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Write(e, this);
                    }
                    Thread.Sleep(_pollingInterval * 1000);
                }
            }
            finally
            {
                lock (SyncRoot)
                {
                    _clearThread = null;
                }
            }
        }
    }
}
