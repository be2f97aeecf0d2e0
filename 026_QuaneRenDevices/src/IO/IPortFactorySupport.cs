namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Драйвер, открывающий свои последовательные порты через фабрику сервера.
	/// </summary>
	public interface IPortFactorySupport
	{
		void SetFactory(ICOMPortFactory factory);
	}
}
