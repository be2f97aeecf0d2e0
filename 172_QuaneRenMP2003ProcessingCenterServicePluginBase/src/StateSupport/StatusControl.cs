using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Status panel of a plug-in: one image per state channel in a row at the left, and one line
	/// per event channel to the right of them (lines of hidden channels are kept but not shown,
	/// so the lines stay in the order of the channels).
	/// </summary>
	public class StatusControl : UserControl
	{
		private const int Spacing = 2;

		private List<ChannelEventsControl> eventChannelControls = new List<ChannelEventsControl>();
		private List<ServiceStateControl> serviceStateControls = new List<ServiceStateControl>();

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="eventChannels">Event channels</param>
		/// <param name="stateChannels">State channels</param>
		public StatusControl(IEnumerable<IServiceEventChannel> eventChannels,
			IEnumerable<IServiceStateChannel> stateChannels)
		{
			Setcontrols(eventChannels, stateChannels);
		}

		/// <summary>
		/// Lines of event channels, in the order of the channels
		/// </summary>
		public IList<ChannelEventsControl> EventChannelControls
		{
			get { return eventChannelControls; }
		}

		/// <summary>
		/// Images of state channels, in the order of the channels
		/// </summary>
		public IList<ServiceStateControl> ServiceStateControls
		{
			get { return serviceStateControls; }
		}

		/// <summary>
		/// Creates lines and images for the channels and sets the height
		/// </summary>
		public void Setcontrols(IEnumerable<IServiceEventChannel> eventChannels,
			IEnumerable<IServiceStateChannel> stateChannels)
		{
			if (eventChannels == null)
			{
				throw new ArgumentNullException("eventChannels");
			}
			if (stateChannels == null)
			{
				throw new ArgumentNullException("stateChannels");
			}

			int left = 0;
			foreach (IServiceStateChannel stateChannel in stateChannels)
			{
				ServiceStateControl stateControl = new ServiceStateControl();
				stateControl.Location = new Point(left, 0);
				stateControl.Visible = stateChannel.Visible;
				if (stateChannel.Visible)
				{
					left += stateControl.Width + Spacing;
				}
				serviceStateControls.Add(stateControl);
				Controls.Add(stateControl);
			}

			int top = 0;
			foreach (IServiceEventChannel eventChannel in eventChannels)
			{
				ChannelEventsControl eventControl = new ChannelEventsControl();
				eventControl.Location = new Point(left, top);
				eventControl.Width = Math.Max(Width - left, 0);
				eventControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				eventControl.Visible = eventChannel.Visible;
				if (eventChannel.Visible)
				{
					top += eventControl.Height;
				}
				eventChannelControls.Add(eventControl);
				Controls.Add(eventControl);
			}

			int height = Math.Max(top, serviceStateControls.Count > 0 ? ServiceStateControl.ImageSide : 0);
			Height = Math.Max(height, ChannelEventsControl.LineHeight);
		}

		/// <summary>
		/// Removes and disposes every line and image
		/// </summary>
		public void ClearControls()
		{
			foreach (ChannelEventsControl control in eventChannelControls)
			{
				Controls.Remove(control);
				control.Dispose();
			}
			foreach (ServiceStateControl control in serviceStateControls)
			{
				Controls.Remove(control);
				control.Dispose();
			}
			eventChannelControls.Clear();
			serviceStateControls.Clear();
		}
	}
}
