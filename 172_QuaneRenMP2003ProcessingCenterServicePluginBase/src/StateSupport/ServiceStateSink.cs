using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Passes the states of one channel to the images attached to it while the console is
	/// connected; when disconnected the images show no state
	/// </summary>
	public class ServiceStateSink : IDisposable
	{
		private object locker = new object();
		private ServiceStateChannel channel;
		private List<ServiceStateImageConsumer> consumers = new List<ServiceStateImageConsumer>();
		private bool isConnected;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="channel">Channel of states</param>
		public ServiceStateSink(ServiceStateChannel channel)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}

			this.channel = channel;
			channel.StateChanged += new EventHandler<ServiceStateEventArgs>(channel_StateChanged);
		}

		/// <summary>
		/// Channel of states
		/// </summary>
		public ServiceStateChannel Channel
		{
			get { return channel; }
		}

		/// <summary>
		/// Whether the console is connected
		/// </summary>
		public bool IsConnected
		{
			get { return isConnected; }
		}

		/// <summary>
		/// Attaches image; it shows the current state at once
		/// </summary>
		public void Attach(ServiceStateImageConsumer consumer)
		{
			if (consumer == null)
			{
				throw new ArgumentNullException("consumer");
			}

			lock (locker)
			{
				if (!consumers.Contains(consumer))
				{
					consumers.Add(consumer);
				}
			}
			Show(consumer);
		}

		/// <summary>
		/// Detaches image
		/// </summary>
		public void Detach(ServiceStateImageConsumer consumer)
		{
			lock (locker)
			{
				consumers.Remove(consumer);
			}
		}

		/// <summary>
		/// Console connected: the next state of the channel is shown whatever it is
		/// </summary>
		public void SetConnectedState()
		{
			isConnected = true;
			channel.ForcedProceedNextState = true;
		}

		/// <summary>
		/// Console disconnected: the images show no state
		/// </summary>
		public void SetDisconnectedState()
		{
			isConnected = false;
			foreach (ServiceStateImageConsumer consumer in GetConsumers())
			{
				consumer.ShowNoState();
			}
		}

		/// <summary>
		/// Passes the user's reaction on the shown state to the channel
		/// </summary>
		public void ProceedStateReaction()
		{
			ServiceState state = channel.CurrentState;
			if (isConnected && state != null)
			{
				channel.ProceedStateReaction(state);
			}
		}

		private void Show(ServiceStateImageConsumer consumer)
		{
			ServiceState state = channel.CurrentState;
			if (isConnected && state != null)
			{
				consumer.ShowState(state);
			}
			else
			{
				consumer.ShowNoState();
			}
		}

		private List<ServiceStateImageConsumer> GetConsumers()
		{
			lock (locker)
			{
				return new List<ServiceStateImageConsumer>(consumers);
			}
		}

		private void channel_StateChanged(object sender, ServiceStateEventArgs e)
		{
			if (!isConnected)
			{
				return;
			}

			foreach (ServiceStateImageConsumer consumer in GetConsumers())
			{
				consumer.ShowState(e.ServiceState);
			}
		}

		public void Dispose()
		{
			if (channel != null)
			{
				channel.StateChanged -= new EventHandler<ServiceStateEventArgs>(channel_StateChanged);
			}
			lock (locker)
			{
				consumers.Clear();
			}
			channel = null;
		}
	}
}
