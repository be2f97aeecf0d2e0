using System;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport
{
	/// <summary>
	/// Event of a service shown by the console
	/// </summary>
	public class ServiceEvent
	{
		private DateTime time = DateTime.Now;
		private string text;

		/// <summary>
		/// Constructs event without text
		/// </summary>
		public ServiceEvent()
			: this(String.Empty)
		{
		}

		/// <summary>
		/// Constructs event
		/// </summary>
		/// <param name="text">Event text (null is kept as empty text)</param>
		public ServiceEvent(string text)
		{
			this.text = text != null ? text : String.Empty;
		}

		/// <summary>
		/// Time the event was created
		/// </summary>
		public DateTime Time
		{
			get { return time; }
		}

		/// <summary>
		/// Event text
		/// </summary>
		public string Text
		{
			get { return text; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
