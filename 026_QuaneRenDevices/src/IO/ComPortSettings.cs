namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Настройки последовательного (и параллельного) порта.
	/// </summary>
	public class ComPortSettings
	{
		public uint baudrate = 9600;
		public int databits = 8;
		public FlowControl flowControl = FlowControl.None;
		public Parity parity = Parity.NO;
		public StopBits stopbits = StopBits.B1;
		/// <summary>Тайм-ауты чтения и записи, мс.</summary>
		public SerialTimeouts timeouts;
	}
}
