/*
 * Reads contactless card ids from a serial port and hands them to the host as Base64 strings. The
 * SerialPort data handler parses each line of the form Mifare[hex], turns the hex into bytes,
 * optionally reverses them and stores the Base64 text under a lock. The host polls CheckMessage,
 * which raises StringDataInputed once per stored code and clears it. Open must succeed first,
 * otherwise CheckMessage and ClearMessage throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Text.RegularExpressions;
using QuaneRen.Devices;
using QuaneRen.Devices.InputDevices.ProximityReaders;
using QuaneRen.Globals;

namespace Integral
{
    public class CardReader : IProximityReader
    {
        private readonly object _guard = new object();
        private SerialPort _comPort;
        private string _message = string.Empty;
        private string _yes = "Да";
        private string _no = "Нет";
        /// <summary>
        /// On by default: the byte order from the reader is reversed before encoding.
        /// </summary>
        private bool _isInvert = true;
        private bool _isOpen;
        /// <summary>
        /// Anchored at line start and accepts 6 to 10 hex digits in brackets after Mifare. An odd
        /// count such as 7 passes here but fails in ConvertHexStringToByteArray.
        /// </summary>
        private Regex _mifareRegex = new Regex(@"^Mifare\[(?<data>[A-Fa-f0-9]{6,10})\]", RegexOptions.Compiled);

        public string DeviceName
        {
            get { return "IntegralZ2Reader"; }
        }

        public string DeviceFriendlyName
        {
            get { return "Считывать Z2 Интеграл"; }
        }

        public Port DefaultPort
        {
            get { return new Port(PortType.COM, 1); }
        }

        public PortType[] PortTypes
        {
            get
            {
                List<PortType> result = new List<PortType>();
                result.Add(PortType.COM);

                return result.ToArray();
            }
        }

        public Parameter[] Parameters
        {
            get
            {
                List<Parameter> result = new List<Parameter>();
                result.Add(
                    new Parameter(
                        (int) SettingsReaderParameter.IsInvert,
                        _isInvert ? _yes : _no,
                        new[] {_yes, _no},
                        "Изменить порядок байт"));

                return result.ToArray();
            }
            set
            {
                foreach (var p in value)
                {
                    if (p.Key == (int) SettingsReaderParameter.IsInvert)
                        _isInvert = p.StringValue == _yes;
                }
            }
        }

        public Parameter[] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }

        public Parameter[] GetParameters(PortType portType)
        {
            return Parameters;
        }

        public bool IsPortSupported(PortType portType)
        {
            foreach (PortType p in PortTypes)
                if (p == portType)
                    return true;

            return false;
        }

        public bool IsOpened
        {
            get { return _isOpen; }
        }

        public void Open(Port port)
        {
            if (IsPortSupported(port.Type))
            {
                // 9600 baud, 8 data bits, no parity, one stop bit; the 100 ms read timeout bounds
                // ReadLine in the data handler.
                _comPort = new SerialPort(port.ToString())
                {
                    BaudRate = 9600,
                    DataBits = 8,
                    Parity = Parity.None,
                    StopBits = StopBits.One,
                    ReadTimeout = 100,
                };
                _comPort.DataReceived += SerialPortDataReceived;
                // A port that is missing or busy ends in DeviceException, the exception the hosts catch.
                try
                {
                    _comPort.Open();
                }
                catch (Exception ex)
                {
                    throw new DeviceException(ex.Message, ex);
                }
            }
            else
                throw new DeviceException("Не верный тип порта!");
            // Set only after the port opened, so a failed Open leaves the reader closed.
            _isOpen = true;
        }

        /// <summary>
        /// Leaves the port alone unless Open succeeded; IsOpened is false afterwards either way.
        /// </summary>
        public void Close()
        {
            if (_isOpen)
            {
                if (_comPort != null)
                {
                    if (_comPort.IsOpen)
                    {
                        _comPort.Close();
                    }
                }
            }
            _isOpen = false;
        }

        public event StringDataInputedEventHandler StringDataInputed;

        protected void OnStringDataInputed(string message)
        {
            var e = new StringDataInputedEventArgs(message, false);
            if (StringDataInputed != null)
                StringDataInputed(this, e);
        }

        /// <summary>
        /// Raises StringDataInputed at most once per stored code, then clears it. The lock keeps
        /// the data handler from replacing the code in between.
        /// </summary>
        public void CheckMessage()
        {
            lock (_guard)
            {
                if (!_isOpen)
                    throw new DeviceException("Устройство не открыто!");

                if (!string.IsNullOrEmpty(_message))
                {
                    OnStringDataInputed(_message);
                    _message = string.Empty;
                }
            }
        }

        public void ClearMessage()
        {
            lock (_guard)
            {
                if (!_isOpen)
                    throw new DeviceException("Устройство не открыто!");

                _message = string.Empty;
            }
        }

        public bool OnKeyDown(char symbol)
        {
            return false;
        }

        /// <summary>
        /// SerialPort raises this on a worker thread, hence the lock around _message. With
        /// inversion on, Mifare[0A1B2C3D] gives bytes 0A 1B 2C 3D, reversed to 3D 2C 1B 0A, stored
        /// as PSwbCg==.
        /// </summary>
        void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (e.EventType == SerialData.Chars)
            {
                try
                {
                    lock (_guard)
                    {
                        // ReadLine may time out after 100 ms. Such errors, odd hex lengths and
                        // lines that don't match are all dropped by the empty catch.
                        string data = _comPort.ReadLine();

                        Match m = _mifareRegex.Match(data);
                        if (m.Success)
                        {
                            string id = m.Groups["data"]?.Value;

                            if (!string.IsNullOrEmpty(id))
                            {
                                byte[] byteData = ConvertHexStringToByteArray(id);

                                if (_isInvert)
                                {
                                    Array.Reverse(byteData);
                                }

                                // A new code overwrites one that CheckMessage has not yet
                                // collected.
                                _message = Convert.ToBase64String(byteData);
                            }
                        }
                    }
                }
                catch
                {
                    //игнорируем
                }
            }
        }

        /// <summary>
        /// Turns each pair of hex digits into one byte, so 0A1B becomes 0x0A, 0x1B. An empty string
        /// gives an empty array and an odd length throws ArgumentException.
        /// </summary>
        public static byte[] ConvertHexStringToByteArray(string hexString)
        {
            if (hexString.Length % 2 != 0)
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "The binary key cannot have an odd number of digits: {0}", hexString));
            }

            byte[] buffer = new byte[hexString.Length / 2];
            for (int i = 0; i < buffer.Length; i++)
            {
                string hexNumber = hexString.Substring(i * 2, 2);
                buffer[i] = byte.Parse(hexNumber, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return buffer;
        }
    }
    
    internal enum SettingsReaderParameter
    {
        IsInvert = 1
    }
}
