/*
 * Loads, checks and saves the synchronization settings of one data pump profile, one database row
 * per setting key. The constructor reads the profile title and then each DataPumpSyncSettingsKeys
 * value through static prepared queries, adding a missing DataQuantBinary row when needed. The int
 * indexer is the single gate for reading and writing values; CheckKeyValue validates each value,
 * and the correctionNeeded flag decides whether the three time values are divided or multiplied by
 * 1000. SaveSettings writes all keys back, but only for profile 0, the only case UserProfile
 * reports as true.
 */
using System;
using System.Text;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using SyncCFG = QuaneRen.MP2003.Globals.SyncConst.DataPumpConfig;
using PumpProfileCFG = QuaneRen.MP2003.Globals.SyncConst.PumpProfile;

namespace QuaneRen.MP2003.MobileDataServer.Settings {
    /// <summary>
    /// Data colletions class for data synchronization settings
    /// </summary>
    public sealed class DataPumpSynchronizationSettings {
        /// <summary>
        /// Stays 0 until the constructor finishes, so while loading, UserProfile is true and the
        /// indexer setter accepts the values.
        /// </summary>
        int profileID;
        string profileTitle;
        /// <summary>
        /// Max data packet size
        /// </summary>
         int dataQuant;
        /// <summary>
        /// Max data binary packet size
        /// </summary>
        int dataQuantBinary;
         /// <summary>
        /// Ping period
        /// </summary>
        int pingTime;
        /// <summary>
        /// Max session wait time
        /// </summary>
        int replyTimeout;
        /// <summary>
        /// Error handle waiting period
        /// </summary>
        int errorBlockingTime;
        /// <summary>
        /// Reconnect attempts
        /// </summary>
        int numReconnect;
        /// <summary>
        /// Packet IDs delay count
        /// </summary>
        int packetsInterval;
        /// <summary>
        /// Max packets per session
        /// </summary>
        int dirMaxPackets;
        
        /// <summary>
        /// These three queries are built once per type and shared by all instances; every call sets
        /// their parameters just before the query runs.
        /// </summary>
        static PrepQuery profileTitleByIdPrepQuery;
        static PrepQuery profileSettingsByIdPrepQuery;
        static PrepQuery updateProfileSettingsPrepQuery;

        /// <summary>
        /// While false, the indexer passes the time values through unchanged; while true, it
        /// converts between the stored value and a value 1000 times smaller.
        /// </summary>
        bool correctionNeeded;

        #region Constructor
        static DataPumpSynchronizationSettings() {
            profileTitleByIdPrepQuery = GetProfileTitleByIdPrepQuery();
            profileSettingsByIdPrepQuery = GetProfileSettingsByIdPrepQuery();
            updateProfileSettingsPrepQuery = GetUpdateProfileSettingsPrepQuery();
        }
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="dba">MPBaseMediator class instance</param>
        /// <param name="groupId">Data profile ID</param>
        internal DataPumpSynchronizationSettings(MPBaseMediator dba, int groupId) {
            // The database must be open before anything is read.
            if(dba == null) {
                throw new ArgumentNullException("dba");
            }

            if(!dba.IsOpened()) {
                throw new MDSException(CultureStrings.DBNotOpened);
            }

            // The title query runs twice. A null result means the profile row does not exist, so
            // loading stops with ConfigTableMalformed.
            profileTitleByIdPrepQuery.Parameters.SetValue(PumpProfileCFG.ProfileID, groupId);
            if(dba.GetScalar(profileTitleByIdPrepQuery) == null) {
                throw new MDSException(CultureStrings.ConfigTableMalformed);
            }
            profileTitle = dba.GetScalar(profileTitleByIdPrepQuery).ToString();

            profileSettingsByIdPrepQuery.Parameters.SetValue(SyncCFG.ProfileID, groupId);
            // Kept false while loading, so the three time values are stored exactly as they are in
            // the table, with no multiplying by 1000.
            correctionNeeded = false;
            bool needAddBinary = false;
            // Loops over every member of the enum, so each new key needs a row in the table and a
            // case in GetStringKey, the indexer and GetKeyDescription.
            foreach(DataPumpSyncSettingsKeys keyToBeLoaded in Enum.GetValues(typeof(DataPumpSyncSettingsKeys))) {
                profileSettingsByIdPrepQuery.Parameters.SetValue(SyncCFG.Key, GetStringKey(keyToBeLoaded));
                object value = dba.GetScalar(profileSettingsByIdPrepQuery);
                if(value == null) {
                    // Only a missing DataQuantBinary row is allowed. It is added after the loop,
                    // once dataQuant has already been loaded.
                    if(keyToBeLoaded == DataPumpSyncSettingsKeys.DataQuantBinary) {
                        needAddBinary = true;
                        continue;
                    } else {
                        throw new MDSException(CultureStrings.ConfigTableMalformed);
                    }
                }
                try {
                    // The indexer setter runs CheckKeyValue, so an out of range stored value also
                    // stops loading with MDSException.
                    this[keyToBeLoaded] = int.Parse(value.ToString());
                } catch(FormatException exc) {
                    Log.Write(exc, Globals.MPLogInfoHolder.GetLogInfo(Globals.LogEventCodes.PDTServer.General));
                    throw new MDSException(exc.Message, exc);
                }
            }
            // Runs while correctionNeeded is still false and profileID is still 0, so the indexer
            // call inside it is allowed.
            if(needAddBinary) {
                AddDataQuantBinary(dba, groupId);
            }
            // Set once loading is done: the indexer refuses changes to a system profile, not its loading.
            profileID = groupId;
            // From here on, a stored PingTime of 30000 reads through the indexer as 30, and
            // setting it to 45 stores 45000.
            correctionNeeded = true;
        }

