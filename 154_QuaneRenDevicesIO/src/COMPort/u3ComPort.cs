/*
 * Adapts a U3 channel to the serial-port interface: one instance owns one client number on a
 * registered channel and turns that client's packets into port data and connection events.
 * RegisterU3 must come before Open, which checks the channel, subscribes to its events and arms
 * first-ping detection; Close or a matching client disconnect undoes this. Incoming bytes are
 * either pushed to BinaryDataInputed subscribers per packet or, with message notification off,
 * queued in readBuffer for Read to poll. Write and SetDTR go straight to the channel and throw
 * when it reports failure. startStopGuard serialises open and close with packet handling, while
 * readBuffer's own lock guards the queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.Devices.U3;

namespace QuaneRen.Devices.IO.COMPort {

  public class U3ComPort : IComPort, IU3Consumer, IConnectionStateNotify, IPortMessageNotify {
    private bool isOpened = false;
    private ushort portNumber;

    public void Init(ComPortSettings settings) {
      if (IsOpen) throw new DeviceException(CultureStrings.DriverAlreadyOpened);
      // Only the constant part of the read timeout is taken, and Read uses it as its whole wait in
      // milliseconds.
      readTimeout = settings.timeouts.ReadTotalTimeoutConstant;

    }

    public void Open(int portNumber) {
      lock (startStopGuard) {
        if (isOpened) throw new DeviceException(CultureStrings.DriverAlreadyOpened);
        if (u3Channel == null) throw new DeviceException(CultureStrings.U3NotRegistered);
        // Accepts 1 to 65535, so the cast below cannot wrap; zero is rejected too.
        if (portNumber <= 0 || portNumber > ushort.MaxValue) {
          throw new ArgumentOutOfRangeException("portNumber must be ushort");
        }
        this.portNumber = (ushort)portNumber;
        // Drops bytes left from an earlier session so Read cannot return them.
        Reset();
        // Lets the first ping after this Open raise Connected exactly once.
        isFirstPing = true;
        // Cleared so OnClientDisconnected ignores disconnects until a packet from this client has
        // recorded its address.
        ipAddress = "";
        // Subscribing before the flag is set works because a packet arriving now blocks on
        // startStopGuard in OnPacketReceived until Open returns, and then finds the port open.
        RegisterU3Events();
        isOpened = true;
      }
    }

    public bool Read(out byte data) {
      CheckOpened();
      if (useMessageNotification) throw new DeviceException(CultureStrings.InvalidReadMode);
      bool first = false;
      // Polls until this deadline; with the default 100 ms it checks about ten times, sleeping 10
      // ms before each check except the first.
      DateTime endWaitTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(readTimeout);
      do {
        if (first) Thread.Sleep(10);
        lock (readBuffer) {
          data = 0;
          if (readBuffer.Count == 0) {
            first = true;
            // In a do-while, continue jumps to the deadline test, so an empty buffer leads either
            // to another poll or to returning false.
            continue;
          }
          // Bytes come out in arrival order, one per call.
          data = readBuffer[0];
          readBuffer.RemoveAt(0);
          return true;
        }
      } while (DateTime.UtcNow<endWaitTime);
      
      return false;
    }

    public void Write(byte[] data) {
      CheckOpened();
      if (!u3Channel.SendTXD(portNumber, data)) {
        throw new DeviceException(CultureStrings.WriteFailed);
      }
    }

    public void Close() {
      lock (startStopGuard) {
        // Closing a closed port, including one already closed by a client disconnect, does nothing
        // and raises no event.
        if (!IsOpen) return;
        UnregisterU3Events();
        isOpened = false;
        Reset();
        // Raised while startStopGuard is still held.
        SendDisconnected();
      }
    }

    public void Reset() {
      lock(readBuffer) {
        readBuffer.Clear();
      }
    }

    public bool IsOpen { get { return isOpened; } }

    public void SetDTR(bool setDTR) {
      CheckOpened();
      bool isSent;
      // One bus value sets DTR and the other clears it.
      if (setDTR) isSent = u3Channel.SendBus8(portNumber, 3);
      else isSent = u3Channel.SendBus8(portNumber, 2);
      if (!isSent) {
        throw new DeviceException(CultureStrings.SetDTRFailed);
      }
    }

    public void SetRTS(bool setRTS) {
      CheckOpened();
    }

    public void RegisterU3(IU3Channel u3Channel) {
      // Open subscribes to the channel registered here and Close unsubscribes from the current
      // one, so the channel may change only while the port is closed.
      if (IsOpen) throw new DeviceException(CultureStrings.ParamSetInvalidIsOpened);
      this.u3Channel = u3Channel;
    }

    public void UnregisterU3() {
      if (IsOpen) throw new DeviceException(CultureStrings.ParamSetInvalidIsOpened);
      u3Channel = null;
    }
    #region Events
    public event EventHandler<EventArgs> Ping {
      add {
        // The Send methods copy the handler to a local before the null check, so a concurrent
        // removal under eventGuard cannot empty it between check and call.
        lock (eventGuard) pingHandler += value;
      }
      remove {
        lock (eventGuard) pingHandler -= value;
      }
    }

    private EventHandler<EventArgs> pingHandler;
    #endregion

    #region IConnectionStateNotify Members

    public event EventHandler<EventArgs> Connected {
      add {
        lock (eventGuard) connectedHandler += value;
      }
      remove {
        lock (eventGuard) connectedHandler -= value;
      }
    }

    public event EventHandler<EventArgs> Disconnected {
      add {
        lock (eventGuard) disconnectedHandler += value;
      }
      remove {
        lock (eventGuard) disconnectedHandler -= value;
      }
    }

    public bool IsConnectionNotificationSupported {
      get { return true; }
    }

    public bool UseConnectionNotification {
      get { return useConnectionNotification; }
      set { useConnectionNotification = value; }
    }

    private EventHandler<EventArgs> connectedHandler;
    private EventHandler<EventArgs> disconnectedHandler;
    #endregion

    #region IPortMessageNotify Members

    public event EventHandler<BinaryDataInputedEventArgs> BinaryDataInputed {
      add {
        lock (eventGuard) dataInputedHandler += value;
      }
      remove {
        lock (eventGuard) dataInputedHandler -= value;
      }
    }

    public bool IsMessageNotificationSupported {
      get { return true; }
    }

    public bool UseMessageNotification {
      get { return useMessageNotification; }
      set { useMessageNotification = value; }
    }

    private EventHandler<BinaryDataInputedEventArgs> dataInputedHandler;
    #endregion

    #region helpers
    private List<byte> readBuffer = new List<byte>();
    private int readTimeout = 100;
    private object startStopGuard = new object();
    private object eventGuard = new object();
    private bool useConnectionNotification = true;
    /// <summary>
    /// Defaults to true, so Read throws until UseMessageNotification is set to false.
    /// </summary>
    private bool useMessageNotification = true;
    bool isFirstPing = true;
    private string ipAddress = "";

    private void CheckOpened() {
      if (!isOpened) throw new DeviceException(CultureStrings.PortNotOpened);
    }

    #region IU3Consumer Members
    private IU3Channel u3Channel;

    private void RegisterU3Events() {
      if (u3Channel == null) return;
      u3Channel.PacketReceived += OnPacketReceived;
      u3Channel.ClientConnected += OnClientConnected;
      u3Channel.ClientDisconnected += OnClientDisconnected;
    }

    private void UnregisterU3Events() {
      if (u3Channel == null) return;
      u3Channel.PacketReceived -= OnPacketReceived;
      u3Channel.ClientConnected -= OnClientConnected;
      u3Channel.ClientDisconnected -= OnClientDisconnected;
    }

    private void OnError(object sender, U3ErrorEventArgs args) {
    }

    private void OnPacketReceived(object sender, U3PacketEventArgs args) {
      // The channel serves several clients; only packets whose client ID equals the opened port
      // number are taken.
      if (args.ClientID != portNumber) return;
      byte[] data = null;
      lock (startStopGuard) {
        if (!IsOpen) return;  //пришел пакет после закрытия
        // The latest packet's address is what OnClientDisconnected compares against.
        ipAddress = args.IPAddress;
        // The device's number is no data of its serial port.
        if (args.OPType == OPType.DeviceID) return;
        if (args.OPType == OPType.OP_Ping) {
          if (isFirstPing) {
            isFirstPing = false;
            SendConnected();
          }
          return;
        }
        // Lock order is startStopGuard then readBuffer, as in Open and Close through Reset; Read
        // takes only readBuffer.
        lock (readBuffer) {
          foreach (byte b in args.Data) {
            readBuffer.Add(b);
          }
          if (useMessageNotification) {
            // In message mode this packet's bytes, plus any still queued, are handed out at once
            // and the queue emptied.
            data = readBuffer.ToArray();
            readBuffer.Clear();
          }
          
        }
      }
      // Raised after both locks are released, so handlers can call Close or Write without waiting
      // on them.
      if (useMessageNotification) {
        SendDataInputed(data);
      }
    }

    private void OnClientConnected(object sender, U3ConnectEventArgs args) {
    }

    private void OnClientDisconnected(object sender, U3ConnectEventArgs args) {
      if (args.IPAddress != ipAddress || ipAddress.Length == 0) return; //отключение не нашего мощя либо еще не удалось подключиться
      // Marks the port closed and unregisters channel events here, since Close afterwards returns
      // early because IsOpen is false.
      UnregisterU3Events();
      isOpened = false;
      if (!useConnectionNotification) return;
      SendDisconnected();
    }

    private void SendConnected() {
      if (!useConnectionNotification) return;
      EventHandler<EventArgs> connectedHandlerRef;
      connectedHandlerRef = connectedHandler;
      if (connectedHandlerRef != null) {
        connectedHandlerRef(this, new EventArgs());
      }
    }

    private void SendDisconnected() {
      if (!useConnectionNotification) return;
      EventHandler<EventArgs> disconnectedHandlerRef;
      disconnectedHandlerRef = disconnectedHandler;
      if (disconnectedHandlerRef != null) {
        disconnectedHandlerRef(this, new EventArgs());
      }
    }

    private void SendDataInputed(byte[] data) {
      if (!useMessageNotification) return;
      EventHandler<BinaryDataInputedEventArgs> dataInputedHandlerRef;
      dataInputedHandlerRef = dataInputedHandler;
      if (dataInputedHandlerRef != null) {
        dataInputedHandlerRef(this, new BinaryDataInputedEventArgs(data));
      }
    }
    #endregion
    #endregion
  }
}
