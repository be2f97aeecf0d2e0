/*
 * Accepts TCP clients on a port, feeds their bytes to a per-connection HTTP request parser, and
 * passes each parsed request either to HttpQuery subscribers or, when the parser flags an error,
 * to a generated error reply. The work runs on asynchronous socket callbacks. AcceptCallback
 * re-arms itself after each client and starts a ReceiveCallback loop, and SendResponse starts a
 * send that SendCallback finishes. All live connections sit in one Hashtable keyed by socket ID,
 * shared by the callbacks, the background activity monitor and Stop; code that needs both locks
 * takes the table's SyncRoot before a socket's lock. Start throws if the provider is already
 * running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.HttpProvider
{
    public class HTTPProvider : IHttpProvider
    {
        #region Private Members

        /// <summary>
        /// Set only by Start; the listener binds this port on every local IPv4 address.
        /// </summary>
        int port;
        int clientPacketMaxSize;
        int clientQueryTimeout;
        /// <summary>
        /// Null or empty means every client address is accepted; see CheckAddressAuthorization.
        /// </summary>
        IPAddress[] ipFilter;

        /// <summary>
        /// Applied as the socket-level KeepAlive option on the listening socket in AcceptProcess.
        /// </summary>
        bool keepAlive;
        /// <summary>
        /// Passed to the request parser with every received chunk.
        /// </summary>
        int codepage;

        /// <summary>
        /// Idle limit in whole seconds; RunActivityMonitor closes a connection once its idle time
        /// reaches this value.
        /// </summary>
        int socketActivityTime;
        /// <summary>
        /// Becomes true only after Start has bound the listener and started the monitor, so a
        /// failed Start leaves it false.
        /// </summary>
        bool isProviderRunning;
        /// <summary>
        /// Also serves as the lock that keeps EndAccept and BeginAccept from running alongside the
        /// Close in Stop.
        /// </summary>
        Socket listenSocket;

        Thread activityMonitorThread;
        /// <summary>
        /// Maps each connection's SocketID to its ConnectionInfo; every read or change happens
        /// under SyncRoot.
        /// </summary>
        Hashtable connections = new Hashtable();

        Version protocolVersion;
        /// <summary>
        /// Backing delegate for HttpQuery; add and remove go through eventLock.
        /// </summary>
        EventHandler<HttpQueryEventArgs> httpQuery;

        /// <summary>
        /// Stop signal for the activity monitor: Start resets it, Stop sets it, and the monitor
        /// polls it without blocking.
        /// </summary>
        AutoResetEvent resetEvent = new AutoResetEvent(false);
        readonly object eventLock = new object();
        readonly object listLock = new object();
        readonly int httpVersionMajor = 1;
        readonly int httpVersionMinor = 1;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public HTTPProvider()
        {
            clientPacketMaxSize = 8192;
            clientQueryTimeout = 10000;

            keepAlive = true;

            socketActivityTime = 300;
            codepage = 0;

            // Built from the readonly major and minor fields, so it is 1.1.
            protocolVersion = new Version(httpVersionMajor, httpVersionMinor);

            isProviderRunning = false;
        }

        #endregion

        #region IHttpProvider Members

        /// <summary>
        /// Driver ID.
        /// </summary>
        public string DriverID
        {
            get { return "27B1B6B6-172E-40a6-A27D-E2D536FA3C98"; }
        }

        /// <summary>
        /// Driver Name.
        /// </summary>
        public string DriverFriendlyName
        {
            get { return "HTTP Basic Driver"; }
        }

        /// <summary>
        /// Server state.
        /// If TRUE the server is running, otherwise it is false.
        /// </summary>
        public bool IsRunning
        {
            get { return isProviderRunning; }
        }

        /// <summary>
        /// Maximum allowable HTTP request packet size.
        /// </summary>
        public int ClientPacketMaxSize
        {
            get { return clientPacketMaxSize; }
            set { clientPacketMaxSize = value; }
        }

        /// <summary>
        /// Port where the provider listens for request packets.
        /// </summary>
        public int Port
        {
            get { return port; }
        }

        /// <summary>
        /// The list of allowed Ip-addresses.
        /// If is empty then you may connect with any address.
        /// </summary>
        public IPAddress[] IPFilter
        {
            get { return ipFilter; }
        }

        /// <summary>
        /// Timeout in milliseconds for the request receiving from a client.
        /// </summary>
        public int ClientQueryTimeout
        {
            get { return clientQueryTimeout; }
            set { clientQueryTimeout = value; }
        }

        /// <summary>
        /// Server protocol version.
        /// </summary>
        public Version ProtocolVersion
        {
            get { return protocolVersion; }
        }

        /// <summary>
        /// Time, in seconds, of inactivity after which a client connection is closed.
        /// </summary>
        public int SocketActivityTime
        {
            get { return socketActivityTime; }
            set { socketActivityTime = value; }
        }

        /// <summary>
        /// Code page
        /// </summary>
        public int CodePage
        {
            get { return codepage; }
            set { codepage = value; }
        }

        /// <summary>
        /// HTTP query event.
        /// </summary>
        public event EventHandler<HttpQueryEventArgs> HttpQuery
        {
            // eventLock serializes subscription changes; OnQuery reads the delegate without taking
            // that lock.
            add
            {
                lock (eventLock)
                    httpQuery += value;
            }
            remove
            {
                lock (eventLock)
                    httpQuery -= value;
            }
        }

        /// <summary>
        /// Starts the provider at the specififed port and IP filter.
        /// </summary>
        public void Start(int port, IPAddress[] ipFilter)
        {
            //Start Server
            if (isProviderRunning)
                throw new Exception(CultureStrings.ServiceHasBeenRunning);

            this.port = port;
            this.ipFilter = ipFilter;

            // Clears a signal left by an earlier Stop, so a restarted monitor thread does not exit
            // at once.
            resetEvent.Reset();

            // Binding comes before the monitor starts; if it throws, Start exits with no thread
            // started and the running flag still false.
            AcceptProcess();

            activityMonitorThread = new Thread(RunActivityMonitor);
            // A background thread does not keep the process alive if Stop is never called.
            activityMonitorThread.IsBackground = true;
            activityMonitorThread.Start();

            // Set last, so the flag is true only when every earlier step succeeded.
            isProviderRunning = true;
        }

        /// <summary>
        /// Stops the provider.
        /// </summary>
        public void Stop()
        {
            if (IsRunning == false)
                return;

            // Closing the listener makes a pending AcceptCallback's EndAccept throw
            // ObjectDisposedException, which ends the accept loop without re-arming it.
            lock (listenSocket)
            {
                listenSocket.Close();
            }

            // The monitor checks this signal only between sleeps and between connections, so the
            // Join below can block for up to one HttpConst.ActivityCheckPeriod.
            resetEvent.Set();
            if (activityMonitorThread.IsAlive)
                activityMonitorThread.Join();

            // Runs after the monitor has exited, so no monitor sweep runs while the table is
            // emptied.
            ClearAllConnections();

            isProviderRunning = false;
            Log.Write(CultureStrings.ServiceIsStopped, Log.MessageType.Debug);
        }

        protected virtual void OnQuery(HttpQueryEventArgs args)
        {
            // With no subscribers, a 200 request gets no reply; the connection stays open until
            // the client closes it or the activity monitor drops it.
            if (httpQuery != null)
                httpQuery(this, args);
        }

        #endregion

        #region Server Methods

        /// <summary>
        /// Binds and listens the socket.
        /// Fires AcceptCallback when invoked.
        /// </summary>
        void AcceptProcess()
        {
            try
            {
                // create the socket
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, port);
                // IPv4 only; the endpoint uses IPAddress.Any, so connections arrive on every local
                // IPv4 address.
                listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                listenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, keepAlive);
                // Keeps any other socket from binding the same port while this one holds it.
                listenSocket.ExclusiveAddressUse = true;

                listenSocket.Bind(endPoint);
                // Asks for the largest backlog value; after this, one BeginAccept is started and
                // later re-armed by each AcceptCallback.
                listenSocket.Listen(int.MaxValue);

                // start listening for new clients asynchronously
                listenSocket.BeginAccept(new AsyncCallback(AcceptCallback), listenSocket);
            }
            catch (NotSupportedException ex)
            {
                Log.Write(ex);
                if (listenSocket != null)
                    listenSocket.Close();
                // The NotSupportedException is replaced by a generic Exception with a localized
                // message; the socket was closed first so the port is released.
                throw new Exception(CultureStrings.ServiceNotSupported, ex.InnerException);
            }
            catch (SocketException ex)
            {
                Log.Write(ex);
                if (listenSocket != null)
                    listenSocket.Close();
                throw;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                if (listenSocket != null)
                    listenSocket.Close();
                // Every failure path closes the partly set-up socket before rethrowing, so a
                // failed Start leaves no bound port behind.
                throw;
            }
        }

        /// <summary>
        /// End accepts the socket handle, fires ReceiveCallback -
        /// start receive data from the client asynchronously
        /// and invokes AcceptProcess (if necessary).
        /// </summary>
        /// <param name="asyncResult"></param>
        void AcceptCallback(IAsyncResult asyncResult)
        {
            Socket socket;

            try
            {
                // get the socket
                socket = null;
                // Taking the listener lock keeps EndAccept from racing with the Close in Stop.
                lock (listenSocket)
                {
                    try
                    {
                        socket = listenSocket.EndAccept(asyncResult);
                    }
                    catch (ObjectDisposedException ex)
                    {
                        Log.Write(ex, Log.MessageType.Debug);
                        // The listener was closed by Stop; returning here skips the re-arm below
                        // and ends the accept loop.
                        return;
                    }
                }
                IPEndPoint endPoint = (IPEndPoint)socket.RemoteEndPoint;

                // A rejected client's socket is closed here without being stored.
                if (CheckAddressAuthorization(endPoint.Address))
                {
                    // create the state object
                    ConnectionInfo connectionInfo = new ConnectionInfo(socket);
                    // Each connection gets its own parser, which keeps partial requests across
                    // receives and tags every packet with this connection's SocketID.
                    connectionInfo.RequestParser = new HttpRequestParser(connectionInfo.SocketID, endPoint);

                    // Stored before the first receive, so SendResponse and the monitor can find
                    // the connection as soon as data arrives.
                    lock (connections.SyncRoot)
                        connections.Add(connectionInfo.SocketID, connectionInfo);

                    socket.BeginReceive(connectionInfo.ReceiveDataBuffer, 0, connectionInfo.ReceiveDataBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), connectionInfo);
                }
                else
                    socket.Close();
            }
            catch (Exception ex)
            {
                // A failure with one client is only logged; the code below still re-arms accept
                // for the next client.
                Log.Write(ex);
            }

            try
            {
                lock (listenSocket)
                {
                    // Re-arming after each completed accept keeps one accept pending at a time.
                    listenSocket.BeginAccept(new AsyncCallback(AcceptCallback), asyncResult);
                }
            }
            catch (NotSupportedException ex)
            {
                Log.Write(ex);
                // Any re-arm failure other than disposal stops the whole provider, because without
                // a pending accept no new clients are taken.
                Stop();
            }
            catch (ObjectDisposedException ex)
            {
                // Disposal means Stop already closed the listener, so nothing more is needed.
                Log.Write(ex, Log.MessageType.Debug);
            }
            catch (SocketException ex)
            {
                Log.Write(ex);
                Stop();
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                Stop();
            }
        }

        /// <summary>
        /// End receives the client data.
        /// Fires SendCallback - starts sending the data to the client.
        /// </summary>
        /// <param name="asyncResult"></param>
        void ReceiveCallback(IAsyncResult asyncResult)
        {
            ConnectionInfo connectionInfo = null;
            try
            {
                // retrieve the state object and the client socket
                // from the asynchronous state object.
                connectionInfo = (ConnectionInfo)asyncResult.AsyncState;

                int bytesRead = 0;
                // EndReceive runs under the socket lock so it does not overlap a Close from the
                // monitor or another callback.
                lock (connectionInfo.Socket)
                {
                    // finish the receive operation
                    bytesRead = connectionInfo.Socket.EndReceive(asyncResult);
                }

                // A zero-byte read means the peer closed its side. No new receive is started, and
                // the entry stays in the table until the activity monitor or Stop removes it.
                if (bytesRead > 0)
                {
                    // Refreshing the timestamp on every received chunk keeps an active client from
                    // being closed by RunActivityMonitor.
                    connectionInfo.LastActivityTime = DateTime.Now;
                    List<HttpRequestPacket> requestPackets = null;

                    try
                    {
                        //parse data from the received bytes
                        requestPackets = connectionInfo.RequestParser.Add(connectionInfo.ReceiveDataBuffer, bytesRead, CodePage);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                        // On a parse error the parser's buffered state is discarded so the next
                        // chunk starts a fresh request; no reply is sent for the bad data.
                        connectionInfo.RequestParser.ResetState();
                    }
                    if (requestPackets != null)
                    {
                        foreach (HttpRequestPacket requestPacket in requestPackets)
                        {
                            //send request
                            switch (requestPacket.ResponseStatusCode)
                            {
                                // A successful parse gives subscribers the packet, with
                                // SendResponse as the callback for their reply.
                                case 200:
                                    OnQuery(new HttpQueryEventArgs(requestPacket, SendResponse));
                                    break;
                                // Parser-flagged errors get a generated reply; any other status
                                // code is dropped without a response.
                                case 400:
                                case 405:
                                case 500:
                                    SendResponse(requestPacket, GetResponse(requestPacket.ResponseStatusCode));
                                    break;
                            }
                        }
                    }

                    //schedule next receive
                    lock (connectionInfo.Socket)
                    {
                        // Re-arming is skipped once the socket is disconnected, for example after
                        // SendCallback closed it for a non-keep-alive request.
                        if (connectionInfo.Socket.Connected)
                            connectionInfo.Socket.BeginReceive(connectionInfo.ReceiveDataBuffer, 0, connectionInfo.ReceiveDataBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), connectionInfo);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // The socket was already closed; CloseSocket still removes any table entry that
                // remains.
                CloseSocket(connectionInfo);
            }
            catch (SocketException ex)
            {
                CloseSocket(connectionInfo);
                Log.Write(ex);
            }
            catch (Exception ex)
            {
                // Other failures, such as an exception thrown by an HttpQuery handler, are only
                // logged. The remaining packets are skipped, and no new receive is started for
                // this connection.
                Log.Write(ex);
            }
        }

        /// <summary>
        /// Serves both generated error replies and HttpQuery handlers, and may be called after the
        /// connection is gone.
        /// </summary>
        void SendResponse(IHttpRequestPacket requestPacket, IHttpResponsePacket responsePacket)
        {
            ConnectionInfo connectionInfo = null;
            try
            {
                // The cast needs a packet built by this provider's parser; any other
                // IHttpRequestPacket throws here and is logged by the general catch.
                HttpRequestPacket reqPacket = (HttpRequestPacket)requestPacket;

                //check keep-alive
                if (reqPacket.KeepAlive == false)
                {
                    // If the request lacks "Connection: keep-alive" (compared case-insensitively),
                    // the reply's Connection header is added or overwritten with the closed value.
                    if (responsePacket.Headers[HttpConst.Connection] == null)
                        responsePacket.Headers.Add(HttpConst.Connection, HttpConst.Closed);
                    else
                        responsePacket.Headers[HttpConst.Connection] = HttpConst.Closed;
                }

                //get bytearray
                byte[] responsePacketBytes = HttpResponsePacket.CreatePacket(responsePacket);
                // CreatePacket returns null after logging its own failure, so nothing is sent.
                if (responsePacketBytes == null)
                    return;

                //get connectionInfo
                lock (connections.SyncRoot)
                {
                    if (connections.ContainsKey(reqPacket.SocketID))
                        connectionInfo = connections[reqPacket.SocketID] as ConnectionInfo;
                }
                // The connection was already closed by a timeout or an error, so the reply is
                // dropped.
                if (connectionInfo == null)
                    return;

                //update connectionInfo
                connectionInfo.CloseAfterSending = !reqPacket.KeepAlive;
                // CloseAfterSending, set just above, tells SendCallback to close the socket once
                // this reply is out; the send also counts as activity for the idle timer.
                connectionInfo.LastActivityTime = DateTime.Now;

                //send response
                lock (connectionInfo.Socket)
                {
                    // A reply that arrives after the socket has disconnected is skipped.
                    if (connectionInfo.Socket.Connected)
                        connectionInfo.Socket.BeginSend(responsePacketBytes, 0, responsePacketBytes.Length, SocketFlags.None, new AsyncCallback(SendCallback), connectionInfo);
                }
            }
            catch (SocketException ex)
            {
                CloseSocket(connectionInfo);
                Log.Write(ex);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        /// <summary>
        /// End sending the data to the client.
        /// </summary>
        /// <param name="asyncResult"></param>
        void SendCallback(IAsyncResult asyncResult)
        {
            ConnectionInfo connectionInfo = null;
            try
            {
                // retrieve the state object and the client socket
                // from the asynchronous state object.
                connectionInfo = (ConnectionInfo)asyncResult.AsyncState;

                // complete sending the data to the remote device
                lock (connectionInfo.Socket)
                {
                    // EndSend runs under the socket lock, like every other operation on this
                    // socket.
                    connectionInfo.Socket.EndSend(asyncResult);
                }

                // A non-keep-alive connection is closed only after its full reply has been sent.
                if (connectionInfo.CloseAfterSending)
                {
                    lock (connections.SyncRoot)
                    {
                        // The entry may already have been removed by the monitor or an error path;
                        // in that case only a debug line is written.
                        if (connections.ContainsKey(connectionInfo.SocketID))
                        {
                            lock (connectionInfo.Socket)
                            {
                                // Shutting down the send side before Close tells the client that
                                // the response is complete.
                                connectionInfo.Socket.Shutdown(SocketShutdown.Send);
                                connectionInfo.Socket.Close();
                            }

                            connections.Remove(connectionInfo.SocketID);
                        }
                        else
                        {
                            Log.Write(CultureStrings.SocketNotFound, Log.MessageType.Debug);
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                CloseSocket(connectionInfo);
            }
            catch (SocketException ex)
            {
                CloseSocket(connectionInfo);
                Log.Write(ex);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        /// <summary>
        /// Error replies get a Date header in the "r" (RFC 1123) pattern, plus an Allow header when
        /// the status is 405; no body is added here.
        /// </summary>
        HttpResponsePacket GetResponse(int statusCode)
        {
            HttpResponsePacket responsePacket = new HttpResponsePacket(statusCode);

            //add hard-core headers
            responsePacket.Headers.Add(HttpConst.Date, DateTime.Now.ToString("r"));

            if (statusCode == 405)
            {
                responsePacket.Headers.Add(HttpConst.Allow, String.Format("{0}, {1}, {2}", "GET", "HEAD", "POST"));
            }

            return responsePacket;
        }

        /// <summary>
        /// Runs on a background thread from Start until Stop sets resetEvent, sweeping the table
        /// every HttpConst.ActivityCheckPeriod seconds.
        /// </summary>
        void RunActivityMonitor()
        {
            try
            {
                // WaitOne(0) only tests the signal and returns at once, so the loop never blocks
                // here.
                while (resetEvent.WaitOne(0, false) == false)
                {
                    //check every n seconds
                    Thread.Sleep(HttpConst.ActivityCheckPeriod * 1000);

                    //update conlist
                    object[] activeHandles = null;
                    // Keys are copied under the lock so the sweep can remove entries without
                    // changing the collection it iterates.
                    lock (connections.SyncRoot)
                    {
                        activeHandles = new object[connections.Keys.Count];
                        connections.Keys.CopyTo(activeHandles, 0);
                    }

                    foreach (object handle in activeHandles)
                    {
                        // check the reset event
                        if (resetEvent.WaitOne(0, false))
                            return;

                        // Each key is checked again under the lock, because another thread may
                        // have removed it after the snapshot was taken.
                        lock (connections.SyncRoot)
                        {
                            if (connections.ContainsKey(handle) == false)
                                continue;

                            try
                            {
                                ConnectionInfo connectionInfo = (ConnectionInfo)connections[handle];
                                // Ticks are 100-nanosecond units, so dividing by 10,000,000 gives
                                // whole idle seconds. With socketActivityTime at 300, a connection
                                // idle for 299.9 s gives 299 and stays open, while one idle for
                                // 300.0 s gives 300 and is closed.
                                if ((DateTime.Now.Subtract(connectionInfo.LastActivityTime).Ticks / 10000000) >= socketActivityTime)
                                {
                                    lock (connectionInfo.Socket)
                                    {
                                        // Closing the socket makes its pending receive end with an
                                        // exception, which ReceiveCallback's catch handles.
                                        connectionInfo.Socket.Close();
                                    }
                                    connections.Remove(handle);
                                }
                            }
                            catch (Exception ex)
                            {
                                // the connection was closed - continue
                                Log.Write(ex, Log.MessageType.Error);
                            }
                        }
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                // A thread abort is logged at debug level and ends the monitor.
                Log.Write(ex, Log.MessageType.Debug);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Closes the connection and removes it from the list of connections
        /// </summary>
        /// <param name="connectionInfo"></param>
        void CloseSocket(ConnectionInfo connectionInfo)
        {
            // Error paths may pass null when the failure happened before the state object was
            // read.
            if (connectionInfo == null)
                return;

            // Closing an already closed socket does not throw, and removal checks ContainsKey
            // first, so several error paths can call this for the same connection.
            lock (connections.SyncRoot)
            {
                lock (connectionInfo.Socket)
                {
                    connectionInfo.Socket.Close();
                }
                if (connections.ContainsKey(connectionInfo.SocketID))
                    connections.Remove(connectionInfo.SocketID);
            }
        }

        /// <summary>
        /// Closes all connection and removes them from the list of connections.
        /// </summary>
        void ClearAllConnections()
        {
            // Called from Stop. Each socket is closed inside its own try, so one failure does not
            // leave the rest open; then the table is emptied in one step.
            lock (connections.SyncRoot)
            {
                foreach (DictionaryEntry connectionDic in connections)
                {
                    try
                    {
                        ConnectionInfo connectionInfo = (ConnectionInfo)connectionDic.Value;
                        lock (connectionInfo.Socket)
                        {
                            connectionInfo.Socket.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex, Log.MessageType.Error);
                    }
                }
                connections.Clear();
            }
        }

        /// <summary>
        /// Check address for authorization.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        bool CheckAddressAuthorization(IPAddress address)
        {
            // A filter that is unset or empty admits every client.
            if (ipFilter == null || ipFilter.Length == 0)
                return true;

            foreach (IPAddress ipAddr in ipFilter)
            {
                if (ipAddr.ToString() == address.ToString())
                    return true;
            }

            return false;
        }

        #endregion
    }
}