        /// <summary>
        /// Inserts a DataQuantBinary row for the profile, taking its value from the already loaded
        /// dataQuant. If no row is inserted, dataQuantBinary keeps its default of 0.
        /// </summary>
        private void AddDataQuantBinary(MPBaseMediator dba, int groupId) {
            // The values are placed into the SQL text directly instead of through query
            // parameters; the columns are named, so the table's column order does not matter.
            String add = String.Format("INSERT INTO {0} ({1}, {2}, {3}) VALUES('{4}', {5}, {6})",
                SyncCFG.TableName, SyncCFG.Key, SyncCFG.ProfileID, SyncCFG.Value, SyncCFG.DataQuantBinary, groupId, dataQuant);
            int res = dba.ExecuteNonQuery(add);
            if(res == 0) {
                return;
            }
            try {
                this[DataPumpSyncSettingsKeys.DataQuantBinary] = dataQuant;
            } catch(FormatException exc) {
                Log.Write(exc, Globals.MPLogInfoHolder.GetLogInfo(Globals.LogEventCodes.PDTServer.General));
                throw new MDSException(exc.Message, exc);
            }
        }

        /// <summary>
        /// The UPDATE changes Value for one Key and ProfileID pair. It has no fallback when no row
        /// matches that pair.
        /// </summary>
        private static PrepQuery GetUpdateProfileSettingsPrepQuery() {
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(SyncCFG.TableName, SyncCFG.Key, SyncCFG.Key));
            parameters.Add(new QueryParam(SyncCFG.TableName, SyncCFG.ProfileID, SyncCFG.ProfileID));
            parameters.Add(new QueryParam(SyncCFG.TableName, SyncCFG.Value, SyncCFG.Value));

            StringBuilder str = new StringBuilder();
            str.AppendFormat("UPDATE {0} ", SyncCFG.TableName);
            str.AppendFormat("SET {0}={1}{0} ", SyncCFG.Value, QueryParam.ParamsPref);
            str.AppendFormat("WHERE {0}={1}{0} ", SyncCFG.Key, QueryParam.ParamsPref);
            str.AppendFormat("AND {0}={1}{0}", SyncCFG.ProfileID, QueryParam.ParamsPref);
            return new PrepQuery(str.ToString(), parameters);
        }

        /// <summary>
        /// Returns the Value column for one Key and ProfileID pair. GetScalar gives null when no
        /// row matches, and the constructor checks for that.
        /// </summary>
        private static PrepQuery GetProfileSettingsByIdPrepQuery() {
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(SyncCFG.TableName, SyncCFG.Key, SyncCFG.Key));
            parameters.Add(new QueryParam(SyncCFG.TableName, SyncCFG.ProfileID, SyncCFG.ProfileID));

