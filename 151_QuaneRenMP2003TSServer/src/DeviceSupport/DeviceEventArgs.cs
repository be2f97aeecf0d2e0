/*
 * Carries the device list that DeviceController raises with OnDevicesChanged and OnDevicesDeleted.
 * The constructor rejects a null list, but an empty list is allowed.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
    internal sealed class DeviceEventArgs : EventArgs
    {
        private readonly IEnumerable<Device> devices;

        public DeviceEventArgs(IEnumerable<Device> devices)
        {
            if (devices == null)
                throw new ArgumentNullException("devices");
            this.devices = devices;
        }

        public IEnumerable<Device> Devices
        {
            get
            {
                return this.devices;
            }
        }
    }
}
