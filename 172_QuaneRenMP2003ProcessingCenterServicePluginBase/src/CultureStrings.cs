/*
 * Exposes one localized string from the assembly's embedded CultureStrings resources, creating the
 * ResourceManager on first access and reusing it afterwards.
 */
namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase
{
	/// <summary>
	/// Strings of the plug-in contract's shared forms (CultureStrings.resx).
	/// </summary>
	internal class CultureStrings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.CultureStrings", typeof(CultureStrings).Assembly);
				}
				return resourceMan;
			}
		}

		internal static string SuchDbTypeNotSupported
		{
			// GetString looks the key up for the current UI culture and returns null if no
			// resource set has it.
			get { return ResourceManager.GetString("SuchDbTypeNotSupported"); }
		}
	}
}
