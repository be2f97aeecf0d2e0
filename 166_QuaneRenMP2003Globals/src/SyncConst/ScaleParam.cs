namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEPARAM: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleParam
		{
			public const string TableName = "SCALEPARAM";
			public const string ParamKey = "PARAMKEY";
			public const string ParamValue = "PARAMVALUE";
			public const string ScaleID = "SCALEID";
		}
	}
}
