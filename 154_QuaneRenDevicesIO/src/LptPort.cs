/*
 * Writes raw bytes to a parallel port through the operating system's device file, holding one open
 * stream between Open and Close. Init and Reset only check state, and Read always reports no data.
 */
using System;
using System.IO;

namespace QuaneRen.Devices.IO {

  /// <summary>
  /// Parallel printer port LPTn, the device /dev/lp(n-1) of this machine. It is written only:
  /// Read reports no data.
  /// </summary>
  public class LptPort : ILptPort {
    private FileStream stream;

    public void Init(ComPortSettings settings) {
      if (stream != null) throw new DeviceException(CultureStrings.DriverAlreadyOpened);
    }

    public void Open(int portNumber) {
      if (stream != null) throw new DeviceException(CultureStrings.DriverAlreadyOpened);
      if (portNumber <= 0) throw new DeviceException(CultureStrings.InvalidPortType);
      try {
        // Port numbers are 1-based: port 1 opens /dev/lp0 and port 2 opens /dev/lp1.
        stream = new FileStream("/dev/lp" + (portNumber - 1).ToString(), FileMode.Open, FileAccess.Write);
      } catch (IOException ex) {
        throw new DeviceException(ex.Message, ex);
      } catch (UnauthorizedAccessException ex) {
        throw new DeviceException(ex.Message, ex);
      }
    }

    public void Close() {
      if (stream == null) return;
      try {
        stream.Close();
      } finally {
        // Clearing the field in finally lets Open be called again even if Close throws.
        stream = null;
      }
    }

    public bool Read(out byte data) {
      CheckOpened();
      data = 0;
      return false;
    }

    public void Write(byte[] data) {
      CheckOpened();
      try {
        stream.Write(data, 0, data.Length);
        // Every write is flushed so the bytes reach the device before the call returns.
        stream.Flush();
      } catch (IOException ex) {
        throw new DeviceException(CultureStrings.WriteFailed, ex);
      }
    }

    public void Reset() {
      CheckOpened();
    }

    private void CheckOpened() {
      if (stream == null) throw new DeviceException(CultureStrings.PortNotOpened);
    }
  }
}
