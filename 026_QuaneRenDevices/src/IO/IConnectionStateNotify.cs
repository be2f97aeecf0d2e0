using System;

namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Порт, сообщающий о подключении и отключении устройства на другой стороне.
	/// </summary>
	public interface IConnectionStateNotify
	{
		event EventHandler<EventArgs> Connected;

		event EventHandler<EventArgs> Disconnected;

		bool IsConnectionNotificationSupported { get; }

		bool UseConnectionNotification { get; set; }
	}
}
