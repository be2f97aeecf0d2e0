using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ApplicationLayer
{
	/// <summary>
	/// Provides some methods for SystemType
	/// </summary>
	public static class SystemTypeHelper
	{
		/// <summary>
		/// Gets service name acording to system type
		/// </summary>
		/// <param name="systemType">System type</param>
		/// <returns></returns>
		public static string GetTypeName(SystemType systemType)
		{
			string serviceName = AppInfo.GetAppName(systemType);

			// An empty name from AppInfo means the type is not known, so a localized placeholder
			// is returned instead.
			if (serviceName != string.Empty)
			{
				return serviceName;
			}
			else
			{
				return CultureStrings.UnknownServiceTypeName;
			}
		}
	}
}
