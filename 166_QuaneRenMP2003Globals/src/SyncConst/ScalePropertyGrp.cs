namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEPROPERTYGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class ScalePropertyGrp
		{
			public const string TableName = "SCALEPROPERTYGRP";
			public const string PropGrpID = "PROPGRPID";
			public const string StringID = "STRINGID";
		}
	}
}
