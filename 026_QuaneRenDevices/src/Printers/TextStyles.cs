namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Шрифт строки текстового принтера.
	/// </summary>
	public enum TextStyles
	{
		SmallFont,
		MediumFont,
		LargeFont
	}
}
