using System;

namespace QuaneRen.Globals.TemplatePrintInfo
{
	/// <summary>
	/// Размеры символов среднего и крупного шрифтов принтера относительно обычного.
	/// Принтер заполняет их перед раскладкой шаблона; пока не заданы, оба шрифта 1:1.
	/// Поля, а не свойства: вызывающие пишут fr.MediumFontRatio.RatioH = 1 и
	/// new FontRatio { MediumFontRatio = { RatioH = 1, RatioW = 1 } }.
	/// </summary>
	[Serializable]
	public class FontRatio
	{
		/// <summary>
		/// Средний шрифт (FontSizeType.Medium).
		/// </summary>
		public FontRatioSize MediumFontRatio;

		/// <summary>
		/// Крупный шрифт (FontSizeType.Large).
		/// </summary>
		public FontRatioSize LargeFontRatio;

		public FontRatio()
		{
			// 1:1 по умолчанию, чтобы незаполненное соотношение не давало деления на ноль
			// при расчёте ширины строки.
			MediumFontRatio.RatioH = 1;
			MediumFontRatio.RatioW = 1;
			LargeFontRatio.RatioH = 1;
			LargeFontRatio.RatioW = 1;
		}
	}
}
