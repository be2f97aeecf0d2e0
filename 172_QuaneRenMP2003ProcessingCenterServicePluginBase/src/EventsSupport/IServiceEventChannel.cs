using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport
{
	/// <summary>
	/// Channel of service events shown in the console status panel
	/// </summary>
	public interface IServiceEventChannel
	{
		/// <summary>
		/// Channel name
		/// </summary>
		string Name
		{
			get;
		}

		/// <summary>
		/// Whether the channel is shown
		/// </summary>
		bool Visible
		{
			get;
			set;
		}

		/// <summary>
		/// Last received event or null
		/// </summary>
		ServiceEvent LastEvent
		{
			get;
		}

		/// <summary>
		/// Kept events, oldest first
		/// </summary>
		ICollection<ServiceEvent> Events
		{
			get;
		}

		/// <summary>
		/// Occurs when <see cref="Visible"/> changes
		/// </summary>
		event EventHandler VisibleChanged;

		/// <summary>
		/// Occurs when an event is received
		/// </summary>
		event EventHandler<ServiceEventArgs> EventReceived;
	}
}