            StringBuilder str = new StringBuilder();
            str.AppendFormat("SELECT {0} ", SyncCFG.Value);
            str.AppendFormat("FROM {0} ", SyncCFG.TableName);
            str.AppendFormat("WHERE {0}={1}{0} ", SyncCFG.Key, QueryParam.ParamsPref);
            str.AppendFormat("AND {0}={1}{0}", SyncCFG.ProfileID, QueryParam.ParamsPref);
            return new PrepQuery(str.ToString(), parameters);
        }

        private static PrepQuery GetProfileTitleByIdPrepQuery() {
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(PumpProfileCFG.TableName, PumpProfileCFG.ProfileID, PumpProfileCFG.ProfileID));

            StringBuilder str = new StringBuilder();
            str.AppendFormat("SELECT {0} ", PumpProfileCFG.ProfileName);
            str.AppendFormat("FROM {0}", PumpProfileCFG.TableName);
            str.AppendFormat(" WHERE {0}={1}{0}", PumpProfileCFG.ProfileID, QueryParam.ParamsPref);
            return new PrepQuery(str.ToString(), parameters);
        }

        /// <summary>
        /// Maps each enum key to the key text stored in the settings table. A key with no case here
        /// throws NotImplementedException.
        /// </summary>
        private static string GetStringKey(DataPumpSyncSettingsKeys key) {
            switch(key) {
                case DataPumpSyncSettingsKeys.DataQuant:
                    return SyncCFG.DataQuant;
                case DataPumpSyncSettingsKeys.DataQuantBinary:
                    return SyncCFG.DataQuantBinary;
                case DataPumpSyncSettingsKeys.PingTime:
                    return SyncCFG.PingTime;
                case DataPumpSyncSettingsKeys.ReplyTimeout:
                    return SyncCFG.ReplyTimeout;
                case DataPumpSyncSettingsKeys.ErrorBlockingTime:
                    return SyncCFG.ErrorBlockingTime;
                case DataPumpSyncSettingsKeys.NumReconnect:
                    return SyncCFG.NumReconnect;
                case DataPumpSyncSettingsKeys.PacketsInterval:
                    return SyncCFG.PacketsInterval;
                case DataPumpSyncSettingsKeys.DirMaxPackets:
                    return SyncCFG.DirMaxPackets;
                default:
                    throw new NotImplementedException();
            }
        }
