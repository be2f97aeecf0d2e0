/*
 * Keeps the NewLand price-checker service's settings in memory and moves them to and from the
 * key/value table named by SyncConst.MDSICheckCfg. It also looks up a device's area in MDSCLIENT.
 * Load reads the table and fills three fields, using defaults where rows are missing or empty. The
 * properties change the fields, and Save writes all three rows back inside a transaction. Every
 * database call locks the shared IMPDataBase object, which also serialises use of the single
 * prepared area query.
 */
namespace ServerNewlandService
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using QuaneRen.Globals;
    using QuaneRen.MP2003.DataProviders;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.Wrappers;
    using SystemTables = QuaneRen.MP2003.Globals.SyncConst.MDSICheckCfg;

    /// <summary>
    /// Настройки сервера прайс-чекеров NewLand: порт, профиль кассы, штрихкод с контрольным символом
    /// (строки MDSICHECKCFG), и площадь получения устройства (MDSCLIENT).
    /// </summary>
    internal class SettingsMain
    {
        // Ключи строк MDSICHECKCFG этого сервиса
        internal const string NewLandServerPort = "NEWLANDSERVERPORT";
        internal const string NewLandCashProfileID = "NEWLANDCASHPROFILEID";

        /// <summary>
        /// Shared accessor, also used as the lock object for every call made through it.
        /// </summary>
        private readonly IMPDataBase _baseAccessor;
        private int _serverPort;
        private int? _cashProfileId;
        private bool _isCheckDigit;
        /// <summary>
        /// One prepared query per instance whose parameter value is overwritten on each call, so it
        /// is only used under the accessor lock.
        /// </summary>
        private readonly PrepQuery _getSAreaByClientIdQuery = GetSAreaByClientIdQuery();

        public SettingsMain(IMPDataBase baseAccessor)
        {
            _baseAccessor = baseAccessor;
        }

        public void Load()
        {
            try
            {
                DataTable dirSettings;
                // Only the read is locked; the parsing below works on the returned table.
                lock (_baseAccessor)
                {
                    dirSettings = _baseAccessor.GetDir(SystemTables.TableName);
                }

                object value = GetValue(dirSettings, NewLandServerPort);
                // A missing or empty row gives port 9102, while non-numeric text makes Convert
                // throw, which is logged and rethrown.
                _serverPort = value == null ? 9102 : Convert.ToInt32(value);

                value = GetValue(dirSettings, NewLandCashProfileID);
                // No row or an empty value means no profile chosen, which Save writes back as an
                // empty string.
                _cashProfileId = value == null ? (int?)null : Convert.ToInt32(value);

                value = GetValue(dirSettings, SystemTables.NewLandIsCheckDigit);
                // A missing value defaults to true. Convert.ToBoolean on a string accepts True or
                // False in any case, which is the text Save writes.
                _isCheckDigit = value == null || Convert.ToBoolean(value);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                throw;
            }
        }

        // Значение строки по ключу; null, если строки нет или значение пустое
        private static object GetValue(DataTable dirSettings, string key)
        {
            // Rows.Find needs the table from GetDir to have a primary key, and throws
            // MissingPrimaryKeyException otherwise.
            DataRow row = dirSettings.Rows.Find(key);
            // Empty text counts as absent, so the empty string Save writes for no profile reads
            // back as null.
            if (row == null || row[SystemTables.Value] is DBNull || row[SystemTables.Value].ToString().Length == 0)
                return null;
            return row[SystemTables.Value];
        }

        public void Save()
        {
            // Records whether Save began the transaction. If a caller already holds one, Save
            // joins it and leaves commit or rollback to that caller.
            bool ownTransaction = false;
            // The lock spans the whole transaction, so no other user of this accessor runs
            // commands inside it.
            lock (_baseAccessor)
            {
                try
                {
                    if (!_baseAccessor.InTransaction())
                    {
                        _baseAccessor.BeginTransaction();
                        ownTransaction = true;
                    }

                    // Rereads the table inside the transaction, so rows under other keys are
                    // written back as they are now.
                    DataTable dirSettings = _baseAccessor.GetDir(SystemTables.TableName);
                    SetValue(dirSettings, NewLandServerPort, _serverPort.ToString(CultureInfo.InvariantCulture));
                    SetValue(dirSettings, NewLandCashProfileID,
                        _cashProfileId == null ? "" : _cashProfileId.Value.ToString(CultureInfo.InvariantCulture));
                    SetValue(dirSettings, SystemTables.NewLandIsCheckDigit, _isCheckDigit.ToString(CultureInfo.InvariantCulture));
                    _baseAccessor.UpdateDir(dirSettings);

                    if (ownTransaction)
                        _baseAccessor.EndTransaction(true);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                    // Only a transaction Save began is rolled back; a joined one is left to its
                    // owner once the exception propagates.
                    if (ownTransaction)
                        _baseAccessor.EndTransaction(false);
                    throw;
                }
            }
        }

        private static void SetValue(DataTable dirSettings, string key, string value)
        {
            DataRow row = dirSettings.Rows.Find(key);
            if (row == null)
            {
                // An absent key gets a new row carrying that key, so Save also works on an empty
                // table.
                row = dirSettings.NewRow();
                row[SystemTables.Key] = key;
                dirSettings.Rows.Add(row);
            }
            row[SystemTables.Value] = value;
        }

        public int ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; }
        }

        public bool IsCheckDigit
        {
            get { return _isCheckDigit; }
            set { _isCheckDigit = value; }
        }

        public int? CashProfileId
        {
            get { return _cashProfileId; }
            set { _cashProfileId = value; }
        }

        /// <summary>
        /// Профиль скрипта от кассы; null, если не выбран
        /// </summary>
        public CashProfileInfo ReceiptProfileInfo
        {
            get
            {
                if (_cashProfileId == null)
                    return null;
                return ReceiptProfileFactory.FindCashProfile(_cashProfileId.Value);
            }
        }

        public List<CashProfileInfo> GetCashProfileList()
        {
            return ReceiptProfileFactory.LoadCashProfiles();
        }

        /// <summary>
        /// Площадь получения устройства по его идентификатору (MDSCLIENT); null, если устройства нет.
        /// </summary>
        public int? GetDeviceSArea(string clientId)
        {
            lock (_baseAccessor)
            {
                // The id is upper-cased before matching, so clientId must not be null.
                _getSAreaByClientIdQuery.Parameters.SetValue(SyncConst.MDSClient.MDSClientID, clientId.ToUpper());
                object scalar = _baseAccessor.GetScalar(_getSAreaByClientIdQuery);
                // A null or DBNull scalar both give null, and any other value is converted to int.
                return (scalar == null || scalar is DBNull) ? null : (int?)Convert.ToInt32(scalar);
            }
        }

        private static PrepQuery GetSAreaByClientIdQuery()
        {
            QueryParamCollection qp = new QueryParamCollection();
            // The WHERE clause compares the id column with a parameter named by ParamsPref
            // followed by that column's name, and the QueryParam below registers that name so
            // SetValue can fill it.
            string query = string.Format("select {2} from {1} where {3}={0}{3}", QueryParam.ParamsPref,
                SyncConst.MDSClient.TableName, SyncConst.MDSClient.ClientSareaID, SyncConst.MDSClient.MDSClientID);
            qp.Add(new QueryParam(SyncConst.MDSClient.TableName, SyncConst.MDSClient.MDSClientID, SyncConst.MDSClient.MDSClientID));
            return new PrepQuery(query, qp);
        }
    }
}
