using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Channel of states: passes a state on when it differs from the current one (or when
	/// <see cref="ForcedProceedNextState"/> is set) and keeps up to a capacity of the last states
	/// </summary>
	public class ServiceStateChannel : IServiceStateChannel
	{
		private object locker = new object();
		private string name;
		private bool visible;
		private int capacity;
		private volatile bool forcedProceedNextState;
		private ServiceState currentState;
		private List<ServiceState> states = new List<ServiceState>();

		public event EventHandler<ServiceStateEventArgs> StateChanged;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="name">Channel name</param>
		/// <param name="visible">Whether the channel is shown</param>
		/// <param name="capacity">How many last states are kept</param>
		public ServiceStateChannel(string name, bool visible, int capacity)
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

		public bool Visible
		{
			get { return visible; }
		}

		public ServiceState CurrentState
		{
			get { return currentState; }
		}

		/// <summary>
		/// Kept states, oldest first
		/// </summary>
		public ICollection<ServiceState> States
		{
			get
			{
				lock (locker)
				{
					return new List<ServiceState>(states);
				}
			}
		}

		public bool ForcedProceedNextState
		{
			get { return forcedProceedNextState; }
			set { forcedProceedNextState = value; }
		}

		/// <summary>
		/// Takes the state of the service part
		/// </summary>
		public void ProceedState(ServiceState serviceState)
		{
			if (serviceState == null)
			{
				throw new ArgumentNullException("serviceState");
			}

			lock (locker)
			{
				if (!forcedProceedNextState && serviceState.Equals(currentState))
				{
					return;
				}

				forcedProceedNextState = false;
				currentState = serviceState;
				states.Add(serviceState);
				if (states.Count > capacity)
				{
					states.RemoveRange(0, states.Count - capacity);
				}
			}

			EventHandler<ServiceStateEventArgs> handler = StateChanged;
			if (handler != null)
			{
				handler(this, new ServiceStateEventArgs(serviceState));
			}
		}

		/// <summary>
		/// Reacts on the user's request about a state; does nothing here
		/// </summary>
		public virtual void ProceedStateReaction(ServiceState serviceState)
		{
		}
	}
}
