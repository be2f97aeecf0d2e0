namespace QuaneRen.MP2003.MobileDataServer.Proxy.DocServiceProxy
{
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.Resources;

	[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCodeAttribute()]
	internal class CultureStrings
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal CultureStrings()
		{
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if((resourceMan == null))
				{
					ResourceManager temp = new ResourceManager("QuaneRen.MP2003.MobileDataServer.Proxy.DocServiceProxy.CultureStrings", typeof(CultureStrings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string InvalidPacketOperation
		{
			get { return ResourceManager.GetString("InvalidPacketOperation", resourceCulture); }
		}

		internal static string InvalidServerSystemID
		{
			get { return ResourceManager.GetString("InvalidServerSystemID", resourceCulture); }
		}

		internal static string InvalidStateQuery
		{
			get { return ResourceManager.GetString("InvalidStateQuery", resourceCulture); }
		}

		internal static string InvalidStateQueryResultFull
		{
			get { return ResourceManager.GetString("InvalidStateQueryResultFull", resourceCulture); }
		}

		internal static string SettingsNotDefined
		{
			get { return ResourceManager.GetString("SettingsNotDefined", resourceCulture); }
		}
	}
}
