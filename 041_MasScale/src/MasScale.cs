/*
 * Reads weights from a scale on a serial port and raises WeightInputed with each nonzero reading,
 * in grams. Open sets the port to 8 data bits, no parity and one stop bit at the chosen baud rate,
 * then subscribes to DataReceived. The handler reads one line, checks its format with a regex,
 * turns it into grams and raises the event. Set the baud rate through Parameters before calling
 * Open, because it is read only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.Devices;
using QuaneRen.Devices.Scales;
using System.Text.RegularExpressions;

namespace MasScale
{
    public class MasScale : IScaleInput
    {
        #region Fields

        SerialPort _serialPort;
        bool _isOpen = false;

        /// <summary>
        /// Default rate, used only when Open builds the port.
        /// </summary>
        uint _baudrate = 1200;

        #endregion

        #region IDevice Members

        public string DeviceName
        {
            get { return "mas_ms10_scale"; }
        }

        public string DeviceFriendlyName
        {
            get { return "MAS"; }
        }

        public Port DefaultPort
        {
            get { return new Port(PortType.ComPort, 1); }
        }

        public PortType[] PortTypes
        {
            get
            {
                List<PortType> portsToOpen = new List<PortType>() { PortType.ComPort};
                
                return portsToOpen.ToArray();
            }
        }

        public Parameter[] Parameters
        {
            get
            {
                List<Parameter> pars = new List<Parameter>();

                // The listed rates are offered choices only; the setter below does not check a
                // value against them.
                pars.Add(new Parameter((int)SettingsParameter.Baudrate, (int)_baudrate, new int[] { 1200, 2400, 4800, 9600, 19200, 38400 }, "Скорость"));

                return pars.ToArray();
            }
            set
            {
                // Keys other than Baudrate are ignored; a new rate takes effect at the next Open.
                foreach (Parameter p in value)
                {
                    switch (p.Key)
                    {
                        case (int)SettingsParameter.Baudrate:
                            _baudrate = (uint)p.IntValue;
                            break;
                    }
                }
            }
        }

        public void Open(Port port)
        {
            if (!IsPortSupported(port.Type))
                throw new DeviceException("Некорректный тип порта..");

            if (_isOpen)
                Close();

            _serialPort = new SerialPort(port.ToString());

            _serialPort.BaudRate = (int)this._baudrate;
            _serialPort.DataBits = 8;
            _serialPort.Parity = Parity.None;
            _serialPort.StopBits = StopBits.One;
            // Matches the CRLF line ends the scale sends, so ReadLine returns one whole reading.
            _serialPort.NewLine = "\r\n";

            // A port that is missing or busy ends in DeviceException, the exception the hosts catch.
            try
            {
                _serialPort.Open();
            }
            catch (Exception ex)
            {
                throw new DeviceException(ex.Message, ex);
            }
          // Subscribed only after Open succeeds, so a failed open leaves _isOpen false and no
          // handler attached.
          _serialPort.DataReceived+=new SerialDataReceivedEventHandler(SerialPortOnDataReceived);
            _isOpen = true;
        }
        /// <summary>
        /// Accepts stable readings (ST), net (NT) or gross (GS), with a plus sign, up to two
        /// padding spaces, 1 to 3 kilogram digits and exactly 3 gram digits.
        /// </summary>
        private Regex _regex = new Regex(@"^ST,((NT)|(GS)),\+\s{0,2}(?<kg>\d{1,3})\.(?<gr>\d{3})kg$",RegexOptions.Compiled);
        private void SerialPortOnDataReceived(Object sender, SerialDataReceivedEventArgs e)
        {
            // Serializes handler runs, so one line is parsed at a time.
            lock (_serialPort)
            {
                if (e.EventType == SerialData.Chars)
                {
                    SerialPort sp = sender as SerialPort;
                    if (sp != null)
                    {
                        try
                        {
                            string data = sp.ReadLine();
                            if (_regex.IsMatch(data))
                            {
                                GroupCollection g = _regex.Match(data).Groups;
                                string hold = g["kg"].Value?.Trim();
                                string gross = g["gr"].Value?.Trim();
                                // Works because the gram part is always three digits: "ST,GS,+
                                // 1.250kg" gives "1" + "250" = 1250 grams, and "0" + "050" gives
                                // 50.
                                uint weight = uint.Parse(hold + gross);
                                // A zero reading raises no event.
                                if(weight != 0)
                                OnWeightInputed(new Quantity(weight, Quantity.QuantityTypes.Grams));
                            }
                         
                           
                        }
                        catch
                        {
                            // Any read or parse exception drops that line without reporting it.
                            return;
                        }
                    }
                }
            }
        }

        protected enum SettingsParameter
        {
            Baudrate = 1,          

        }

        /// <summary>
        /// Call only after Open; before it _serialPort is null.
        /// </summary>
        public void Close()
        {
            _serialPort.Close();
            _isOpen = false;
        }

        public bool IsOpened
        {
            get { return _isOpen; }
        }

        /// <summary>
        /// Defaults are the current settings; portType is not used.
        /// </summary>
        public Parameter[] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }

        public Parameter[] GetParameters(PortType portType)
        {           
                return Parameters;
           
        }

        /// <summary>
        /// Only ComPort is listed, so every other type returns false.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {

            foreach (PortType p in this.PortTypes)
            {
                if (p == portType)
                    return true;
            }
            return false;
        }
        #endregion

     


        #region IScaleInput Members

        public event WeightInputedEventHandler WeightInputed;

        /// <summary>
        /// Runs on the thread that raised DataReceived and inside its lock, so handlers should
        /// return quickly.
        /// </summary>
        protected void OnWeightInputed(Quantity weight)
        {
            WeightInputedEventArgs e = new WeightInputedEventArgs(weight);

            if (WeightInputed != null)
                WeightInputed(this, e);
        }

        #endregion
    }
}
