namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNTFORMITEMS: имя таблицы и имена её полей.
		/// </summary>
		public static class ClntFormItems
		{
			public const string TableName = "CLNTFORMITEMS";
			public const string ClntFormID = "CLNTFORMID";
			public const string ClntFormItem = "CLNTFORMITEM";
			public const string ClntFormItemID = "CLNTFORMITEMID";
			public const string IsRequired = "ISREQUIRED";
			public const string OrderNum = "ORDERNUM";
		}
	}
}
