/*
 * Acts as the remote-facing front of the print server. Each public operation takes one shared lock
 * and delegates to the settings loader, the device synchronizer, the printers gateway, the printer
 * controller or the static print service holder. Failures are logged and rethrown wrapped in
 * ExceptionHelper exceptions carrying localized messages. The manager keeps its own running flag
 * in currentState, which Start and Stop change alongside the holder's flag, and ProceedPrinting
 * checks it. PrintServiceInstanceHolder.Initialize must have run before Start, because the
 * holder's Instance throws otherwise.
 */
namespace QuaneRen.MP2003.PrintServer {
    using System;
    using System.Collections.Generic;
    using QuaneRen.Devices;
    using QuaneRen.Globals;
    using QuaneRen.MP2003.DeviceSupport.Entities;
    using QuaneRen.MP2003.DeviceSupport.Support;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.PrintServer.PrintersSupport;
    using QuaneRen.MP2003.PrintServer.RemoteAccess;
    using QuaneRen.MP2003.PrintServer.Settings;
    using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
    using QuaneRen.PrintService.Globals;

    /// <summary>
    /// Represents print server manager.
    /// </summary>
    internal sealed class ServerManager : IRemoteServer, IRemoteServiceBase, IDisposable {
        /// <summary>
        /// Serializes every operation. Monitor locks are reentrant, so Initialize can call Start
        /// while already holding this lock.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// This is the manager's own view of whether the server runs. GetState hands it out, and
        /// ProceedPrinting checks it.
        /// </summary>
        private ServerState currentState;
        private DeviceSynchronizer synchronizer;
        private SettingsLoader settingsLoader;
        private PrintersGateway printersGateway;
        private MemoryLog memoryLog;
        private PrinterController printerController;

        /// <summary>
        /// Initializes a new instance of the ServerManager class.
        /// </summary>
        /// <param name="memoryLog">Given memory log.</param>
        public ServerManager(MemoryLog memoryLog) {
            if (memoryLog == null) {
                throw new ArgumentNullException("memoryLog");
            }
            this.memoryLog = memoryLog;
            currentState = new ServerState();
            // Settings and printers are both read from and written to this one XML file, named
            // after the service and placed in the application base directory.
            string filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Consts.ServiceName + ".xml");
            settingsLoader = new SettingsLoader(filePath);
            synchronizer = new DeviceSynchronizer();
            printersGateway = new PrintersGateway(filePath, synchronizer);
            printerController = new PrinterController();
        }

        /// <summary>
        /// Initializes print server.
        /// </summary>
        public void Initialize() {
            lock (locker) {
                try {
                    Log.Write(CultureStrings.ManagerServerInitializationStart, Log.MessageType.Service, this);
                    var setings = settingsLoader.LoadSettings();
                    // Auto-start happens only when the saved settings ask for it. Otherwise the
                    // server stays stopped until Start is called.
                    if (setings.RunOnStartup) {
                        Start();
                    }
                } catch (Exception exception) {
                    Log.Write(exception, this);
                    throw;
                }
                // This end entry is written only when loading settings and any auto-start
                // succeeded.
                Log.Write(CultureStrings.ManagerServerInitializationEnd, Log.MessageType.Service, this);
            }
        }

