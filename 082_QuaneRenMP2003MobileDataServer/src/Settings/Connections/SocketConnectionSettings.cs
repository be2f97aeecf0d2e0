/*
 * Settings for a socket device connection, made of a host name or IP address and a port. Both
 * values are kept as strings in DeviceParameters and copied into the SocketServer when set. They
 * are persisted as one "address:port" string, which FillDeviceParameter builds and
 * ParseDeviceParameters splits again.
 */
using System;
using static QuaneRen.MP2003.MobileDataServer.Consts.Globals;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using
    QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Connections
{
    public sealed class SocketConnectionSettings : BaseConnectionSettings
    {
        private SocketServer server;

        public SocketConnectionSettings(int connectionID)
            : base(connectionID, DeviceClient.DeviceTypeEnum.eSocket)
        {
            // The server starts with port 0 and no parameters are stored, so IPAddress returns
            // empty, IPPort returns 0, and RecordState stays Current until a setter runs.
            server = new SocketServer(0);
        }

        internal override DeviceServer DeviceServer
        {
            get {return server;}
        }

        public override string DeviceCaptionString
        {
            // Example: address "host" and port 5000 give "host:5000"; with nothing set the result
            // is ":0".
            get {return IPAddress + ":" + IPPort.ToString();}
        }

        public override string DeviceTypeName {get {return CultureStrings.SocketConnectionName;}}

        public string IPAddress             // Возвращает или устанавливает DNS-имя или IP-адресс для соединения с устройством
        {
            get
            {
                if (DeviceParameters.ContainsKey(ConnectionParameters.IPAddress))
                    return DeviceParameters[ConnectionParameters.IPAddress];
                else
                    return string.Empty;
            }
            // Rejected while Started. An unchanged value returns early; otherwise the dictionary
            // and the server are updated and the record is marked Changed.
            set
            {
                // Изменять можнр только если сервер остановлен
                if (this.DeviceConnectionState == DeviceConnectionState.Started)
                    throw new NotSupportedException();
                if (this.DeviceParameters.ContainsKey(ConnectionParameters.IPAddress))
                {   // Если первоначальное и новое значения равны, то выходим
                    if (DeviceParameters[ConnectionParameters.IPAddress] == value)
                        return;
                    DeviceParameters[ConnectionParameters.IPAddress] = value;
                }
                else
                    DeviceParameters.Add(ConnectionParameters.IPAddress, value);
                // Устанавливаем значения для сервера
                server.Address = value;
                this.RecordState = DeviceRecordState.Changed;
            }
        }

        public int IPPort                   // Возвращает или устанавливает IP-порт для соединения с устройством
        {
            get
            {
                // The port is stored as text, so it is parsed on every read; a missing entry reads
                // as 0.
                if(DeviceParameters.ContainsKey(ConnectionParameters.IPPort))
                    return int.Parse(DeviceParameters[ConnectionParameters.IPPort]);
                else
                    return 0;
            }
            set
            {
                // Изменять можно только если сервер остановлен
                if (this.DeviceConnectionState == DeviceConnectionState.Started)
                    throw new NotSupportedException();

                if (this.DeviceParameters.ContainsKey(ConnectionParameters.IPPort))
                {   // Если первоначальное и новое значения равны, то выходим
                    // Compares the numbers, not the stored text, before deciding whether anything
                    // changed.
                    if (int.Parse(DeviceParameters[ConnectionParameters.IPPort]) == value)
                        return;
                    DeviceParameters[ConnectionParameters.IPPort] = value.ToString();
                }
                else
                    DeviceParameters.Add(ConnectionParameters.IPPort, value.ToString());
                // Устанавливаем значения для сервера
                server.Port = value;
                this.RecordState = DeviceRecordState.Changed;
            }
        }

        /// <summary>
        /// Example: "host:5000" splits into "host" and "5000", which go through the IPAddress and
        /// IPPort setters. Text with no ':' or with more than one splits into a part count other
        /// than 2 and is rejected as malformed.
        /// </summary>
        protected override void ParseDeviceParameters(string parameter)
        {
            if (string.IsNullOrEmpty(parameter))
                throw new ArgumentNullException();
            // Проверяем имя для устройства
            string[] values = parameter.Split(':');
            if (values.Length != 2)
                throw new MDSException(CultureStrings.ConfigTableMalformed);
            IPAddress = values[0];
            // Проверяем порт для устройства
            try
            {
                // A port that is not a number, or that does not fit in an int, is reported as a
                // malformed table with the parse error attached.
                IPPort = int.Parse(values[1]);
            }
            catch (FormatException e)
            {
                throw new MDSException(CultureStrings.ConfigTableMalformed, e);
            }
            catch (OverflowException e)
            {
                throw new MDSException(CultureStrings.ConfigTableMalformed, e);
            }
        }

        /// <summary>
        /// Reuses DeviceCaptionString, so the stored text has exactly the "address:port" form that
        /// ParseDeviceParameters expects.
        /// </summary>
        protected override string FillDeviceParameter()
        {
            return DeviceCaptionString;
        }
    }
}
