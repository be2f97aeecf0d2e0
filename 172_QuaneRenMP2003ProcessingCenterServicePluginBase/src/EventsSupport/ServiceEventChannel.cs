using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport
{
	/// <summary>
	/// Channel of service events, keeping up to a capacity of the last events
	/// </summary>
	public class ServiceEventChannel : IServiceEventChannel
	{
		private object locker = new object();
		private string name;
		private bool visible;
		private int capacity;
		private List<ServiceEvent> events = new List<ServiceEvent>();

		public event EventHandler VisibleChanged;

		public event EventHandler<ServiceEventArgs> EventReceived;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="name">Channel name</param>
		/// <param name="visible">Whether the channel is shown</param>
		/// <param name="capacity">How many last events are kept</param>
		public ServiceEventChannel(string name, bool visible, int capacity)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (capacity <= 0)
			{
				throw new ArgumentOutOfRangeException("capacity");
			}

			this.name = name;
			this.visible = visible;
			this.capacity = capacity;
		}

		public string Name
		{
			get { return name; }
		}

		public int Capacity
		{
			get { return capacity; }
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible == value)
				{
					return;
				}

				visible = value;

				EventHandler handler = VisibleChanged;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		public ServiceEvent LastEvent
		{
			get
			{
				lock (locker)
				{
					return events.Count > 0 ? events[events.Count - 1] : null;
				}
			}
		}

		public ICollection<ServiceEvent> Events
		{
			get
			{
				lock (locker)
				{
					return new List<ServiceEvent>(events);
				}
			}
		}

		/// <summary>
		/// Receives an event from the service: keeps it (dropping the oldest beyond the capacity)
		/// and raises <see cref="EventReceived"/>
		/// </summary>
		public void ProcessIncomingEvent(ServiceEvent serviceEvent)
		{
			if (serviceEvent == null)
			{
				throw new ArgumentNullException("serviceEvent");
			}

			lock (locker)
			{
				events.Add(serviceEvent);
				if (events.Count > capacity)
				{
					events.RemoveRange(0, events.Count - capacity);
				}
			}

			EventHandler<ServiceEventArgs> handler = EventReceived;
			if (handler != null)
			{
				handler(this, new ServiceEventArgs(serviceEvent));
			}
		}

		/// <summary>
		/// Removes kept events
		/// </summary>
		public void Clear()
		{
			lock (locker)
			{
				events.Clear();
			}
		}
	}
}
