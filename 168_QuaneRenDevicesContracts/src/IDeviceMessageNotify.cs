namespace QuaneRen.Devices
{
	/// <summary>
	/// Устройство, которое само сообщает о пришедших данных, без опроса CheckMessage.
	/// </summary>
	public interface IDeviceMessageNotify
	{
		bool IsMessageNotificationSupported { get; }

		bool UseMessageNotification { get; set; }
	}
}
