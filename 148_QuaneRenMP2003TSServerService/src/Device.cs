/*
 * Wraps one device driver together with its type, id, port and profile, and tracks whether it is
 * connected. If the driver implements IConnectionStateNotify, the constructor subscribes to its
 * Connected and Disconnected events. These update the isConnected flag and are re-raised to this
 * object's subscribers with the Device as sender. For drivers without notification, Open itself
 * marks the device connected. Open, Close and the state reads lock on the driver object, the same
 * lock the wrappers take, while the subscriber lists use a separate eventGuard lock.
 */
using System;

using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Devices.IO;


namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Устройство.
    /// </summary>
    internal class Device : IConnectionStateNotify
    {
        public Device(IDevice device, DeviceType deviceType, int deviceID, Port port, Profile profile)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }

            // A driver without IConnectionStateNotify is still accepted; it raises no connection
            // events, and Open sets the connected flag instead.
            IConnectionStateNotify notify = device as IConnectionStateNotify;
            if (notify != null)
            {
                // Подписываемся на события.
                notify.Connected += new EventHandler<EventArgs>(OnConnected);
                notify.Disconnected += new EventHandler<EventArgs>(OnDisconnected);
            }

            this.device = device;
            this.deviceType = deviceType;
            this.deviceID = deviceID;
            this.port = port;
            this.profile = profile;
        }

        public int DeviceID
        {
            get { return deviceID; }
        }

        public Port Port
        {
            get { return port; }
        }

        public DeviceType DeviceType
        {
            get { return deviceType; }
        }

        public IDevice Driver
        {
            get { return device; }
        }

        /// <summary>
        /// Открывает драйвер на его порту; открытый банковский терминал получает точку, кассу и
        /// валюту профиля (терминал ЦО в Init досылает отмену, ему нужна связь из Open).
        /// </summary>
        public void Open()
        {
            lock (device)
            {
                // If opening or Init throws, isConnected keeps its old value and the exception
                // reaches the caller; ConnectionUpdater logs it.
                device.Open(port);

                IBankTerminal bankTerminal = device as IBankTerminal;
                if (bankTerminal != null)
                {
                    bankTerminal.Init(profile.SareaID, profile.SystemID, profile.CurrencyID, deviceID);
                }

                // Драйвер без оповещения о подключении событий не пришлёт: открытое устройство
                // считается подключенным.
                if (!IsConnectionNotificationSupported || !UseConnectionNotification)
                {
                    this.isConnected = true;
                }
            }
        }

        public void Close()
        {
            lock (device)
            {
                device.Close();
                // Closing always clears the flag, so a later Connected event or Open is needed
                // before IsConnected is true again.
                this.isConnected = false;
            }
        }

        public bool IsOpened
        {
            get
            {
                lock (device)
                {
                    return device.IsOpened;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                lock (device)
                {
                    // Both are required: a true flag left over from a notification does not count
                    // once the driver reports it is closed.
                    return device.IsOpened && this.isConnected;
                }
            }
        }

        public bool IsDetached
        {
            get
            {
                lock (device)
                {
                    return isDetached;
                }
            }
        }

        public void Detach()
        {
            lock (device)
            {
                // Removing a newly created delegate works because delegate equality compares
                // target and method, so this unhooks the handlers added in the constructor.
                IConnectionStateNotify notify = device as IConnectionStateNotify;
                if (notify != null)
                {
                    // Отписываемся от событий.
                    notify.Connected -= new EventHandler<EventArgs>(OnConnected);
                    notify.Disconnected -= new EventHandler<EventArgs>(OnDisconnected);
                }

                // ConnectionUpdater skips detached devices, so after this the device is no longer
                // reopened automatically.
                isDetached = true;
            }
        }

        /// <summary>
        /// Событие "устройство подключено".
        /// </summary>
        public event EventHandler<EventArgs> Connected
        {
            add
            {
                // Handler lists use eventGuard rather than the driver lock, so subscribing never
                // waits on a driver call in progress.
                lock (eventGuard)
                {
                    this.connectedHandler += value;
                }
            }

            remove
            {
                lock (eventGuard)
                {
                    this.connectedHandler -= value;
                }
            }
        }

        /// <summary>
        /// Событие "устройство отключено".
        /// </summary>
        public event EventHandler<EventArgs> Disconnected
        {
            add
            {
                lock (eventGuard)
                {
                    this.disconnectedHandler += value;
                }
            }

            remove
            {
                lock (eventGuard)
                {
                    this.disconnectedHandler -= value;
                }
            }
        }

        /// <summary>
        /// Возвращает признак поддержки оповещения об изменении состояния устройства.
        /// </summary>
        public bool IsConnectionNotificationSupported
        {
            get
            {
                IConnectionStateNotify notify = device as IConnectionStateNotify;
                if (notify == null)
                {
                    return false;
                }

                return notify.IsConnectionNotificationSupported;
            }
        }

        /// <summary>
        /// Возвращает или задает признак использования оповещения об изменении состояния устройства.
        /// </summary>
        public bool UseConnectionNotification
        {
            get
            {
                IConnectionStateNotify notify = device as IConnectionStateNotify;
                if (notify == null)
                {
                    return false;
                }

                return notify.UseConnectionNotification;
            }

            set
            {
                // Enabling notification on a driver without support throws; disabling is always
                // accepted and is forwarded only when the driver implements the interface.
                if (!IsConnectionNotificationSupported)
                {
                    if (value)
                    {
                        throw new TSException(CultureStrings.NotificationNotSupported);
                    }
                }

                IConnectionStateNotify notify = device as IConnectionStateNotify;
                if (notify != null)
                {
                    notify.UseConnectionNotification = value;
                }
            }
        }

        private void OnConnected(object sender, EventArgs args)
        {
            // The flag is set before subscribers run, so a handler reading IsConnected sees true
            // if the driver is open.
            this.isConnected = true;

            // Copied to a local so an unsubscribe between the null check and the call cannot lead
            // to invoking null.
            EventHandler<EventArgs> handler = this.connectedHandler;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void OnDisconnected(object sender, EventArgs args)
        {
            // Mirrors OnConnected: clear the flag first, then notify subscribers with this Device
            // as sender.
            this.isConnected = false;

            EventHandler<EventArgs> handler = this.disconnectedHandler;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private IDevice device;
        private int deviceID;
        private Port port;
        private DeviceType deviceType;
        private Profile profile;
        private bool isDetached;
        private object eventGuard = new object();
        private EventHandler<EventArgs> connectedHandler;
        private EventHandler<EventArgs> disconnectedHandler;
        /// <summary>
        /// Set by Open or the Connected event, cleared by Close or the Disconnected event;
        /// IsConnected also requires the driver to be open.
        /// </summary>
        private bool isConnected;
    }
}
