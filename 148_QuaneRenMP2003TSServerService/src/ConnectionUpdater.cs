/*
 * Runs a background thread that keeps devices open: every ten seconds it walks DeviceRepository's
 * devices and opens each one that is neither open nor detached. Start refuses a second concurrent
 * run. Stop raises isTerminated and blocks, polling every 100 ms, until the thread exits. The
 * thread checks the flag between devices and every 50 ms while waiting, so Stop waits roughly for
 * the current device's open attempt to finish.
 */
using System;
using System.Threading;

using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Обновление состояния подключения устройств.
    /// </summary>
    internal class ConnectionUpdater
    {
        public void Start()
        {
            if (IsRunning)
            {
                throw new TSException(CultureStrings.ConnectionUpdaterAlreadyRunning);
            }

            // Cleared before the new thread starts, so a Start after Stop runs again instead of
            // exiting at once.
            isTerminated = false;

            thread = new Thread(new ThreadStart(ThreadProc));
            // A background thread does not keep the process alive if Stop is never called.
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            isTerminated = true;

            while (IsRunning)
            {
                Thread.Sleep(100);
            }
        }

        public bool IsRunning
        {
            get { return (thread != null) && (thread.IsAlive); }
        }

        private void ThreadProc()
        {
            while (!isTerminated)
            {
                try
                {
                    Device[] devices = DeviceRepository.Instance.Devices;
                    foreach (Device device in devices)
                    {
                        // Checked per device so a stop request does not wait for the whole list to
                        // be refreshed.
                        if (isTerminated)
                        {
                            return;
                        }

                        RefreshConnection(device);
                    }

                    Sleep(ProcessingPeriod);
                }
                catch (ThreadAbortException e)
                {
                    Log.Write(e, Log.MessageType.CriticalError, null);
                    break;
                }
                catch (AbortException e)
                {
                    // Sleep throws AbortException when a stop is requested, and this ends the
                    // loop.
                    Log.Write(e, Log.MessageType.CriticalError, null);
                    break;
                }
                catch (Exception e)
                {
                    // Any other failure is logged and the loop runs again.
                    Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.DevicePollingError));
                }
            }
        }

        private void Sleep(int time)
        {
            // Example: time 10000 gives a deadline ten seconds ahead, checked in 50 ms slices,
            // about 200 waits unless a stop arrives.
            DateTime utcTimeHolder = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);
            while (!isTerminated && (DateTime.UtcNow < utcTimeHolder))
            {
                Thread.Sleep(SimplePeriod);
            }

            if (isTerminated)
            {
                // Прерываем работу по запросу.
                throw new AbortException(CultureStrings.OperationAborted);
            }
        }

        private void RefreshConnection(Device device)
        {
            try
            {
                // A detached device is never reopened here.
                if (device.IsOpened || device.IsDetached)
                {
                    return;
                }

                device.Open();

                if (!device.IsConnectionNotificationSupported || !device.UseConnectionNotification)
                {
                    // т.к. при изменении состояния порта никаких событий не придет.
                    DeviceRepository.Instance.ProcessDeviceConnected(device);
                }
            }
            catch (Exception ex)
            {
                // Caught per device so one failing device is logged and the rest of the list is
                // still refreshed.
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.DevicePollingError));
            }
        }

        private bool isTerminated;
        private Thread thread = null;

        private const int ProcessingPeriod = 10000;
        private const int SimplePeriod = 50;
    }
}
