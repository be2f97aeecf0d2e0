namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Фабрика последовательных портов, которые создаёт сервер (например, порты поверх U3).
	/// </summary>
	public interface ICOMPortFactory
	{
		/// <summary>Новый порт.</summary>
		IComPort Create();
	}
}
