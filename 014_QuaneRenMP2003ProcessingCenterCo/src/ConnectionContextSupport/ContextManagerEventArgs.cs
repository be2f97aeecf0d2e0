/*
 * Event data that carries one connection context; the constructor rejects null, so handlers can
 * rely on ConnectionContext being set.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	public class ContextManagerEventArgs: EventArgs
	{
		private	ConnectionContext	connectionContext;

		public ContextManagerEventArgs(ConnectionContext connectionContext)
		{
			if (connectionContext == null)
				throw new ArgumentNullException("connectionContext");

			this.connectionContext = connectionContext;
		}

		public ConnectionContext ConnectionContext
		{
			get { return connectionContext; }
		}
	}
}
