/*
 * Fixed integer keys for driver parameters; each constant is the number a parameter is stored and
 * looked up under, so changing a value changes which stored parameter is read.
 */
namespace DorraLio
{
    /// <summary>
    /// Номера параметров драйвера (Parameter.Key): те же, что в SettingsParameter.
    /// </summary>
    internal static class ParameterKey
    {
        public const int SerialNum = 1;
        public const int Password = 2;
        /// <summary>
        /// Numbering has gaps: 3, 4, 6, 14 and 15 have no constant here.
        /// </summary>
        public const int CodeTable = 5;
        public const int Cutter = 7;
        public const int PrinterName = 8;
        public const int CharsInLine = 9;
        public const int QtyLinePapperCut = 10;
        public const int IsHorizontalСompression = 11;
        public const int IsVerticalСompression = 12;
        public const int CutterPause = 13;
        public const int WidthBarcode = 16;
        public const int CodePageType = 17;
        public const int DfsKind = 18;
        public const int PrinterVendorId = 19;
        public const int PrinterProductId = 20;
        public const int IsMasterMod = 21;
    }
}
