namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	/// Драйвер устройства тарификации (реле с каналами): сервис включает канал места при начале или продолжении
	/// сеанса и выключает при паузе и завершении. Драйверы ищутся среди сборок каталога программы
	/// (<see cref="TRProfile.GetDrivers"/>).
	/// </summary>
	public interface ITarifficationDevice : QuaneRen.Devices.IDevice
	{
		/// <summary>Имена каналов устройства.</summary>
		string[] ChannelNames { get; }

		/// <summary>Выключает все каналы.</summary>
		void Reset();

		/// <summary>Включает канал.</summary>
		void Start(string channelName);

		/// <summary>Выключает канал.</summary>
		void Stop(string channelName);
	}
}
