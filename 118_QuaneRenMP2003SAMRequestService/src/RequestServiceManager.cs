/*
 * Hosts a remoting service over TCP. A single lazily built manager reads the port from a settings
 * file. Start opens a TCP channel, publishes ManagerServerInstanceHolder as a singleton well-known
 * object under a shared name and then initializes it. Stop releases the channel Start created and
 * disposes the holder's instance, so Start must run first.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using QuaneRen.Globals;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;

namespace QuaneRen.MP2003.SAMRequestService
{
	public sealed class RequestServiceManager
	{
		private static RequestServiceManager instance;
		
		#region Channel
		private TcpChannel				tcpChannel;
		private int						tcpPort;
		private string					tcpPortParameterName = "SAMRequestServiceRemotingPort";
		#endregion
		#region Constructors
		private RequestServiceManager()
		{
			FileSettings.Init("SAMRequestService.xml");
			// 7878 is passed to GetInt as the fallback value for the port setting.
			tcpPort = FileSettings.GetInt(tcpPortParameterName,7878);
		}
		#endregion
		#region Public Properties
		public static RequestServiceManager Instance
		{
			get 
			{ 
				// The first access builds the manager, which also loads the settings file and
				// reads the port.
				if (instance == null)
				{
					instance = new RequestServiceManager();
				}
				return instance; 
			}
		}
		#endregion
		#region Public Methods
		public void Start()
		{
			try
			{
				//***********************************************************************************
				// Register the channel for communication
				//***********************************************************************************
				tcpChannel = new TcpChannel(tcpPort);
				// Passing false as the second argument leaves channel security off.
				ChannelServices.RegisterChannel(tcpChannel,false);
				//***********************************************************************************
				// Register the service that was published
				//***********************************************************************************
				RemotingConfiguration.RegisterWellKnownServiceType(typeof(ManagerServerInstanceHolder),
					RemoteServiceBaseConstants.ServiceRemoteObjectName,
					WellKnownObjectMode.Singleton);	
				
				ManagerServerInstanceHolder.Initialize();
			}
			catch(Exception e)
			{
				// The original error is kept as the inner exception. After logging, the wrapper is
				// rethrown so the caller still sees the start failure.
				Exception e_temp=new Exception(CultureString.UnableToRegisterChannel,e);
				Log.Write(e_temp,Log.MessageType.Error,MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.SAMRequestServiceUnableToStart));
				throw(e_temp);
			}
		}

		public void Stop()
		{
			//***********************************************************************************
			// Unregister channel on service stop
			//***********************************************************************************
			ChannelServices.UnregisterChannel(tcpChannel);
			ManagerServerInstanceHolder.Instance.Dispose();
		}
		public bool IsRunning
		{
			get
			{
				return ManagerServerInstanceHolder.Instance.IsRunning;
			}
		}
		#endregion
	}
}
