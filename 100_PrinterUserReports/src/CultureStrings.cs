/*
 * Serves the printer report menu's texts from the assembly's embedded CultureStrings resources,
 * creating one ResourceManager on first use and looking each text up in Culture.
 */
using System.Globalization;
using System.Resources;

namespace PrinterUserReports
{
	/// <summary>
	/// Тексты меню отчетов принтера (CultureStrings.resx).
	/// </summary>
	internal class CultureStrings
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					// The base name must match the embedded resource name, or lookups throw
					// MissingManifestResourceException.
					resourceMan = new ResourceManager("PrinterUserReports.CultureStrings", typeof(CultureStrings).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Null makes lookups use the current thread's UI culture.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>Выход.</summary>
		internal static string ExitDesc
		{
			get { return ResourceManager.GetString("ExitDesc", Culture); }
		}

		/// <summary>Возврат в основное окно кассы.</summary>
		internal static string ExitExDesc
		{
			get { return ResourceManager.GetString("ExitExDesc", Culture); }
		}
	}
}
