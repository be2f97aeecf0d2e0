namespace QuaneRen.Devices.InputDevices.ProximityReaders
{
	/// <summary>
	/// Бесконтактный считыватель карт.
	/// </summary>
	public interface IProximityReader : IDevice, IDeviceMessage
	{
	}
}
