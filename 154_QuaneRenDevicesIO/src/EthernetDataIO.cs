using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;

namespace QuaneRen.Devices.IO {

  /// <summary>
  /// Packet exchange with a device over TCP at ipAddress:port.
  /// </summary>
  public class EthernetDataIO : IDataIO {
    private readonly string ipAddress;
    private readonly int port;
    private TcpClient client;
    private NetworkStream stream;
    private int readTimeout = 3000;
    private int intervalTimeout = 50;

    public EthernetDataIO(string ipAddress, int port) {
      this.ipAddress = ipAddress;
      this.port = port;
    }

    /// <summary>
    /// Wait for the first byte of a reply, ms.
    /// </summary>
    public int ReadTimeout {
      get { return readTimeout; }
      set { readTimeout = value; }
    }

    /// <summary>
    /// The pause that ends a reply, ms.
    /// </summary>
    public int IntervalTimeout {
      get { return intervalTimeout; }
      set { intervalTimeout = value; }
    }

    /// <summary>
    /// Connects; a device that does not answer ends in a DeviceException.
    /// </summary>
    public void Open() {
      if (client != null) throw new DeviceException(CultureStrings.DriverAlreadyOpened);
      TcpClient tcpClient = new TcpClient();
      try {
        tcpClient.Connect(ipAddress, port);
      } catch (SocketException ex) {
        tcpClient.Close();
        throw new DeviceException(ex.Message, ex);
      }
      client = tcpClient;
      stream = tcpClient.GetStream();
    }

    public void Close() {
      if (client == null) return;
      try {
        client.Close();
      } finally {
        client = null;
        stream = null;
      }
    }

    /// <summary>
    /// Drops the bytes that came and were not read.
    /// </summary>
    public void Reset() {
      CheckOpened();
      byte[] buffer = new byte[256];
      try {
        while (stream.DataAvailable) {
          if (stream.Read(buffer, 0, buffer.Length) == 0) break;
        }
      } catch (IOException ex) {
        throw new DeviceException(ex.Message, ex);
      }
    }

    public void Write(byte[] data) {
      CheckOpened();
      try {
        stream.Write(data, 0, data.Length);
      } catch (IOException ex) {
        throw new DeviceException(CultureStrings.WriteFailed, ex);
      }
    }

    /// <summary>
    /// One reply: the bytes that come before a pause of IntervalTimeout, the first within
    /// ReadTimeout. Nothing within ReadTimeout gives an empty array.
    /// </summary>
    public byte[] Read() {
      CheckOpened();
      List<byte> result = new List<byte>();
      byte[] buffer = new byte[256];
      int wait = readTimeout;
      try {
        while (client.Client.Poll(wait * 1000, SelectMode.SelectRead)) {
          int count = stream.Read(buffer, 0, buffer.Length);
          if (count == 0) break;
          for (int i = 0; i < count; i++) {
            result.Add(buffer[i]);
          }
          wait = intervalTimeout;
        }
      } catch (IOException ex) {
        throw new DeviceException(ex.Message, ex);
      } catch (SocketException ex) {
        throw new DeviceException(ex.Message, ex);
      }
      return result.ToArray();
    }

    private void CheckOpened() {
      if (client == null) throw new DeviceException(CultureStrings.PortNotOpened);
    }
  }
}
