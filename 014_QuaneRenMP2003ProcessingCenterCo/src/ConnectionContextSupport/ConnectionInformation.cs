using System;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	public class ConnectionInformation
	{
		/// <summary>
		/// New instances all start at -1, so two that were never given an Id compare equal.
		/// </summary>
		private int			id = -1;
		private string		connectionName = String.Empty;
		private string		serverName = "127.0.0.1";
		private int			port = 7575;
		private bool		isLast;
		private SystemType	systemType;
		
		public ConnectionInformation()
		{
		}

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		public string ConnectionName
		{
			get { return connectionName; }
			set { connectionName = value; }
		}
		
		public string ServerName
		{
			set { serverName = value; }
			get { return serverName; }
		}

		public int Port
		{
			get { return port; }
			set { port = value; }
		}

		public bool IsLast
		{
			get { return isLast; }
			set { isLast = value; }
		}

		public SystemType SystemType
		{
			get { return systemType; }
			set { systemType = value; }
		}

		public override bool Equals(object obj)
		{
			ConnectionInformation ci = obj as ConnectionInformation;
			// Name, server, port and system type are ignored here, so two settings with the same
			// Id match even when they point at different servers.
			return (ci == null)? false:(id == ci.id);  
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}

		/// <summary>
		/// Clones itself to target
		/// </summary>
		public void CloneTo(ConnectionInformation target)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			target.id = id;
			target.connectionName = connectionName;
			target.serverName = serverName;
			target.port = port;
			target.isLast = isLast;
			target.systemType = systemType;
		}

		/// <summary>
		/// Clone itself
		/// </summary>
		public object Clone()
		{
			// Returns a new instance filled by CloneTo, typed as object.
			ConnectionInformation clone = new ConnectionInformation();
			CloneTo(clone);
			return clone;
		}
	}
}
