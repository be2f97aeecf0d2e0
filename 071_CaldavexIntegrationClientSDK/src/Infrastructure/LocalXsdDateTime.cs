/*
 * Parses date-times by keeping only their date and time part, and formats them in sortable form.
 */
using System.Text.RegularExpressions;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    internal class LocalXsdDateTime
    {
        private static readonly Regex Regex = new Regex(@"\d{4}-\d{2}-\d{2}(T\d{2}:\d{2}:\d{2}(\.\d*)?)?", RegexOptions.Compiled);

        public static System.DateTime Parse(string dateTime)
        {
            Match match = Regex.Match(dateTime);
            // A zone suffix such as Z or +03:00 lies outside the match and is ignored, so
            // unmatched text is parsed whole.
            return System.DateTime.Parse(match.Success ? match.Value : dateTime);
        }

        public static string ToString(System.DateTime dateTime) => dateTime.ToString("s");
    }
}
