namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WGPLUGINGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class WGPluginGrp
		{
			public const string TableName = "WGPLUGINGRP";
			public const string PluginGrpID = "PLUGINGRPID";
			public const string PluginGrpName = "PLUGINGRPNAME";
		}
	}
}
