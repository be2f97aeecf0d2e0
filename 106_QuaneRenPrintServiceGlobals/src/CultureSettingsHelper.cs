/*
 * Collects culture name constants and one shared default culture, which is built once when the
 * type is initialized.
 */
using System.Globalization;

namespace QuaneRen.PrintService.Globals
{
	public static class CultureSettingsHelper
	{
		public const string Russian = "ru-RU";
		public const string Ukrainian = "uk-UA";
		public const string Olbanian = "sq-AL";
		public const string Romanian = "ro-RO";
		public const string Armenian = "hy-AM";
		public static readonly string DefaultCultureInfoName = Russian;
		/// <summary>
		/// Must stay below DefaultCultureInfoName, because static initializers run in text order
		/// and an earlier position would pass null here.
		/// </summary>
		public static readonly CultureInfo DefaultCultureInfo = new CultureInfo(DefaultCultureInfoName);
		public static readonly string CultureInfoNameKey = "CultureInfoName";
	}
}
