namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PROPERTYGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class PropertyGrp
		{
			public const string TableName = "PROPERTYGRP";
			public const string PropertyGrpID = "PROPERTYGRPID";
			public const string PropertyGrpName = "PROPERTYGRPNAME";
		}
	}
}
