using System;
using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.PrintersManagment
{
    /// <summary>
    /// The device of the printer list an event is about.
    /// </summary>
    internal class DeviceListEventArgs : EventArgs
    {
        private Device device;

        public DeviceListEventArgs(Device device)
        {
            this.device = device;
        }

        public Device Device
        {
            get { return device; }
        }
    }
}
