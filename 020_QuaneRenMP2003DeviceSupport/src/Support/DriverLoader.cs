/*
 * Gathers the driver instances that DeviceInfo reports for a fixed set of device types and keeps
 * them in three views: one flat list, a map by device type and a map by each group type a driver
 * supports. Nothing is loaded until one of the three properties is first read, and that read fills
 * all three views together, so the order in which the properties are accessed doesn't matter.
 * Drivers appear in the flat list in the order their types are loaded, and a driver that supports
 * several group types appears under each of them.
 */
using System;
using System.Collections.Generic;

using QuaneRen.Devices;

using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.DeviceSupport.Support
{
    public class DriverLoader
    {
        /// <summary>
        /// All three fields stay null until LoadDevices runs, which then sets all of them together.
        /// </summary>
        private List<IDevice> drivers = null;
        private Dictionary<DeviceType, List<IDevice>> typedDrivers = null;
        private Dictionary<DeviceGroupType, List<IDevice>> groupedDrivers = null;

        public DriverLoader()
        {
        }

        /// <summary>
        /// Unlike the other two getters, this one returns the result of LoadDevices directly, which
        /// is the same list that has just been stored in drivers.
        /// </summary>
        public IEnumerable<IDevice> Drivers
        {
            get
            {
                if (drivers == null)
                {
                    return LoadDevices();
                }
                return drivers;
            }
        }

        public Dictionary<DeviceType, List<IDevice>> TypedDrivers
        {
            get
            {
                if (typedDrivers == null)
                {
                    LoadDevices();
                }
                return typedDrivers;
            }
        }

        public Dictionary<DeviceGroupType, List<IDevice>> GroupedDrivers
        {
            get
            {
                if (groupedDrivers == null)
                {
                    LoadDevices();
                }
                return groupedDrivers;
            }
        }

        /// <summary>
        /// Replaces all three collections with new ones and loads each device type exactly once, so
        /// typedDrivers.Add never meets a duplicate key. The call order below sets the order of the
        /// flat drivers list.
        /// </summary>
        private IEnumerable<IDevice> LoadDevices()
        {
            drivers = new List<IDevice>();
            typedDrivers = new Dictionary<DeviceType, List<IDevice>>();
            groupedDrivers = new Dictionary<DeviceGroupType, List<IDevice>>();

            ProceedDeviceTypeLoading(DeviceType.Action);
            ProceedDeviceTypeLoading(DeviceType.BarcodeScanner);
            ProceedDeviceTypeLoading(DeviceType.Box);
            ProceedDeviceTypeLoading(DeviceType.Lottery);
            ProceedDeviceTypeLoading(DeviceType.LotteryTerminal);
            ProceedDeviceTypeLoading(DeviceType.Printer);
            ProceedDeviceTypeLoading(DeviceType.ReceiptPrinter);
            ProceedDeviceTypeLoading(DeviceType.TicketPrinter);
            ProceedDeviceTypeLoading(DeviceType.SignalStrengthMeter);
            // the kinds of a terminal's input, output and payment roles (DeviceGroupHelper)
            ProceedDeviceTypeLoading(DeviceType.ProximityReader);
            ProceedDeviceTypeLoading(DeviceType.CardReader);
            ProceedDeviceTypeLoading(DeviceType.TMKeyReader);
            ProceedDeviceTypeLoading(DeviceType.Keyboard);
            ProceedDeviceTypeLoading(DeviceType.Output);
            ProceedDeviceTypeLoading(DeviceType.BankTerminal);

            return drivers;
        }

        /// <summary>
        /// Every requested device type gets a typedDrivers entry, holding an empty list when
        /// DeviceInfo reports no drivers for it. A group type gets a groupedDrivers entry only once
        /// some driver supports it, so readers of GroupedDrivers must handle a missing key.
        /// </summary>
        private void ProceedDeviceTypeLoading(DeviceType deviceType)
        {
            List<IDevice> devices = new List<IDevice>(LoadDevices(deviceType));
            drivers.AddRange(devices);
            typedDrivers.Add(deviceType, devices);

            foreach (IDevice driver in devices)
            {
                IEnumerable<DeviceGroupType> groupTypes = DeviceGroupHelper.GetSupportedTypes(driver);
                foreach (DeviceGroupType groupType in groupTypes)
                {
                    List<IDevice> groupDrivers;

                    // The first driver for a group type creates that type's list, and later
                    // drivers are appended, keeping the load order.
                    if (groupedDrivers.TryGetValue(groupType, out groupDrivers))
                    {
                        groupDrivers.Add(driver);
                    }
                    else
                    {
                        groupedDrivers.Add(groupType, new List<IDevice>(new IDevice[] { driver }));
                    }
                }

            }
        }
        
        /// <summary>
        /// Takes the DeviceDriver of each DeviceInfo that DeviceInfo.GetDevices reports for the
        /// type, in the same order.
        /// </summary>
        private IEnumerable<IDevice> LoadDevices(DeviceType deviceType)
        {
            DeviceInfo[] deviceInfo = DeviceInfo.GetDevices(deviceType);
            List<IDevice> drivers = new List<IDevice>(deviceInfo.Length);
            foreach (DeviceInfo item in deviceInfo)
            {
                drivers.Add(item.DeviceDriver);
            }
            return drivers;
        }

        /// <summary>
        /// Searches the loaded drivers linearly by DeviceName and returns the first match or null;
        /// it reads the drivers field directly rather than through Drivers, so loading must already
        /// have happened.
        /// </summary>
        private IDevice FindInDrivers(IDevice driver)
        {
            foreach (IDevice driverDevice in drivers)
            {
                if (driverDevice.DeviceName == driver.DeviceName)
                {
                    return driverDevice;
                }
            }
            return null;
        }
    }
}
