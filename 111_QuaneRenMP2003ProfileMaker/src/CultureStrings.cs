/*
 * Looks up localized strings through one ResourceManager, created once over the executing
 * assembly's resources, by key name or numeric ID.
 */
using System.Resources;
using System.Reflection;


namespace QuaneRen.MP2003.ProfileMaker
{
	internal class CultureStrings
	{
		private static ResourceManager LocRM;

		static CultureStrings()
		{
			string baseName = @"QuaneRen.MP2003.ProfileMaker.CultureStrings";
			LocRM = new ResourceManager(baseName, Assembly.GetExecutingAssembly());
		}

		internal static string GetString(int msgID)
		{
			// The number becomes its decimal text, so 42 reads the resource named "42".
			return LocRM.GetString(msgID.ToString());
		}
		internal static string GetString(string msgID)
		{
			return LocRM.GetString(msgID);
		}
	}
}
