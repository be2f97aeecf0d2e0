namespace QuaneRen.Devices.InputDevices.CardReaders
{
	/// <summary>
	/// Считыватель магнитных карт.
	/// </summary>
	public interface ICardReader : IDevice, IDeviceMessage
	{
	}
}