#endregion

        #region Internal functions
        /// <summary>
        /// Save settings to DB from profiles dictionary
        /// </summary>
        internal void SaveSettings(MPBaseMediator dba) {
            if (dba == null) {
                throw new ArgumentNullException("dba");
            }

            // Only the profile with ID 0 may be saved; any other profile stops here before any row
            // is changed.
            if (!UserProfile) {
                throw new MDSException(CultureStrings.SystemProfileSaveNotAllowed);
            }
            updateProfileSettingsPrepQuery.Parameters.SetValue(SyncCFG.ProfileID, ProfileID);
            // Cleared so the indexer returns the raw stored time values, which are written back
            // unchanged. If an update throws, the flag is not set back to true.
            correctionNeeded = false;
            foreach (DataPumpSyncSettingsKeys key in Enum.GetValues(typeof(DataPumpSyncSettingsKeys))) {
                updateProfileSettingsPrepQuery.Parameters.SetValue(SyncCFG.Key, GetStringKey(key));
                updateProfileSettingsPrepQuery.Parameters.SetValue(SyncCFG.Value, this[key]);
                dba.ExecuteNonQuery(updateProfileSettingsPrepQuery);
            }
            correctionNeeded = true;

        }
        #endregion

        #region Public members
        /// <summary>
        /// Gets the value indicating the profile usage
        /// </summary>
         public bool UserProfile {
            // True only when profileID is 0. After the constructor finishes, that holds only for
            // an object loaded with groupId 0.
            get { return profileID == 0; }
        }
         /// <summary>
         /// Gets and sets the settings value associated with given key
         /// </summary>
         public int this[DataPumpSyncSettingsKeys key] {
             // The time keys use integer division when correctionNeeded is true, so a stored value
             // of 1500 reads as 1.
             get {
                 switch (key) {
                     case DataPumpSyncSettingsKeys.DataQuant:
                         return dataQuant;
                     case DataPumpSyncSettingsKeys.DataQuantBinary:
                         return dataQuantBinary;
                     case DataPumpSyncSettingsKeys.PingTime:
                         if (correctionNeeded) {
                             return (pingTime / 1000);
                         } else {
                             return pingTime;
                         }
                     case DataPumpSyncSettingsKeys.ReplyTimeout:
                         if (correctionNeeded) {
                             return (replyTimeout / 1000);
                         } else {
                             return replyTimeout;
                         }
                     case DataPumpSyncSettingsKeys.ErrorBlockingTime:
                         if (correctionNeeded) {
                             return (errorBlockingTime / 1000);
                         } else {
                             return errorBlockingTime;
                         }
                     case DataPumpSyncSettingsKeys.NumReconnect:
                         return numReconnect;
                     case DataPumpSyncSettingsKeys.PacketsInterval:
                         return packetsInterval;
                     case DataPumpSyncSettingsKeys.DirMaxPackets:
                         return dirMaxPackets;
                     default:
                         throw new NotImplementedException();
                 }                 
             }
             set {
                 // Refused for any profile other than ID 0. The constructor can still fill values
                 // because profileID is assigned only after loading.
                 if (!UserProfile) {
                     throw new MDSException(CultureStrings.SystemProfileChangeNotAllowed);
                 }
                 // Validates the value as passed in, before any multiplying by 1000, so a time
                 // value of 0 is rejected whatever the correctionNeeded flag is.
                 CheckKeyValue(key, value);
                 switch (key) {
                     case DataPumpSyncSettingsKeys.DataQuant:
                         dataQuant = value;
                         break;
                     case DataPumpSyncSettingsKeys.DataQuantBinary:
                         dataQuantBinary = value;
                         break;
                     case DataPumpSyncSettingsKeys.PingTime:
                         // With the flag on, a value of 5 is stored as 5000.
                         if (correctionNeeded) {
                             pingTime = value * 1000;
                         } else {
                             pingTime = value;
                         }
                         break;
                     case DataPumpSyncSettingsKeys.ReplyTimeout:
                         if (correctionNeeded) {
                             replyTimeout = value * 1000;
                         } else {
                             replyTimeout = value;
                         }
                         break;
                     case DataPumpSyncSettingsKeys.ErrorBlockingTime:
                         if (correctionNeeded) {
                             errorBlockingTime = value * 1000;
                         } else {
                             errorBlockingTime = value;
                         }
                         break;
                     case DataPumpSyncSettingsKeys.NumReconnect:
                         numReconnect = value;
                         break;
                     case DataPumpSyncSettingsKeys.PacketsInterval:
                         packetsInterval = value;
                         break;
                     case DataPumpSyncSettingsKeys.DirMaxPackets:
                         dirMaxPackets = value;
                         break;
                     default:
                         throw new NotImplementedException();
                 }
             }
         }
        /// <summary>
        /// Gets corresponding group ID
        /// </summary>
        public int ProfileID {
            get { return profileID; }
        }
        /// <summary>
        /// Gets corresponding group title
        /// </summary>
        public string ProfileTitle {
            get { return profileTitle; }
        }
        /// <summary>
        /// Rise correction time factor
        /// </summary>
        public bool CorrectionNeeded {
            // Public access to the conversion flag. Turning it off makes the indexer read and
            // write the three time values raw.
            get {
                return correctionNeeded;
            }
            set {
                correctionNeeded = value;
            }
        }

        /// <summary>
        /// Gets settings key description
        /// </summary>
        /// <param name="key">Settings key</param>
        public static string GetKeyDescription(DataPumpSyncSettingsKeys key) {
            // Returns the localized display name for a key. CheckKeyValue puts this name into its
            // error messages.
            switch (key) {
                case DataPumpSyncSettingsKeys.DataQuant:
                    return CultureStrings.DataQuantParamName;
                case DataPumpSyncSettingsKeys.DataQuantBinary:
                    return CultureStrings.DataQuantBinaryParamName;
                case DataPumpSyncSettingsKeys.PingTime:
                    return CultureStrings.PingParamName;
                case DataPumpSyncSettingsKeys.ReplyTimeout:
                    return CultureStrings.ReplyTimeoutParamName;
                case DataPumpSyncSettingsKeys.ErrorBlockingTime:
                    return CultureStrings.SrvErrorBlockingTimeParamName;
                case DataPumpSyncSettingsKeys.NumReconnect:
                    return CultureStrings.NumReconnectParamName;
                case DataPumpSyncSettingsKeys.PacketsInterval:
                    return CultureStrings.PacketsIntervalParamName;
                case DataPumpSyncSettingsKeys.DirMaxPackets:
                    return CultureStrings.DirMaxPacketsParamName;
                default:
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Сheck settings key value  
        /// </summary>
        /// <param name="key">Settings key</param>
        /// <param name="value">Ke Value</param>
        public static void CheckKeyValue(DataPumpSyncSettingsKeys key, int value) {
            // PacketsInterval, DirMaxPackets and DataQuantBinary accept 0 and reject only negative
            // values. Every other key must be at least 1.
            if (key == DataPumpSyncSettingsKeys.PacketsInterval ||
                key == DataPumpSyncSettingsKeys.DirMaxPackets ||
                key == DataPumpSyncSettingsKeys.DataQuantBinary) {
                if (value < 0) {
                    throw new MDSException(string.Format(CultureStrings.ValueMustBePositive2, GetKeyDescription(key)));
                }
            } else {
                if (value <= 0) {
                    throw new MDSException(string.Format(CultureStrings.ValueMustBeMoreThanOne, GetKeyDescription(key)));
                }
            }
        }
        #endregion
    }
}
