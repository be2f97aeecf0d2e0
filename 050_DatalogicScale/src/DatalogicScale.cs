/*
 * Drives a serial-port scale by polling it from a background thread and raising WeightInputed with
 * each nonzero weight it reads. Port settings live in fields that the Parameters setter changes
 * and that Open copies onto a new SerialPort, so changes take effect only on the next Open. Open
 * starts the polling thread once the port opens, and Close closes the port and aborts and joins
 * that thread. The thread and Close share _serialPort and _scaleThread with no locking.
 */
namespace DatalogicScale
{
    using QuaneRen.Devices;
    using QuaneRen.Devices.Scales;
    using QuaneRen.Globals;
    using QuaneRen.Globals.Units;
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Threading;

    public class DatalogicScale : IScaleInput, IDevice
    {
        private byte _databits;
        private Parity _parity;
        private StopBits _stopbits;
        private SerialPort _serialPort;
        private Thread _scaleThread;
        private bool _isOpen;
        private uint _baudrate;

        /// <summary>
        /// Defaults are 9600 baud, 7 data bits, even parity and one stop bit.
        /// </summary>
        public DatalogicScale()
        {
            _baudrate = 9600;
            _databits = 7;
            _parity = Parity.Even;
            _stopbits = StopBits.One;
        }
        protected enum SettingsParameter
        {
            Baudrate = 1,
            Databits = 2,
            Parity = 3,
            StopBits = 4
        }
        public string DeviceName
        {
            get
            {
                return "DatalogicScale";
            }
        }
        public string DeviceFriendlyName
        {
            get
            {
                return "Datalogic";
            }
        }
        public Port DefaultPort
        {
            get
            {
                return new Port(PortType.COM, 1);
            }
        }
        public PortType[] PortTypes
        {
            get
            {
                List<PortType> types = new List<PortType>();
                types.Add(PortType.COM);
                return types.ToArray();
            }
        }
        /// <summary>
        /// The getter reports the current field values, not the constructor defaults, together with
        /// the allowed choices: six baud rates, data bits from 5 to 8, and the StopBits and Parity
        /// names given as strings.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                List<Parameter> param = new List<Parameter>();
                param.Add(new Parameter((int)SettingsParameter.Baudrate, (int)_baudrate, new int[] { 1200, 2400, 4800, 9600, 14400, 19200 }, "Скорость"));
                param.Add(new Parameter((int)SettingsParameter.Databits, (int)_databits, 5, 8, "Размер байта"));
                param.Add(new Parameter((int)SettingsParameter.StopBits, _stopbits.ToString(), new string[] { StopBits.One.ToString(), StopBits.OnePointFive.ToString(), StopBits.Two.ToString() }, "Стоповые биты"));
                param.Add(new Parameter((int)SettingsParameter.Parity, _parity.ToString(), new string[] { Parity.Even.ToString(), Parity.Mark.ToString(), Parity.None.ToString(), Parity.Odd.ToString(), Parity.Space.ToString() }, "Четность"));

