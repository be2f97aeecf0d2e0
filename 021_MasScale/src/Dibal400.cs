/*
 * Polls a weighing scale over a serial port and raises WeightInputed with each reading in grams.
 * Open checks the port type, opens a 9600-baud SerialPort and starts a background thread running
 * ThreadFunction. Close closes the port, then aborts and joins that thread. The thread and the
 * open/close methods share _serialPort and _scaleThread, and a second Open first closes the
 * earlier session. Each poll sends a request byte, collects the framed reply, parses it as a
 * decimal and passes the weight to subscribers on the polling thread.
 */
using QuaneRen.Globals;
using QuaneRen.Devices.Scales;
using QuaneRen.Globals.Units;
using QuaneRen.Devices;
using System;
using System.IO.Ports;
using System.Threading;
using System.Collections.Generic;

namespace MasScale
{
    public class Dibal400 : IScaleInput
    {

        protected enum SettingsParameter
        {
            // int
            Baudrate = 1
        }

        private SerialPort _serialPort;
        private bool _isOpen;
        private Thread _scaleThread;
        private uint _baudrate;

        public string DeviceName
        {
            get { return "dibal_KS_400"; }
        }

        public string DeviceFriendlyName
        {
            get { return "Dibal KS-400"; }
        }

        public Port DefaultPort
        {
            get
            {
                return new Port(PortType.Serial, 1);
            }
        }

        public PortType[] PortTypes
        {
            get
            {
                return new List<PortType>() { PortType.Serial }.ToArray();
            }
        }

        /// <summary>
        /// Always an empty array, and the setter discards what it is given, so the device exposes
        /// no configurable parameters.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                return new Parameter[0];
            }
            set
            {
            }
        }

        public void Open(Port port)
        {
            if (!IsPortSupported(port.Type))
            {
                throw new DeviceException("Некорректный тип порта..");
            }

            // An existing polling thread means an earlier session, so that thread and its port are
            // closed before a new port is created.
            if (_scaleThread != null)
            {
                Close();
            }

            _serialPort = new SerialPort(port.ToString(), 9600);
            // A port that is missing or busy ends in DeviceException, the exception the hosts catch.
            try
            {
                _serialPort.Open();
            }
            catch (Exception ex)
            {
                throw new DeviceException(ex.Message, ex);
            }
            // A background thread keeps the poll loop from holding the process alive. _isOpen is
            // set only after the port has opened and the thread has started.
            _scaleThread = new Thread(new ThreadStart(ThreadFunction)) { IsBackground = true };
            _scaleThread.Start();
            _isOpen = true;
        }

        public void Close()
        {
            _serialPort.Close();
            if (_scaleThread != null)
            {
                if (_scaleThread.IsAlive)
                {
                    // Abort raises ThreadAbortException inside the loop, where the outer catch in
                    // ThreadFunction ends it quietly. Join waits for the thread to finish so a
                    // following Open starts with no old poller still running.
                    _scaleThread.Abort();
                    _scaleThread.Join();
                }

                _scaleThread = null;
            }

            _isOpen = false;
        }

        protected void ThreadFunction()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        uint weight;

                        List<byte> buffer = new List<byte>();

                        // Discards stale bytes left from an earlier reply, so the frame read next
                        // belongs to this request.
                        if (_serialPort.BytesToRead > 0)
                        {
                            byte[] tempBuffer = new byte[_serialPort.BytesToRead];
                            _serialPort.Read(tempBuffer, 0, tempBuffer.Length);
                        }

                        // Sends the one-byte request; the reply is then read byte by byte below.
                        _serialPort.Write(new byte[] { 0x57 }, 0, 1);

                        bool captureFlag = false;
                        int captureTimeoutCounter = 0;
                        while (true)
                        {
                            if (_serialPort.BytesToRead > 0)
                            {
                                byte b = (byte)_serialPort.ReadByte();

                                // Byte 0x02 starts capture, and bytes before it are dropped. The
                                // CR before the closing LF is captured too, so a frame "01.250" CR
                                // LF leaves seven characters in the buffer.
                                if (b == 0x02)
                                    captureFlag = true;
                                else if (b == 0x0A && buffer.Count > 0 && buffer[buffer.Count - 1] == 0x0D) // CrLf
                                {
                                    captureFlag = false;
                                    break;
                                }
                                else if (captureFlag)
                                    buffer.Add(b);
                            }
                            else
                            {
                                // The counter is not reset when bytes arrive, so a poll gives up
                                // after 11 empty checks in total, about 110 ms of waiting, and
                                // keeps whatever was captured.
                                captureTimeoutCounter++;
                                Thread.Sleep(10);

                                if (captureTimeoutCounter > 10)
                                    break;
                            }
                        }

                        string stringBuffer = System.Text.Encoding.ASCII.GetString(buffer.ToArray());

                        // A reply under six characters, such as a timed-out or partial frame,
                        // skips the reading. The finally block still waits 100 ms before the next
                        // poll.
                        if (stringBuffer.Length < 6)
                            continue;


                        // A leading minus sign skips the reading, so negative weights are never
                        // reported.
                        if (stringBuffer[0] == '-')
                            continue;

                        // Keeps the first six characters, which cuts off the trailing CR and
                        // anything after the value.
                        if (stringBuffer.Length > 6)
                            stringBuffer = stringBuffer.Substring(0, 6);

                        // Decimal.Parse with the invariant culture, so the scale's decimal point
                        // parses whatever the current culture. Example: "01.250" is 1.250, times
                        // 1000 is 1250 grams. A non-numeric reply throws and is logged by the
                        // inner catch.
                        weight = (uint)((Convert.ToDecimal(stringBuffer.Trim(), System.Globalization.CultureInfo.InvariantCulture)) * 1000); // в граммах

                        OnWeightInputed(new Quantity(weight, Quantity.QuantityTypes.Weight));

                        // Together with the sleep in finally, a successful reading waits about 200
                        // ms before the next poll.
                        System.Threading.Thread.Sleep(100);
                    }

                    catch (Exception ex)
                    {
                        // Logs and keeps polling, so one bad reply or I/O error does not stop the
                        // thread.
                        QuaneRen.Globals.Log.Write(ex, this);
                    }
                    finally
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // просто выходим
            }
            catch (Exception ex)
            {
                // Any other exception that escapes the loop ends the thread after logging, while
                // IsOpened still reports true until Close.
                QuaneRen.Globals.Log.Write(ex, this);
            }
        }

        public bool IsOpened
        {
            get { return _isOpen; }
        }

        public Parameter[] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }

        public Parameter[] GetParameters(PortType portType)
        {
            return Parameters;
        }

        /// <summary>
        /// Linear match against PortTypes, which holds only Serial.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (var p in PortTypes)
            {
                if (p == portType)
                {
                    return true;
                }
            }
            return false;
        }

        public event WeightInputedEventHandler WeightInputed;
        protected void OnWeightInputed(Quantity weight)
        {
            WeightInputedEventArgs e = new WeightInputedEventArgs(weight);
            // With no subscribers the reading is dropped.
            if (WeightInputed != null)
            {
                WeightInputed(this, e);
            }
        }
    }
}
