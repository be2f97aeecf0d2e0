/*
 * Holds one .NET Remoting TCP channel and the proxy for the remote service at the server and port
 * in the given settings. The constructor registers the channel, builds the proxy and reads the
 * remote system type. That read is the first real remote call, so an unreachable server is
 * detected in the constructor. Every failure is logged and rethrown wrapped, and a failure after
 * registration unregisters the channel first. Dispose unregisters the channel;
 * RemoteServiceController owns these items and calls it.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	/// <summary>
	/// This class contains TCP connection
	/// </summary>
	internal class ConnectionItem :IDisposable
	{
		IChannel				channel;
		IRemoteServiceBase		remoteServiceBase;
		ConnectionInformation	connectionInformation;
		private SystemType		systemType;

		/// <summary>
		/// Initializes a new instance of the Connection class
		/// </summary>
		public ConnectionItem(ConnectionInformation connectionInformation)
		{
			if (connectionInformation == null)
				throw new ArgumentNullException("connectionInformation");

			this.connectionInformation = connectionInformation;

			// Creating channel
			Hashtable channelProperties = new Hashtable();
			// A fresh GUID gives each channel a distinct name, since Remoting refuses to register
			// two channels with the same name.
			channelProperties["name"] = Guid.NewGuid().ToString();
			channel = new TcpChannel(channelProperties, null, null);

			try
			{
				ChannelServices.RegisterChannel(channel, false);
			}
			catch(Exception exc)
			{
				Exception wrapper = new Exception(CultureStrings.UnableToRegisterChannel, exc);
				Log.Write(wrapper, this);
				throw wrapper;
			}

			// Creating object
			string remoteObjectName = String.Format("tcp://{0}:{1}/{2}", 
													connectionInformation.ServerName, 
													connectionInformation.Port.ToString(),
													RemoteServiceBaseConstants.ServiceRemoteObjectName);
			try
			{
				remoteServiceBase = (IRemoteServiceBase)Activator.GetObject(
									typeof(IRemoteServiceBase), remoteObjectName);

				// Loading remote system type
				systemType = SystemTypeLoader.LoadSystemType(remoteServiceBase, 5000);
			}
			catch(Exception exc)
			{
				// Unregistered here so a failed attempt does not leave its channel registered.
				ChannelServices.UnregisterChannel(channel);
				Exception wrapper = new Exception(CultureStrings.UnableToGetRemoteInterface, exc);
				Log.Write(wrapper, this);
				throw wrapper;
			}
		} // ConnectionItem

		/// <summary>
		/// Gets connection information
		/// </summary>
		public ConnectionInformation ConnectionInformation
		{
			get { return connectionInformation; }
		}

		/// <summary>
		/// Gets remote interface
		/// </summary>
		public IRemoteServiceBase RemoteServiceBase
		{
			get { return remoteServiceBase; }
		}

		public SystemType SystemType
		{
			get { return systemType; }
		}

		#region IDisposable members
		public void Dispose()
		{
			ChannelServices.UnregisterChannel(channel);
			channel = null;
			remoteServiceBase = null;
			connectionInformation = null;
		}
		#endregion IDisposable members
	} // class ConnectionItem
}
