namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Выравнивание строки текстового принтера.
	/// </summary>
	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}
}
