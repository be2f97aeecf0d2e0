/*
 * Reads card numbers from a proximity reader on a COM serial port, reduces each to a number format
 * chosen by card family, and holds the latest one until the host polls. Open builds and opens a
 * SerialPort at 9600 baud, 8N1, and hooks DataReceived, so each received line goes through
 * ParseCardData, which writes _message under _guard. The host then calls CheckMessage to raise
 * StringDataInputed with the pending number and clear it, or ClearMessage to drop it. A newer read
 * replaces one not yet polled. Two "Да"/"Нет" settings switch Mifare byte reversal and Em-Marine
 * hex output.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using QuaneRen.Devices;
using QuaneRen.Globals;

namespace CalneRa
{
    public class Z2Reader : QuaneRen.Devices.InputDevices.ProximityReaders.IProximityReader, IDevice, IDeviceMessage
    {
        #region Локальные переменные

        /// <summary>
        /// Serializes access to _message between the serial event thread that parses data and the
        /// host thread that polls or clears it.
        /// </summary>
        private readonly object _guard = new object ();
        /// <summary>
        /// An empty string means no card is pending; CheckMessage raises nothing while it stays
        /// empty.
        /// </summary>
        private string _message = string.Empty;

        protected SerialPort ComPort;
        protected Port Port;
        protected bool IsOpen;

        private readonly char [] _charForTrim = { '\n', '\r',  ' ', ',', '.' };

        #endregion

        #region Настройки драйвера
        protected enum SettingsParameter
        {
            IsDecodingMifare = 1,
            IsHexEmMarine = 2,
        }

        private bool isDecodeMifare; //Патчит Mifare ключи
        private bool isHexEmMarine; //Преобразует Em-Marine в HEX
        #endregion

        #region IDevice members

        public string DeviceName
        {
            get { return "X2Reader"; }
        }

        public string DeviceFriendlyName
        {
            get { return "Считывать Z2"; }
        }

        public Port DefaultPort
        {
            get {return new Port(PortType.COM,1); }
        }

        public PortType [ ] PortTypes
        {
            get {return new List<PortType>{PortType.COM}.ToArray();}
        }

        /// <summary>
        /// Сами настройки драйвера
        /// </summary>
        public Parameter [ ] Parameters
        {
            get
            {
                List<Parameter> settings = new List<Parameter>();
                settings.Add (new Parameter((int)SettingsParameter.IsDecodingMifare, isDecodeMifare ? "Да":"Нет", new [] {"Да", "Нет"}, "Перекодировать Mifare"));
                settings.Add(new Parameter((int)SettingsParameter.IsHexEmMarine, isHexEmMarine ? "Да" : "Нет", new[] { "Да", "Нет" }, "Em-Marine в HEX"));
				return settings.ToArray();
            }
            set
            {
                // Unknown keys are ignored, and any value other than exactly "Да" turns the flag
                // off.
                foreach(var param in value)
                {
                    switch(param.Key)
                    {
                        case (int)SettingsParameter.IsDecodingMifare: 
                            isDecodeMifare = param.StringValue == "Да"; 
                            break;
                        case (int)SettingsParameter.IsHexEmMarine:
                            isHexEmMarine = param.StringValue == "Да";
                            break;
                    }
                }
            }
        }

        //открытие порта
        public void Open(Port port) {
			Port = port;
			//проверка на корректность переданных параметров
			//если порт задан корректно открываем порт
			if (IsPortSupported(port.Type)) 
			{
				// The text of port.ToString() is passed as the serial port name.
				ComPort = new SerialPort(port.ToString ())
				{
					BaudRate = 9600,
					DataBits = 8,
					Parity = Parity.None,
					StopBits = StopBits.One,
					ReadTimeout = 100
				};
				ComPort.DataReceived += SerialPortDataReceived;
				// A port that is missing or busy ends in DeviceException, the exception the hosts catch.
				try
				{
					ComPort.Open();
				}
				catch (Exception ex)
				{
					throw new DeviceException(ex.Message, ex);
				}

			}
			//если порт не корректный то ругаемся
			else
				throw new DeviceException("Не верный тип порта!");
			// Reached only when the port opened; both failure paths throw before this, so IsOpen
			// stays false.
			IsOpen = true;
		}

        //чтение данных из порта
        private void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Only character events are read; ReadLine waits at most the 100 ms ReadTimeout, and a
            // timeout or any parse error is swallowed, dropping that line.
            if(e.EventType == SerialData.Chars)
                try
                {
                    ParseCardData(ComPort.ReadLine());
                }
                catch  {}
        }

        //разбор принятого пакета
        //в зависимости от производителя карты выделяется её номер
        private void ParseCardData(string data)
        {
            try
            {
                // For HID data the last six characters are kept, then trimmed of line ends,
                // spaces, commas and dots, and inner commas are removed.
                lock(_guard)
                    //проверка на конкретного производителя
                    if(data.Contains("HID"))
                        _message = data.Substring(data.Length - 6, 6).Trim(_charForTrim).Replace(",", string.Empty);
                        //проверка на конкретного производителя
                    else if(data.Contains("Em-Marine"))
                    {
                        //патчит, что надо
                        if(isHexEmMarine)
                        {
                            // Reads fixed positions: four characters after "00", then the
                            // three-digit field as hex padded to two digits and the five-digit
                            // field as hex padded to four, e.g. 123 and 42 give "7B" and "002A".
                            string emMarine = "00" + data.Substring(10, 4); //семейный код
                            emMarine += int.Parse(data.Substring(16, 3)).ToString("X2"); //код площадки в HEX
                            emMarine += int.Parse(data.Substring(20, 5)).ToString("X4"); //код карты в HEX
                            _message = emMarine;
                        }
                        else
                            _message = data.Substring(data.Length - 10, 10).Trim(_charForTrim).Replace(",", string.Empty);
                    }
                        //проверка на конкретного производителя
                    else if(data.Contains("Mifare"))
                    {
                        // Takes eight characters from index 7 of the trimmed line and parses them
                        // as hex below.
                        string mifare = data.Trim().Substring(7, 8);
                        if(isDecodeMifare)
                            mifare = ReverseHex(mifare); //меняет местами байты
                        // The hex value is written in decimal padded to ten digits, e.g.
                        // "000000FF" gives "0000000255"; with decoding on, "0155" is then
                        // prefixed.
                        _message = string.Format("{0:0000000000}", uint.Parse(mifare, System.Globalization.NumberStyles.HexNumber));
                        if(isDecodeMifare)
                            _message = "0155" + _message;
                    }
            }
            catch 
            {
                // ignored
            }
        }

        /// <summary>
        /// Закрытие порта
        /// </summary>
        public void Close() {
			if(IsPortSupported(Port.Type))
				ComPort.Close();
			// Cleared even if the port type check skipped closing.
			IsOpen = false;
		}

        /// <summary>
        /// Состояние устройства
        /// </summary>
        public bool IsOpened
        {
            get {return IsOpen;}
        }

        /// <summary>
        /// The port type is not used; the current settings are returned, and GetDefaultParameters
        /// returns the same.
        /// </summary>
        public Parameter [ ] GetParameters(PortType portType)
        {
            return Parameters;
        }

        public Parameter [ ] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }

        /// <summary>
        /// Compares against PortTypes, which holds only COM.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (PortType t in PortTypes)
            {
                if (t == portType)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// After the open check, always reports the key as not handled.
        /// </summary>
        public bool OnKeyDown(char symbol)
        {
            if (!IsOpen) throw new DeviceException("Устройство не открыто!");
            return false;
        }

        /// <summary>
        /// The event is raised while _guard is held, so a slow handler delays parsing of the next
        /// card line.
        /// </summary>
        public void CheckMessage()
        {
            lock(_guard)
            {
			if (!IsOpen) throw new DeviceException("Устройство не открыто!");
			if (!string.IsNullOrEmpty(_message))
			{
				OnStringDataInputed(_message);
				_message = string.Empty;
			}
            }
        }

        public void ClearMessage()
        {
            lock(_guard)
            {
            if (!IsOpen) throw new DeviceException("Устройство не открыто!");
            _message = string.Empty;
            }
        }

        #endregion

        #region Events

        public event StringDataInputedEventHandler StringDataInputed;

        /// <summary>
        /// With no subscribers the null-conditional call does nothing and the message is still
        /// cleared by CheckMessage.
        /// </summary>
        protected void OnStringDataInputed(string message)
        {
            StringDataInputedEventArgs args = new StringDataInputedEventArgs(message, false);
            StringDataInputed?.Invoke(this, args);
        }
        #endregion

        #region Вспомогательные методы

        //перестановка местами байт
        private string ReverseHex(string str)
        {
            // Only whole bytes can be swapped, so an odd-length string is rejected.
            if(str.Length % 2 != 0)
                throw new ArgumentException("Неверная длинна выражения");
            string ret = string.Empty;
            // Walks character pairs from last to first, e.g. for "A1B2" i=1 appends "B2", then i=0
            // appends "A1".
            for(int i = (str.Length / 2) - 1; i >=0 ; i--)
            {
                ret += new string ( new [] { str[ i*2], str[i*2+1] } );
            }
            return ret;
        }
        #endregion
    }
}
