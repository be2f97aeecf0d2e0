using System;

namespace QuaneRen.Globals.TemplatePrintInfo
{
	/// <summary>
	/// Цветность печати шаблона.
	/// </summary>
	public enum PrinterColorType
	{
		/// <summary>
		/// Чёрным по белому.
		/// </summary>
		BlackOnWhite = 0
	}
}
