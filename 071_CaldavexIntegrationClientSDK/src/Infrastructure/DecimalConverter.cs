/*
 * Formats decimals for message attributes with the invariant culture, so the decimal separator is
 * a dot whatever the machine's regional settings are.
 */
using System.Globalization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Converter для decimal к строке
    /// </summary>
    public static class DecimalConverter
    {
        /// <summary>
        /// Конвертирует decimal в строку в формате с разделителем - точка, 2 знака после.
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static string ToFormattedAmount(decimal amount) => amount.ToString("F2", CultureInfo.InvariantCulture);

        /// <summary>
        /// Quantities keep three decimals, so 1.5 becomes "1.500".
        /// </summary>
        public static string ToFormattedQuantity(decimal quantity) => quantity.ToString("F3", CultureInfo.InvariantCulture);
    }
}
