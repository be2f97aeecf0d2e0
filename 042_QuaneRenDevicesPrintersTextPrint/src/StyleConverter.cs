using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Devices.Printers.TextPrinters
{
    /// <summary>
    /// Font size of a template item as the text printer's font style.
    /// </summary>
    internal static class StyleConverter
    {
        public static TextStyles ConvertFontSizeType(FontSizeType fontSizeType)
        {
            switch (fontSizeType)
            {
                case FontSizeType.Large:
                    return TextStyles.LargeFont;
                case FontSizeType.Medium:
                    return TextStyles.MediumFont;
                default:
                    return TextStyles.SmallFont;
            }
        }
    }
}
