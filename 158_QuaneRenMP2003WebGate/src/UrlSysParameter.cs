namespace QuaneRen.MP2003.WebGate{

	/// <summary>
	/// Содержит названия системных параметров url
	/// </summary>
	public class UrlSysParameter
	{
		/// <summary>
		/// Parameter names as they appear in the request URL. Renaming one changes what clients
		/// must send.
		/// </summary>
		public static readonly string PluginId = "PluginID";
		public static readonly string FuncName = "FuncName";
		public static readonly string CallId = "CallID";
	}

}
