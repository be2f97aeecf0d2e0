using System;
using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	/// <summary>
	/// Keeps the connection contexts (a plug-in connected through its driver). The console says
	/// how a context is built by <see cref="CreateConnectionContext"/>.
	/// </summary>
	public abstract class ContextManager
	{
		private	List<ContextManagerItem>	items = new List<ContextManagerItem>();
		private	ContextManagerItem			currentItem;

		/// <summary>
		/// Occurs when a context has been created
		/// </summary>
		public event EventHandler<ContextManagerEventArgs> ContextCreated;

		/// <summary>
		/// Occurs before a context is destroyed
		/// </summary>
		public event EventHandler<ContextManagerEventArgs> ContextDestroying;

		/// <summary>
		/// Builds the context of a plug-in
		/// </summary>
		/// <param name="connectionInformation">Connection of the plug-in</param>
		/// <param name="plugin">Plug-in instance</param>
		/// <param name="intialActions">Actions of the driver put before the plug-in's ones</param>
		protected abstract ConnectionContext CreateConnectionContext(
			ConnectionInformation connectionInformation,
			IServicePlugin plugin,
			IEnumerable<GUIAction> intialActions);

		/// <summary>
		/// Creates the context of a plug-in connected through the driver; it becomes current
		/// </summary>
		public ConnectionContext CreateContext(ConnectionInformation connectionInformation,
			IServicePlugin plugin, ConnectionDriver connectionDriver, IEnumerable<GUIAction> intialActions)
		{
			if (connectionInformation == null)
				throw new ArgumentNullException("connectionInformation");
			if (plugin == null)
				throw new ArgumentNullException("plugin");
			if (connectionDriver == null)
				throw new ArgumentNullException("connectionDriver");

			ConnectionContext context = CreateConnectionContext(connectionInformation, plugin, intialActions);
			ContextManagerItem item = new ContextManagerItem(connectionInformation, context, connectionDriver);
			items.Add(item);
			currentItem = item;

			if (ContextCreated != null)
				ContextCreated(this, new ContextManagerEventArgs(context));

			return context;
		}

		/// <summary>
		/// Destroys the context: its driver disconnects and the plug-in is disposed
		/// </summary>
		public void DestroyContext(ConnectionContext connectionContext)
		{
			if (connectionContext == null)
				throw new ArgumentNullException("connectionContext");

			ContextManagerItem item = null;
			foreach (ContextManagerItem candidate in items)
				if (candidate.ConnectionContext == connectionContext)
				{
					item = candidate;
					break;
				}

			if (item == null)
				return;

			if (ContextDestroying != null)
				ContextDestroying(this, new ContextManagerEventArgs(connectionContext));

			items.Remove(item);
			if (currentItem == item)
				currentItem = null;
			item.Dispose();
		}

		/// <summary>
		/// Whether there is a current context
		/// </summary>
		public bool CurrentContextExists
		{
			get { return currentItem != null; }
		}

		/// <summary>
		/// Current context or null
		/// </summary>
		public ConnectionContext CurrentContext
		{
			get { return currentItem != null ? currentItem.ConnectionContext : null; }
		}

		/// <summary>
		/// Destroys the current context, if any
		/// </summary>
		public void DestroyCurrentContext()
		{
			if (currentItem != null)
				DestroyContext(currentItem.ConnectionContext);
		}
	}
}
