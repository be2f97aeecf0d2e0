namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAMGRACTIONPROF: имя таблицы и имена её полей.
		/// </summary>
		public static class SAMgrActionProf
		{
			public const string ProfDescrKey = "PROFDESCRKEY";
		}
	}
}
