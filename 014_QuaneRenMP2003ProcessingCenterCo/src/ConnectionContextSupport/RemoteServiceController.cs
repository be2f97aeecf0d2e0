/*
 * Keeps a list of open connection items, adding one for each successful connect and removing and
 * disposing one on disconnect. Both operations identify a connection by the Id of its settings.
 */
using System;
using System.Collections.Generic;

using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	public class RemoteServiceController
	{
		private	List<ConnectionItem>		connections = new List<ConnectionItem>();

		/// <summary>
		/// Initializes a new instance of the RemoteServiceController class
		/// </summary>
		public RemoteServiceController()
		{
		} // RemoteServiceController

		/// <summary>
		/// Connects to the remote service
		/// </summary>
		public IRemoteServiceBase ConnectToRemoteService(ConnectionInformation connectionInformation)
		{
			// Construction is the whole connect step; a failure is logged and signalled by
			// returning null, which callers check.
			ConnectionItem connection;

			try
			{
				connection = new ConnectionItem(connectionInformation);
			}
			catch(Exception exc)
			{
				Log.Write(new Exception(CultureStrings.UnableToConnectToRemoteService, exc), this);
				return null;
			}

			// Only connections that were fully built are stored, so a failed attempt leaves
			// nothing to release.
			connections.Add(connection);

			return connection.RemoteServiceBase;
		} // ConnectToRemoteService


		/// <summary>
		/// Disconnects from remote service
		/// </summary>
		public void Disconnect(ConnectionInformation connectionInformation)
		{
			// Matching goes through Equals, so only the Id counts, and only the first item with
			// that Id is removed. An unknown Id does nothing.
			ConnectionItem connection = FindByConnectionInformation(connectionInformation);
			if (connection != null)
			{
				connections.Remove(connection);
				connection.Dispose();
			}
		} // Disconnect

		private ConnectionItem FindByConnectionInformation(ConnectionInformation connectionInformation)
		{
			foreach (ConnectionItem item in connections)
				if (item.ConnectionInformation.Equals(connectionInformation))
					return item;

			return null;
		}
	} // class RemoteServiceController
} // namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
