/*
 * Wraps one TCP connection to a device behind the DeviceClient interface, in one of two modes.
 * Built from a Params, it stays disconnected until Connect opens a TcpClient to the address and
 * port. Built from an accepted Socket, it is connected at once and cannot be reopened after Close.
 * Connect, GetStream and Close share one lock, so the socket, the lazily made SocketDeviceStream
 * and IsConnected always change together. GetStream hands every caller the same stream for a
 * connection, and Close shuts that stream or, when none was made, the bare socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice
{
    /// <summary>
    /// A TCP connection to a device: either accepted by a SocketServer or made by Connect to the
    /// address and port of its Params.
    /// </summary>
    public class SocketClient : DeviceClient
    {
        /// <summary>Where a SocketClient connects to: a DNS name or IP address, and a port.</summary>
        public class Params : DeviceClient.ParamsBase
        {
            private string address;
            private int port;

            public Params(string address, int port)
                : base(DeviceTypeEnum.eSocket)
            {
                this.address = address;
                this.port = port;
            }

            public string Address
            {
                get { return this.address; }
            }

            public int Port
            {
                get { return this.port; }
            }
        }

        /// <summary>
        /// Lock shared by Connect, GetStream and Close; GetState reads only remote, which the
        /// constructors alone set, so it takes no lock.
        /// </summary>
        private readonly object guard = new object();
        private readonly Params connectParams;
        private Socket socket;
        private SocketDeviceStream stream;
        private string remote;

        /// <summary>A client that connects to the address and port of the parameters.</summary>
        public SocketClient(Params connectParams)
        {
            this.connectParams = connectParams;
            this.remote = connectParams.Address + ":" + connectParams.Port.ToString();
        }

        /// <summary>A client of a connection accepted by a server.</summary>
        public SocketClient(Socket socket)
        {
            this.socket = socket;
            this.remote = socket.RemoteEndPoint != null ? socket.RemoteEndPoint.ToString() : string.Empty;
            // An accepted socket is already open, so no Connect call is needed, and a Connect
            // would throw because IsConnected is set.
            this.IsConnected = true;
        }

        public override void Connect()
        {
            lock (this.guard)
            {
                if (this.IsConnected)
                {
                    throw new SocketDeviceException(CultureStrings.ClientIsConnected);
                }
                // A client made from an accepted socket has no parameters, so once closed it
                // cannot connect again and Connect throws here.
                if (this.connectParams == null)
                {
                    throw new SocketDeviceException(CultureStrings.ClientIsNotConnected);
                }

                TcpClient tcpClient = new TcpClient();
                try
                {
                    tcpClient.Connect(this.connectParams.Address, this.connectParams.Port);
                }
                catch (SocketException ex)
                {
                    // Closing the TcpClient on failure releases its unconnected socket; the remote
                    // text in the message shows which device could not be reached.
                    tcpClient.Close();
                    throw new SocketDeviceException(ex.Message + " " + this.remote, ex);
                }
                // Only the underlying Socket is kept; the TcpClient object is dropped and Close
                // closes the socket directly.
                this.socket = tcpClient.Client;
                // NoDelay turns off Nagle's algorithm, so small device messages go out at once
                // instead of being held back to be combined.
                this.socket.NoDelay = true;
                // Drops any stream from an earlier connection so the next GetStream wraps the new
                // socket.
                this.stream = null;
                this.IsConnected = true;
            }
        }

        public override DeviceStream GetStream()
        {
            lock (this.guard)
            {
                CheckConnected();
                // The stream is made once per connection, and the same instance goes to every
                // caller until Close or the next Connect.
                if (this.stream == null)
                {
                    this.stream = new SocketDeviceStream(this.socket);
                }
                return this.stream;
            }
        }

        public override void Close()
        {
            lock (this.guard)
            {
                // When a stream exists only the stream is closed; the socket is closed directly
                // here only when no stream was ever made.
                if (this.stream != null)
                {
                    this.stream.Close();
                    this.stream = null;
                }
                else if (this.socket != null)
                {
                    this.socket.Close();
                }
                this.socket = null;
                // A client built from Params can Connect again after this; a second Close finds
                // both fields null and only clears IsConnected again.
                this.IsConnected = false;
            }
        }

        public override string GetState()
        {
            // Builds a one-line description from the localized labels plus the remote text; the
            // result does not depend on whether the client is connected.
            StringBuilder sb = new StringBuilder();
            sb.Append(CultureStrings.DeviceType);
            sb.Append(CultureStrings.NetPort);
            sb.Append(" ");
            sb.Append(CultureStrings.Address);
            sb.Append(this.remote);
            return sb.ToString();
        }

        public override DeviceTypeEnum DeviceType
        {
            get { return DeviceTypeEnum.eSocket; }
        }
    }
}
