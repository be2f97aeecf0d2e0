namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNTFORMPROPERTY: имя таблицы и имена её полей.
		/// </summary>
		public static class ClntFormProperty
		{
			public const string TableName = "CLNTFORMPROPERTY";
			public const string ClntFormID = "CLNTFORMID";
			public const string ClntFormItemID = "CLNTFORMITEMID";
			public const string ClntID = "CLNTID";
			public const string ClntPropertyVal = "CLNTPROPERTYVAL";
		}
	}
}
