/*
 * Describes an IrDA access device as one connection string kept under the Globals.IrDAConnection
 * key of the base class's DeviceParameters map, and turns that string into an IrDAServer when the
 * proxy starts. The IrDAConnection property is the typed view of that entry. Its getter and
 * CreateDeviceServer both throw MDSProxyApplicationException when the entry was never set.
 */
using System;
using QuaneRen.MP2003.MobileDataServer.Consts;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.IrDADevice;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
    using Globals = QuaneRen.MP2003.MobileDataServer.Consts.Globals;

    /// <summary>
    /// Настройки устройства доступа IrDA
    /// </summary>
    internal sealed class IrDADeviceSettings : BaseDeviceSettings
    {
        /// <summary>
        /// Устройство
        /// </summary>
        /// <returns>Устройство</returns>
        internal override DeviceServer CreateDeviceServer()
        {
            // The key is checked first, so a device with no connection fails with the proxy's own
            // settings error before any server is built.
            if (!DeviceParameters.ContainsKey(Globals.IrDAConnection))
                throw new MDSProxyApplicationException(CultureStrings.DeviceSettingsIncorrect);
            return new IrDAServer(DeviceParameters[Globals.IrDAConnection]);
        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        internal IrDADeviceSettings()
            : base(DeviceClient.DeviceTypeEnum.eIrda)
        {
        }

        /// <summary>
        /// IrDA-подключение
        /// </summary>
        internal String IrDAConnection
        {
            get
            {
                if (!DeviceParameters.ContainsKey(Globals.IrDAConnection))
                    throw new MDSProxyApplicationException(CultureStrings.DeviceSettingsIncorrect);
                return DeviceParameters[Globals.IrDAConnection];
            }
            set
            {
                // The first assignment adds the entry; later ones overwrite it only when the new
                // string differs.
                if (!DeviceParameters.ContainsKey(Globals.IrDAConnection))
                    DeviceParameters.Add(Globals.IrDAConnection, value);
                else if (DeviceParameters[Globals.IrDAConnection] != value)
                    DeviceParameters[Globals.IrDAConnection] = value;
            }
        }

        #region Переопределённые свойства

        /// <summary>
        /// Строка идентификатора IrDA-подключения
        /// </summary>
        public override String DeviceCaptionString
        {
            // The caption is the raw connection string, so reading it for an unconfigured device
            // throws just as the getter does.
            get { return IrDAConnection; }
        }

        public override string DeviceTypeName
        {
            get { return CultureStrings.IrDADeviceName; }
        }

        #endregion
    }
}
