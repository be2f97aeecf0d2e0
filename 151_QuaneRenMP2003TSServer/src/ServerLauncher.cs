/*
 * Hosts a .NET Remoting TCP server through a lazily created singleton that reads its port from a
 * settings file. Start opens the channel, publishes ServerManagerInstanceHolder as a shared
 * service and initializes it, and Stop undoes both. Stop relies on the channel that Start created.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;

namespace QuaneRen.MP2003.TSServer
{
	public sealed class ServerLauncher
	{
		private static readonly string settingsFileName="TSServer.xml";    

		private static ServerLauncher instance=null;

		private readonly static int defaultTcpPort=7676;
		
		private TcpChannel tcpChannel=null;
		
		private int tcpPort=0;

		private string tcpPortParameterName = "TSServerRemotingPort";

		private ServerLauncher()
		{
			FileSettings.Init(settingsFileName);
			// defaultTcpPort is passed to GetInt as the fallback for the port setting.
			tcpPort=FileSettings.GetInt(tcpPortParameterName,defaultTcpPort);

		}

		public static ServerLauncher Instance
		{
			get
			{
				if(instance==null)
				{
					instance=new ServerLauncher();
				}
				return instance;
			}
		}

		public void Start()
		{
			try
			{
				tcpChannel=new TcpChannel(tcpPort);
				ChannelServices.RegisterChannel(tcpChannel,false);
				// In Singleton mode, every client call is served by one shared object.
				RemotingConfiguration.RegisterWellKnownServiceType(typeof(ServerManagerInstanceHolder),RemoteServiceBaseConstants.ServiceRemoteObjectName,WellKnownObjectMode.Singleton);
                ServerManagerInstanceHolder.Initialize();
			}
			catch(Exception ex)
			{
                // Any setup failure is wrapped with a localized message, logged, then rethrown so
                // the caller knows startup failed.
                Exception exception = new Exception(CultureStrings.UnableToRegisterChannel, ex);
                Log.Write(exception, this);
                throw exception;
			}
			
		}

		public void Stop()
		{
            ChannelServices.UnregisterChannel(tcpChannel);
            ServerManagerInstanceHolder.Instance.Dispose();
		}
	}
}
