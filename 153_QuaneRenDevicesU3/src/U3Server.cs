using System;
using System.Collections;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.IO.Ports;

using QuaneRen.Globals;
using System.Runtime.InteropServices;
using System.Text;

namespace QuaneRen.Devices.U3
{
    #region realization of processing packets from clients

    public class U3Server : IU3Channel
    {
        #region private fields

        protected class ClientData
        {
            //socket for client
            public Socket clientSocket;

            //BufMaxSize - max client Buffer size
            public static readonly int BufMaxSize = 256;
            //Buffer for incoming data on client socket
            public byte[] Buf = new byte[ClientData.BufMaxSize];

            //instance of u3 parser
            public U3Parser parser = new U3Parser();

            //information about client
            public ClientInfo clientInfo = new ClientInfo();
        }

        //event below are used for notifining client about device states (e.g. pacjet received errors etc)
        private EventHandler<U3ErrorEventArgs> errorHandler;
        private EventHandler<U3PacketEventArgs> packetReceivedHandler;
        private EventHandler<U3ConnectEventArgs> clientConnectedHandler;
        private EventHandler<U3ConnectEventArgs> clientDisconnectedHandler;
        
        //list of currently connected clients
        private ArrayList clientsList = new ArrayList();

        //If we are terminated
        private bool isTerminated;

        //If no activity detected from client for twice time set here close connection with him
        private byte pingTime = 60;//sec


        //ref to monitoring thread
        private Thread observerThread;

        private Socket serverSocket;

        //tcp socket keepAliveInterval
        private uint keepAliveInterval;

        //minimal time betwen packets ot one client
        private int dataBlockTime;

        //for events thread synchronization
        private object eventGuard = new object();

        #endregion

        #region interface to implmentation of U3Server class

        public U3Server()
        {
        }

        public event EventHandler<U3ErrorEventArgs> Error
        {
            add
            {
                lock (eventGuard)
                {
                    this.errorHandler += value;
                }
            }
            remove
            {
                lock (eventGuard)
                {
                    this.errorHandler -= value;
                }
            }
        }
        public event EventHandler<U3PacketEventArgs> PacketReceived
        {
            add
            {
                lock (eventGuard)
                {
                    this.packetReceivedHandler += value;
                }
            }
            remove
            {
                lock (eventGuard)
                {
                    this.packetReceivedHandler -= value;
                }
            }
        }
        public event EventHandler<U3ConnectEventArgs> ClientConnected
        {
            add
            {
                lock (eventGuard)
                {
                    this.clientConnectedHandler += value;
                }
            }
            remove
            {
                lock (eventGuard)
                {
                    this.clientConnectedHandler -= value;
                }
            }
        }
        public event EventHandler<U3ConnectEventArgs> ClientDisconnected
        {
            add
            {
                lock (eventGuard)
                {
                    this.clientDisconnectedHandler += value;
                }
            }
            remove
            {
                lock (eventGuard)
                {
                    this.clientDisconnectedHandler -= value;
                }
            }
        }

        /// <summary>
        /// Start listening 
        /// </summary>
        /// <param name="port">tcp port on what to listen incoming connections</param>
        /// <param name="pingTime">how long wait patket for client before disconnect</param>
        /// <param name="dataBlockTime">dataPacket after this time from connestion is processed else it's lost</param>
        /// <param name="keepAliveInterval">TCP keepAliveInterval</param>
        public void Start(int port, byte pingTime, int dataBlockTime, int keepAliveInterval)
        {

            if (keepAliveInterval < 0)
            {
                throw new System.ArgumentOutOfRangeException("keepAliveInterval must be zero or positive");
            }

            if(IsRunning)
            {
                Log.Write(CultureStrings.ServiceAlreadyRunning, Log.MessageType.Error, this);
                throw new Exception(CultureStrings.ServiceAlreadyRunning);
            }

            if (pingTime == 0)
            {
                throw new System.ArgumentOutOfRangeException("pingTime must be positive");
            }

            try
            {

                isTerminated = false ;

                this.pingTime = pingTime;
                this.dataBlockTime = dataBlockTime;
                this.keepAliveInterval = (uint)((keepAliveInterval > 0 && keepAliveInterval < 100) ? 100 : keepAliveInterval);

                observerThread = new Thread(new ThreadStart(Execute));

                observerThread.IsBackground = true;
                observerThread.Start();

                SetupServerSocket(port);

                //Start Accepting new connections
                serverSocket.BeginAccept(new AsyncCallback(AcceptCallback),serverSocket);

                Log.Write(CultureStrings.ServiceIsRunning, Log.MessageType.Debug, this);
            }
            catch (Exception e)
            {
                Log.Write(e,this);

                Stop();
                throw;
            }
        }

