/*
 * Keeps one connection's settings, context and driver together. Dispose shuts down the driver
 * before the context, because the driver's disconnect still calls into the context. The settings
 * object is not disposed or cleared.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	internal class ContextManagerItem : IDisposable
	{
		private ConnectionInformation	connectionInformation;
		private ConnectionContext		connectionContext;
		private ConnectionDriver		connectionDriver;

		public ContextManagerItem(ConnectionInformation connectionInformation,
			ConnectionContext connectionContext,
			ConnectionDriver connectionDriver)
		{
			if (connectionInformation == null)
				throw new ArgumentNullException("connectionInformation");
			if (connectionContext == null)
				throw new ArgumentNullException("connectionContext");
			if (connectionDriver == null)
				throw new ArgumentNullException("connectionDriver");

			this.connectionInformation = connectionInformation;
			this.connectionContext = connectionContext;
			this.connectionDriver = connectionDriver;
		}

		public ConnectionInformation ConnectionInformation
		{
			get { return connectionInformation; }
		}

		public ConnectionContext ConnectionContext
		{
			get { return connectionContext; }
		}

		public ConnectionDriver ConnectionDriver
		{
			get { return connectionDriver;   }	
		}

		#region IDisposable members

		public void Dispose()
		{
			connectionDriver.Dispose();
			connectionContext.Dispose();
			connectionContext = null;
			connectionDriver = null;
		}
		#endregion IDisposable members
	}
}
