/*
 * Groups fixed numeric limits for user-interface inputs, and string keys with their text defaults
 * for receipt screen-saver and scanner settings.
 */
namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
    class ServiceConst
    {
        public class UI
        {
            public const int CashProfileMinVal = 0;
            /// <summary>
            /// The cash profile maximum is the same nine-digit value as IntMaxVal, which fits
            /// within an int.
            /// </summary>
            public const int CashProfileMaxVal = 999999999;

            public const int ReceiptScrSaverPathLength = 100;
            /// <summary>
            /// Screen-saver time and interval share the same 1 to 100 bounds.
            /// </summary>
            public const int ReceiptScrSaverTimeMinVal = 1;
            public const int ReceiptScrSaverTimeMaxVal = 100;
            public const int ReceiptScrSaverIntervalMinVal = 1;
            public const int ReceiptScrSaverIntervalMaxVal = 100;

            public const int IntMaxVal = 999999999;
            
        }

        public class ReceiptCalcSettDir
        {
            /// <summary>
            /// Each setting pairs a key with a default; numeric and boolean defaults are kept as
            /// text. These are static fields rather than const, so they can be reassigned at
            /// runtime.
            /// </summary>
            public static string ScrSaverDirPathKey = "ScrSaverDirPath";
            public static string ScrSaverDirPathDefault = "";
            public static string ScrSaverTimeKey = "ScrSaverTime";
            public static string ScrSaverTimeDefault = "5";
            public static string ScrSaverIntervalKey = "ScrSaverInterval";
            public static string ScrSaverIntervalDefault = "5";
            public static string ScrSaverShowKey = "ScrSaverShow";
            public static string ScrSaverShowDefault = "false";
            public static string TurnOffScanerKey = "TurnOffScaner";
            public static string TurnOffScanerDefault = "true";
            

            /// <summary>
            /// Unlike the other keys, this one has no paired default.
            /// </summary>
            public static string CashProfileIDKey = "CashProfileIDKey";
            
        }
    }
}
