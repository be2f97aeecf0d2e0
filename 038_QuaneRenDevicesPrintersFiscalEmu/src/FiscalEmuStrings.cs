/*
 * Looks up localized text in an embedded resource table named after this class's namespace and
 * name, using the decimal string of a Message number as the key.
 */
using System.Resources;
using System.Reflection;


namespace QuaneRen.Devices.Printers.FiscalEmu
{
	internal enum Message : int
	{
		DeveceNotOpen = 1,
		FiscalPrinterEmuFriendlyName = 2,
	}

	internal class FiscalEmuStrings
	{
		static ResourceManager LocRM;
		static FiscalEmuStrings()
		{
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			string myBaseName = typeof(FiscalEmuStrings).Namespace + "." + typeof(FiscalEmuStrings).Name;
			LocRM = new ResourceManager(myBaseName, myAssembly);
		}

		public static string GetString(int msg)
		{
			// Message 1, for example, is looked up under the key "1".
			return LocRM.GetString(msg.ToString());
		}
	}
}
