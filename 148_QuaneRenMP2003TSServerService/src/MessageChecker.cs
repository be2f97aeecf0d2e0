/*
 * Polls, on one background thread, the message devices of virtual devices whose
 * UseMessageNotification is false. Start creates the thread; Stop sets a flag and blocks until the
 * thread has ended. Each pass reads the repository's VirtualDevices, checks the eligible ones and
 * sleeps 50 ms. Errors are caught per device, so one failure does not end the pass.
 */
using System;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Поток, проверяющий входные буфера у Device-ов
    /// </summary>
    internal class MessageChecker
    {
        #region Переменные

        //  поток проверки
        private Thread thread;

        //  признак остановки потока
        private bool isTerminated;

        #endregion
        #region Общедоступные методы

        public void Start()
        {
            if (IsRunning)
            {
                throw new TSException(CultureStrings.MessageCheckerAlreadyRunning);
            }
            // The flag is cleared before the new thread starts, so a restart after Stop does not
            // exit on its first check.
            isTerminated = false;
            thread = new Thread(ThreadProc);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            isTerminated = true;
            // Waits in 100 ms steps until the loop sees the flag, which can take the rest of a
            // pass plus its sleep; a checker that was never started returns at once.
            while (IsRunning)
            {
                Thread.Sleep(100);
            }
        }

        public bool IsRunning
        {
            get {return thread != null && thread.IsAlive;}
        }

        #endregion
        #region Приватные методы

        /// <summary>
        /// Опрашивает устройства сообщений, которые не используют
        /// уведомления о сообщениях
        /// </summary>
        private void ThreadProc()
        {
            while (!this.isTerminated)
            {
                try
                {
                    VirtualDevice[] virtualDevices = DeviceRepository.Instance.VirtualDevices;
                    foreach (VirtualDevice virtualDevice in virtualDevices)
                    {
                        if (!virtualDevice.MessageDevice.UseMessageNotification)
                        {
                            CheckMessage(virtualDevice);
                        }
                    }
                    Thread.Sleep(50);
                }
                catch (ThreadAbortException ex)
                {
                    // The runtime re-raises ThreadAbortException at the end of this catch, so an
                    // abort is logged and still ends the thread.
                    Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
                }
                catch(Exception ex)
                {
                    Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TSApparatException));
                }
            }
        }

        private void CheckMessage(VirtualDevice virtualDevice)
        {
            try
            {
                if ((!virtualDevice.IsConnected) ||
                     (!virtualDevice.IsActive))
                {
                    return;
                }
                virtualDevice.MessageDevice.CheckMessage();
            }
            catch (DeviceException ex)
            {
                // Device errors set an error text that CreateVirtualDeviceState reports, and they
                // close the message device; other errors only set the text and log, leaving the
                // device open.
                virtualDevice.SetErrorState(CultureStrings.MessageDeviceError);
                Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
                virtualDevice.MessageDevice.Close();
            }
            catch (Exception ex)
            {
                virtualDevice.SetErrorState(CultureStrings.UnknownError);
                Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
            }
        }

        #endregion
    }        
}
