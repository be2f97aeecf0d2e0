/*
 * Maps a FontSizeType to its width and height ratios. Normal is 1 by 1, Medium and Large come from
 * the given FontRatio, and any other value throws TemplateException.
 */
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates
{
	public class TemplateHelper
	{
		public static FontRatioSize GetFontRatio(FontSizeType fontSizeType, FontRatio fontRatio)
		{
			FontRatioSize result = new FontRatioSize();
			switch (fontSizeType)
			{
				case FontSizeType.Normal:
					result.RatioH = 1;
					result.RatioW = 1;
					return result;
				case FontSizeType.Medium:
					result = fontRatio.MediumFontRatio;
					return result;
				case FontSizeType.Large:
					result = fontRatio.LargeFontRatio;
					return result;
				default:
					throw new TemplateException("unknown FontSizeType");
			}
		}
	}
}
