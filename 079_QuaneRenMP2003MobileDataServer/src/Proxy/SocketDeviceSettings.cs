/*
 * Describes a socket access device as an IP address and a port, both kept as strings under the
 * Globals.IPAddress and Globals.IPPort keys of the base class's DeviceParameters map, and builds a
 * SocketServer from them. Both typed properties throw MDSProxyApplicationException when their
 * entry is missing. As a result, CreateDeviceServer and the caption fail the same way for an
 * incomplete device.
 */
using System;
using QuaneRen.MP2003.MobileDataServer.Consts;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
    using Globals = QuaneRen.MP2003.MobileDataServer.Consts.Globals;

    /// <summary>
    /// Настройки устройства доступа Socket
    /// </summary>
    internal sealed class SocketDeviceSettings : BaseDeviceSettings
    {
        /// <summary>
        /// Устройство
        /// </summary>
        /// <returns>Устройство</returns>
        internal override DeviceServer CreateDeviceServer()
        {
            return new SocketServer(IPAddress, IPPort);
        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        internal SocketDeviceSettings()
            : base(DeviceClient.DeviceTypeEnum.eSocket)
        {
        }

        /// <summary>
        /// IP-адрес
        /// </summary>
        internal String IPAddress
        {
            get
            {
                if (!DeviceParameters.ContainsKey(Globals.IPAddress))
                    throw new MDSProxyApplicationException(CultureStrings.DeviceSettingsIncorrect);
                return DeviceParameters[Globals.IPAddress];
            }
            set
            {
                // The first assignment adds the entry; later ones overwrite it only with a
                // different string.
                if (!DeviceParameters.ContainsKey(Globals.IPAddress))
                    DeviceParameters.Add(Globals.IPAddress, value);
                else if (DeviceParameters[Globals.IPAddress] != value)
                    DeviceParameters[Globals.IPAddress] = value;
            }
        }

        /// <summary>
        /// IP-порт
        /// </summary>
        internal Int32 IPPort
        {
            get
            {
                if (!DeviceParameters.ContainsKey(Globals.IPPort))
                    throw new MDSProxyApplicationException(CultureStrings.DeviceSettingsIncorrect);
                // The port is stored as text and parsed on every read; Int32.Parse throws if the
                // stored text is not a number.
                return Int32.Parse(DeviceParameters[Globals.IPPort]);
            }
            set
            {
                // Writes store value.ToString(), so 8080 becomes "8080"; an existing entry is
                // compared as a parsed number and rewritten only when the number differs.
                if (!DeviceParameters.ContainsKey(Globals.IPPort))
                    DeviceParameters.Add(Globals.IPPort, value.ToString());
                else if (Int32.Parse(DeviceParameters[Globals.IPPort]) != value)
                    DeviceParameters[Globals.IPPort] = value.ToString();
            }
        }

        #region Переопределённые методы

        /// <summary>
        /// Строка идентификатора IP-адреса
        /// </summary>
        public override String DeviceCaptionString
        {
            get
            {
                // Produces "address:port", so address A with port 8080 gives "A:8080"; it throws
                // if either part is unset.
                return IPAddress + @":" + IPPort.ToString();
            }
        }

        public override string DeviceTypeName
        {
            get
            {
                return CultureStrings.SocketDeviceName;
            }
        }

        #endregion
    }
}
