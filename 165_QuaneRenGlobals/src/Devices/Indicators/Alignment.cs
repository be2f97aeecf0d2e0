namespace QuaneRen.Globals.Devices.Indicators
{
	/// <summary>
	/// Выравнивание строки на индикаторе покупателя.
	/// </summary>
	public enum Alignment
	{
		Left,
		Center,
		Right
	}
}
