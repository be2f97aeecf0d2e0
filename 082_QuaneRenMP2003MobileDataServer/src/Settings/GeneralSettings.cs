/*
 * Keeps the general server settings, moves them to and from a settings DataTable, and tracks which
 * sale area IDs are in use. The constructor sets default values, and LoadSettings replaces them
 * and also saves a snapshot of the loaded area IDs in originalSAreas. UpdateUpdateNums compares
 * the current ID list with that snapshot and resets the UpdateNum column of the sync directory
 * table when an area has been added, or when the list is exactly the single ID 0. Area ID lists
 * are turned into delimited strings and back by GetUsedSAreasString and ParseUsedSAreasString,
 * which the UsedSAreaIds property and the save and load methods use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.MobileDataServer.Settings {
    /// <summary>
    /// Mobile data server settings
    /// </summary>
    public sealed class GeneralSettings : BaseSettings {
        #region Class members
        string systemTitle;
        /// <summary>
        /// Gets and sets system title
        /// </summary>
        public string SystemTitle {
            get { return systemTitle; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                if (systemTitle == value) {
                    return;
                }
                systemTitle = value;
            }
        }

        int systemId;
        /// <summary>
        /// Filled by LoadSettings with the area IDs as they were loaded. UpdateUpdateNums compares
        /// the current IDs against this list and fails if it is empty.
        /// </summary>
        List<int> originalSAreas;
        /// <summary>
        /// Holds the area IDs in use. A list holding only 0 is the form both the constructor and
        /// the parser give when 0 is present.
        /// </summary>
        List<int> usedSAreaIds;
        /// <summary>
        /// Gets the collection of used saales areas
        /// </summary>
        /// <returns>An Object that allow to read the data</returns>
        public ReadOnlyCollection<int> GetUsedSAreaIds()
        {
            // The wrapper is read-only, but it still reflects later changes to the list, for
            // example when UsedSAreaIds is set.
            return new ReadOnlyCollection<int>(usedSAreaIds);
        }

        /// <summary>
        /// Gets and sets internal system number
        /// </summary>
        public int SystemId {
            get { return systemId; }
            set {
                if (systemId < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (systemId == value) {
                    return;
                }
                systemId = value;
            }
        }

        /// <summary>
        /// Gets and sets used sale areas IDs. Must be delimited with '-'
        /// </summary>
        public String UsedSAreaIds {
            get {
                return GetUsedSAreasString(usedSAreaIds);
            }
            set {
                // The string is parsed into the existing list, which is replaced only after the
                // whole string parses. A bad string throws MDSException and leaves the list as it
                // was.
                ParseUsedSAreasString(value, usedSAreaIds);
            }
        }

        int startupDelay;
        /// <summary>
        /// Gets and sets delay before first connection
        /// </summary>
        public int StartupDelay {
            get { return startupDelay; }
            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value == startupDelay) {
                    return;
                }
                startupDelay = value;
            }
        }

        string lockPassword;
        /// <summary>
        /// Gets and sets admin password
        /// </summary>
        public string LockPassword {
            get { return lockPassword; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                if (value == lockPassword) {
                    return;
                }
                lockPassword = value;
            }
        }

        int logMaxSize;
        /// <summary>
        /// Gets and sets maximum size of logfile
        /// </summary>
        public int LogMaxSize {
            get { return logMaxSize; }
            set {
                if (value <= 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value == logMaxSize) {
                    return;
                }
                logMaxSize = value;
            }
        }
        #endregion  

        #region Constructors
        /// <summary>
        /// Internal constructor
        /// </summary>
        internal GeneralSettings() {
            // These defaults remain unless LoadSettings or the setters replace them. The ID list
            // starts out as the single 0.
            systemTitle = AppInfo.GetAppName(MDSSettings.SystemType);
            systemId = 3000;
            usedSAreaIds = new List<int>();
            originalSAreas = new List<int>();
            usedSAreaIds.Add(0);
            startupDelay = 0;
            lockPassword = "admin";
            logMaxSize = 10;
        }
        #endregion

        static PrepQuery updateDataSyncDirs;

        #region Constructor
        static GeneralSettings() {
            updateDataSyncDirs = GetUpdateDataSyncDirs();
        }
        #endregion

        #region Internal members
        static PrepQuery GetUpdateDataSyncDirs() {
            QueryParamCollection par = new QueryParamCollection();
            // The only parameter is the directory name; the UPDATE sets UpdateNum to the constant
            // 0.
            par.Add(new QueryParam(SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.DirName, SyncConst.DataSyncDirs.DirName));

            StringBuilder str = new StringBuilder();
            str.AppendFormat("UPDATE {0} SET ", SyncConst.DataSyncDirs.TableName);
            str.AppendFormat("{0}=0 ", SyncConst.DataSyncDirs.UpdateNum);
            str.AppendFormat("WHERE {0}={1}{0}", SyncConst.DataSyncDirs.DirName, QueryParam.ParamsPref);
            return new PrepQuery(str.ToString(), par);
        }
        /// <summary>
        /// Update directories table
        /// </summary>
        void UpdateDataSyncDirs(MPBaseMediator dba) {
            // The directory names are the keys of the hashtable from DBConst.GetSAreaQueries. If
            // it returns null, nothing is updated.
            Hashtable dirs = DBConst.GetSAreaQueries();
            if (dirs == null) {
                return;
            }
            foreach (String dirName in dirs.Keys) {
                updateDataSyncDirs.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, dirName);
                dba.ExecuteNonQuery(updateDataSyncDirs);
            }
        }

        /// <summary>
        /// Save settings to DB
        /// </summary>
        internal override void SaveSettings(DataTable dt, SettingsGroup group) {
            SetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.SystemTitleKey, systemTitle);
            SetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.SystemIdKey, systemId.ToString());
            SetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.UsedSAreaIdsKey, GetUsedSAreasString(usedSAreaIds));
            SetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.StartupDelayKey, startupDelay.ToString());
            SetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.LockPasswordKey, lockPassword);
            SetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.LogMaxSizeKey, logMaxSize.ToString());
            // Besides the table row, the startup delay is also written to the file settings under
            // DBConst.waitBeforeConnect.
            FileSettings.SetParameter(DBConst.waitBeforeConnect, StartupDelay);
        }

        /// <summary>
        /// Load settings from DB
        /// </summary>
        internal override void LoadSettings(DataTable dt, SettingsGroup group) {
            // The title and the password are read straight into their fields, so the setters' null
            // checks do not apply here.
            systemTitle = GetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.SystemTitleKey);
            try {
                systemId = Int32.Parse(GetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.SystemIdKey));
                startupDelay = Int32.Parse(GetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.StartupDelayKey));
                logMaxSize = Int32.Parse(GetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.LogMaxSizeKey));
            } catch (Exception exc) {
                Log.Write(exc, MPLogInfoHolder.GetLogInfo(Globals.LogEventCodes.PDTServer.General));
                throw new MDSException(CultureStrings.ConfigTableMalformed, exc);
            }
            // Parsed after the numeric values, so a bad area string fails with SAreaParseFailed
            // instead of ConfigTableMalformed.
            ParseUsedSAreasString(GetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.UsedSAreaIdsKey), usedSAreaIds);
            // The loaded IDs are added to the snapshot, which UpdateUpdateNums later compares
            // against.
            originalSAreas.AddRange(usedSAreaIds);
            lockPassword = GetValue(dt, (Int32)group, (Int32)GeneralSettingsKey.LockPasswordKey);
        }

        /// <summary>
        /// Updates directories table.
        /// </summary>
        /// <param name="dba">MPBaseMediator class instance</param>
        internal void UpdateUpdateNums(MPBaseMediator dba) {
            if (dba == null) {
                throw new ArgumentNullException("dba");
            }

            if (!dba.IsOpened()) {
                throw new MDSException(CultureStrings.DBNotOpened);
            }

            // An empty snapshot means no area IDs were loaded, and the update is refused.
            if (originalSAreas.Count == 0) {
                throw new MDSException(CultureStrings.DataSyncUpdateFailed);
            }


            // A list that is exactly the single 0 always resets the directories, even if it has
            // not changed since loading.
            if (usedSAreaIds.Count == 1 && usedSAreaIds[0] == 0) {
                UpdateDataSyncDirs(dba);
                return;
            }
            // Resets the directories on the first ID that was not loaded. Removing IDs alone does
            // nothing: with a snapshot of 2 and 5, the list 2 causes no update, but the list 2 and
            // 7 does.
            foreach (int i in usedSAreaIds) {
                if (!originalSAreas.Contains(i)) {
                    UpdateDataSyncDirs(dba);
                    return;
                }
            }
        }
        #endregion
        /// <summary>
        /// Gets sale areas IDs from array as string
        /// </summary>
        /// <param name="usedSAreaIds">Source array</param>
        /// <returns>String presentation</returns>
        public static String GetUsedSAreasString(List<int> usedSAreaIds) {
            if (usedSAreaIds == null) {
                throw new ArgumentNullException("usedSAraIds");
            }

            // An empty list is written as "0", the same as a list holding only 0.
            if (usedSAreaIds.Count == 0) {
                return 0.ToString();
            }

            StringBuilder tmpStr = new StringBuilder();
            foreach (int sAreaId in usedSAreaIds) {
                // Each ID is followed by the delimiter, and the last delimiter character is then
                // removed, so the list 4 and 7 becomes 4, then the delimiter, then 7.
                tmpStr.AppendFormat("{0}{1}",
                    sAreaId, DBConst.SAreaDelimiter);
            }
            tmpStr.Remove(tmpStr.Length - 1, 1);

            return tmpStr.ToString();
        }

        /// <summary>
        /// Parse string representation and saves IDs into array
        /// </summary>
        /// <param name="str">String</param>
        /// <param name="usedSAreaIds">Destination array</param>
        public static void ParseUsedSAreasString(String str, List<int> usedSAreaIds) {
            if (usedSAreaIds == null) {
                throw new ArgumentNullException("usedSAreaIds");
            }

            // A null or empty string throws here, before the try block, so it is not wrapped as
            // MDSException.
            if (String.IsNullOrEmpty(str)) {
                throw new ArgumentNullException("str");
            }

            List<int> tmpList = new List<int>();
            try {
                int newId;
                foreach (string sAreaIdStr in str.Split(DBConst.SAreaDelimiter)) {
                    // Empty parts, from doubled or trailing delimiters, are skipped.
                    if (!String.IsNullOrEmpty(sAreaIdStr)) {                        
                        try {
                            newId = Int32.Parse(sAreaIdStr);
                        } catch (Exception exc) {
                            Log.Write(exc, MPLogInfoHolder.GetLogInfo(Globals.LogEventCodes.PDTServer.General));
                            throw new MDSException(CultureStrings.SAreaParseFailed, exc);
                        }
                        // A 0 anywhere throws away the IDs parsed before it and ends parsing, so
                        // the parts 3, 0 and 5 give just the single 0.
                        if (newId == 0) {
                            tmpList.Clear();
                            tmpList.Add(newId);
                            break;
                        } else {
                            tmpList.Add(newId);
                        }
                    }
                }
                // The destination list is changed only after every part has parsed.
                usedSAreaIds.Clear();
                usedSAreaIds.AddRange(tmpList);
            } catch (Exception exc) {
                Log.Write(exc, MPLogInfoHolder.GetLogInfo(Globals.LogEventCodes.PDTServer.General));
                throw new MDSException(CultureStrings.SAreaParseFailed, exc);
            }
        }

        /// <summary>
        /// Gets database log parameters <see cref="MPLogInfo"/>
        /// </summary>
        public MPLogInfo GetDBLogParameters() {
            // Only the system ID and the system type come from the settings; the area, cashier and
            // event code are set to 0.
            MPLogInfo mpLogInfo = new MPLogInfo();
            mpLogInfo.SystemID = SystemId;
            mpLogInfo.SAreaID = 0;
            mpLogInfo.CashierID = 0;
            mpLogInfo.EventCode = 0;
            mpLogInfo.SysType = MDSSettings.SystemType;
            return mpLogInfo;
        }
    }
}
