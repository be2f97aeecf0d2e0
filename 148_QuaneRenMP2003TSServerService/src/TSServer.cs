/*
 * Runs the service as a single process-wide instance. Start loads the cash point profile, starts
 * the request manager, then starts the device manager wired to that request manager, then starts
 * the request rollback, and only then marks the server running. Start, Stop and IsRunning share
 * one lock, so they never interleave. A failed Start logs the error, calls Stop and rethrows,
 * leaving the server marked not running.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.Service
{
    public sealed class TSServer
    {
        private static readonly object guard = new object();

        private static TSServer tsServer;

        private RequestManager requestManager = new RequestManager();
        private DeviceManager deviceManager = new DeviceManager();
        private object startStopGuard = new object();

        private bool isRunning;


        private TSServer() { }

        #region Public methods and Properties
        public static TSServer Instance
        {
            get
            {
                // Taking the lock on every read keeps two first callers from each creating an
                // instance.
                lock (guard)
                {
                    if (tsServer == null)
                    {
                        tsServer = new TSServer();
                    }

                    return tsServer;
                }
            }
        }

        public void Start(CommonSettings commonSettings, ServiceSettings serviceSettings)
        {
            lock (startStopGuard)
            {
                // IsRunning takes startStopGuard again. C# locks are re-entrant for the owning
                // thread, so this does not deadlock, and the same holds for the Stop call in the
                // catch block.
                if (IsRunning)
                {
                    throw new TSException(CultureStrings.TSServerAlreadyRunning);
                }

                try
                {
                    Profile profile = new Profile(commonSettings.SystemId, commonSettings.SAreaId, commonSettings.CashProfileId);
                    // Start requires an explicit cash profile ID in the settings. The check sits
                    // after the Profile is constructed but before Load, so Profile's fallback to
                    // the point's own profile is not reached on this path.
                    if (!commonSettings.CashProfileId.HasValue)
                    {
                        throw new TSException(CultureStrings.CashDeskProfileIsEmpty);
                    }
                    profile.Load();

                    requestManager.Start(serviceSettings.RequestThreadsPoolSize, serviceSettings.PrinterThreadsPoolSize, serviceSettings.WorkDayOpenTime, profile);

                    deviceManager.Start(serviceSettings.U3Port, serviceSettings.U3PingPeriodSeconds, serviceSettings.U3PacketBlockingTime, serviceSettings.U3KeepAliveInterval, profile, this.requestManager);
                    // Refunds left by an earlier run name their gates, which exist only now.
                    requestManager.StartRollback();

                    this.isRunning = true;
                }
                catch (Exception ex)
                {
                    Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.TSServerStartError));

                    Stop();

                    throw;
                }
            }
        }


        public void Stop()
        {
            lock (startStopGuard)
            {
                this.requestManager.Stop();
                this.deviceManager.Stop();

                this.isRunning = false;
            }
        }


        public bool IsRunning
        {
            get
            {
                lock (startStopGuard)
                {
                    return isRunning;
                }
            }
        }


        public IDeviceManager DeviceManager
        {
            get { return deviceManager; }
        }
        #endregion
    }
}
