using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport
{
	/// <summary>
	/// Line of the status panel showing the last event of one event channel
	/// </summary>
	public class ChannelEventsControl : UserControl
	{
		/// <summary>
		/// Height of the line
		/// </summary>
		public const int LineHeight = 18;

		private Label nameLabel;
		private Label eventLabel;
		private ToolTip toolTip;

		/// <summary>
		/// Constructs object
		/// </summary>
		public ChannelEventsControl()
		{
			nameLabel = new Label();
			nameLabel.AutoSize = true;
			nameLabel.Dock = DockStyle.Left;
			nameLabel.Font = new Font(Font, FontStyle.Bold);
			nameLabel.TextAlign = ContentAlignment.MiddleLeft;

			eventLabel = new Label();
			eventLabel.AutoSize = false;
			eventLabel.Dock = DockStyle.Fill;
			eventLabel.AutoEllipsis = true;
			eventLabel.TextAlign = ContentAlignment.MiddleLeft;

			toolTip = new ToolTip();

			Controls.Add(eventLabel);
			Controls.Add(nameLabel);
			Height = LineHeight;
		}

		/// <summary>
		/// Channel name shown at the line start
		/// </summary>
		public string ChannelName
		{
			get { return nameLabel.Text; }
			set { nameLabel.Text = value == null || value.Length == 0 ? String.Empty : value + ":"; }
		}

		/// <summary>
		/// Text of the shown event
		/// </summary>
		public string EventText
		{
			get { return eventLabel.Text; }
		}

		/// <summary>
		/// Shows event (null clears the line)
		/// </summary>
		public void ShowEvent(ServiceEvent serviceEvent)
		{
			string text = serviceEvent != null ? serviceEvent.Text : String.Empty;
			eventLabel.Text = text;
			toolTip.SetToolTip(eventLabel, text);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				toolTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
