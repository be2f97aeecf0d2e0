/*
 * Base for wrappers that hold one Device and expose its open and connected state, closing, and a
 * driver identity check. Each of these locks on the driver object, which Device's own methods lock
 * on too; the nested lock is allowed because Monitor locks are re-entrant.
 */
using System;

using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.TSServer;

namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Обертка устройства.
    /// </summary>
    internal abstract class DeviceWrapper
    {
        protected DeviceWrapper(Device device)
        {
            // device is not checked here; BankTerminalWrapper checks it after this constructor
            // runs.
            this.device = device;
        }

        public bool IsOpened
        {
            get
            {
                lock (device.Driver)
                {
                    return device.IsOpened;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                lock (device.Driver)
                {
                    return device.IsConnected;
                }
            }
        }

        public void Close()
        {
            lock (device.Driver)
            {
                device.Close();
            }
        }

        /// <summary>
        /// Данное устройство использует указанное устройство?
        /// </summary>
        /// <param name="deviceToCheck">Устройство, которое проверяется.</param>
        /// <returns>True, если используется.</returns>
        public bool InUse(IDevice deviceToCheck)
        {
            if (deviceToCheck == null)
            {
                throw new ArgumentNullException("deviceToCheck");
            }

            // Compared by reference, so a different driver instance of the same kind counts as not
            // in use.
            if (object.ReferenceEquals(deviceToCheck, device.Driver))
            {
                return true;
            }

            return false;
        }

        protected Device Device
        {
            get  { return device; }
        }

        private Device device;
    }
}
