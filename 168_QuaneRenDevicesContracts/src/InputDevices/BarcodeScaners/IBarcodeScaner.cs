namespace QuaneRen.Devices.InputDevices.BarcodeScaners
{
	/// <summary>
	/// Сканер штрихкода.
	/// </summary>
	public interface IBarcodeScaner : IDevice, IDeviceMessage
	{
		/// <summary>Открывает сканер; prefix - префикс, которым сканер начинает каждый код.</summary>
		void Open(Port port, string prefix);
	}
}
