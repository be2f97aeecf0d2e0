namespace QuaneRen.Devices.ActionDevices
{
	/// <summary>
	/// Исполнительное устройство прохода (турникет, шлагбаум, замок).
	/// </summary>
	public interface IGateDevice : IDevice
	{
		/// <summary>Время, на которое открывается проход.</summary>
		int GateOpenTimeout { get; }

		void SendOpen();

		void SendClose();

		/// <summary>Открыть и закрыть через GateOpenTimeout.</summary>
		void SendOpenAndClose();

		/// <summary>Открыть и закрыть через time.</summary>
		void SendOpenAndClose(int time);
	}
}
