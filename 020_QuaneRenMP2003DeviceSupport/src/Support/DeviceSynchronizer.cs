/*
 * Turns the drivers found by DriverLoader into lists that can be offered for selection, and into
 * Device objects that are either rebuilt from a StoredDevice or created fresh for a chosen driver.
 * The DriverDevice list is built once on first use, and each filtered view of it is cached by the
 * requested type, so the lists reflect the drivers as they were at first use. Both creation paths
 * find the driver by name, copy its parameters, overlay any stored values and record which
 * parameter keys belong to each port type. Rebuilding a stored device falls back to a bare Device
 * when the driver is missing or fails, while creating a new device throws instead.
 */
using System;
using System.Collections.Generic;

using QuaneRen.Devices;
using QuaneRen.Globals;

using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.DeviceSupport.Support
{
    public class DeviceSynchronizer
    {
        /// <summary>
        /// Owns the driver cache, and every driver lookup here goes through this one instance, so
        /// drivers are gathered from DeviceInfo at most once per synchronizer.
        /// </summary>
        private DriverLoader driverLoader = null;
                
        /// <summary>
        /// Stays null until DriverDevices is first read, and once built it is never rebuilt.
        /// </summary>
        private List<DriverDevice> driverDevices = null;
        /// <summary>
        /// Caches of filtered lists keyed by the requested type; a type with no matching driver is
        /// still cached, as an empty list.
        /// </summary>
        private Dictionary<DeviceGroupType, List<DriverDevice>> groupTypedDrivers = new Dictionary<DeviceGroupType, List<DriverDevice>>();
        private Dictionary<DeviceType, List<DriverDevice>> typedDrivers = new Dictionary<DeviceType, List<DriverDevice>>();
                
        public DeviceSynchronizer()
        {
            driverLoader = new DriverLoader();
        }
        
                
        public IEnumerable<DriverDevice> DriverDevices
        {
            get
            {
                if (driverDevices == null)
                {
                    LoadDriverDevices();
                }
                return driverDevices;
            }
        }
        
        /// <summary>
        /// On the first request for a group type, filters DriverDevices by IsGroupTypeSupported and
        /// caches the result; later calls return that same list. The order follows DriverDevices.
        /// </summary>
        public IEnumerable<DriverDevice> GetTypedDriverDevices(DeviceGroupType type)
        {
            List<DriverDevice> groupTypedList;
            if (!groupTypedDrivers.TryGetValue(type, out groupTypedList))
            {
                groupTypedList = new List<DriverDevice>();
                foreach (DriverDevice driverDevice in DriverDevices)
                {
                    if (driverDevice.IsGroupTypeSupported(type))
                    {
                        groupTypedList.Add(driverDevice);
                    }
                }
                groupTypedDrivers.Add(type, groupTypedList);
            }
            return groupTypedList;
        }
        
        /// <summary>
        /// Uses the same caching scheme as the group overload, but matches DeviceType exactly
        /// rather than asking each DriverDevice.
        /// </summary>
        public IEnumerable<DriverDevice> GetTypedDriverDevices(DeviceType type)
        {
            List<DriverDevice> typedList;
            if (!typedDrivers.TryGetValue(type, out typedList))
            {
                typedList = new List<DriverDevice>();
                foreach (DriverDevice driverDevice in DriverDevices)
                {
                    if (driverDevice.DeviceType == type)
                    {
                        typedList.Add(driverDevice);
                    }
                }
                typedDrivers.Add(type, typedList);
            }
            return typedList;
        }
        
        
        /// <summary>
        /// Returns one Device per stored device, in input order; because CreateDevice falls back
        /// instead of throwing, a stored device with an unknown or failing driver still yields an
        /// entry.
        /// </summary>
        public IEnumerable<Device> CreateDevices(IEnumerable<StoredDevice> storedDevices)
        {
            List<Device> devices = new List<Device>();
            foreach(StoredDevice storedDevice in storedDevices)
            {
                devices.Add(CreateDevice(storedDevice));
            }
            return devices;
        }

        /// <summary>
        /// Matches the stored Guid against each driver's DeviceName. With no match, a Device
        /// holding only the stored data is returned; if any later step throws, the exception is
        /// logged and the same bare Device is returned.
        /// </summary>
        public Device CreateDevice(StoredDevice storedDevice)
        {
            try
            {
                IEnumerable<IDevice> drivers = driverLoader.Drivers;
                IDevice driverDevice = FindDriver(drivers, storedDevice);
                if (driverDevice == null)
                {
                    return new Device(storedDevice);
                }

                // The parameters come from the driver but carry the stored values, and the port
                // map tells the Device which parameter keys apply to each port type.
                IEnumerable<Parameter> parameters = CreateParametersList(storedDevice, driverDevice);
                Dictionary<PortType, List<int>> parametersByPortType = CreateParametersByPortTypes(driverDevice);

                return new Device(storedDevice, driverDevice.DeviceFriendlyName, parameters,
                    driverDevice.DefaultPort, parametersByPortType, driverDevice.PortTypes);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                return new Device(storedDevice);
            }
        }
        
        /// <summary>
        /// Builds a StoredDevice under the new id from the driver's defaults: its group mask,
        /// default port type, number and IP address, an empty string and an empty stored-parameter
        /// list, so the parameter values are the driver's own. Unlike CreateDevice, a null argument
        /// or an unknown driver throws here instead of falling back.
        /// </summary>
        public Device CreateNewDevice(int newDeviceId, DriverDevice driverDevice)
        {
            if (driverDevice == null)
            {
                throw new ArgumentNullException("driverDevice");
            }

            IDevice driver = FindDriver(driverLoader.Drivers, driverDevice.Guid);
            if (driver == null)
            {
                throw new ArgumentException(CultureStrings.UnableToLoadDriver);
            }

            int groupMask = DeviceGroupHelper.CreateGroupMask(driver);
            
            StoredDevice storedDevice = new StoredDevice(newDeviceId, driverDevice.Guid, string.Empty,
                driverDevice.DeviceType, groupMask, driver.DefaultPort.Type, driver.DefaultPort.Number,
                driver.DefaultPort.IPAddress, new List<StoredParameter>());

            IEnumerable<Parameter> parameters = CreateParametersList(storedDevice, driver);
            Dictionary<PortType, List<int>> parametersByPortType = CreateParametersByPortTypes(driver);

            return new Device(storedDevice, driver.DeviceFriendlyName, parameters,
                driver.DefaultPort, parametersByPortType, driver.PortTypes);
        }

        /// <summary>
        /// Creates one DriverDevice for each driver in each TypedDrivers entry, tagged with that
        /// entry's DeviceType and with the group types DeviceGroupHelper reports for the driver; a
        /// driver listed under two device types yields two entries.
        /// </summary>
        private IEnumerable<DriverDevice> LoadDriverDevices()
        {
            driverDevices = new List<DriverDevice>();
            
            IEnumerable<IDevice> drivers = driverLoader.Drivers;
            foreach(DeviceType type in driverLoader.TypedDrivers.Keys)
            {
                foreach(IDevice driver in driverLoader.TypedDrivers[type])
                {
                    DriverDevice driverDevice = new DriverDevice(driver.DeviceName, 
                        driver.DeviceFriendlyName, type, DeviceGroupHelper.GetSupportedTypes(driver));
                    
                    driverDevices.Add(driverDevice);
                }
            }

            return driverDevices;
        }
        
        private IDevice FindDriver(IEnumerable<IDevice> drivers, StoredDevice storedDevice)
        {
            return FindDriver(drivers, storedDevice.Guid);
        }
        
        /// <summary>
        /// Scans linearly and returns the first driver whose DeviceName equals the string, using
        /// ordinal, case-sensitive == comparison; it returns null when nothing matches, and callers
        /// treat that as a missing driver.
        /// </summary>
        private IDevice FindDriver(IEnumerable<IDevice> drivers, string guid)
        {
            foreach (IDevice driver in drivers)
            {
                if (driver.DeviceName == guid)
                {
                    return driver;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies each driver parameter, then overwrites each copy whose Key has a stored entry;
        /// values are set on the Copy results, not on the elements of driver.Parameters.
        /// </summary>
        private IEnumerable<Parameter> CreateParametersList(StoredDevice storedDevice, IDevice driver)
        {
            List<Parameter> parameters = new List<Parameter>(driver.Parameters.Length);
            foreach (Parameter parameter in driver.Parameters)
            {
                parameters.Add(parameter.Copy());
            }

            foreach (Parameter parameter in parameters)
            {
                StoredParameter storedParameter = storedDevice.StoredParameters.FindByKey(parameter.Key);
                if (storedParameter != null)
                {
                    // A value that cannot be applied is logged and skipped, so that parameter
                    // keeps the driver's value and the remaining parameters are still processed.
                    TrySetParmeterValue(parameter, storedParameter.Value);
                }
            }

            return parameters;
        }

        /// <summary>
        /// Wraps any failure from ParameterHelper in an exception carrying the localized
        /// UnableToSetParameterValue message, keeps the original as the inner exception, logs it
        /// and reports false instead of throwing.
        /// </summary>
        private bool TrySetParmeterValue(Parameter parameter, string value)
        {
            try
            {
                ParameterHelper.SetParameterValue(parameter, value);
                return true;
            }
            catch (Exception ex)
            {
                Exception unableToSetExc = new Exception(CultureStrings.UnableToSetParameterValue, ex);
                Log.Write(unableToSetExc, this);
                return false;
            }
        }
                
        /// <summary>
        /// Maps each of the driver's port types to the keys of the parameters that apply to it, in
        /// GetParameters order; for example, a port type whose parameters have keys 3 and 7 maps to
        /// [3, 7]. A port type listed twice would make Add throw.
        /// </summary>
        private Dictionary<PortType, List<int>> CreateParametersByPortTypes(IDevice driver)
        {
            Dictionary<PortType, List<int>> parametersByPortTypes = new Dictionary<PortType,List<int>>();
            
            foreach(PortType portType in driver.PortTypes)
            {
                Parameter[] parameters = driver.GetParameters(portType);
                List<int> keys = new List<int>(parameters.Length);
                
                foreach(Parameter parameter in parameters)
                {
                    keys.Add(parameter.Key);
                }
                
                parametersByPortTypes.Add(portType, keys);
            }
                        
            return parametersByPortTypes;
        }
    }
}
