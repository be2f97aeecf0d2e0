using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport
{
	/// <summary>
	/// Passes the events of one channel to the status panel line connected to it
	/// </summary>
	public class ServiceEventLabelSink : IDisposable
	{
		private IServiceEventChannel channel;
		private ChannelEventsControl control;

		private delegate void ShowEventDelegate(ServiceEvent serviceEvent);

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="channel">Channel of events</param>
		public ServiceEventLabelSink(IServiceEventChannel channel)
		{
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}

			this.channel = channel;
			channel.EventReceived += new EventHandler<ServiceEventArgs>(channel_EventReceived);
		}

		/// <summary>
		/// Channel of events
		/// </summary>
		public IServiceEventChannel Channel
		{
			get { return channel; }
		}

		/// <summary>
		/// Connects the line: it shows the channel name and its last event
		/// </summary>
		public void ConnectToControl(ChannelEventsControl control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			this.control = control;
			control.ChannelName = channel.Name;
			control.ShowEvent(channel.LastEvent);
		}

		/// <summary>
		/// Disconnects the line
		/// </summary>
		public void DisconnectFromControl()
		{
			control = null;
		}

		private void channel_EventReceived(object sender, ServiceEventArgs e)
		{
			ChannelEventsControl target = control;
			if (target == null || target.IsDisposed)
			{
				return;
			}

			if (target.InvokeRequired)
			{
				target.BeginInvoke(new ShowEventDelegate(target.ShowEvent), new object[] { e.ServiceEvent });
			}
			else
			{
				target.ShowEvent(e.ServiceEvent);
			}
		}

		public void Dispose()
		{
			if (channel != null)
			{
				channel.EventReceived -= new EventHandler<ServiceEventArgs>(channel_EventReceived);
			}
			channel = null;
			control = null;
		}
	}
}
