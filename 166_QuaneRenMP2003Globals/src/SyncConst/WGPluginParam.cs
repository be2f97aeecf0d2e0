namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WGPLUGINPARAM: имя таблицы и имена её полей.
		/// </summary>
		public static class WGPluginParam
		{
			public const string TableName = "WGPLUGINPARAM";
			public const string FuncID = "FUNCID";
			public const string ParamID = "PARAMID";
			public const string ParamName = "PARAMNAME";
		}
	}
}
