namespace QuaneRen.Devices.InputDevices.TMKeyReaders
{
	/// <summary>
	/// Считыватель ключей Touch Memory.
	/// </summary>
	public interface ITMKeyReader : IDevice, IDeviceMessage
	{
	}
}
