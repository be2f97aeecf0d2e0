/*
 * Settings for an IrDA device connection, whose single parameter is the service name. The name is
 * kept in DeviceParameters, copied into the IrDAServer whenever it changes, and stored as is in
 * CONNECTIONPARAMETER.
 */
using System;
using static QuaneRen.MP2003.MobileDataServer.Consts.Globals;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using
    QuaneRen.MP2003.MobileDataServer.Devices.IO.IrDADevice;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Connections
{
    public sealed class IrDAConnectionSettings : BaseConnectionSettings
    {
        private IrDAServer server;

        public IrDAConnectionSettings(int connectionID)
            : base(connectionID, DeviceClient.DeviceTypeEnum.eIrda)
        {
            server = new IrDAServer(string.Empty);              // Создаем сервер IrDA
            // Going through the setter stores the default in the dictionary and on the server, and
            // marks the record Changed.
            IrDAConnection = IrDAConnectionDefaultValue;        // Устанавливаем имя устройства по-умолчанию
        }

        internal override DeviceServer DeviceServer
        {
            get {return server;}
        }

        public string IrDAConnection            // Возвращает или устанавливает строку подключения к IrDA
        {
            get
            {
                if (this.DeviceParameters.ContainsKey(ConnectionParameters.IrDAConnection))
                    return this.DeviceParameters[ConnectionParameters.IrDAConnection];
                return string.Empty;
            }
            // Rejected while the connection is Started. An unchanged value returns early, leaving
            // the server and RecordState untouched; any new value updates the dictionary and the
            // server and marks the record Changed.
            set
            {
                // Изменять можно только если сервис остановлен
                if (this.DeviceConnectionState == DeviceConnectionState.Started)
                    throw new NotSupportedException();
                if (this.DeviceParameters.ContainsKey(ConnectionParameters.IrDAConnection))
                {   // Если первоначальное и новое значения равны, то выходим
                    if (this.DeviceParameters[ConnectionParameters.IrDAConnection] == value)
                        return;
                    this.DeviceParameters[ConnectionParameters.IrDAConnection] = value;
                }
                else
                    this.DeviceParameters.Add(ConnectionParameters.IrDAConnection, value);
                // Устанавливаем значения для сервера
                server.ServiceName = value;
                this.RecordState = DeviceRecordState.Changed;
            }
        }

        public static string IrDAConnectionDefaultValue {get {return ConnectionParameters.IrDAConnectionValue;}}

        public override string DeviceCaptionString {get {return this.IrDAConnection;}}

        public override string DeviceTypeName {get {return CultureStrings.IrDAConnectionName;}}

        /// <summary>
        /// Null or empty text throws ArgumentOutOfRangeException directly instead of a
        /// malformed-table MDSException; other text becomes the service name through the setter.
        /// </summary>
        protected override void ParseDeviceParameters(string parameter)
        {
            // Проверка входных данных
            if (string.IsNullOrEmpty(parameter))
                throw new ArgumentOutOfRangeException("parameter");
            IrDAConnection = parameter;
        }

        /// <summary>
        /// Returns the same string that ParseDeviceParameters accepts, so a saved value loads back
        /// unchanged.
        /// </summary>
        protected override string FillDeviceParameter()
        {
            return IrDAConnection;
        }
    }
}
