/*
 * Keeps one client's settings in memory and writes them to the MDSCLIENT table. A static
 * constructor builds one INSERT and one UPDATE statement that every instance shares. SaveClient
 * picks one of them by the NewClient flag, fills four parameters from the properties and runs it
 * on an opened mediator. Setters validate their input and mark the record Changed. Activity time,
 * message and error flag are run-time status that is never saved.
 */
using System;
using System.Collections.Generic;
using System.Text;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.MobileDataServer.Consts;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Clients
{
    public sealed class Client
    {
        private string id;
        private int sAreaId;
        private bool blocked;
        private string name;

        /// <summary>
        /// Stays true until a save succeeds, and decides between INSERT and UPDATE.
        /// </summary>
        private bool newClient;
        /// <summary>
        /// DateTime.MinValue here means no activity has been recorded, which ClientState turns into
        /// an empty string.
        /// </summary>
        private DateTime activity;
        private string clientMessage;
        private bool clientError;
        private ClientRecordState recordState;

        /// <summary>
        /// Longer ids are cut, not rejected: a 25-character id keeps its first 20 characters.
        /// </summary>
        private const int MaxIdLength = 20;

        /// <summary>
        /// Runs once before Client is first used, so both shared statements exist before any
        /// SaveClient call.
        /// </summary>
        static Client()
        {
            insertClientPrepQuery = GetInsertClient();
            updateClientPrepQuery = GetUpdateClient();
        }

        /// <summary>
        /// After this() sets the defaults, newClient is reset to false, so the first save issues an
        /// UPDATE. The fields are set directly, so RecordState stays Current.
        /// </summary>
        internal Client(string id, int sAreaId) : this()
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");

            if (sAreaId <= 0)
                throw new ArgumentOutOfRangeException("sAreaId");

            if (id.Length > MaxIdLength)
                id = id.Substring(0, MaxIdLength);

            this.sAreaId = sAreaId;
            this.id = id;
            this.newClient = false;
        }

        /// <summary>
        /// Id and Name stay null and SAreaId zero until they are set, and the first save issues an
        /// INSERT.
        /// </summary>
        public Client()
        {
            newClient = true;
            activity = DateTime.MinValue;
            recordState = ClientRecordState.Current;
            clientMessage = String.Empty;
            clientError = false;
        }

        internal ClientRecordState RecordState
        {
            get { return recordState; }
            set { recordState = value; }
        }

        /// <summary>
        /// Throws unless the mediator is non-null and reports itself opened. Because the statements
        /// are shared, every parameter is set again on each call before it runs.
        /// </summary>
        internal void SaveClient(MPBaseMediator dba)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");

            if (!dba.IsOpened())
                throw new MDSException(CultureStrings.DBNotOpened);

            PrepQuery clientInfoQuery = newClient ? insertClientPrepQuery : updateClientPrepQuery;
            clientInfoQuery.Parameters.SetValue(DBGlobals.MDSCLIENT.ClientName, Name);
            clientInfoQuery.Parameters.SetValue(DBGlobals.MDSCLIENT.ClientSAreaId, SAreaId);
            // Blocked is stored as 1 and unblocked as 0.
            clientInfoQuery.Parameters.SetValue(DBGlobals.MDSCLIENT.ClientState, Blocked ? 1 : 0);
            clientInfoQuery.Parameters.SetValue(DBGlobals.MDSCLIENT.MDSClientId, Id);

            dba.ExecuteNonQuery(clientInfoQuery);

            // Reached only when ExecuteNonQuery returns without throwing, so a failed insert
            // leaves the client new and a retry inserts again.
            if (NewClient == true)
                this.newClient = false;
        }

        private static PrepQuery insertClientPrepQuery;
        private static PrepQuery updateClientPrepQuery;

        /// <summary>
        /// Builds one parameter per field, named after its column, and builds the SQL text from the
        /// same list, so their order matches.
        /// </summary>
        private static PrepQuery GetInsertClient()
        {
            List<string> clientFields = new List<string>();
            clientFields.Add(DBGlobals.MDSCLIENT.ClientName);
            clientFields.Add(DBGlobals.MDSCLIENT.ClientSAreaId);
            clientFields.Add(DBGlobals.MDSCLIENT.ClientState);
            clientFields.Add(DBGlobals.MDSCLIENT.MDSClientId);

            QueryParamCollection parameters = new QueryParamCollection();
            foreach (string fieldName in clientFields)
            {
                parameters.Add(new QueryParam(DBGlobals.MDSCLIENT.TableName, fieldName, fieldName));
            }

            StringBuilder insertQuery = new StringBuilder();
            insertQuery.AppendFormat("INSERT INTO {0} (", DBGlobals.MDSCLIENT.TableName);
            foreach (string fieldName in clientFields)
                insertQuery.AppendFormat("{0}, ", fieldName);
            insertQuery.Remove(insertQuery.Length - 2, 2);
            insertQuery.Append(") VALUES (");

            foreach (string fieldName in clientFields)
                insertQuery.AppendFormat("{0}{1}, ", QueryParam.ParamsPref, fieldName);
            insertQuery.Remove(insertQuery.Length - 2, 2);
            insertQuery.Append(")");

            // Result: INSERT INTO MDSCLIENT (CLIENTNAME, CLIENTSAREAID, CLIENTSTATE, MDSCLIENTID)
            // VALUES ({ParamsPref}CLIENTNAME, ...), after each Remove strips the trailing ", ".
            return new PrepQuery(insertQuery.ToString(), parameters);
        }

        /// <summary>
        /// Each field becomes COLUMN={ParamsPref}COLUMN, and the WHERE clause reuses the
        /// MDSCLIENTID parameter, so the row is found by the current Id value.
        /// </summary>
        private static PrepQuery GetUpdateClient()
        {
            List<string> clientFields = new List<string>();
            clientFields.Add(DBGlobals.MDSCLIENT.ClientName);
            clientFields.Add(DBGlobals.MDSCLIENT.ClientSAreaId);
            clientFields.Add(DBGlobals.MDSCLIENT.ClientState);
            clientFields.Add(DBGlobals.MDSCLIENT.MDSClientId);

            QueryParamCollection parameters = new QueryParamCollection();
            foreach (string fieldName in clientFields)
            {
                parameters.Add(new QueryParam(DBGlobals.MDSCLIENT.TableName, fieldName, fieldName));
            }

            StringBuilder insertQuery = new StringBuilder();
            insertQuery.AppendFormat("UPDATE {0} SET ", DBGlobals.MDSCLIENT.TableName);
            foreach (string fieldName in clientFields)
                insertQuery.AppendFormat("{0}={1}{0}, ", fieldName, QueryParam.ParamsPref);
            insertQuery.Remove(insertQuery.Length - 2, 2);
            insertQuery.AppendFormat(" WHERE {0}={1}{0}",
                DBGlobals.MDSCLIENT.MDSClientId, QueryParam.ParamsPref);

            return new PrepQuery(insertQuery.ToString(), parameters);
        }

        /// <summary>
        /// Rejects null or empty input, truncates it to MaxIdLength and marks the record Changed
        /// even when the value is the same.
        /// </summary>
        public string Id
        {
            get { return id; }
            set
            {
                if (String.IsNullOrEmpty(value))
                    throw new ArgumentNullException("value");

                if (value.Length > MaxIdLength)
                    value = value.Substring(0, MaxIdLength);

                id = value;
                recordState = ClientRecordState.Changed;
            }
        }

        /// <summary>
        /// Zero or negative values throw; any accepted value marks the record Changed.
        /// </summary>
        public int SAreaId
        {
            get { return sAreaId; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");

                sAreaId = value;
                recordState = ClientRecordState.Changed;
            }
        }

        /// <summary>
        /// Unlike the other setters, assigning the current value returns early and leaves
        /// RecordState alone.
        /// </summary>
        public bool Blocked
        {
            get { return blocked; }
            set
            {
                if (value == blocked)
                    return;

                blocked = value;
                recordState = ClientRecordState.Changed;
            }
        }

        public string Name
        {
            get { return name; }
            set 
            {
                if (String.IsNullOrEmpty( value))
                    throw new ArgumentNullException("value");

                name = value;
                recordState = ClientRecordState.Changed;
            }
        }

        /// <summary>
        /// Shows the last activity time through DateTime.ToString, or an empty string while it is
        /// DateTime.MinValue.
        /// </summary>
        public string ClientState
        {
            get
            {
                if (activity == DateTime.MinValue)
                    return String.Empty;
                return activity.ToString();
            }
        }

        public string ClientMessage
        {
            get { return clientMessage; }
            set 
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                clientMessage = value;
            }
        }

        public bool NewClient
        {
            get { return newClient; }

        }

        /// <summary>
        /// Recording activity also clears the SetClientError flag, so an error shows only until the
        /// next activity.
        /// </summary>
        public void SetLastActivity(DateTime time)
        {
            activity = time;
            clientError = false;
        }

        public void SetClientError()
        {
            clientError = true;
        }

        public bool ClientError
        {
            get { return clientError; }
        }
    }
}
