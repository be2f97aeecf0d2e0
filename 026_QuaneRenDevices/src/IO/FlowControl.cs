namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Управление потоком последовательного порта.
	/// </summary>
	public enum FlowControl
	{
		None,
		NONE = None,

		/// <summary>Аппаратное (RTS/CTS).</summary>
		Hardware,

		/// <summary>Программное (XON/XOFF).</summary>
		Serial
	}
}
