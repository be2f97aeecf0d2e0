namespace QuaneRen.Devices.InputDevices.Keyboards
{
	/// <summary>
	/// Клавиатура (программируемая, с ридерами), передающая строки.
	/// </summary>
	public interface IKeyboard : IDevice, IDeviceMessage
	{
	}
}
