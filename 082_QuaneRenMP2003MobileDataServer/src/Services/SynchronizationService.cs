/*
 * Runs the data-pump synchronization client for this server and couples it to plugin import/export
 * and licence accounting. Start builds a settings table, including licence connection counts,
 * subscribes three client events and runs the client, and Stop undoes the subscriptions. Between
 * synchronization cycles, EndCycle runs every installed import/export plugin on a pool thread, and
 * StartCycleRequest cancels a new cycle while that flag says an import is running. Licence counts
 * come from the client count set by the caller plus what active plugins require. A caller can poll
 * CheckLicenceUpdate and push recalculated counts with UpdateLicence or SetClientCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using QuaneRen.Globals;
using QuaneRen.Licensing;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Settings;
using QuaneRen.MP2003.MobileDataServer.Settings.Plugins;
using QuaneRen.MP2003.SyncService;
using QuaneRen.MP2003.SyncService.DataPump;
using QuaneRen.MP2003.SyncService.DataSyncClient;

namespace QuaneRen.MP2003.MobileDataServer.Services
{
    internal sealed class SynchronizationService
    {
        MPDataServerClient dataSyncClient;
        /// <summary>
        /// Shared by the import routine and all three event handlers, so flag reads, import runs
        /// and licence switching are serialized against each other.
        /// </summary>
        object lockIsImportRunning;
        bool isImportRunning;

        DataBaseSettings dbSettings;
        DataPumpSynchronizationSettings pumpSyncSettings;
        string systemTitle;
        string dsLocation;
        string usedSAreas;
        bool isSynchLockRealisation;
        bool isSynchLockNewData;

        ReadOnlyCollection<Plugin> installedIEPlugins;
        ReadOnlyCollection<Plugin> installedPlugins;

        /// <summary>
        /// Station count seen at the previous check; CheckLicenceUpdate compares against it and
        /// then replaces it.
        /// </summary>
        int lastConnectionCount;

        /// <summary>
        /// Written by Start and SetClientCount; read when building the licence table under
        /// lockLicenceUpdate.
        /// </summary>
        int clientCount;

        /// <summary>
        /// Guards clientCount while the licence table is assembled.
        /// </summary>
        object lockLicenceUpdate;

        /// <summary>
        /// Null or empty values among the listed parameters throw ArgumentNullException before any
        /// field is assigned.
        /// </summary>
        internal SynchronizationService(SynchronizationServiceParameters parameters)
        {
            #region Check settings
            if (parameters.DBSettings == null)
                throw new ArgumentNullException("DBSettings");

            if (parameters.PumpSyncSettings == null)
                throw new ArgumentNullException("PumpSyncSettings");

            if (String.IsNullOrEmpty(parameters.SystemTitle))
                throw new ArgumentNullException("SytemTitle");

            if (String.IsNullOrEmpty(parameters.DSLocation))
                throw new ArgumentNullException("DSLocation");

            if (String.IsNullOrEmpty(parameters.UsedSAreas))
                throw new ArgumentNullException("UsedSAreas");

            if (parameters.InstalledIEPlugins == null)
                throw new ArgumentNullException("InstalledIEPlugins");
            #endregion

            dataSyncClient = new MPDataServerClient();
            lockIsImportRunning = new Object();
            isImportRunning = false;

            this.dbSettings = parameters.DBSettings;
            this.pumpSyncSettings = parameters.PumpSyncSettings;
            this.systemTitle = parameters.SystemTitle;
            this.dsLocation = parameters.DSLocation;
            this.usedSAreas = parameters.UsedSAreas;
            this.installedIEPlugins = parameters.InstalledIEPlugins;
            this.installedPlugins = parameters.InstalledPlugins;
            this.isSynchLockRealisation = parameters.IsLockSynchRealization;
            this.isSynchLockNewData = parameters.IsLockSynchNewData;

            lockLicenceUpdate = new Object();
        }

        /// <summary>
        /// Maps the pump settings onto DBConst keys for the client, adds fixed flags and role
        /// values, and includes licence counts computed at call time.
        /// </summary>
        private Hashtable GetSynchronizationSettingsHashtable()
        {
            Hashtable h = new Hashtable();

            // Cleared here each time the table is built.
            pumpSyncSettings.CorrectionNeeded = false;

            h[DBConst.PumpPingTime] = pumpSyncSettings[DataPumpSyncSettingsKeys.PingTime];
            h[DBConst.PacketSize] = pumpSyncSettings[DataPumpSyncSettingsKeys.DataQuant];
            h[DBConst.BinaryPacketSize] = pumpSyncSettings[DataPumpSyncSettingsKeys.DataQuantBinary];
            h[DBConst.PumpErrorTime] = pumpSyncSettings[DataPumpSyncSettingsKeys.ErrorBlockingTime];
            h[DBConst.SystemName] = this.systemTitle;
            h[DBConst.PumpReplyTimeout] = pumpSyncSettings[DataPumpSyncSettingsKeys.ReplyTimeout];
            h[DBConst.PumpServerLocation] = dsLocation;
            h[DBConst.SalesArea] = usedSAreas;
            h[DBConst.PumpNumReconnect] = pumpSyncSettings[DataPumpSyncSettingsKeys.NumReconnect];
            h[DBConst.PumpPacketsInterval] = pumpSyncSettings[DataPumpSyncSettingsKeys.PacketsInterval];
            h[DBConst.PumpDirMaxPackets] = pumpSyncSettings[DataPumpSyncSettingsKeys.DirMaxPackets];
            h[DBConst.PumpSendOnlySales] = false;
            h[DBConst.PumpIsScheduled] = false;
            h[DBConst.RoleType] = RoleType.SaveExchange;
            h[DBConst.SystemType] = MDSSettings.SystemType;
            h[DBConst.PumpCycleSrvDisconnect] = false;
            h[DBConst.UseSAreaMgr] = false;
            h[DBConst.PumpLicConnections] = GetLicConnections();
            h[DBConst.PumpSysLogSendType] = SysLogSendType.All;

            h[DBConst.IsSyncLockRealization] = isSynchLockRealisation;
            h[DBConst.IsSyncLockNewData] = isSynchLockNewData;
            return h;
        }

        /// <summary>
        /// Builds module-to-count pairs starting from the cash desk client count. For example, with
        /// clientCount 5 and active plugins requiring 2 more under that same module key, the entry
        /// becomes 7.
        /// </summary>
        private Dictionary<int, int> GetLicConnections()
        {
            lock (lockLicenceUpdate)
            {
                Dictionary<int, int> result = new Dictionary<int, int>();
                result[(int)MPLicModules.CashDeskClient] = this.clientCount;

                foreach (Plugin item in installedPlugins)
                {
                    // Any number of matching active plugins still sets the scale emulator entry to
                    // exactly 1.
                    if ((item.IsActive) && (item.PluginId == "SST_SCO_PROXY_SERVISE"))
                    {
                        result[(int)MPLicModules.CashDeskScaleEmulator] = 1;
                    }
                }

                // Plugin requirements are added to existing entries rather than replacing them.
                Hashtable pluginsEntity = FillPluginLicTable();
                foreach (DictionaryEntry entry in pluginsEntity)
                {
                    int key = Convert.ToInt32(entry.Key);
                    int value = Convert.ToInt32(entry.Value);
                    if (result.ContainsKey(key))
                    {
                        result[key] = Convert.ToInt32(result[key]) + value;
                    }
                    else
                    {
                        result[key] = value;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Opens a fresh database mediator from the current database settings, counts stations
        /// whose type matches the MDSProxy and Manageable flags, and closes the mediator in finally
        /// even when counting throws.
        /// </summary>
        private int GetCurrentClientCount()
        {
            MPBaseMediator baseMediator = new MPBaseMediator();
            baseMediator.Open(dbSettings.GetHashtable(), true, false);
            try
            {
                return License.ActivityService.GetStationsCount(baseMediator, SystemType.MDSProxy | SystemType.Manageable);
            }
            finally
            {
                baseMediator.Close();
            }
        }

        private delegate void ImportExportDelegate();
        
        /// <summary>
        /// Holds lockIsImportRunning for the whole run, so licence updates and cycle-start checks
        /// wait until every plugin action has finished.
        /// </summary>
        private void ImportExportData()
        {
            lock (lockIsImportRunning)
            {
                try
                {
                    this.isImportRunning = true;

                    foreach (Plugin item in installedIEPlugins)
                    {
                        // A failing plugin is only logged, so the remaining plugins still run.
                        try
                        {
                        item.ExecuteIEAction();
                    }
                        catch (Exception e)
                        {
                            Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Err));
                        }
                    }
                }
                finally
                {
                    this.isImportRunning = false;
                }
            }
        }

        /// <summary>
        /// The lock is held only while the import is queued; the work itself runs on a thread-pool
        /// thread through BeginInvoke.
        /// </summary>
        private void dataSyncClient_EndCycle(object sender, EndCycleEventArgs args)
        {
            lock (this.lockIsImportRunning)
            {
                ImportExportDelegate del = new ImportExportDelegate(ImportExportData);
                del.BeginInvoke(delegate(IAsyncResult ar)
                {
                    // EndInvoke completes the asynchronous call, which BeginInvoke requires.
                    del.EndInvoke(ar);

                }, null);
            }
        }

        /// <summary>
        /// Reads the flag under the same lock the import uses; when the flag is set the cycle is
        /// cancelled and InCycle is left as is, otherwise InCycle is set to true.
        /// </summary>
        private void dataSyncClient_StartCycleRequest(object sender, StartCycleRequestEventArgs args)
        {
            lock (this.lockIsImportRunning)
            {
                args.Cancel = isImportRunning;
                if (!isImportRunning)
                {
                    dataSyncClient.InCycle = true;
                }
            }
        }

        private void dataSyncClient_LicUpdated(object sender, LicUpdatedEventArgs args)
        {
            lock (this.lockIsImportRunning)
            {
                LicUpdatedEventArgs.UpdateType licUpdateType = args.LicUpdateType;

                // The UseList mode is logged as an error and then handled like ChangeServerLic.
                if (args.LicUpdateType == LicUpdatedEventArgs.UpdateType.UseList)
                {
                    licUpdateType = LicUpdatedEventArgs.UpdateType.ChangeServerLic;
                    Log.Write(CultureStrings.LicModeUseListNotSupported, Log.MessageType.Error,
                                            MPLogInfoHolder.GetLogInfo(LogEventCodes.WrnCommon(RoleType.SaveExchange)));
                }

                foreach (Plugin item in installedPlugins)
                {
                    if ((item.IsActive) && (item.LicConsumer != null))
                    {
                        // ChangeServerLic denies everything to each active plugin that has a
                        // licence consumer; every other update type allows everything.
                        if (licUpdateType == LicUpdatedEventArgs.UpdateType.ChangeServerLic)
                        {
                            item.LicConsumer.DenyAll();
                        }
                        else
                        {
                            item.LicConsumer.AllowAll();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums RequiredLic per module over active plugins that have a licence consumer. For
        /// example, two plugins requiring 1 and 3 for the same module give 4.
        /// </summary>
        private Hashtable FillPluginLicTable()
        {
            Hashtable result = new Hashtable();
            foreach (Plugin item in installedPlugins)
            {
                if ((item.IsActive) && (item.LicConsumer != null))
                {
                    foreach (int key in item.LicConsumer.RequiredLic.Keys)
                    {
                        if (result.ContainsKey(key))
                        {
                            result[key] = Convert.ToInt32(result[key]) + item.LicConsumer.RequiredLic[key];
                        }
                        else
                        {
                            result[key] = item.LicConsumer.RequiredLic[key];
                        }
                    }
                }
            }
            return result;
        }

        internal void Start(int clientCount)
        {
            this.clientCount = clientCount;

            // Records the baseline before the client starts, so the first CheckLicenceUpdate
            // compares against the count at start time.
            this.lastConnectionCount = GetCurrentClientCount();

            // Handlers are attached before Run so that events raised once the client is running
            // reach them.
            dataSyncClient.StartCycleRequest += new StartCycleRequestEventHandler(dataSyncClient_StartCycleRequest);
            dataSyncClient.EndCycle += new EndCycleEventHandler(dataSyncClient_EndCycle);

            dataSyncClient.LicUpdated += new LicUpdatedEventHandler(dataSyncClient_LicUpdated);

            dataSyncClient.Run(GetSynchronizationSettingsHashtable());
        }

        internal void Stop()
        {
            try
            {
                dataSyncClient.Stop();
            }
            finally
            {
                // A new delegate instance removes the earlier one because delegates compare equal
                // by target and method.
                dataSyncClient.StartCycleRequest -= new StartCycleRequestEventHandler(dataSyncClient_StartCycleRequest);
                dataSyncClient.EndCycle -= new EndCycleEventHandler(dataSyncClient_EndCycle);

                dataSyncClient.LicUpdated -= new LicUpdatedEventHandler(dataSyncClient_LicUpdated);
            }
        }

        /// <summary>
        /// Проверяет, нужно ли обновлять лицензию
        /// </summary>
        internal bool CheckLicenceUpdate()
        {
            // Reports true once per change: with last 3 and now 4 it returns true, and a following
            // call that again sees 4 returns false.
            int newConnectionCount = GetCurrentClientCount();

            bool result = (newConnectionCount != lastConnectionCount);

            lastConnectionCount = newConnectionCount;

            return result;
        }

        /// <summary>
        /// Recomputes the licence table and sends it to the client as an UpdateLicConnections
        /// command.
        /// </summary>
        internal void UpdateLicence()
        {
            Hashtable h = new Hashtable();
            h[SyncCommands.UpdateLicConnections] = GetLicConnections();
            dataSyncClient.PostCommand(h);
        }

        internal void SetClientCount(int count)
        {
            // Zero is accepted; only negative counts throw.
            if (0 > count)
                throw new ArgumentOutOfRangeException("count");

            lock (lockLicenceUpdate)
            {
                this.clientCount = count;
            }
            // Runs after the lock is released and sends the new count on to the client straight
            // away.
            UpdateLicence();
        }

        /// <summary>
        /// Subscriptions are forwarded directly to the synchronization client's own event.
        /// </summary>
        internal event InfoChangedEventHandler InfoChanged
        {
            add { dataSyncClient.InfoChanged += value; }
            remove { dataSyncClient.InfoChanged -= value; }
        }
    }

    //class SynchronizationService
}
