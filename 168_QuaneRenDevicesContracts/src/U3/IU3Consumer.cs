namespace QuaneRen.Devices.U3
{
	/// <summary>
	/// Объект, работающий через канал U3.
	/// </summary>
	public interface IU3Consumer
	{
		void RegisterU3(IU3Channel u3Channel);

		void UnregisterU3();
	}
}
