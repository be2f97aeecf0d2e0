/*
 * Holds the proxy's saved configuration: lock password, autostart flag, log size, MDS server
 * address and port, and the list of access device settings. The constructor applies defaults
 * through the property setters, then overwrites them from
 * ProxyServerSettingsDataSet.LoadSavedDataSet when a saved settings row exists, building one
 * device settings object per saved device row. SaveSettings maps the current state back into a new
 * dataset. Because every value passes through its setter, loading has side effects: AutoStart
 * edits the registry, LogSize replaces the log writers and MDSIPAddress is validated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.MobileDataServer.ProxyDomains.ProxyDomain;
using static QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice.SocketClient;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
    /// <summary>
    /// Настройки сервер доступа
    /// </summary>
    internal sealed class ProxyServerSettings
    {
        /// <summary>
        /// Ключ регистрации
        /// </summary>
        private const string KeyName = @"Software\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Параметр автостарта сервиса
        /// </summary>
        public const string ParamRunService = "/hidden";

        /// <summary>
        /// Пароль блокировки
        /// </summary>
        private String lockPassword;

        /// <summary>
        /// Запускать проксисервер при загрузке системы
        /// </summary>
        private Boolean autoStart;

        /// <summary>
        /// Размер лога в мегабайтах
        /// </summary>
        private Byte logSize;

        /// <summary>
        /// Список устройств
        /// </summary>
        private List<BaseDeviceSettings> devices;

        /// <summary>
        /// Строка IP-адреса MDS-сервера
        /// </summary>
        private String mdsIPAddress;

        /// <summary>
        /// IP-порт MDS-сервера
        /// </summary>
        private Int32 mdsIPPort;

        /// <summary>
        /// Пароль блокировки
        /// </summary>
        internal String LockPassword
        {
            get { return lockPassword; }
            set
            {
                if (value == lockPassword)
                    return;
                lockPassword = value;
            }
        }

        /// <summary>
        /// Признак запуска сервера доступа при запуске компьютера
        /// </summary>
        internal Boolean AutoStart
        {
            get { return autoStart; }
            set
            {
                // The registry is touched only on an actual change, so the constructor's AutoStart
                // = false on a new instance does nothing.
                if (autoStart == value)
                    return;
                autoStart = value;

                // Builds the command line: a startup folder C:\App becomes "C:\App\", then the app
                // domain's friendly name and " /hidden"; the separator check avoids a doubled
                // backslash.
                String runString = Application.StartupPath;
                if (!runString.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    runString += System.IO.Path.DirectorySeparatorChar;
                runString += System.AppDomain.CurrentDomain.FriendlyName + " " + ParamRunService;
                // The registry value is named after the app domain friendly name, so enabling and
                // disabling address the same value; passing false to DeleteValue means a missing
                // value is not an error.
                if (autoStart)
                {
                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyName, true);
                    key.SetValue(System.AppDomain.CurrentDomain.FriendlyName, runString);
                }
                else
                {
                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(KeyName, true);
                    key.DeleteValue(System.AppDomain.CurrentDomain.FriendlyName, false);
                }
            }
        }

        /// <summary>
        /// Размер лога в мегабайтах
        /// </summary>
        internal Byte LogSize
        {
            get { return logSize; }
            set
            {
                if (logSize == value)
                    return;
                // Replaces all log writers with a single FileLog whose limit is given in bytes.
                // The Byte is widened to Int32, so 10 gives 10485760 and the maximum of 255 gives
                // 267386880, which still fits.
                QuaneRen.Globals.Log.ClearWritersList();
                QuaneRen.Globals.Log.AddWriterToList(new QuaneRen.Globals.FileLog(value * 1024 * 1024));
                logSize = value;
            }
        }

        /// <summary>
        /// Список устройств
        /// </summary>
        internal List<BaseDeviceSettings> Devices
        {
            // Returns the live list, so callers edit devices on it directly and SaveSettings
            // stores whatever it holds.
            get { return devices; }
        }

        /// <summary>
        /// Строка IP-адреса MDS-сервера
        /// </summary>
        internal String MDSIPAddress
        {
            get { return mdsIPAddress; }
            set
            {
                if (mdsIPAddress == value)
                    return;
                // An address that fails ValidateIP4 throws ArgumentOutOfRangeException and leaves
                // the old address in place.
                if (!QuaneRen.Globals.StringHelper.ValidateIP4(value))
                    throw new ArgumentOutOfRangeException("value");
                mdsIPAddress = value;
            }
        }

        /// <summary>
        /// IP-порт MDS-сервера
        /// </summary>
        internal Int32 MDSIPPort
        {
            get { return mdsIPPort; }
            set
            {
                if (mdsIPPort == value)
                    return;
                mdsIPPort = value;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        internal ProxyServerSettings()
        {
            // LogSize 10 differs from the field's initial 0, so the file log is installed here
            // even when nothing is loaded afterwards.
            LockPassword = "admin";
            LogSize = 10;
            AutoStart = false;
            MDSIPAddress = "127.0.0.1";
            MDSIPPort = 1024;

            devices = new List<BaseDeviceSettings>();
            ProxyServerSettingsDataSet dataSet = ProxyServerSettingsDataSet.LoadSavedDataSet();
            // With no saved dataset or no settings row, the defaults and an empty device list
            // remain; devices are read only when a settings row exists.
            if (dataSet == null)
                return;
            if (dataSet.Settings.Rows.Count == 0)
                return;
            ProxyServerSettingsDataSet.SettingsRow settingsRow = dataSet.Settings.Rows[0] as ProxyServerSettingsDataSet.SettingsRow;
            QuaneRen.Globals.Crypt crypt = new QuaneRen.Globals.Crypt();
            // The password is stored encrypted and is decoded with Crypt here; SaveSettings
            // applies CryptValue when writing it back.
            LockPassword = crypt.UncryptValue(settingsRow.LockPassword);
            // A saved true AutoStart writes the registry entry, and a saved invalid address makes
            // the constructor throw.
            AutoStart = settingsRow.AutoStart;
            LogSize = settingsRow.LogFileSize;
            MDSIPPort = settingsRow.MDSIPPort;
            MDSIPAddress = settingsRow.MDSIPAddress;

            if (dataSet.Devices.Rows.Count == 0)
                return;
            foreach (ProxyServerSettingsDataSet.DevicesRow deviceRow in dataSet.Devices.Rows)
            {
                BaseDeviceSettings deviceSettings;
                // The stored type is the enum member name that SaveSettings writes. Enum.Parse
                // throws ArgumentException for any other name, and a valid member with no case
                // below throws NotImplementedException.
                DeviceClient.DeviceTypeEnum deviceType = (DeviceClient.DeviceTypeEnum)Enum.Parse(typeof(DeviceClient.DeviceTypeEnum), deviceRow.DeviceType);
                switch (deviceType)
                {
                    case DeviceClient.DeviceTypeEnum.eSocket:
                        SocketDeviceSettings socketSettings = new SocketDeviceSettings();
                        // For socket rows, ParameterString holds the IP address and IPPort holds
                        // the port; IrDA rows use ParameterString as the connection and ignore
                        // IPPort.
                        socketSettings.IPAddress = deviceRow.ParameterString;
                        socketSettings.IPPort = deviceRow.IPPort;
                        deviceSettings = socketSettings;
                        break;
                    case DeviceClient.DeviceTypeEnum.eIrda:
                        IrDADeviceSettings irDASettings = new IrDADeviceSettings();
                        irDASettings.IrDAConnection = deviceRow.ParameterString;
                        deviceSettings = irDASettings;
                        break;
                    default:
                        throw new NotImplementedException();
                }
                deviceSettings.IsBlocked = deviceRow.IsBlocked;
                devices.Add(deviceSettings);
            }
        }

        /// <summary>
        /// Сохранение настроек
        /// </summary>
        internal void SaveSettings()
        {
            ProxyServerSettingsDataSet dataSet = new ProxyServerSettingsDataSet();

            // Exactly one settings row is written, which matches the constructor reading only row
            // 0.
            ProxyServerSettingsDataSet.SettingsRow settingsRow = dataSet.Settings.NewSettingsRow();
            settingsRow.AutoStart = AutoStart;
            QuaneRen.Globals.Crypt crypt = new QuaneRen.Globals.Crypt();
            settingsRow.LockPassword = crypt.CryptValue(LockPassword);
            settingsRow.LogFileSize = LogSize;
            settingsRow.MDSIPAddress = MDSIPAddress;
            settingsRow.MDSIPPort = MDSIPPort;
            dataSet.Settings.AddSettingsRow(settingsRow);

            foreach (BaseDeviceSettings deviceItem in devices)
            {
                ProxyServerSettingsDataSet.DevicesRow deviceRow = dataSet.Devices.NewDevicesRow();
                deviceRow.DeviceType = deviceItem.DeviceType.ToString();
                switch (deviceItem.DeviceType)
                {
                    case DeviceClient.DeviceTypeEnum.eSocket:
                        SocketDeviceSettings socketDevice = deviceItem as SocketDeviceSettings;
                        deviceRow.ParameterString = socketDevice.IPAddress;
                        deviceRow.IPPort = socketDevice.IPPort;
                        break;
                    case DeviceClient.DeviceTypeEnum.eIrda:
                        IrDADeviceSettings irDADevice = deviceItem as IrDADeviceSettings;
                        deviceRow.ParameterString = irDADevice.IrDAConnection;
                        // IrDA has no port, so the column gets 0 only to fill the row; loading
                        // never reads it for IrDA.
                        deviceRow.IPPort = 0;
                        break;
                    default:
                        throw new NotImplementedException();
                }
                deviceRow.IsBlocked = deviceItem.IsBlocked;
                dataSet.Devices.AddDevicesRow(deviceRow);
            }

            ProxyServerSettingsDataSet.SaveDataSet(dataSet);
        }
    }
}