        /// <summary>
        /// Stop listening and close all open connections
        /// </summary>
        public void Stop()
        {
            if (IsRunning == false)
                return;

            isTerminated = true;

            while(observerThread.IsAlive)
                Thread.Sleep(100);

            Shutdown();

            Log.Write(CultureStrings.ServiceIsStopped, Log.MessageType.Debug, this);

        }

        /// <summary>
        /// Set DTR line on client
        /// </summary>
        /// <param name="clientID">device we send to</param>
        /// <param name="setDTR">values of DTR line on port </param>
        /// <returns></returns>
        public bool SendDTR(ushort clientID, bool setDTR)
        {
            return SendToClient(clientID, U3Parser.DTRPacket(setDTR));
        }

        /// <summary>
        /// Send bus value for ASV5(in)
        /// </summary>
        /// <param name="clientID">device ID</param>
        /// <param name="data">Data to send </param>
        /// <returns></returns>
        public bool SendBus8(ushort clientID, byte data)
        {
            return SendToClient(clientID, U3Parser.Bus8Packet(data));
        }

        /// <summary>
        /// Send value to dev how often it must ping us
        /// </summary>
        /// <param name="clientID"></param>
        /// <param name="pingTime"></param>
        /// <returns></returns>
        public bool SendPingTimeout(ushort clientID, byte pingTime)
        {
            if(pingTime == 0)
            {
                throw new System.ArgumentOutOfRangeException("pingTime must be positive");
            }
            return SendToClient(clientID, U3Parser.PingTimeout(pingTime));
        }

        /// <summary>
        /// Send TXD data to client 
        /// </summary>
        /// <param name="clientID">device ID</param>
        /// <param name="data">Data to send</param>
        /// <returns>true if data are send else - false</returns>
        public bool SendTXD(ushort clientID, byte[] data)
        {
            return SendToClient(clientID, U3Parser.TXDPacket(data));
        }

        /// <summary>
        /// Send TXD data to client not more than count
        /// </summary>
        /// <param name="clientID">device ID</param>
        /// <param name="data">Data to send</param>
        /// <param name="count">How many bytes to send</param>
        /// <returns>true if bytes are send else - false</returns>
        public bool SendTXD(ushort clientID, byte[] data, int count)
        {
            return SendToClient(clientID, U3Parser.TXDPacket(data, count));
        }

        /// <summary>
        /// Common function to send raw packets or custom inner overdeff packets 
        /// </summary>
        /// <param name="clientID">device ID</param>
        /// <param name="data">raw packet</param>
        /// <returns>true if data are send else - false</returns>
        public bool SendBytes(ushort clientID, byte[] data)
        {
            return SendToClient(clientID, data);
        }

