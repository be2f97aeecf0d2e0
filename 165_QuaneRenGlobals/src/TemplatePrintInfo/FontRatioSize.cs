using System;

namespace QuaneRen.Globals.TemplatePrintInfo
{
	/// <summary>
	/// Во сколько раз символ шрифта выше (RatioH) и шире (RatioW) символа обычного шрифта.
	/// Строка шириной N обычных символов вмещает floor(N / RatioW) символов этого шрифта.
	/// </summary>
	[Serializable]
	public struct FontRatioSize
	{
		/// <summary>
		/// Отношение высоты символа к высоте обычного символа.
		/// </summary>
		public double RatioH;

		/// <summary>
		/// Отношение ширины символа к ширине обычного символа.
		/// </summary>
		public double RatioW;
	}
}
