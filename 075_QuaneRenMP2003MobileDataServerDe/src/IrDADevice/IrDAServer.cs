/*
 * Listens for IrDA connections under a service name on a background SafeThread and hands each
 * accepted socket to AcceptEvent wrapped in an IrDAClient. Start creates a fresh thread for each
 * run and subscribes to its end. Stop signals the thread and waits for it. When the thread ends,
 * the handler unsubscribes and raises EndEvent. The service name, queue size and select delay can
 * only be changed while no thread is running.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections;

using QuaneRen.MP2003.MobileDataServer.Devices.IO;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.IrDADevice 
{
	public class IrDAServer : DeviceServer 
	{ 
		private const int deviceIDSize = 4; // must be 4 according to IrDA

		protected IrDAServerThread irDAServerThread;

		private string serviceName;
		private int queueSize = System.Int32.MaxValue;
		private int selectTimeDelay = 100000; //0.1 seconds
		/// <summary>
		/// Serializes Start and Stop so that the running check and the thread creation or shutdown
		/// happen as one step.
		/// </summary>
		private object startStopMonitor = new object();


		public IrDAServer(string serviceName) 
		{
			this.serviceName = serviceName;
		}


		/// <summary>
		/// Throws DeviceException while a thread is still running; once a previous thread has
		/// ended, a new start is allowed.
		/// </summary>
		public override void Start()
		{
			lock (this.startStopMonitor)
			{
				if (this.IsServiceRunning)
				{
					throw new DeviceException(CultureStrings.IrDAServerAlreadyRunning);
				}

				this.irDAServerThread = new IrDAServerThread(this);
				// Subscribing before Start means that even a thread which ends at once reports
				// through OnEndServerThread.
				this.irDAServerThread.EndEvent += new QuaneRen.Globals.Threads.SafeThread.EndEventHandler(this.OnEndServerThread);

				this.irDAServerThread.Start();
			}
		}


		/// <summary>
		/// Returns at once when nothing is running. Otherwise it requests an asynchronous stop and
		/// polls every 100 ms, holding the monitor, until the thread reports that it has ended.
		/// </summary>
		public override void Stop()
		{
			lock (this.startStopMonitor)
			{
				if (IsServiceRunning == false)
				{
					return;
				}
				if (this.irDAServerThread != null)
				{
					this.irDAServerThread.AsyncStop();
				}
				while (this.IsServiceRunning) 
				{
					System.Threading.Thread.Sleep(100);
				}
			}
		}


		/// <summary>
		/// False both before the first Start and after the thread has finished.
		/// </summary>
		public override bool IsServiceRunning 
		{
			get 
			{
				if ((this.irDAServerThread == null) || (this.irDAServerThread.IsThreadRunning() == false))
				{
					return false;
				}
				return true;
			}		            
		}


		public override string GetState() 
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(CultureStrings.DeviceType);

			sb.Append(CultureStrings.IrDAPort);
			sb.Append(" ");

			sb.Append(CultureStrings.Service);

			sb.Append(this.serviceName);
			
			return sb.ToString();
		}


		public string ServiceName 
		{
			get 
			{
				return this.serviceName;
			}
			set 
			{
				if (this.IsServiceRunning)
				{
					throw new IrDADeviceException(CultureStrings.InitRunningThread);
				}
				this.serviceName = value;
			}
		}


		public int QueueSize 
		{
			get 
			{
				return this.queueSize;
			}
			set 
			{
				if (this.IsServiceRunning)
				{
					throw new IrDADeviceException(CultureStrings.InitRunningThread);
				}
				if (value > System.Int32.MaxValue) 
				{
					this.queueSize = System.Int32.MaxValue;
				} 
				else 
				{
					this.queueSize = value;
				}
			}
		}


		public int SelectTimeDelay 
		{
			get 
			{
				return this.selectTimeDelay;
			}
			set 
			{
				if (this.IsServiceRunning)
				{
					throw new IrDADeviceException(CultureStrings.InitRunningThread);
				}
				this.selectTimeDelay = value;
			}
		}


		/// <summary>
		/// Detaches from the finished thread so it no longer references this server, then passes
		/// its end arguments on as this server's EndEvent.
		/// </summary>
		protected void OnEndServerThread(object sender, QuaneRen.Globals.Threads.SafeThread.EndEventArgs args) 
		{
			IrDAServerThread thread = (IrDAServerThread)sender;
			thread.EndEvent -= new QuaneRen.Globals.Threads.SafeThread.EndEventHandler(this.OnEndServerThread);
			this.OnEnd(args);
		}


		protected class IrDAServerThread : QuaneRen.Globals.Threads.SafeThread
		{
			protected IrDAServer server;


			public IrDAServerThread(IrDAServer server)
			{
				this.server = server;
			}


			protected override void ThreadProc()
			{ 
				byte[] deviceId = new byte[IrDAServer.deviceIDSize]; //4 bytes mast be
				//Zeroing
				for (int i = 0; i < deviceId.Length; i++) 
				{
					deviceId[i] = 0x00;
				}

				IrDAEndPoint localEndPoint = new IrDAEndPoint(deviceId, this.server.serviceName);
				
                Socket listenSocket = new Socket(localEndPoint.AddressFamily, SocketType.Stream, ProtocolType.IP);

				try 
				{
					listenSocket.Bind(localEndPoint); //bind the listening socket

					listenSocket.Listen(this.server.queueSize); //start listening


					ArrayList checkRead = new ArrayList();
					// The stop event is polled without waiting on each pass, so a stop request
					// takes effect within about one select delay.
					while (!this.stopEvent.WaitOne(0,false)) 
					{
						checkRead.Clear();
						checkRead.Add(listenSocket);

						// Select removes sockets that are not ready, so checkRead holds the
						// listening socket only when a connection is pending, and the Accept below
						// does not block.
						Socket.Select(checkRead, null, null, this.server.selectTimeDelay);

						foreach (Socket listeningSocket in checkRead) 
						{
							Socket handleSocket = listeningSocket.Accept();
							server.OnAccept(new IrDAServer.AcceptEventArgs(new IrDAClient(handleSocket, this.server.serviceName)));
						}
					}
				}
				finally 
				{
					// Also runs when binding, listening or accepting throws, so the listening
					// socket is closed before the exception leaves ThreadProc.
					listenSocket.Close();
				}
                
			}

			/// <summary>
			/// These overrides supply the SafeThread hook texts, each built from the server's
			/// GetState.
			/// </summary>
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
