namespace QuaneRen.Devices.InputDevices.RemoteDevices
{
	/// <summary>
	/// Удаленное устройство (обмен с внешней системой), открываемое кассой как устройство.
	/// </summary>
	public interface IRemoteDevice : IDevice
	{
	}
}