        /// <summary>
        /// Starts print server.
        /// </summary>
        public void Start() {
            lock (locker) {
                if (currentState.IsRunning) {
                    throw new InvalidOperationException(CultureStrings.ServerAlreadyRunning);
                }
                Log.Write(CultureStrings.ManagerServerStartBegin, Log.MessageType.Service, this);
                try {
                    var settings = settingsLoader.LoadSettings();
                    PrintServiceInstanceHolder.Instance.Start(settings.CultureInfo);
                } catch (Exception exception) {
                    Log.Write(exception, this);
                    // A failed start is rethrown wrapped, and currentState stays not running.
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToStartServerInCaseOfTsSErverError, exception);
                }
                Log.Write(CultureStrings.ManagerServerStartEnd, Log.MessageType.Service, this);
                // The flag is set only after the holder started, so both flags agree after a
                // successful start.
                currentState.IsRunning = true;
            }
        }

        /// <summary>
        /// Stops print server.
        /// </summary>
        public void Stop() {
            lock (locker) {
                if (!currentState.IsRunning) {
                    throw new InvalidOperationException(CultureStrings.ServerAlreadyStopped);
                }
                // The flag is cleared before the holder is stopped. If the holder's Stop throws,
                // the manager still reports stopped.
                currentState.IsRunning = false;
                Log.Write(CultureStrings.ManagerServerStopStart, Log.MessageType.Service, this);
                try {
                    PrintServiceInstanceHolder.Instance.Stop();
                } catch (Exception exception) {
                    Log.Write(exception, this);
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToStopServerInCaseOfTsServerError, exception);
                }
                Log.Write(CultureStrings.ManagerServerStopEnd, Log.MessageType.Service, this);
            }
        }

        /// <summary>
        /// Gets current state of the print server.
        /// </summary>
        /// <returns>Current state of the print server.</returns>
        public ServerState GetState() {
            lock (locker) {
                try {
                    // Callers get the result of Clone rather than the field itself.
                    return (ServerState)currentState.Clone();
                } catch (Exception exception) {
                    Log.Write(exception, this);
                    throw ExceptionHelper.CreateException(CultureStrings.GettingStateError, exception);
                }
            }
        }

        /// <summary>
        /// Loads settings of the print server.
        /// </summary>
        /// <returns>Current settings of the print server.</returns>
        public CommonSettings LoadSettings() {
            try {
                // The lock is taken inside the try, so errors from the loader are wrapped the same
                // way as elsewhere.
                lock (locker) {
                    return settingsLoader.LoadSettings();
                }
            } catch (Exception exception) {
                Log.Write(exception, this);
                throw ExceptionHelper.CreateException(CultureStrings.SettingsLoadingError, exception);
            }
        }

        /// <summary>
        /// Saves settings of the print server.
        /// </summary>
        /// <param name="settings">Settings to be saved.</param>
        public void SaveSettings(CommonSettings settings) {
            if (settings == null) {
                throw new ArgumentNullException("settings");
            }
            lock (locker) {
                try {
                    settingsLoader.SaveSettings(settings);
                } catch (Exception exception) {
                    Log.Write(exception, this);
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToSetSetting, exception);
                }
            }
        }

        /// <summary>
        /// Loads printers.
        /// </summary>
        /// <returns>Loaded printers.</returns>
        public IEnumerable<Device> LoadPrinters() {
            try {
                lock (locker) {
                    return printersGateway.LoadPrinters();
                }
            } catch (Exception exception) {
                Log.Write(exception, this);
                throw ExceptionHelper.CreateException(CultureStrings.UnableToLoadPrinters, exception);
            }
        }

        /// <summary>
        /// Gets drivers.
        /// </summary>
        /// <returns>Drivers that are loaded.</returns>
        public IEnumerable<DriverDevice> GetDrivers() {
            try {
                lock (locker) {
                    return synchronizer.GetTypedDriverDevices(DeviceType.Printer);
                }
            } catch (Exception exception) {
                Log.Write(exception, this);
                throw ExceptionHelper.CreateException(CultureStrings.UnableToLoadDrivers, exception);
            }
        }

        /// <summary>
        /// Creates new device according to driver device.
        /// </summary>
        /// <param name="driverDevice">Driver device to determine driver.</param>
        /// <returns>Device that is created.</returns>
        public Device CreateNewDevice(DriverDevice driverDevice) {
            if (driverDevice == null) {
                throw new ArgumentNullException("driverDevice");
            }
            try {
                lock (locker) {
                    // The new device's identifier is the hash code of a freshly generated Guid.
                    // This gives an arbitrary int that may be negative.
                    return synchronizer.CreateNewDevice(Guid.NewGuid().GetHashCode(), driverDevice);
                }
            } catch (Exception exception) {
                Log.Write(exception, this);
                throw ExceptionHelper.CreateException(CultureStrings.UnableToCreateNewDevice, exception);
            }
        }

        /// <summary>
        /// Saves devices.
        /// </summary>
        /// <param name="devices">Devices to be saved.</param>
        public void SaveDevices(IEnumerable<Device> devices) {
            if (devices == null) {
                throw new ArgumentNullException("devices");
            }
            lock (locker) {
                try {
                    printersGateway.SaveDevices(devices);
                } catch (Exception exception) {
                    Log.Write(exception, this);
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToSaveDevices, exception);
                }
            }

        }

        /// <summary>
        /// Gets log events filtered by given filter.
        /// </summary>
        /// <param name="filter">Given filter.</param>
        /// <returns>Events filtered by given filter.</returns>
        public IEnumerable<SystemEvent> GetSysLogEvents(SystemEventFilter filter) {
            if (filter == null) {
                throw new ArgumentNullException("filter");
            }

            // Events are returned in the reverse of the order of memoryLog.LogItems. DateTime.Now
            // is read again for each item.
            lock (locker) {
                // Get log items.
                LogItem[] items = memoryLog.LogItems;

                // Create list of log items.
                List<LogItem> logItems = new List<LogItem>(items);

                // Create list of system events.
                List<SystemEvent> result = new List<SystemEvent>();

                // Iterate.
                for (int i = logItems.Count - 1; i >= 0; i--) {
                    // Get item.
                    LogItem item = logItems[i];

                    // Check item event filter time.
                    if (filter.UseLastSecondsLimit) {
                        // Create time span.
                        TimeSpan span = new TimeSpan(0, 0, filter.LastSecondsLimit);

                        // Check span.
                        if ((DateTime.Now - item.EventTime) < span) {
                            // For example, with LastSecondsLimit 60, an item logged 30 seconds ago
                            // is kept, while one logged 90 seconds ago, or exactly 60 seconds ago,
                            // is dropped because the comparison is strict.
                            result.Add(new SystemEvent(item.EventTime, item.Message, item.MessageType));
                        }
                    } else {
                        // Without the time limit, every log item is returned.
                        result.Add(new SystemEvent(item.EventTime, item.Message, item.MessageType));
                    }
                }

                // Return result.
                return result;
            }
        }

        /// <summary>
        /// Gets files with templates from MediaData\PrintTemplate directory.
        /// </summary>
        /// <returns>Filtered files with templates.</returns>
        public IEnumerable<PrintingTemplate> GetPrinterTemplates() {
            try {
                lock (locker) {
                    // The controller returns an empty list when the folder can't be listed, so
                    // this catch only sees other failures.
                    return printerController.GetPrinterTemplates();
                }
            } catch (Exception exception) {
                Log.Write(exception, this);
                throw ExceptionHelper.CreateException(CultureStrings.UnableToProceedTestPrinting, exception);
            }
        }

        /// <summary>
        /// Proceeds printing with given device, template and message.
        /// </summary>
        /// <param name="device">Given device to be proceed.</param>
        /// <param name="template">Given printing template.</param>
        /// <param name="message">Given printing message.</param>
        public void ProceedPrinting(Device device, PrintingTemplate template, string message) {
            lock (locker) {
                // The check uses the manager's flag, not the holder's, so the holder must also be
                // running or its Print throws.
                if (!currentState.IsRunning) {
                    throw ExceptionHelper.CreateException(CultureStrings.ServerIsNotRunning);
                }
                try {
                    // The port is read from the saved settings on every call, so a changed port
                    // applies to the next print without a restart.
                    int portNumber = settingsLoader.LoadSettings().PortNumber;
                    printerController.ProceedPrinting(device, template, message, portNumber);
                } catch (Exception exception) {
                    Log.Write(exception, this);
                    throw ExceptionHelper.CreateException(CultureStrings.UnableToProceedTestPrinting, exception);
                }
            }
        }

        /// <summary>
        /// Gets type of the system.
        /// </summary>
        public SystemType SystemType {
            // This value is fixed and does not depend on any state.
            get { return SystemType.PrintService; }
        }

        /// <summary>
        /// Disposes current manager.
        /// </summary>
        public void Dispose() {
            // Dispose only stops a running server. It neither disposes the holder nor clears the
            // holder's statics.
            if (currentState.IsRunning) {
                Stop();
            }
        }
    }
}
