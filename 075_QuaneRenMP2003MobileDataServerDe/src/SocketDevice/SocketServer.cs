using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice
{
	/// <summary>
	/// Listens on a TCP port (of all addresses, or of the given address) on a background thread
	/// and raises AcceptEvent with a SocketClient for each accepted connection. Port 0 takes a
	/// free port: LocalPort tells which once Start has returned.
	/// </summary>
	public class SocketServer : DeviceServer
	{
		protected SocketServerThread socketServerThread;

		private string address;
		private int port;
		private int localPort;
		private int queueSize = 100;
		/// <summary>
		/// Select timeout in microseconds (0.1 s); it bounds how long the loop takes to notice a
		/// stop request.
		/// </summary>
		private int selectTimeDelay = 100000;
		private object startStopMonitor = new object();

		/// <summary>A server on the port of every address of the machine.</summary>
		public SocketServer(int port) : this(string.Empty, port)
		{
		}

		/// <summary>A server on the port of one address (a DNS name or IP address; empty: all).</summary>
		public SocketServer(string address, int port)
		{
			this.address = address;
			this.port = port;
		}

		/// <summary>
		/// Starts the listener thread and waits until it listens or has ended; a port that can't
		/// be bound ends the thread with its error (EndEvent).
		/// </summary>
		public override void Start()
		{
			lock (this.startStopMonitor)
			{
				if (this.IsServiceRunning)
				{
					throw new SocketDeviceException(CultureStrings.SocketServerAlreadyRunning);
				}

				this.localPort = 0;
				this.socketServerThread = new SocketServerThread(this);
				this.socketServerThread.EndEvent += new QuaneRen.Globals.Threads.SafeThread.EndEventHandler(this.OnEndServerThread);
				this.socketServerThread.Start();
				this.socketServerThread.Listening.WaitOne();
			}
		}

		/// <summary>Blocks until the listener thread has ended.</summary>
		public override void Stop()
		{
			lock (this.startStopMonitor)
			{
				if (IsServiceRunning == false)
				{
					return;
				}
				if (this.socketServerThread != null)
				{
					this.socketServerThread.AsyncStop();
				}
				while (this.IsServiceRunning)
				{
					Thread.Sleep(50);
				}
			}
		}

		public override bool IsServiceRunning
		{
			get
			{
				return (this.socketServerThread != null) && this.socketServerThread.IsThreadRunning();
			}
		}

		public override string GetState()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(CultureStrings.DeviceType);
			sb.Append(CultureStrings.NetPort);
			sb.Append(" ");
			sb.Append(CultureStrings.Address);
			sb.Append(string.IsNullOrEmpty(this.address) ? "*" : this.address);
			sb.Append(":");
			sb.Append(this.localPort != 0 ? this.localPort : this.port);
			return sb.ToString();
		}

		/// <summary>The address listened on; empty: all addresses.</summary>
		public string Address
		{
			get { return this.address; }
			set
			{
				CheckNotRunning();
				this.address = value;
			}
		}

		public int Port
		{
			get { return this.port; }
			set
			{
				CheckNotRunning();
				this.port = value;
			}
		}

		/// <summary>The port bound while the server listens (Port, or the one taken for 0).</summary>
		public int LocalPort
		{
			get { return this.localPort; }
		}

		private void CheckNotRunning()
		{
			if (this.IsServiceRunning)
			{
				throw new SocketDeviceException(CultureStrings.InitRunningThread);
			}
		}

		private IPAddress GetListenAddress()
		{
			if (string.IsNullOrEmpty(this.address))
			{
				return IPAddress.Any;
			}
			IPAddress ip;
			if (IPAddress.TryParse(this.address, out ip))
			{
				return ip;
			}
			foreach (IPAddress candidate in Dns.GetHostAddresses(this.address))
			{
				if (candidate.AddressFamily == AddressFamily.InterNetwork)
				{
					return candidate;
				}
			}
			return Dns.GetHostAddresses(this.address)[0];
		}

		protected void OnEndServerThread(object sender, QuaneRen.Globals.Threads.SafeThread.EndEventArgs args)
		{
			SocketServerThread thread = (SocketServerThread)sender;
			thread.EndEvent -= new QuaneRen.Globals.Threads.SafeThread.EndEventHandler(this.OnEndServerThread);
			this.OnEnd(args);
		}

		protected class SocketServerThread : QuaneRen.Globals.Threads.SafeThread
		{
			protected SocketServer server;

			/// <summary>Set once the socket listens, or the thread ends.</summary>
			public readonly ManualResetEvent Listening = new ManualResetEvent(false);

			public SocketServerThread(SocketServer server)
			{
				this.server = server;
			}

			protected override void ThreadProc()
			{
				Socket listenSocket = null;
				try
				{
					IPAddress ip = this.server.GetListenAddress();
					listenSocket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
					listenSocket.Bind(new IPEndPoint(ip, this.server.port));
					listenSocket.Listen(this.server.queueSize);
					this.server.localPort = ((IPEndPoint)listenSocket.LocalEndPoint).Port;
					this.Listening.Set();

					ArrayList checkRead = new ArrayList();
					while (!this.stopEvent.WaitOne(0, false))
					{
						checkRead.Clear();
						checkRead.Add(listenSocket);

						Socket.Select(checkRead, null, null, this.server.selectTimeDelay);

						foreach (Socket listeningSocket in checkRead)
						{
							Socket handleSocket = listeningSocket.Accept();
							handleSocket.NoDelay = true;
							try
							{
								server.OnAccept(new SocketServer.AcceptEventArgs(new SocketClient(handleSocket)));
							}
							catch (Exception ex)
							{
								// a connection refused by the handler is closed; the server keeps listening
								QuaneRen.Globals.Log.Write(ex, this);
								handleSocket.Close();
							}
						}
					}
				}
				finally
				{
					if (listenSocket != null)
					{
						listenSocket.Close();
					}
					this.Listening.Set();
				}
			}

			protected override string ErrComment()
			{
				return this.server.GetState();
			}

			protected override string StartComment()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(CultureStrings.ServerDeviceStarted);
				sb.Append(" ");
				sb.Append(this.server.GetState());
				return sb.ToString();
			}

			protected override string EndComment()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(CultureStrings.ServerDeviceStoped);
				sb.Append(" ");
				sb.Append(this.server.GetState());
				return sb.ToString();
			}
		}
	}
}
