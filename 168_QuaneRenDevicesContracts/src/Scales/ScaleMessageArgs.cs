/*
 * Event data carrying one progress message from a scale, delivered through
 * ScaleMessageEventHandler; the text is fixed at construction.
 */
using System;

namespace QuaneRen.Devices.Scales
{
	public delegate void ScaleMessageEventHandler(object sender, ScaleMessageArgs args);

	/// <summary>
	/// Сообщение весов о ходе обмена.
	/// </summary>
	public class ScaleMessageArgs : EventArgs
	{
		private readonly string message;

		public ScaleMessageArgs(string message)
		{
			this.message = message;
		}

		public string Message
		{
			get { return message; }
		}
	}
}
