/*
 * Polls a Tiger GE scale over a COM port at 9600 baud on a background thread, raising
 * WeightInputed with each nonzero weight in grams. Open checks the port type, stops any running
 * poll thread, opens the port and starts ThreadFunction. Close closes the port, then aborts and
 * joins that thread. Each poll cycle discards pending input, writes the byte 0x57, collects a
 * framed reply and parses its first seven characters. Errors inside a cycle are logged and polling
 * continues.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.Devices;

namespace QuaneRen.Devices.Scales.Tiger
{
    /// <summary>
    /// Весы Tiger GE
    /// </summary>
    public class TigerScaleGe : IScaleInput
    {
        private SerialPort _serialPort;
        private bool _isOpen;
        private Thread _scaleThread;

        #region IDevice Members

        public void Open(Port port)
        {
            if (!IsPortSupported(port.Type))
                throw new DeviceException("Некорректный тип порта..");

            // A second Open first closes the previous port and stops its poll thread, so only one
            // thread reads at a time.
            if (null != _scaleThread)
                Close();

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
            _scaleThread = new Thread(ThreadFunction);
            _scaleThread.IsBackground = true;
            _scaleThread.Start();
            _isOpen = true;
        }

        public void Close()
        {
            // Join waits for the aborted thread to finish before the field is cleared, so a
            // following Open never overlaps with it.
            _serialPort.Close();
            if (null != _scaleThread)
            {
                if (_scaleThread.IsAlive)
                {
                    _scaleThread.Abort();
                    _scaleThread.Join();
                }
                _scaleThread = null;
            }
            _isOpen = false;
        }

        /// <summary>
        /// Parameters is always an empty array, so this returns nothing to configure for any port
        /// type.
        /// </summary>
        public Globals.Parameter[] GetParameters(PortType portType)
        {
            return Parameters;
        }

        public Globals.Parameter[] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }

        /// <summary>
        /// Linear search over PortTypes, which holds only ComPort, so every other type returns
        /// false.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (PortType type in PortTypes)
            {
                if (type == portType)
                    return true;
            }

            return false;
        }

        #endregion

        #region IDeviceInfo Members

        public string DeviceName
        {
            get { return "869B2955-44B6-46F8-8825-C21C969E5C45"; }
        }

        public string DeviceFriendlyName
        {
            get { return "Tiger GE"; }
        }

        public Port DefaultPort
        {
            get { return new Port(PortType.ComPort, 1); }
        }

        public PortType[] PortTypes
        {
            get { return new PortType[] { PortType.ComPort }; }
        }

        public Globals.Parameter[] Parameters
        {
            get { return new Globals.Parameter[] { }; }
            set {}
        }

        public bool IsOpened
        {
            get { return _isOpen; }
        }

        #endregion

        #region Events

        public event WeightInputedEventHandler WeightInputed;

        /// <summary>
        /// The event is raised on the poll thread, so handlers run off the caller's thread; with no
        /// subscribers the weight is dropped.
        /// </summary>
        protected void OnWeightInputed(Quantity weight)
        {
            WeightInputedEventArgs e = new WeightInputedEventArgs(weight);
            if (null != WeightInputed)
                WeightInputed(this, e);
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
                        // Discards stale bytes so the reply read next belongs to this poll.
                        if (_serialPort.BytesToRead > 0)
                        {
                            byte[] buffer = new byte[_serialPort.BytesToRead];
                            _serialPort.Read(buffer, 0, buffer.Length);
                        }
                        _serialPort.Write(new byte[] { 0x57 }, 0, 1);

                        // Bytes before a 0x02 are ignored, and the 0x02 itself is not stored. The
                        // frame ends when 0x0A arrives right after a stored 0x0D. That 0x0D stays
                        // in buff and the 0x0A does not.
                        List<byte> buff = new List<byte>();
                        bool bStart = false;
                        int iDeep = 0;
                        while (true)
                        {
                            if (_serialPort.BytesToRead > 0)
                            {
                                byte bNew = (byte)_serialPort.ReadByte();
                                if (bNew == 0x02)
                                    bStart = true;
                                else if ((bNew == 0x0A) && (buff.Count > 0) && (buff[buff.Count - 1] == 0x0D))
                                {
                                    bStart = false;
                                    break;
                                }
                                else
                                {
                                    if (bStart)
                                        buff.Add(bNew);
                                }
                            }
                            else
                            {
                                // iDeep counts only empty 10 ms waits and is never reset when
                                // bytes arrive. After 101 such waits (about one second idle in
                                // total) the loop gives up with whatever was gathered.
                                iDeep++;
                                Thread.Sleep(10);
                                if (iDeep > 100)
                                    break;
                            }
                        }

                        string sVal = Encoding.ASCII.GetString(buff.ToArray());
                        // Timed-out or short replies fail this check and are skipped. The continue
                        // still runs the finally block's 100 ms pause.
                        if (sVal.Length < 11)
                            continue;
                        // Replies starting with a minus sign are skipped, so only non-negative
                        // readings are reported.
                        if (sVal[0] == '-')
                            continue;
                        // The first seven characters carry the weight, parsed with the invariant
                        // culture so the decimal point reads the same under any current culture.
                        // Kilograms times 1000 give grams: "  1.250" becomes 1250.
                        uint uiWeight = (uint)(System.Convert.ToDecimal(
                            sVal.Substring(0, 7).Trim(), System.Globalization.CultureInfo.InvariantCulture) * 1000);
                        // The decimal-to-uint cast truncates fractional grams: "0.0005" gives 0.5,
                        // which becomes 0. A zero weight is never reported.
                        if (0 != uiWeight)
                            OnWeightInputed(new Quantity(uiWeight, Quantity.QuantityTypes.Grams));
                        // Together with the finally block, a reported or zero reading waits 200 ms
                        // before the next poll.
                        Thread.Sleep(100);
                    }
                    catch (Exception ex)
                    {
                        // A failed cycle is logged and polling continues after the 100 ms pause in
                        // finally.
                        Log.Write(ex, this);
                    }
                    finally
                    {
                        Thread.Sleep(100);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
            }
        }
    }
}
