/*
 * Holds one device connection's settings and runtime state, and moves them to and from a row of
 * the MDSCONNECTION table. Subclasses keep their own values in the shared DeviceParameters
 * dictionary and turn them into one CONNECTIONPARAMETER string and back. LoadConnection builds the
 * right subclass from a row, while SaveConnection inserts a new connection or updates an existing
 * one. A connection whose id is still DefaultConnectionID has never been saved, and saving
 * reserves a key for it. The runtime state is guarded by a lock and changed by
 * Start/StopDeviceConnection, and RecordState tracks which database action is pending. The states
 * Started and ErrorStoped only exist at run time and are always stored as Stoped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Connections
{
    public abstract class BaseConnectionSettings
    {
        private DeviceClient.DeviceTypeEnum deviceType;
        private Dictionary<string, string> deviceParameters;
        private DeviceConnectionState deviceConnectionState;
        /// <summary>
        /// Guards deviceConnectionState, so a check and the change that follows it happen as one
        /// step across threads.
        /// </summary>
        private object lockDeviceConnectionState;
        private int connectionID;
        /// <summary>
        /// Tells the owning list what to do on update: nothing for Current, save for Changed,
        /// delete for Removed.
        /// </summary>
        private DeviceRecordState recordState;
        private string connectionMessage;

        protected BaseConnectionSettings(int connectionID, DeviceClient.DeviceTypeEnum deviceType)
        {
            this.deviceType = deviceType;
            deviceParameters = new Dictionary<string, string>();
            lockDeviceConnectionState = new object();
            // New objects start as Stoped and Current; a subclass setter that stores a value
            // switches the record to Changed.
            deviceConnectionState = DeviceConnectionState.Stoped;
            this.connectionID = connectionID;
            recordState = DeviceRecordState.Current;
        }

        /// <summary>
        /// Receives the stored CONNECTIONPARAMETER text and must set the subclass values;
        /// FillDeviceParameter produces the text for the opposite direction.
        /// </summary>
        protected abstract void ParseDeviceParameters(string parameter);

        protected abstract string FillDeviceParameter();

        public abstract string DeviceTypeName {get;}

        public abstract string DeviceCaptionString {get;}

        internal abstract DeviceServer DeviceServer {get;}

        /// <summary>
        /// Builds "UPDATE MDSCONNECTION SET CONNECTIONTYPE=..., CONNECTIONSTATE=...,
        /// CONNECTIONPARAMETER=... WHERE MDSCONNECTIONID=...". It uses the same four parameter
        /// names as the insert query, so SaveConnection fills either query with the same SetValue
        /// calls.
        /// </summary>
        private static PrepQuery GetUpdateConnectionPrepQuery()
        {
            // Подготавливаем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam("MDSCONNECTION", "MDSCONNECTIONID", "MDSCONNECTIONID"));
            parameters.Add(new QueryParam("MDSCONNECTION", "CONNECTIONPARAMETER", "CONNECTIONPARAMETER"));
            parameters.Add(new QueryParam("MDSCONNECTION", "CONNECTIONSTATE", "CONNECTIONSTATE"));
            parameters.Add(new QueryParam("MDSCONNECTION", "CONNECTIONTYPE", "CONNECTIONTYPE"));
            // Подготавливаем запрос
            StringBuilder query = new StringBuilder();
            query.AppendFormat("UPDATE {0} ", "MDSCONNECTION");
            query.AppendFormat("SET {0}={1}{0}, ", "CONNECTIONTYPE", QueryParam.ParamsPref);
            query.AppendFormat("{0}={1}{0}, ", "CONNECTIONSTATE", QueryParam.ParamsPref);
            query.AppendFormat("{0}={1}{0} ", "CONNECTIONPARAMETER", QueryParam.ParamsPref);
            query.AppendFormat("WHERE {0}={1}{0}", "MDSCONNECTIONID", QueryParam.ParamsPref);
            // Формируем запрос
            return new PrepQuery(query.ToString(), parameters);
        }

        /// <summary>
        /// Builds "INSERT INTO MDSCONNECTION (CONNECTIONPARAMETER, CONNECTIONSTATE, CONNECTIONTYPE,
        /// MDSCONNECTIONID ) VALUES (...)", with each value being ParamsPref plus the column name.
        /// </summary>
        private static PrepQuery GetInsertConnectionPrepQuery()
        {
            List<string> colls = new List<string>();
            colls.Add("CONNECTIONPARAMETER");
            colls.Add("CONNECTIONSTATE");
            colls.Add("CONNECTIONTYPE");
            colls.Add("MDSCONNECTIONID");
            // Заполняем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            foreach (string columnname in colls)
                parameters.Add(new QueryParam("MDSCONNECTION", columnname, columnname));
            // Строим запрос
            StringBuilder query = new StringBuilder();
            query.AppendFormat("INSERT INTO {0} (", "MDSCONNECTION");
            foreach(string columnName in colls)
                query.AppendFormat("{0}, ", columnName);
            // Strips the trailing ", " after the last column name; the second Remove does the same
            // for the value list.
            query.Remove(query.Length - 2, 2);
            query.Append(" ) VALUES (");
            foreach (string columnName in colls)
                query.AppendFormat("{0}{1}, ", QueryParam.ParamsPref, columnName);
            query.Remove(query.Length - 2, 2);
            query.Append(" )");
            // Создаем подготовленный запрос
            return new PrepQuery(query.ToString(), parameters);
        }

        protected IDictionary<string, string> DeviceParameters
        {
            get {return deviceParameters;}
        }

        public DeviceClient.DeviceTypeEnum DeviceType
        {
            get {return deviceType;}
        }

        public int ConnectionID
        {
            get {return connectionID;}
        }

        public DeviceConnectionState DeviceConnectionState
        {
            get
            {
                lock (lockDeviceConnectionState)
                {
                    return deviceConnectionState;
                }
            }
            // Only stop-like changes are allowed here: assigning Started throws, and so does any
            // change while the connection is Started. Only StopDeviceConnection can leave Started,
            // and only StartDeviceConnection can enter it.
            set
            {
                lock (lockDeviceConnectionState)
                {
                    // Запускать соединение и менять запущенное соединение через свойство нельзя
                    if (value == DeviceConnectionState.Started)
                        throw new NotSupportedException();
                    if (deviceConnectionState == DeviceConnectionState.Started)
                        throw new NotSupportedException();
                    if (deviceConnectionState == value)
                        return;
                    deviceConnectionState = value;
                    // Example: changing Stoped to Blocked marks the record Changed. Changing
                    // Blocked to ErrorStoped does not, because ErrorStoped is saved as Stoped
                    // anyway.
                    if (deviceConnectionState != DeviceConnectionState.ErrorStoped)
                        recordState = DeviceRecordState.Changed;
                }
            }
        }

        public string ConnectionMessage
        {
            get {return connectionMessage;}
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                connectionMessage = value;
            }
        }

        /// <summary>
        /// Both types get DefaultConnectionID, so the first SaveConnection call inserts them. Any
        /// other device type throws ArgumentOutOfRangeException.
        /// </summary>
        public static BaseConnectionSettings CreateConnection(DeviceClient.DeviceTypeEnum deviceType)
        {
            switch (deviceType)
            {
                case DeviceClient.DeviceTypeEnum.eSocket:
                    return new SocketConnectionSettings(DefaultConnectionID);
                case DeviceClient.DeviceTypeEnum.eIrda:
                    return new IrDAConnectionSettings(DefaultConnectionID);
                default:
                    throw new ArgumentOutOfRangeException("deviceType");
            }
        }

        public DeviceRecordState RecordState
        {
            get {return recordState;}
            protected set {recordState = value;}
        }

        public string StringState
        {
            get
            {
                switch (this.DeviceConnectionState)
                {
                    case DeviceConnectionState.Started:
                        return CultureStrings.ConnectionStarted;
                    case DeviceConnectionState.Stoped:
                    // Both states show the same text, matching how they are persisted.
                    case DeviceConnectionState.ErrorStoped:
                        return CultureStrings.ConnectionStoped;
                    case DeviceConnectionState.Blocked:
                        return CultureStrings.ConnectionBlocked;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Only marks the record; the row is deleted later by ConnectionList.UpdateConnections.
        /// </summary>
        internal void RemoveConnection()
        {
            // Удалять запущенное соединение нельзя
            if (this.DeviceConnectionState == DeviceConnectionState.Started)
                throw new MDSException(CultureStrings.DeviceConnectionStarted);
            RecordState = DeviceRecordState.Removed;
        }

        internal static BaseConnectionSettings LoadConnection(DataRow row)
        {
            if (row == null)
                throw new ArgumentNullException("row");
            // Проверяем наличие колонок
            if (!row.Table.Columns.Contains("CONNECTIONPARAMETER") || !row.Table.Columns.Contains("CONNECTIONSTATE") ||
                !row.Table.Columns.Contains("CONNECTIONTYPE") || !row.Table.Columns.Contains("MDSCONNECTIONID"))
                throw new MDSException(CultureStrings.ConfigTableMalformed);
            // Создаем соединение нужного типа
            DeviceClient.DeviceTypeEnum type = (DeviceClient.DeviceTypeEnum)Convert.ToInt32(row["CONNECTIONTYPE"]);
            BaseConnectionSettings connection = CreateConnection(type);
            try
            {
                connection.connectionID = Convert.ToInt32(row["MDSCONNECTIONID"]);
            }
            catch (Exception e)
            {
                Log.Write(e, MPLogInfoHolder.GetLogInfo((LogEventCodes.PDTServer)5300));
                throw new MDSException(CultureStrings.ConfigTableMalformed, e);
            }
            // Runs while the state is still Stoped from the constructor, so the subclass setters
            // accept the values. Those setters mark the record Changed, which is why RecordState
            // is reset to Current at the end.
            connection.ParseDeviceParameters(row["CONNECTIONPARAMETER"].ToString());
            // Проверяем состояние соединения
            if (!Enum.IsDefined(typeof(DeviceConnectionState), Convert.ToInt32(row["CONNECTIONSTATE"])))
                throw new MDSException(CultureStrings.ConfigTableMalformed);
            connection.deviceConnectionState = (DeviceConnectionState)Convert.ToInt32(row["CONNECTIONSTATE"]);
            // A stored Started or ErrorStoped is loaded as Stoped, so no connection starts out
            // running after a load.
            if (connection.deviceConnectionState == DeviceConnectionState.Started || connection.deviceConnectionState == DeviceConnectionState.ErrorStoped)
                connection.deviceConnectionState = DeviceConnectionState.Stoped;
            connection.RecordState = DeviceRecordState.Current;
            return connection;
        }

        internal void SaveConnection(MPBaseMediator dba)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");
            if (!dba.IsOpened())
                throw new MDSException(CultureStrings.DBNotOpened);
            // Выбираем запрос: новое соединение добавляем, существующее обновляем
            PrepQuery query = null;
            // An id still equal to DefaultConnectionID means the row was never inserted. ReservePK
            // gives it a real key, so later saves take the update branch.
            if (connectionID == DefaultConnectionID)
            {
                query = insertConnectionPrepQuery;
                connectionID = dba.ReservePK("MDSCONNECTION", "MDSCONNECTIONID");
            }
            else
                query = updateConnectionPrepQuery;
            query.Parameters.SetValue("MDSCONNECTIONID", connectionID);
            query.Parameters.SetValue("CONNECTIONPARAMETER", FillDeviceParameter());
            DeviceConnectionState state = this.DeviceConnectionState;
            // Started and ErrorStoped are written as Stoped, the same mapping LoadConnection
            // applies when reading.
            if (state == DeviceConnectionState.Started || state == DeviceConnectionState.ErrorStoped)
                state = DeviceConnectionState.Stoped;
            query.Parameters.SetValue("CONNECTIONSTATE", (int)state);
            query.Parameters.SetValue("CONNECTIONTYPE", (int)DeviceType);
            dba.ExecuteNonQuery(query);
            // Written to the field directly; for the four parameter values above, the order of the
            // SetValue calls does not matter.
            recordState = DeviceRecordState.Current;
        }

        /// <summary>
        /// Returns false without changing anything when the connection is Blocked or already
        /// Started. A connection in Stoped or ErrorStoped moves to Started and has its message
        /// cleared. RecordState is left alone, since runtime state is not persisted.
        /// </summary>
        internal bool StartDeviceConnection()
        {
            lock (lockDeviceConnectionState)
            {
                if (deviceConnectionState == DeviceConnectionState.Blocked)
                    return false;
                if (deviceConnectionState == DeviceConnectionState.Started)
                    return false;
                deviceConnectionState = DeviceConnectionState.Started;
                connectionMessage = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// Returns false if already Stoped and throws for Blocked. A connection in Started or
        /// ErrorStoped becomes Stoped and the call returns true.
        /// </summary>
        internal bool StopDeviceConnection()
        {
            lock (lockDeviceConnectionState)
            {
                if (deviceConnectionState == DeviceConnectionState.Stoped)
                    return false;
                if (deviceConnectionState == DeviceConnectionState.Blocked)
                    throw new NotSupportedException();
                deviceConnectionState = DeviceConnectionState.Stoped;
                return true;
            }
        }

        /// <summary>
        /// Marks a connection that has no database row yet; both SaveConnection and ConnectionList
        /// compare against it.
        /// </summary>
        public static int DefaultConnectionID = -1;
        /// <summary>
        /// Built once when the type is initialised and shared by every instance; SaveConnection
        /// sets their parameters and then executes them.
        /// </summary>
        private static PrepQuery insertConnectionPrepQuery = GetInsertConnectionPrepQuery();
        private static PrepQuery updateConnectionPrepQuery = GetUpdateConnectionPrepQuery();
    }
}
