using System;

namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Порт, сам передающий пришедшие данные событием (вместо чтения Read).
	/// </summary>
	public interface IPortMessageNotify
	{
		event EventHandler<BinaryDataInputedEventArgs> BinaryDataInputed;

		bool IsMessageNotificationSupported { get; }

		bool UseMessageNotification { get; set; }
	}
}
