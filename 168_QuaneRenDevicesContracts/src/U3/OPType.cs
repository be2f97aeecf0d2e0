namespace QuaneRen.Devices.U3
{
	/// <summary>
	/// Вид пакета, пришедшего от устройства U3.
	/// </summary>
	public enum OPType
	{
		/// <summary>Номер устройства (клиента).</summary>
		DeviceID,

		/// <summary>Пакет присутствия (heartbeat).</summary>
		OP_Ping
	}
}
