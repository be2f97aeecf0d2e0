using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace QuaneRen.Devices.IO.COMPort {

  /// <summary>
  /// Serial port of this machine. Open(n) opens COMn; Open(name) opens a port by its system name,
  /// such as COM3, /dev/ttyS0 or a pseudo-terminal /dev/pts/3 (Port.ToString() gives that name).
  /// </summary>
  public class ComPort : IComPort, IDataIO {
    private SerialPort serialPort;
    private string portName;
    private ComPortSettings settings = new ComPortSettings();

    public void Init(ComPortSettings settings) {
      if (IsOpen) throw new DeviceException(CultureStrings.DriverAlreadyOpened);
      this.settings = settings;
    }

    public void Open(int portNumber) {
      Open("COM" + portNumber.ToString());
    }

    /// <summary>
    /// Opens the port by its system name. A port that is not there, or is busy, ends in a
    /// DeviceException.
    /// </summary>
    public void Open(string portName) {
      if (IsOpen) throw new DeviceException(CultureStrings.DriverAlreadyOpened);
      SerialPort port = new SerialPort(portName, (int)settings.baudrate, ToParity(settings.parity),
        settings.databits, ToStopBits(settings.stopbits));
      port.Handshake = ToHandshake(settings.flowControl);
      port.ReadTimeout = ReadTimeout;
      if (settings.timeouts.WriteTotalTimeoutConstant > 0) {
        port.WriteTimeout = settings.timeouts.WriteTotalTimeoutConstant;
      }
      try {
        port.Open();
      } catch (IOException ex) {
        throw new DeviceException(ex.Message, ex);
      } catch (UnauthorizedAccessException ex) {
        throw new DeviceException(ex.Message, ex);
      } catch (ArgumentException ex) {
        throw new DeviceException(ex.Message, ex);
      }
      serialPort = port;
      this.portName = portName;
    }

    /// <summary>
    /// Reopens the port last opened by number or name.
    /// </summary>
    public void Open() {
      if (portName == null) throw new DeviceException(CultureStrings.PortNotOpened);
      Open(portName);
    }

    public void Close() {
      if (serialPort == null) return;
      try {
        serialPort.Close();
      } finally {
        serialPort = null;
      }
    }

    public bool IsOpen {
      get { return serialPort != null && serialPort.IsOpen; }
    }

    /// <summary>
    /// Waits up to the total read timeout for one byte.
    /// </summary>
    public bool Read(out byte data) {
      CheckOpened();
      data = 0;
      try {
        serialPort.ReadTimeout = ReadTimeout;
        data = (byte)serialPort.ReadByte();
        return true;
      } catch (TimeoutException) {
        return false;
      } catch (IOException ex) {
        throw new DeviceException(ex.Message, ex);
      }
    }

    /// <summary>
    /// One reply: waits up to the total read timeout for its first byte, then takes bytes while
    /// each comes within the interval timeout. Nothing within the total timeout gives an empty
    /// array.
    /// </summary>
    public byte[] Read() {
      List<byte> result = new List<byte>();
      byte data;
      if (!Read(out data)) return result.ToArray();
      result.Add(data);
      try {
        serialPort.ReadTimeout = IntervalTimeout;
        while (true) {
          result.Add((byte)serialPort.ReadByte());
        }
      } catch (TimeoutException) {
      } catch (IOException ex) {
        throw new DeviceException(ex.Message, ex);
      }
      return result.ToArray();
    }

    public void Write(byte[] data) {
      CheckOpened();
      try {
        serialPort.Write(data, 0, data.Length);
      } catch (TimeoutException ex) {
        throw new DeviceException(CultureStrings.WriteFailed, ex);
      } catch (IOException ex) {
        throw new DeviceException(CultureStrings.WriteFailed, ex);
      }
    }

    public void Reset() {
      CheckOpened();
      serialPort.DiscardInBuffer();
    }

    public void SetDTR(bool setDTR) {
      CheckOpened();
      serialPort.DtrEnable = setDTR;
    }

    public void SetRTS(bool setRTS) {
      CheckOpened();
      serialPort.RtsEnable = setRTS;
    }

    #region helpers
    /// <summary>
    /// The total read timeout; without one a read waits 100 ms, as U3ComPort does.
    /// </summary>
    private int ReadTimeout {
      get {
        int timeout = settings.timeouts.ReadTotalTimeoutConstant;
        return timeout > 0 ? timeout : 100;
      }
    }

    /// <summary>
    /// The pause that ends a reply; without an interval timeout, 50 ms.
    /// </summary>
    private int IntervalTimeout {
      get {
        int timeout = settings.timeouts.ReadIntervalTimeout;
        return timeout > 0 ? timeout : 50;
      }
    }

    private void CheckOpened() {
      if (!IsOpen) throw new DeviceException(CultureStrings.PortNotOpened);
    }

    private static System.IO.Ports.Parity ToParity(QuaneRen.Devices.IO.Parity parity) {
      switch (parity) {
        case QuaneRen.Devices.IO.Parity.ODD: return System.IO.Ports.Parity.Odd;
        case QuaneRen.Devices.IO.Parity.EVEN: return System.IO.Ports.Parity.Even;
        default: return System.IO.Ports.Parity.None;
      }
    }

    private static System.IO.Ports.StopBits ToStopBits(QuaneRen.Devices.IO.StopBits stopBits) {
      switch (stopBits) {
        case QuaneRen.Devices.IO.StopBits.B1_5: return System.IO.Ports.StopBits.OnePointFive;
        case QuaneRen.Devices.IO.StopBits.B2: return System.IO.Ports.StopBits.Two;
        default: return System.IO.Ports.StopBits.One;
      }
    }

    private static Handshake ToHandshake(FlowControl flowControl) {
      switch (flowControl) {
        case FlowControl.Hardware: return Handshake.RequestToSend;
        case FlowControl.Serial: return Handshake.XOnXOff;
        default: return Handshake.None;
      }
    }
    #endregion
  }
}
