/*
 * Keeps the service settings (server port, optional cash profile ID and a check-digit flag) in
 * memory and moves them to and from a key/value settings table through IMPDataBase. Load reads
 * each key and falls back to defaults when a row or value is missing. Save writes all three keys
 * back, adding rows that are missing, inside a transaction that it opens only when none is active.
 * Every database call locks the accessor object. The class also reads the ClientSareaID column for
 * a client through a prepared query and resolves cash profiles through ReceiptProfileFactory.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.Globals;
using SystemTables = QuaneRen.MP2003.Globals.SyncConst.MDSICheckCfg;

namespace ServerAndroidScannerService
{
    internal class SettingsMain
    {
        public SettingsMain(IMPDataBase baseAccessor)
        {
            _baseAccessor = baseAccessor;
        }

        /// <summary>
        /// Exceptions are logged and rethrown with their stack intact; fields that were assigned
        /// before the failure keep their new values.
        /// </summary>
        public void Load()
        {
            try
            {
                LoadSettings();
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                throw;
            }
        }

        //Загрузка настроек из базы данных
        private void LoadSettings()
        {
            DataTable dirSettings;
            // Only the fetch is locked; the returned table is read afterwards without the lock,
            // and Rows.Find requires that table to carry a primary key.
            lock (_baseAccessor)
            {
                dirSettings = _baseAccessor.GetDir(SystemTables.TableName);
            }

            var row = dirSettings.Rows.Find(SystemTables.AndroidScanServerPort);
            object scriptPort = DBNull.Value;
            if (row != null)
                scriptPort = row[SystemTables.Value];
            // A missing row and a DBNull value both give port 9101; any other value goes through
            // Convert.ToInt32, so "9200" becomes 9200 and a non-numeric string throws.
            if (scriptPort is DBNull)
                _serverPort = 9101;
            else
                _serverPort = System.Convert.ToInt32(scriptPort);

            row = dirSettings.Rows.Find(SystemTables.AndroidScanCashProfileID);
            object cashProfileId = DBNull.Value;
            if (row != null)
                cashProfileId = row[SystemTables.Value];
            // An empty string also means that no profile is set, which matches what SetSettings
            // writes for null; "12" becomes 12.
            if (cashProfileId is DBNull || (cashProfileId as string) == "")
                _cashProfileId = null;
            else
                _cashProfileId = System.Convert.ToInt32(cashProfileId);

            row = dirSettings.Rows.Find(SystemTables.AndroidScanIsCheckDigit);
            object isCheckDigit = DBNull.Value;
            if (row != null)
                isCheckDigit = row[SystemTables.Value];
            // Defaults to true when absent; otherwise Convert.ToBoolean parses strings such as
            // "True" or "false" without regard to case.
            if (isCheckDigit is DBNull)
                _isCheckDigit = true;
            else
                _isCheckDigit = System.Convert.ToBoolean(isCheckDigit);
        }

        /// <summary>
        /// Joins a caller's open transaction and commits or rolls back only a transaction it began
        /// itself, so on failure in the joined case it just logs and rethrows and leaves the
        /// outcome to the outer owner.
        /// </summary>
        public void Save()
        {
            bool ownTransaction = false;
            lock (_baseAccessor)
            {
                try
                {
                    if (!_baseAccessor.InTransaction())
                    {
                        _baseAccessor.BeginTransaction();
                        ownTransaction = true;
                    }

                    var dirSettings = _baseAccessor.GetDirSchema(SystemTables.TableName);
                    SetSettings(dirSettings);
                    _baseAccessor.UpdateDir(dirSettings);

                    if (ownTransaction)
                        _baseAccessor.EndTransaction(true);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                    if (ownTransaction)
                        _baseAccessor.EndTransaction(false);
                    throw;
                }
            }
        }

        /// <summary>
        /// For each of the three keys, finds the row or adds one with an empty value, then
        /// overwrites that value; numbers use the invariant culture, so port 9101 is stored as
        /// "9101".
        /// </summary>
        private void SetSettings(DataTable dirSettings)
        {
            var row = dirSettings.Rows.Find(SystemTables.AndroidScanServerPort);
            if (row == null)
            {
                row = dirSettings.NewRow();
                row[SystemTables.Key] = SystemTables.AndroidScanServerPort;
                row[SystemTables.Value] = "";
                dirSettings.Rows.Add(row);
            }
            row[SystemTables.Value] = _serverPort.ToString(CultureInfo.InvariantCulture);

            row = dirSettings.Rows.Find(SystemTables.AndroidScanCashProfileID);
            if (row == null)
            {
                row = dirSettings.NewRow();
                row[SystemTables.Key] = SystemTables.AndroidScanCashProfileID;
                row[SystemTables.Value] = "";
                dirSettings.Rows.Add(row);
            }
            // Null is stored as an empty string, which LoadSettings maps back to null.
            if (_cashProfileId != null)
                row[SystemTables.Value] = _cashProfileId.Value.ToString(CultureInfo.InvariantCulture);
            else
                row[SystemTables.Value] = "";

            row = dirSettings.Rows.Find(SystemTables.AndroidScanIsCheckDigit);
            if (row == null)
            {
                row = dirSettings.NewRow();
                row[SystemTables.Key] = SystemTables.AndroidScanIsCheckDigit;
                row[SystemTables.Value] = "";
                dirSettings.Rows.Add(row);
            }
            // Boolean.ToString ignores the format provider, so this writes "True" or "False",
            // which LoadSettings reads back.
            row[SystemTables.Value] = _isCheckDigit.ToString(CultureInfo.InstalledUICulture);
        }

        public int ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; }
        }

        /// <summary>
        /// Upper-cases the ID, then returns null when the query yields null or DBNull and otherwise
        /// the value as int; a null clientId throws at ToUpper.
        /// </summary>
        public int? GetDeviceSArea(string clientId)
        {
            clientId = clientId.ToUpper();
            // The prepared query is shared, so setting the parameter is also covered by the
            // lock below.
            lock (_baseAccessor)
            {
                _getSAreaByClientIdQuery.Parameters.SetValue(SyncConst.MDSClient.MDSClientID, clientId);
                var scalar = _baseAccessor.GetScalar(_getSAreaByClientIdQuery);
                return (scalar == null || scalar is DBNull) ? null : (int?)System.Convert.ToInt32(scalar);
            }
        }

        /// <summary>
        /// Also serves as the lock object for every database access in this class.
        /// </summary>
        private readonly IMPDataBase _baseAccessor;

        private int _serverPort;

        /// <summary>
        /// Null means that no cash profile is selected.
        /// </summary>
        private int? _cashProfileId;

        private bool _isCheckDigit;

        /// <summary>
        /// Вернуть профиль скрипта от кассы
        /// </summary>
        public CashProfileInfo ReceiptProfileInfo
        {
            get
            {
                // With no profile ID the factory is not consulted; otherwise each read asks
                // ReceiptProfileFactory again.
                if (_cashProfileId == null)
                    return null;
                return ReceiptProfileFactory.FindCashProfile(_cashProfileId.Value);
            }
        }

        /// <summary>
        /// Получить ID профиля скрипта от кассы
        /// </summary>
        public int? CashProfileId
        {
            get
            {
                return _cashProfileId;
            }

            set
            {
                _cashProfileId = value;
            }
        }

        /// <summary>
        /// Вернуть список профилей скрипта от кассы
        /// </summary>
        public List<CashProfileInfo> GetCashProfileList()
        {
            return ReceiptProfileFactory.LoadCashProfiles();
        }
        /// <summary>
        /// Built once per SettingsMain instance and reused for every GetDeviceSArea call.
        /// </summary>
        private readonly PrepQuery _getSAreaByClientIdQuery = GetSAreaByClientIdQuery();

        private static PrepQuery GetSAreaByClientIdQuery()
        {
            var qp = new QueryParamCollection();
            // Placeholders: {0} is the parameter prefix, {1} the table, {2} ClientSareaID and {3}
            // MDSClientID; the result reads "select ClientSareaID from table where MDSClientID="
            // followed by the prefix and MDSClientID, so the parameter takes the column's name.
            string query = string.Format("select {2} from {1} where {3}={0}{3}", QueryParam.ParamsPref,
                SyncConst.MDSClient.TableName, SyncConst.MDSClient.ClientSareaID, SyncConst.MDSClient.MDSClientID);
            qp.Add(new QueryParam(SyncConst.MDSClient.TableName, SyncConst.MDSClient.MDSClientID, SyncConst.MDSClient.MDSClientID));
            return new PrepQuery(query, qp);
        }
    }
}
