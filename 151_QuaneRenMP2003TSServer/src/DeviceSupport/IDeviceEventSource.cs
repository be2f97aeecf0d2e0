/*
 * Declares an internal contract for a source that reports how many virtual devices exist and
 * raises events when devices change or are deleted and when virtual devices are added, changed or
 * deleted.
 */
using System;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.Service;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
    internal interface IDeviceEventSource
    {
        int GetVirtualDeviceCount();

        event EventHandler<DeviceEventArgs> OnDevicesChanged;

        event EventHandler<DeviceEventArgs> OnDevicesDeleted;

        event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceAdded;

        event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceChanged;

        event EventHandler<VirtualDeviceEventArgs> OnVirtualDeviceDeleted;
    }
}
