/*
 * Hosts the processing server over .NET Remoting. One lazily created instance reads its TCP port
 * from the settings file. Start opens the channel and publishes ManagerServerInstanceHolder as a
 * singleton service, and Stop closes that channel and disposes the holder, so Stop must come after
 * Start.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;

namespace QuaneRen.MP2003.ProcessingCenter
{
	public sealed class ProcessingManager
	{
		private static ProcessingManager instance;
		private TcpChannel tcpChannel;
		private int tcpPort;
		private string tcpPortParameterName = "ProcessingManagerPort";
		private ProcessingManager()
		{
			FileSettings.Init("ProcessingServer.xml");
			// 7575 is passed as the default for when the port setting is missing.
			tcpPort = FileSettings.GetInt(tcpPortParameterName, 7575);
		}
		public static ProcessingManager Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new ProcessingManager();
				}
				return instance;
			}
		}
		public void Start()
		{
			try
			{
				tcpChannel = new TcpChannel(tcpPort);
				ChannelServices.RegisterChannel(tcpChannel, false);
				RemotingConfiguration.RegisterWellKnownServiceType(
					typeof(ManagerServerInstanceHolder),
					RemoteServiceBaseConstants.ServiceRemoteObjectName,
					WellKnownObjectMode.Singleton);
				ManagerServerInstanceHolder.Initialize();
			}
			catch(Exception e)
			{
				// Keeps the original error as the inner exception, logs it, then rethrows it so
				// the caller still sees that startup failed.
				Exception ex = new Exception(CultureString.UnableToRegisterChannel, e);
				Log.Write(ex, this);
				throw ex;
			}
		}
		public void Stop()
		{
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
	}
}