                return param.ToArray();
            }
            set
            {
                // Keys that match no SettingsParameter are skipped. Enum.Parse ignores case but
                // throws on a name it does not know, and fields set before that parameter keep
                // their new values.
                foreach (Parameter param in value)
                {
                    switch (param.Key)
                    {
                        case (int)SettingsParameter.Baudrate:
                            _baudrate = (uint)param.IntValue;
                            break;
                        case (int)SettingsParameter.Databits:
                            _databits = (byte)param.IntValue;
                            break;
                        case (int)SettingsParameter.Parity:
                            _parity = (Parity)Enum.Parse(typeof(Parity), param.StringValue, true);
                            break;
                        case (int)SettingsParameter.StopBits:
                            _stopbits = (StopBits)Enum.Parse(typeof(StopBits), param.StringValue, true);
                            break;
                    }
                }
            }
        }
        public bool IsOpened
        {
            get { return _isOpen; }
        }

        public event WeightInputedEventHandler WeightInputed;

        /// <summary>
        /// Handlers run on the polling thread, not on the thread that called Open.
        /// </summary>
        protected void OnWeightInputed(Quantity weight)
        {
            WeightInputedEventArgs args = new WeightInputedEventArgs(weight);
            if (WeightInputed != null)
                WeightInputed(this, args);
        }

        #region IScaleInput Members
        public void Close()
        {
            _serialPort.Close();
            if (_scaleThread != null)
            {
                if (_scaleThread.IsAlive)
                {
                    // Abort makes ThreadFunction end through its ThreadAbortException catch, and
                    // Join waits for that before the thread reference is cleared.
                    _scaleThread.Abort();
                    _scaleThread.Join();
                }
                _scaleThread = null;
            }
            _isOpen = false;
        }

        #endregion

        #region IDevice Members

        /// <summary>
        /// This returns the same current values as GetParameters, and the port type is ignored.
        /// </summary>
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
            foreach (PortType type in PortTypes)
                if (type == portType)
                    return true;
            return false;
        }

        public void Open(Port port)
        {
            if (!IsPortSupported(port.Type))
                throw new DeviceException("Некорректный тип порта..");
            // Opening again while a thread exists first closes the old port and stops its thread.
            if (_scaleThread != null)
                Close();

            _serialPort = new SerialPort(port.ToString());
            _serialPort.BaudRate = (int)_baudrate;
            _serialPort.DataBits = _databits;
            _serialPort.Parity = _parity;
            _serialPort.StopBits = _stopbits;
            // A port that is missing or busy ends in DeviceException, the exception the hosts catch.
            try
            {
                _serialPort.Open();
            }
            catch (Exception ex)
            {
                throw new DeviceException(ex.Message, ex);
            }
            _scaleThread = new Thread(ThreadFunction);
            // As a background thread, the poller does not keep the process alive.
            _scaleThread.IsBackground = true;
            _scaleThread.Start();
            // The open flag is set only after the port has opened and the thread has started.
            _isOpen = true;
        }

        #endregion

        protected void ThreadFunction()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        byte[] buffer = new byte[100];
                        uint weight;
                        // Each cycle sends a two-byte request, waits 100 ms, and waits another 100
                        // ms in the finally block, so the scale is polled about every 200 ms.
                        _serialPort.Write(new byte[] { 0x57, 0x0d }, 0, 2);
                        Thread.Sleep(100);
                        // The read takes at most 100 bytes. When nothing has arrived the count is
                        // 0 and the frame is skipped. A reply counts only if exactly 8 bytes were
                        // read, the first is 0x02 and the last is 0x0d, so reads holding extra
                        // bytes are dropped.
                        if (_serialPort.Read(buffer, 0, Math.Min(_serialPort.BytesToRead, buffer.Length)) == 8
                                && buffer[0] == 0x02 && buffer[7] == 0x0d)
                        {
                            // Five digit bytes are joined into the number and byte 3 is skipped.
                            // For example, '0','1','2','5','0' at positions 1, 2, 4, 5 and 6 give
                            // "01250", which parses to 1250. Non-digit bytes make uint.Parse
                            // throw, and the inner catch logs that.
                            weight = uint.Parse(new string(new char[] { (char)buffer[1], (char)buffer[2], (char)buffer[4], (char)buffer[5], (char)buffer[6] }));
                            if (weight != 0)
                                OnWeightInputed(new QuaneRen.Globals.Units.Quantity(weight, Quantity.QuantityTypes.Weight));
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors from one cycle are logged and polling goes on.
                        QuaneRen.Globals.Log.Write(e, this);
                    }
                    finally
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (Exception e)
            {
                // Any other exception that gets past the inner catch is logged, and the thread
                // then ends.
                QuaneRen.Globals.Log.Write(e, this);
            }
        }

    }
}
