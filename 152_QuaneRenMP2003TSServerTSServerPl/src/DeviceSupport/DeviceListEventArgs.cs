/*
 * Carries the device that a device-list event refers to. DeviceListForm reads it in its
 * OnVirtualDeviceInfoNeeded handler.
 */
using System;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport
{
    /// <summary>
    /// Устройство, к которому относится событие списка устройств.
    /// </summary>
    internal class DeviceListEventArgs : EventArgs
    {
        private ServedDevice device;

        /// <summary>
        /// The device is stored as given, null included.
        /// </summary>
        public DeviceListEventArgs(ServedDevice device)
        {
            this.device = device;
        }

        public ServedDevice Device
        {
            get { return device; }
        }
    }
}