        /// <summary>
        /// Returns true if service running
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return observerThread != null && observerThread.IsAlive;
            }
        }

        /// <summary>
        /// Returns current number of active clients
        /// </summary>
        public int NumClients
        {
            get
            {
                return clientsList.Count;
            }
        }

        /// <summary>
        /// Returns information about connected clients
        /// </summary>
        public ClientInfo[] ClientsList
        {
            get
            {
                lock (clientsList)
                {
                    ClientInfo[] list = new ClientInfo[clientsList.Count];
                    for (int i = 0; i < clientsList.Count; i++)
                    {
                        list[i] = ((ClientData)clientsList[i]).clientInfo;
                    }
                    return list;
                }
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Sleep for 'time' millisecs or until service will be terminated
        /// </summary>
        /// <param name="time">How long sleep in millisecs</param>
        private void Sleep(int time)
        {
            DateTime SleepEnd = DateTime.Now + new TimeSpan(0, 0, 0, 0, time);

            while ((isTerminated != true) && (DateTime.Now < SleepEnd))
            {
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Monitoring thread loop - sink if no ping and pookeep playing fon port
        /// </summary>
        private void Execute()
        {

            //Implementation
            while (isTerminated == false)
            {
                try
                {
                    Sleep(3000);

                    lock (clientsList)
                    {

                        for (int i = clientsList.Count-1; i >= 0; i--)
                        {
                            ClientData clientData = (ClientData)clientsList[i];
                            TimeSpan ts = DateTime.Now - clientData.clientInfo.LastActivityTime;
                            if (ts.TotalSeconds > (pingTime * 2))//если нет активности в течение 2*пингтайм - закрываем соединения
                            {
                                SafeCloseConnection(clientData);
                            }
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    //Service aborted .We can ignore this exception
                }
                catch (Exception e)
                {
                    OnError(e);
                }

            }
        }


        /// <summary>
        /// Setup and Bind server socket
        /// </summary>
        /// <param name="port">Port to listen</param>
        private void SetupServerSocket(int port)
        {
            //Bind A SERVER SOCKET
            IPHostEntry ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());
            // The program's settings may name the address to listen on (U3ServerAddress); otherwise the host's first one.
            IPAddress address = FileSettings.IsParameterExist("U3ServerAddress") ? IPAddress.Parse(FileSettings.GetString("U3ServerAddress")) : ipHostInfo.AddressList[0];
            IPEndPoint ipEndPoint = new IPEndPoint(address, port);

            serverSocket = new Socket(ipEndPoint.Address.AddressFamily,
                                       SocketType.Stream,
                                       ProtocolType.Tcp);

            serverSocket.Bind(ipEndPoint);


            //Provide a maximum 10 pending connections in the queue
            serverSocket.Listen(10);
        }

        /// <summary>
        /// Common sync function to send bytes to client
        /// </summary>
        /// <param name="socket">socket of client connection</param>
        /// <param name="bytesToSend">irray of bytres to send</param>
        /// <returns>true if data are send else - false</returns>
        private bool SendToSocket(Socket socket, byte[] bytesToSend)
        {
            try
            {
                int bytesToSendRemain = bytesToSend.Length;

                //While we have bytes to send
                while (bytesToSendRemain > 0)
                {
                    //Send some data
                    int bytesSent = socket.Send(bytesToSend, bytesToSend.Length - bytesToSendRemain, bytesToSendRemain, SocketFlags.None);

                    //Decrement amount of bytes remaining to send
                    bytesToSendRemain -= bytesSent;
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Write(e);
                OnError(e);
                return false;
            }
        }

        /// <summary>
        /// Close all client connection and close server socket
        /// </summary>
        private void Shutdown()
        {

            //Iterate through list of clients and close the connections
            try
            {
                lock (clientsList)
                {
                    while (clientsList.Count > 0)
                    {
                        //Grab one of the connections
                        ClientData clientData = (ClientData)clientsList[0];

                        SafeCloseConnection(clientData);
                    }

                    clientsList.Clear();
                }
            }
            catch (Exception er)
            {
                Log.Write(er);

            }
            finally
            {
                //Close Server Socket
                CloseServerSocket();
            }
        }

        private void CloseServerSocket()
        {
            if (serverSocket != null)
            {

                try
                {
                    //Set Server Socket to look's it is already closed
                    serverSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, 0);
                }
                catch (Exception e)
                {
                    Log.Write(e);
                }
                finally
                {
                    //Okay Close the Server Socket
                    serverSocket.Close();
                }
            }
        }

        /// <summary>
        /// Close connection - inform operator about closing  and remove from the List
        /// </summary>
        /// <param name="clientData">client to close</param>
        /// <returns>returns true if closing successkull else - false </returns>
        private bool SafeCloseConnection(ClientData clientData)
        {
            try
            {
                if (clientData == null)
                    return true;

                lock(clientsList)
                {
                    clientsList.Remove(clientData);
                }

                if (clientData.parser != null)
                {
                    clientData.parser.PacketReceived -= new EventHandler<U3ParserEventArgs>(OnPacket);
                }

                //Close Client Connection 
                if (clientData.clientSocket != null)
                {
                    lock(clientData.clientSocket)
                    {
                        clientData.clientSocket.Close();
                    }
                }

                //Log Greeting Message For The Client

                string txt = String.Format(CultureStrings.ConnectionClosed, clientData.clientInfo.IPAddress);
                Log.Write(txt, Log.MessageType.Info);
                OnClientDisconnect(clientData.clientInfo.IPAddress);
                
                return true;
            }
            catch (Exception er)
            {
                Log.Write(er);
                OnError(er);
                return false;
            }
        }

        /// <summary>
        /// End accepting connection 
        /// </summary>
        /// <param name="result"> result of BeginAccept function</param>
        /// <returns>Socket of opened connection</returns>
        private Socket SafeEndAccept(IAsyncResult result)
        {
            try
            {
                //Server Socket is the Socket
                Socket serverSocket = (Socket)result.AsyncState;

                return serverSocket.EndAccept(result);
            }
            catch(Exception er)
            {
                Log.Write(er);
                return null;
            }
        }

        /// <summary>
        /// Call BeginAccept for server socket
        /// </summary>
        /// <param name="result">result of previous BeginAccept function</param>
        private void AcceptCallback(IAsyncResult result)
        {
            //We are terminated don't restart
            if (isTerminated)
                return;

            //So new Client Data will be known on Catch
            ClientData clientData = new ClientData();

            try
            {
                Socket server = (Socket)result.AsyncState;

                Socket accepted=SafeEndAccept(result);
                
                //if we have some errors start listening and forgot about current trying
                if(accepted == null)
                {
                    server.BeginAccept(new AsyncCallback(AcceptCallback), result.AsyncState);
                    return;
                }

                //Generate TCP keepAlive - we intervals from 100 to infinity
                if (this.keepAliveInterval > 0)
                {
                    uint dummy = keepAliveInterval;//in milliseconds
                    uint size = (uint)Marshal.SizeOf(dummy);
                    byte[] inOptionValues = new byte[size * 3];

                    //onoff, If the keep-alive is on or off (nonzero value if it is enabled, zero otherwise).
                    BitConverter.GetBytes((uint)(dummy)).CopyTo(inOptionValues, 0);

                    //If keep-alive is enabled, the keepalivetime value specifies how long,
                    //in milliseconds, the TCP connection should remain idle before keep-alive
                    //probes are sent. If the device requires a different keep-alive time-out,
                    //then an application should modify the time-out using SIO_KEEPALIVE_VALS.
                    BitConverter.GetBytes((uint)(dummy)).CopyTo(inOptionValues, (int)size);

                    //keepAliveInterval,If the keep-alive, the keepAliveInterval value specifies
                     //the interval, in milliseconds,between when successive keep-alive packets are
                     //sent if no acknowledgement is received.
                    BitConverter.GetBytes((uint)keepAliveInterval).CopyTo(inOptionValues, (int)(size * 2));

                    accepted.IOControl(IOControlCode.KeepAliveValues,inOptionValues, null);
                }

                //Set Client Socket
                clientData.clientSocket = accepted;

                //Get IP Address of this client
                clientData.clientInfo.IPAddress = ((IPEndPoint)clientData.clientSocket.RemoteEndPoint).Address.ToString();
                clientData.parser = new U3Parser();
                clientData.parser.PacketReceived += new EventHandler<U3ParserEventArgs>(OnPacket);

                //Log Greeting Message For The Client
                string txt = String.Format(CultureStrings.ConnectionAccepted, clientData.clientInfo.IPAddress);
                Log.Write(txt, Log.MessageType.Debug);

                //Add this connection to the List
                lock (clientsList)
                {
                    clientsList.Add(clientData);
                }

                if(OnSafeClientConnect(clientData.clientInfo.IPAddress))
                {
                    //try to send params to device
                    lock(clientData.clientSocket)
                    {
                        if (!SendToSocket(clientData.clientSocket, U3Parser.Bus8Packet((byte)2)))
                            { Log.Write(CultureStrings.PacketBUS8SendError, Log.MessageType.Error, this); }

                        if (!SendToSocket(clientData.clientSocket, U3Parser.PingTimeout(pingTime)))
                            { Log.Write(CultureStrings.PintSendError, Log.MessageType.Error, this); }

                        if(!SafeBeginReceive(clientData))
                        {
                            SafeCloseConnection(clientData);
                            //and go on listening for other connections...because we are still alive
                        }
                    }

                }
                else
                {
                    SafeCloseConnection(clientData);
                    //and go on listening for other connections...because we are still alive
                }



                server.BeginAccept(new AsyncCallback(AcceptCallback), result.AsyncState);

            }
            catch(Exception er)
            {
                Log.Write(er);
                OnError(er);
                SafeCloseConnection(clientData);
                //and go on listening for other connections...because we are still alive
                if (!isTerminated)
                    ((Socket)result.AsyncState).BeginAccept(new AsyncCallback(AcceptCallback), result.AsyncState);
            }
        }

        /// <summary>
        /// try to begin wait for incoming data from flient till 1 byte
        /// </summary>
        /// <param name="clientData">client we comunicate with</param>
        /// <returns></returns>
        private bool SafeBeginReceive(ClientData clientData )
        {
            try
            {
                clientData.clientSocket.BeginReceive(clientData.Buf, 0, 1, 0,
                new AsyncCallback(ReceiveCallback), clientData);
                return true;
            }
            catch (Exception er)
            {
                Log.Write(er);
                OnError(er);
                return false;
            }
        }

        /// <summary>
        /// Receive data from client - if received valid - process, if error or no data - close connection
        /// </summary>
        /// <param name="result"> ressult of pervious BeginReceive</param>
        private void ReceiveCallback(IAsyncResult result)
        {
            //We are terminated don't restart
            if (isTerminated)
                return;

            //Get The connection
            ClientData clientData = (ClientData)result.AsyncState;
            clientData.clientInfo.LastActivityTime = DateTime.Now;

            try
            {
                int bytesRead = 0;

                int sockRead 
                    =0;

                lock (clientData.clientSocket)
                {
                    try
                    {
                        bytesRead = clientData.clientSocket.EndReceive(result);
                    }
                    catch (ObjectDisposedException e)
                    {
                        //this can be if we close this socket somewhere else
                        Log.Write(e, Log.MessageType.Info);
                        this.SafeCloseConnection(clientData);
                        //and go on listening for other connections...because we are still alive
                        return;
                    }

                    sockRead
                        = this.GetSockNumBytes(clientData.clientSocket);
                }
      
                //if sockRead size is larger than clientData.Buf size set it to clientData.Buf size - we can't have another size
                if (sockRead > ClientData.BufMaxSize)
                    sockRead = ClientData.BufMaxSize;

                //Check If We Read Some Bytes
                if (bytesRead != 0)
                {
                    //Process what we already have begin with 1 byte
                    ProcessBuffer(clientData,bytesRead);

                    if(sockRead > 0)
                    {
                        //and if socket has another bytes read em
                        lock(clientData.clientSocket)
                        {
                            bytesRead = clientData.clientSocket.Receive(clientData.Buf, sockRead, 0);
                        }

                        //Check If We Read Some Bytes
                        if (bytesRead > 0)
                        {
                            //Process them
                            ProcessBuffer(clientData,bytesRead);
                        }
                    }

                    lock (clientData.clientSocket)
                    {
                        //and begin receiving async again
                        clientData.clientSocket.BeginReceive(clientData.Buf, 0, 1, 0,
                        new AsyncCallback(ReceiveCallback), clientData);
                        //and go on listening for other connections...because we are still alive
                    }

                }
                else
                {
                    //No bytes read close connection
                    SafeCloseConnection(clientData);
                    //and go on listening for other connections...because we are still alive
                }
            }
            catch (Exception er)
            {
                string txt = String.Format("{0}:{1}", clientData.clientInfo.IPAddress, er.Message);
                Log.Write(txt, Log.MessageType.Error);
                Log.Write(er);
                OnError(er);
                SafeCloseConnection(clientData);
                //and go on listening for other connections...because we are still alive
            }
        }

        /// <summary>
        /// Function to get number of bytes lying  in receive socket buffer
        /// </summary>
        /// <param name="socket">Socket to work with</param>
        /// <returns>bytes lyung in socket</returns>
        private int GetSockNumBytes(Socket socket)
        { 
            //Socket.Available asks the same (FIONREAD) on every platform; the Winsock ioctl code fails under Mono
            return socket.Available;

        }

        /// <summary>
        /// Process bytes from buffer - add to packet and if packet ready - generate event
        /// </summary>
        /// <param name="clientData">client we comunicate with</param>
        /// <param name="bytesRead">how many bytes we have to process</param>
        private void ProcessBuffer(ClientData clientData,int bytesRead)
        {
            clientData.clientInfo.LastActivityTime = DateTime.Now;

            for (int i = 0; i < bytesRead; i++)
                clientData.parser.Add(clientData.Buf[i]);

            clientData.clientInfo.LastActivityTime = DateTime.Now;
        }

        /// <summary>
        /// Function to send some bytes form earlyer known client 
        /// </summary>
        /// <param name="clientID">device we want to send</param>
        /// <param name="data">bytes</param>
        /// <returns>true if successfully send else - false</returns>
        private bool SendToClient(ushort clientID, byte[] data)
        {
            try
            {
                ClientData clientData = null;

                lock (clientsList)
                {
                    for(int i=0;i<clientsList.Count;i++)
                    {
                        ClientData cl = (ClientData)clientsList[i];
                        if(cl.clientInfo.ClientID == clientID)
                        {
                            clientData = cl;
                            break;
                        }
                    }
                }

                if (clientData == null || clientData.clientSocket == null)
                    return false;

                lock (clientData.clientSocket)
                {
                    clientData.clientInfo.LastActivityTime = DateTime.Now;
                    return SendToSocket(clientData.clientSocket, data);
                }
            }
            catch (Exception er)
            {
                Log.Write(er);
                OnError(er);
                return false;
            }
        }

        /// <summary>
        /// wraper for OnClientConnect to ensure that no exceptions propagate out of the function
        /// </summary>
        /// <param name="ipAddress"> IP address of corrent connection</param>
        private bool OnSafeClientConnect(string ipAddress)
        {
            try
            {
                OnClientConnect(ipAddress);
                return true;
            }
            catch(Exception er)
            {
                Log.Write(er);
                return false;
            }
        }

        /// <summary>
        /// genereate event clientConnected
        /// </summary>
        /// <param name="ipAddress"> IP address of corrent connection</param>
        private void OnClientConnect(string ipAddress)
        {
            EventHandler<U3ConnectEventArgs> temp = clientConnectedHandler;

            if(temp != null)
            {
                temp(this, new U3ConnectEventArgs(ipAddress));
            }
        }


        /// <summary>
        /// genereate event clientDisConnected
        /// </summary>
        /// <param name="ipAddress"> IP address of corrent connection</param>
        private void OnClientDisconnect(string ipAddress)
        {
            EventHandler<U3ConnectEventArgs> temp = clientDisconnectedHandler;

            if (temp != null)
            {
                temp(this, new U3ConnectEventArgs(ipAddress));
            }
        }

        /// <summary>
        /// genereate event Error
        /// </summary>
        /// <param name="ex">exception to empower errorHadler</param>
        private void OnError(Exception ex)
        {
            EventHandler<U3ErrorEventArgs> temp = errorHandler;

            if (temp != null)
            {
                temp(this, new U3ErrorEventArgs(ex));
            }
        }

        /// <summary>
        /// packet received - check packet and resend it with corrected variables
        /// </summary>
        /// <param name="sender">sender of packet</param>
        /// <param name="args">parameters sent</param>
        private void OnPacket(object sender,U3ParserEventArgs args)
        {
            //Find connection where comunication had been on
            ClientData clientData=null;

            lock(clientsList)
            {
                for (int i = 0; i < clientsList.Count; i++)
                {
                    clientData=( ClientData)clientsList[i];

                    if (clientData.parser == sender)
                        break;
                }
            }


            if (clientData == null)
                return;

            //if packet with deviceID recived - check and save it
            if (args.OPType == OPType.DeviceID)
            {
                ushort clientIDLoc = NumHelper.MakeWord(args.Data[1], args.Data[0]);

                if (clientIDLoc == 0)//if packetID ==0 close connection
                {
                    U3Exception er = new U3Exception(CultureStrings.DeviceIDIsZero);

                    Log.Write(er);
                    OnError(er);
                    return; 
                }

                //Check if it is Doubling with another client connected now
                bool dublicateFound = false;

                lock (clientsList)
                {
                    for (int i = 0; i < clientsList.Count; i++)
                    {
                        ClientData innClientData = (ClientData)clientsList[i];

                        if ((innClientData.clientInfo.ClientID == clientIDLoc) &&
                            (clientData.clientInfo.IPAddress != innClientData.clientInfo.IPAddress))
                        {
                            dublicateFound = true;
                            break;
                        }
                    }
                }

                if(dublicateFound == true)//if yes - close connection - log error
                {
                    try
                    {

                        string txt = String.Format(CultureStrings.ClientIDDoubling, clientData.clientInfo.IPAddress, clientIDLoc);
                        U3Exception er = new U3Exception(txt);
                        Log.Write(er);
                        OnError(er);
                        SafeCloseConnection(clientData);
                    }
                    catch(Exception er)
                    {
                        Log.Write(er);
                        OnError(er);
                        return;
                    }
                }
                else
                    clientData.clientInfo.ClientID = clientIDLoc;//else save valu in table
            }

            if (clientData.clientInfo.ClientID == 0)//if packetID ==0 close connection
            {

                string txt = String.Format(CultureStrings.InvalidClientIDSend, clientData.clientInfo.IPAddress);
                U3Exception er = new U3Exception(txt);
                Log.Write(er);
                OnError(er);
                return; 
            }
                
            //set values to clientData

            clientData.clientInfo.LastActivityTime = DateTime.Now;


            //Check if u3Server can process packet only dataPacketBloackTime milliseconds after connection
            TimeSpan ts=(DateTime.Now - clientData.clientInfo.ConnectionTime);
            if (ts.TotalMilliseconds < dataBlockTime)
            {
                string msg = String.Format(CultureStrings.DataPacketBlocked,dataBlockTime, ts.TotalMilliseconds, clientData.clientInfo.ClientID, clientData.clientInfo.IPAddress);

                Log.Write(msg, Log.MessageType.Info);

                return; 
            }

            U3PacketEventArgs incomingPacket = new U3PacketEventArgs(clientData.clientInfo.IPAddress, clientData.clientInfo.ClientID, args.OPType, args.Data);

            EventHandler<U3PacketEventArgs> temp = packetReceivedHandler;

            if (temp != null)
            {
                temp(this, incomingPacket);
            }
                
        }
        #endregion

        public class ClientInfo
        {
            public ClientInfo()
            {
            }

            public ClientInfo(string ipAddress,ushort clientID, DateTime lastActivityTime)
            {
                this.clientID = clientID;
                this.lastActivityTime = lastActivityTime;
                this.ipAddress = ipAddress;
            }


            //clients ID
            private ushort clientID = 0;
            //clients ip address
            private string ipAddress = "";
            //last activity time every time packet received teh time is update
            private DateTime lastActivityTime = DateTime.Now;
            //time of connection establishing is saved ot this property
            private DateTime connectionTime = DateTime.Now;


            public ushort ClientID
            {
                get
                {
                    return clientID;
                }
                set
                {
                    clientID = value;
                }
            }

            public DateTime LastActivityTime
            {
                get
                {
                    return lastActivityTime;
                }
                set
                {
                    lastActivityTime = value;
                }
            }

            public DateTime ConnectionTime
            {
                get
                {
                    return connectionTime;
                }
                set
                {
                    connectionTime = value;
                }
            }

            public string IPAddress
            {
                get
                {
                    return ipAddress;
                }
                set
                {
                    ipAddress = value;
                }
            }
        }
    }
    #endregion
}
